    /*
     * Loads localized strings from a tab-separated text file in StreamingAssets into a shared
     * static array, taking one column per language, and serves them by row number through GetText.
     * Awake calls InitLanguage, which picks the language (system language, or debugLocale when
     * forceLocale is set) and then reads the file; SetLanguage with an argument switches language
     * and rereads it. GetText depends on ReadLanguageFile having run first, since languageText
     * starts null.
     */
    using UnityEngine;
using System;
[Serializable]
public class LanguageHandler : MonoBehaviour
{
    [NonSerialized]
    public static bool forceLocale;

    [NonSerialized]
    public static bool debugLocaleVerbose = true;
    [NonSerialized]
    public static SystemLanguage debugLocale;
    [NonSerialized]
    public static bool debugLanguage;
    [NonSerialized]
    public static SystemLanguage currentLanguage;
    [NonSerialized]
    public static String[] languageText;

    /// <summary>
    /// IDs at or beyond 450 return !!; IDs below that but past the last row read return null.
    /// </summary>
    public static String GetText(int stringID)
    {

        if (stringID >= languageText.Length)
        {
            return "!!";
		}
		else
		{
            if (debugLanguage) print("LanguageHandler: Received request for " + currentLanguage + " ID #" + stringID);
            return languageText[stringID];
		}        
	}

    public void Awake()
    {
        // Any non-zero debugLocale also acts as a switch for these trace prints.
        if (debugLocale != 0) print("LanguageHandler.Awake()");
        InitLanguage();
    }


    public static void InitLanguage()
    {
        if (debugLocale != 0) print("LanguageHandler.InitLanguage()");
        SetLanguage();
        ReadLanguageFile();
	}
	    
	

    public static void SetLanguage()
    {
		if (debugLocale != 0) print("LanguageHandler.SetLanguage()");
        if (!forceLocale)
            currentLanguage = Application.systemLanguage;
		else
			currentLanguage = debugLocale;
        if(debugLocale != 0)  print("LanguageHandler.currentLanguage = " + currentLanguage);
        // A forced locale bypasses the support check below and is used as is.
        if (forceLocale) return;

        // If the game does not support that language, force it to english
        if (Application.systemLanguage != SystemLanguage.English && 
            Application.systemLanguage != SystemLanguage.French &&
            Application.systemLanguage != SystemLanguage.Italian &&
            Application.systemLanguage != SystemLanguage.German &&
            Application.systemLanguage != SystemLanguage.Spanish &&
            Application.systemLanguage != SystemLanguage.Japanese &&
            Application.systemLanguage != SystemLanguage.Chinese &&
            Application.systemLanguage != SystemLanguage.Korean
			)
		{
            // The check reads the system language, so for example Russian falls back to English
            // here.
            currentLanguage = SystemLanguage.English;
		}
        if (debugLocale != 0)  print("LanguageHandler.SetLanguage() - Failed Language qualification, fallback set to English");

    }

    /// <summary>
    /// No support check here: an unlisted language keeps column 0 when the file is read.
    /// </summary>
    public static void SetLanguage(SystemLanguage newLanguage)
    {
        if (debugLocale != 0) print("LanguageHandler.SetLanguage( explicit )");
        currentLanguage = newLanguage;
        ReadLanguageFile();
	}
	

    public static void ReadLanguageFile()
    {
        if (debugLocale != 0) print("LanguageHandler.ReadLanguageFile()");            
        // Room for 450 rows; a file with more data rows makes the assignment throw
        // IndexOutOfRangeException.
        languageText = new String[450];
        System.IO.StreamReader file = new System.IO.StreamReader(Application.streamingAssetsPath + "/LanguageText.txt");
        String line = null;
        String[] allWords = null;
        int counter = 0;

        
        // The first line is read and discarded as a header, so the second line becomes ID 0.
        line = file.ReadLine();

        int languageArrayValue = 0;

        // Column index per language: English and any unlisted language use 0, German uses 3,
        // Chinese 7.
        if (currentLanguage == SystemLanguage.French) languageArrayValue = 1;
        if (currentLanguage == SystemLanguage.Italian) languageArrayValue = 2;
        if (currentLanguage == SystemLanguage.German) languageArrayValue = 3;
        if (currentLanguage == SystemLanguage.Spanish) languageArrayValue = 4;
        if (currentLanguage == SystemLanguage.Korean) languageArrayValue = 5;
        if (currentLanguage == SystemLanguage.Japanese) languageArrayValue = 6;
        if (currentLanguage == SystemLanguage.Chinese) languageArrayValue = 7;        

        while (line != null)
        {
            line = file.ReadLine();
            if (line == null)
            {
                break;
            }
            allWords = line.Split('\t');
            if (debugLocaleVerbose)  print("LanguageHandler.ReadLanguageFile(). Row#" + counter + ": " + line + " (Length " + allWords.Length + ")");

            // Rows with fewer tab fields than the chosen column get .. instead of text.
            if (languageArrayValue < allWords.Length)
                languageText[counter] = allWords[languageArrayValue];
            else
                languageText[counter] = "..";

            if (debugLocaleVerbose)  print("LanguageHandler.ReadLanguageFile() Extracted word " + languageText[counter] + " into languageText[" + counter + "]");

            counter++;
            
        }

        
        if (debugLocale != 0)  print("LanguageHandler.ReadLanguageFile() - Total languageText length = " + languageText.Length);

        file.Close();
        
        GC.Collect();
        
    }
}
