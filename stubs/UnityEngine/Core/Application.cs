// Stand-in for UnityEngine.Application, SceneManager and Screen: scene loads by name, the data folder, quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string data;
        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// This is always LinuxPlayer, whatever the host, while Unity reports the platform that is
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The data folder: the setting GAME_DATA_DIR, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (data == null)
                {
                    data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(data)) data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".racing-game-data");
                    Directory.CreateDirectory(data);
                }
                return data;
            }
            // In Unity, persistentDataPath is read-only, while this stub lets it be set and
            // creates the folder.
            set { data = value; Directory.CreateDirectory(data); }
        }

        /// <summary>The player's folder of files shipped as they are: beside the program.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        internal static void SetLevel(string name)
        {
            loadedLevelName = name;
            loadedLevel = Array.IndexOf(SceneData.Names, name);
        }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void LoadLevel(int index) { Engine.RequestScene(SceneData.Names[index]); }
        /// <summary>
        /// This only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); Engine.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen sizes here are fixed defaults that can be set, while Unity's width and height
        /// are read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
    }

    public enum NetworkReachability { ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { LandscapeLeft, AutoRotation }
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Spanish, Unknown }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
    }
}
