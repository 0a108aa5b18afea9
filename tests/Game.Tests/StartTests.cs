/*
 * Starts the game from prepared data and checks the main menu and what it keeps across runs. The
 * first test runs twice in one Play so the second run reads what the first wrote. The second test
 * changes GameManager's static store flag, platform flag and price and level tables for a run in
 * this process, then puts them back in finally so later tests see the originals.
 */
using System;
using System.IO;
using LANTAVAN.DataStore.Public;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsToTheMainMenuAndKeepsWhatItWrote()
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), "{\"careerCash\": 500}");
            string first = play.Run("wait 5", "show", "prefs", "quit");
            Assert.Contains("state: MainMenuState", first);
            Assert.Contains("musicVolume = 0.5", first);
            // The lower-case careerCash from prefs is not printed as a pref. It shows up instead
            // as "CareerCash":500 in JSON form, and it does so again in the second run.
            Assert.DoesNotContain("careerCash =", first);
            Assert.Contains("\"CareerCash\":500", first);
            string second = play.Run("wait 5", "prefs", "quit");
            Assert.Contains("\"CareerCash\":500", second);
            Assert.Contains("musicVolume = 0.5", second);
        }
    }

    // A PC build without a store, started again after a first run (which wrote halfPrice): prices are halved again; of
    // two menu loads only the first gives the PC's cash.
    [Fact]
    public void AStorelessPcBuildHalvesPricesEachRunAndGivesItsCashOnce()
    {
        // Copies are kept because the run halves the shared price array in place; copying them
        // back in finally restores it even when an assertion fails.
        int[] prices = (int[])GameManager.carPurchasePrice.Clone();
        string[] levels = (string[])GameManager.levelFileName.Clone();
        GameManager.hasStore = false;
        GameManager.isPC = true;
        try
        {
            using (var play = new Play())
            {
                File.WriteAllText(Path.Combine(play.Data, "prefs.json"), "{\"halfPrice\": 1}");
                play.RunHere("wait 5", (Action)(() => Application.LoadLevel("MainMenu")), "wait 5");
                Assert.Equal(prices[13] / 2, GameManager.carPurchasePrice[13]);
                Assert.Equal(50000, GameStateAssistant.CareerCash);
            }
        }
        finally
        {
            GameManager.hasStore = true;
            GameManager.isPC = false;
            prices.CopyTo(GameManager.carPurchasePrice, 0);
            levels.CopyTo(GameManager.levelFileName, 0);
        }
    }
}
