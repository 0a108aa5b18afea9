// Stand-in for UnityEngine.Resources: prefabs from the placeholder data file, blank placeholders for art.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = SceneData.Prefab(path);
            if (prefab != null)
                return systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) ? prefab : (Object)prefab.GetComponent(systemTypeInstance);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)) return null;
            // Unity gives null for a missing asset, but here a path with no prefab still gives a
            // new blank object of the asked non-component type, named after the path's last part.
            return SceneData.Blank(systemTypeInstance, path.Substring(path.LastIndexOf('/') + 1));
        }
        /// <summary>
        /// Does nothing here, whereas Unity frees unreferenced assets and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            callback?.Invoke(false);
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore " + board + " " + score);
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
    }
    class LocalUser : ILocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
    }
}
