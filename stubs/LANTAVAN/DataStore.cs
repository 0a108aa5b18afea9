// Stand-in for the LANTAVAN data store: the user lives in user.json in the data folder; the server and sign-in answer at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using LANTAVAN.DataStore.Core;

namespace LANTAVAN.DataStore.Core
{
    public class Result
    {
        public bool isSuccessful;
        public int statusCode;
        public string error;
    }
}

namespace LANTAVAN.DataStore.Public
{
    public class User
    {
        public int CareerCash { get; set; }
        public float WinningsMultiplier { get; set; } = 1f;
        public int UnlockCars { get; set; }
        public int UnlockQuickRace { get; set; }
        public int AllTheThings { get; set; }
        public Dictionary<string, bool> Cars { get; set; } = new Dictionary<string, bool>();
        public Dictionary<string, int> Upgrades { get; set; } = new Dictionary<string, int>();
        public List<string> Championships { get; set; } = new List<string>();
        public Dictionary<int, List<int>> ChampionshipProgress { get; set; } = new Dictionary<int, List<int>>();
    }

    public static class UserAssistant
    {
        public static User User = new User();
        static string File { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "user.json"); } }

        public static void Login(Action<Result> callback)
        {
            User = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<User>(System.IO.File.ReadAllText(File)) : new User();
            callback(new Result { isSuccessful = true, statusCode = 200 });
        }

        public static void Save(Action<Result> callback = null)
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(User, new JsonSerializerOptions { WriteIndented = true }));
            if (callback != null) callback(new Result { isSuccessful = true, statusCode = 200 });
        }
    }

    public static class GameStateAssistant
    {
        static User U { get { return UserAssistant.User; } }
        static void Done(bool save) { if (save) UserAssistant.Save(); }

        public static int CareerCash { get { return U.CareerCash; } }
        public static void UpdateCareerCash(int delta, bool save) { U.CareerCash += delta; Done(save); }
        public static void UnlockCar(string key, bool save) { U.Cars[key] = true; Done(save); }
        public static void LockCar(string key, bool save) { U.Cars[key] = false; Done(save); }
        public static bool IsCarUnlocked(string key) { return U.Cars.TryGetValue(key, out bool v) && v; }
        public static void UpgradeCar(string key, int level, bool save) { U.Upgrades[key] = level; Done(save); }
        public static int GetCarUpgradeLevel(string key) { return U.Upgrades.TryGetValue(key, out int v) ? v : 0; }
        public static void UnlockChampionship(string name, bool save) { if (!U.Championships.Contains(name)) U.Championships.Add(name); Done(save); }
        public static bool IsChampionshipUnlocked(string name) { return U.Championships.Contains(name); }
        public static void SetWinningsMultiplier(float multiplier, bool save) { U.WinningsMultiplier = multiplier; Done(save); }
        public static void UnlockAllTheThings(bool save) { U.AllTheThings = 1; Done(save); }
        public static void UnlockCars(bool save) { U.UnlockCars = 1; Done(save); }
        public static void UnlockQuickRace(bool save) { U.UnlockQuickRace = 1; Done(save); }
        public static void UpdateProgress(int championship, int[] progress, bool save) { U.ChampionshipProgress[championship] = new List<int>(progress); Done(save); }
        public static int[] GetProgress(int championship) { return U.ChampionshipProgress.TryGetValue(championship, out List<int> p) ? p.ToArray() : new int[0]; }
    }

    public static class ServerAssistant
    {
        public static void Init(Action callback) { callback(); }
    }

    public class InitialiseGameService
    {
        public static InitialiseGameService Instance = new InitialiseGameService();
        public void Initialise(Action callback) { UnityEngine.Debug.Log("Game service: not available"); callback(); }
    }
}

namespace LANTAVAN.Utilities
{
    public static class FileIO
    {
        public static T Deserialize<T>(string json) { return JsonSerializer.Deserialize<T>(json); }
    }
}
