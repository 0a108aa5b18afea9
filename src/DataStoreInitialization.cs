/*
 * Drives app startup as a chain of callbacks: Start keeps this object across scene loads and
 * initialises the game service, whose callback initialises the server assistant, whose callback
 * logs in, whose callback migrates data, after which the Loader scene is loaded. Migration reads
 * legacy PlayerPrefs keys, applies each positive value to GameStateAssistant and deletes the key,
 * so a later launch finds nothing to move. Championship progress is parsed from digit strings,
 * created with defaults or padded to the expected length before the user data is saved.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LANTAVAN.DataStore.Public;
using LANTAVAN.DataStore.Core;
using Object = UnityEngine.Object;


[Serializable]
public class DataStoreInitialization : MonoBehaviour {
    public DataStoreInitialization() : base() {}

    /// <summary>
    /// Turning off both portrait autorotations before choosing AutoRotation limits automatic
    /// rotation to the orientations still allowed.
    /// </summary>
    public void Awake()
    {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
        
    public void Start()
    {
        // Keeping this object alive matters because the login and save callbacks target it and
        // EndInit loads another scene.
        DontDestroyOnLoad(this);
        InitialiseGameService.Instance.Initialise( OnGameServiceSetup );
    }


    public void OnGameServiceSetup()
    {
        ServerAssistant.Init(OnInit);
    }

    public void OnInit()
    {
        UserAssistant.Login(OnLogin);
    }

    public void OnLogin(Result result)
    {
        // A failed login is only logged; migration and the scene load still follow.
        if (!result.isSuccessful) Debug.LogWarning(string.Format("Login Failed - {0} : {1}", result.statusCode, result.error)); 

        ValidateUserData(EndInit);
    }

    /// <summary>
    /// Each legacy key is handled the same way: if present, a positive value (exactly 1 for car
    /// unlocks and the championship) is applied, then the key is deleted either way, so zero or
    /// negative values are dropped.
    /// </summary>
    public void ValidateUserData(Action callback)
    {
        Debug.Log("ValidateUserData");

        if( PlayerPrefs.HasKey( "careerCash" ) )
        {
            if(PlayerPrefs.GetInt("careerCash") > 0)
            {
                Debug.Log("UNLOCKING CAREER CASH");
                GameStateAssistant.UpdateCareerCash(PlayerPrefs.GetInt("careerCash"), false);
            }
            PlayerPrefs.DeleteKey("careerCash");
        }

        if (PlayerPrefs.HasKey("cupRaceWinningsMultiplier"))
        {
            // Any stored multiplier above 1 becomes a fixed 2, so 1.5 and 3 both give 2f.
            if(PlayerPrefs.GetFloat("cupRaceWinningsMultiplier") > 1f)
            {
                Debug.Log("UPGRADING WINNINGS MULTIPLIER");
                GameStateAssistant.SetWinningsMultiplier(2f, false);
            }
            PlayerPrefs.DeleteKey("cupRaceWinningsMultiplier");
        }

        if (PlayerPrefs.HasKey("ownsAllTheThings"))
        {
            if(PlayerPrefs.GetInt("ownsAllTheThings") > 0)
            {
                Debug.Log("UNLOCKING ALL THE THINGS");
                GameStateAssistant.UnlockAllTheThings(false);
            }
            PlayerPrefs.DeleteKey("ownsAllTheThings");
        }

        if (PlayerPrefs.HasKey("ownsCarUnlocks"))
        {
            if(PlayerPrefs.GetInt("ownsCarUnlocks") > 0)
            {
                Debug.Log("UNLOCKING ALL CARS");
                GameStateAssistant.UnlockCars(false);
            }
            PlayerPrefs.DeleteKey("ownsCarUnlocks");
        }

        if (PlayerPrefs.HasKey("Unlock_Quickrace"))
        {
            if (PlayerPrefs.GetInt("Unlock_Quickrace") > 0)
            {
                Debug.Log("UNLOCKING QUICKRACE TRACKS");
                GameStateAssistant.UnlockQuickRace(false);
            }
            PlayerPrefs.DeleteKey("Unlock_Quickrace");
        }

        for(int i=0; i<GameManager.carDisplayName.Length; i++)
        {
            // Car keys are one-based: index 0 reads car1Tires, car1Nitro, car1Accel and car1Speed,
            // and the stored level is passed on unchanged.
            var carId = i + 1;

            if (PlayerPrefs.HasKey("car" + carId + "Tires"))
            {
                if(PlayerPrefs.GetInt("car" + carId + "Tires") > 0)
                {
                    Debug.Log("UPGRADING CAR TIRES: " + GameManager.carDisplayName[i] + ", to: " + PlayerPrefs.GetInt("car" + carId + "Tires"));
                    GameStateAssistant.UpgradeCar("car" + carId + "Tires", PlayerPrefs.GetInt("car" + carId + "Tires"), false);
                }
                PlayerPrefs.DeleteKey("car" + carId + "Tires");
            }
            if (PlayerPrefs.HasKey("car" + carId + "Nitro"))
            {
                if(PlayerPrefs.GetInt("car" + carId + "Nitro") > 0 )
                {
                    Debug.Log("UPGRADING CAR NITRO: " + GameManager.carDisplayName[i] + ", to: " + PlayerPrefs.GetInt("car" + carId + "Nitro"));
                    GameStateAssistant.UpgradeCar("car" + carId + "Nitro", PlayerPrefs.GetInt("car" + carId + "Nitro"), false);
                }
                PlayerPrefs.DeleteKey("car" + carId + "Nitro");
            }
            if (PlayerPrefs.HasKey("car" + carId + "Accel"))
            {
                if(PlayerPrefs.GetInt("car" + carId + "Accel") > 0)
                {
                    Debug.Log("UPGRADING CAR ACCEL: " + GameManager.carDisplayName[i] + ", to: " + PlayerPrefs.GetInt("car" + carId + "Accel"));
                    GameStateAssistant.UpgradeCar("car" + carId + "Accel", PlayerPrefs.GetInt("car" + carId + "Accel"), false);
                }
                PlayerPrefs.DeleteKey("car" + carId + "Accel");
            }
            if (PlayerPrefs.HasKey("car" + carId + "Speed"))
            {
                if(PlayerPrefs.GetInt("car" + carId + "Speed") > 0)
                {
                    Debug.Log("UPGRADING CAR SPEED: " + GameManager.carDisplayName[i] + ", to: " + PlayerPrefs.GetInt("car" + carId + "Speed"));
                    GameStateAssistant.UpgradeCar("car" + carId + "Speed", PlayerPrefs.GetInt("car" + carId + "Speed"), false);
                }
                PlayerPrefs.DeleteKey("car" + carId + "Speed");
            }

            
            // Unlock keys use the car's display name plus _unlocked, and only a value of exactly 1
            // unlocks; other values are deleted without effect.
            if (PlayerPrefs.HasKey(GameManager.carDisplayName[i] + "_unlocked"))
            {
                if(PlayerPrefs.GetInt(GameManager.carDisplayName[i] + "_unlocked") == 1)
                {
                    Debug.Log("UNLOCKING CAR: " + GameManager.carDisplayName[i]);
                    GameStateAssistant.UnlockCar(GameManager.carDisplayName[i] + "_unlocked", false);
                }
                PlayerPrefs.DeleteKey(GameManager.carDisplayName[i] + "_unlocked");
            }
        }

        if (PlayerPrefs.HasKey("newCareerPurshased"))
        {
            if(PlayerPrefs.GetInt("newCareerPurshased") == 1)
                GameStateAssistant.UnlockChampionship("extended", false);
            PlayerPrefs.DeleteKey("newCareerPurshased");
        }

        // Clear Old Progress
        for(int i=0; i<GameManager.totalCupPages.Length; i++)
        {
            // Cup 0 uses cupRaceProgress and cup 2 uses cupRaceProgress2; the loop runs over
            // totalCupPages but indexes cupSelectionPageNames and racesInCup by the same i, so
            // those arrays need at least as many entries.
            var keyName = "cupRaceProgress";
            // Four slots per page name; three names give an expected length of 12.
            var progressLength = 4 * GameManager.cupSelectionPageNames[i].Length;

            if (i > 0) keyName += i.ToString();

            if (PlayerPrefs.HasKey(keyName))
            {
                // Each character is one score digit, so 9000 becomes 9, 0, 0, 0; int.Parse throws
                // on any non-digit character.
                var savedProgress = PlayerPrefs.GetString(keyName);
                Debug.Log("ProgressString for cup " + i + ": " + savedProgress);

                var newProgress = new List<int>();

                for (var j=0; j<savedProgress.Length; j++)
                {
                    int score = int.Parse(savedProgress.Substring(j, 1));
                    newProgress.Add(score);
                }

                // Mismathc Protection
                if(newProgress.Count < progressLength)
                {
                    // Short lists are padded with zeros up to progressLength; longer ones are kept
                    // whole.
                    Debug.LogWarning("Progress PlayerPref mismatch, correcting championship: " + i);
                    while(newProgress.Count < progressLength) newProgress.Add(0);
                }

                GameStateAssistant.UpdateProgress(i, newProgress.ToArray(), false);
                // Deleting after UpdateProgress means the string is migrated only once.
                PlayerPrefs.DeleteKey(keyName);
            }
            else if(!UserAssistant.User.ChampionshipProgress.ContainsKey(i))
            {
                // Default Cup Data
                var newProgress = new List<int>();
                // New cups get 9 for every race in the first group and 0 elsewhere; racesInCup {2,
                // 3} gives 9, 9, 0, 0, 0, a length set by racesInCup rather than progressLength.
                var firstScore = 9;

                for (var j=0; j<GameManager.racesInCup[i].Length; j++)
                    for (var k=0; k<GameManager.racesInCup[i][j]; k++)
                        newProgress.Add(j == 0 ? firstScore : 0);
                
                GameStateAssistant.UpdateProgress(i, newProgress.ToArray(), false);
            }
            else if(UserAssistant.User.ChampionshipProgress.ContainsKey(i) && UserAssistant.User.ChampionshipProgress[i].Count < progressLength)
            {
                // Mismathc Protection
                Debug.LogWarning("Progress data mismatch, correcting championship: " + i);
                while(UserAssistant.User.ChampionshipProgress[i].Count < progressLength) UserAssistant.User.ChampionshipProgress[i].Add(0);
            }
        }

        // The lambda ignores its result, so once Save invokes it the callback runs whatever the
        // save outcome.
        UserAssistant.Save(result => callback());
    }

    public void EndInit()
    {
        // The scene is loaded by name and must be in the build; this object survives the load.
        Application.LoadLevel("Loader");
    }
}
