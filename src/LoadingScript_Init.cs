/*
 * On each launch, writes default settings that are missing and unlocks the starting cars, then
 * opens the main menu; it also holds a helper that pulls a country name out of an XML string.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LoadingScript_Init : MonoBehaviour
{
    public GameObject loadingScreen;

    [System.NonSerialized]
    public static bool adShownThisRun;

    public virtual void Awake()
    {
    }

    public virtual IEnumerator Start()
    {
        // Each key is written only when missing, so settings the player has already changed
        // survive later launches.
        if (!PlayerPrefs.HasKey("musicOn"))
        {
            PlayerPrefs.SetInt("musicOn", 1);
        }

        if (!PlayerPrefs.HasKey("musicVolume"))
        {
            PlayerPrefs.SetFloat("musicVolume", 0.5f);
        }

        if (!PlayerPrefs.HasKey("musicSlider"))
        {
            PlayerPrefs.SetInt("musicSlider", 8);
        }

        if (!PlayerPrefs.HasKey("soundOn"))
        {
            PlayerPrefs.SetInt("soundOn", 1);
        }

        if (!PlayerPrefs.HasKey("soundSlider"))
        {
            PlayerPrefs.SetInt("soundSlider", 8);
        }

        if (!PlayerPrefs.HasKey("soundVolume"))
        {
            PlayerPrefs.SetFloat("soundVolume", 1f);
        }

        if (!PlayerPrefs.HasKey("dynamicZoom"))
        {
            PlayerPrefs.SetInt("dynamicZoom", 1);
        }

        if (!PlayerPrefs.HasKey("controlScheme"))
        {
            PlayerPrefs.SetInt("controlScheme", 0);
        }

        if (!PlayerPrefs.HasKey("controlRight"))
        {
            PlayerPrefs.SetInt("controlRight", 0);
        }

        if (!PlayerPrefs.HasKey("controlAutoAccel"))
        {
            PlayerPrefs.SetInt("controlAutoAccel", 0);
        }

        // Checks the first four carDisplayName entries, each keyed as its name plus "_unlocked",
        // and calls UnlockCar with false for any not yet unlocked.
        for (int i = 0; i < 4; i++)
        {
            if (!LANTAVAN.DataStore.Public.GameStateAssistant.IsCarUnlocked(GameManager.carDisplayName[i] + "_unlocked"))
            {
                LANTAVAN.DataStore.Public.GameStateAssistant.UnlockCar(GameManager.carDisplayName[i] + "_unlocked", false);
            }
        }

        // One frame passes before MainMenu loads.
        yield return null;
        Application.LoadLevel("MainMenu");
    }

    public virtual string ParseLocation(string xml)
    {
        // Returns the text between the first <CountryName> and the next </CountryName>, so
        // "<r><CountryName>X</CountryName></r>" gives "X". With no closing tag, everything after
        // the opening tag comes back; with no opening tag the result is empty.
        if (xml.Contains("CountryName"))
        {
            string[] splitCountry = this.SplitOnString(xml, "<CountryName>");
            if (splitCountry.Length >= 2)
            {
                string[] countryCode = this.SplitOnString(splitCountry[1], "</CountryName>");
                if (countryCode.Length > 0)
                {
                    return countryCode[0];
                }
            }
        }

        return String.Empty;
    }

    public virtual string[] SplitOnString(string source, string split)
    {
        // StringSplitOptions.None keeps empty pieces, so index 1 is always the text right after
        // the first separator.
        return source.Split(new string[] { split }, StringSplitOptions.None);
    }
}
