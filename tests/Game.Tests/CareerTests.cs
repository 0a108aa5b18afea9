/*
 * Drives the career menus end to end through a Play: With writes the user and prefs JSON into the
 * Play's data folder, Career wraps a script with the steps that open the career screen and a final
 * quit, and Run returns the printed output, which each test searches for labels, states and saved
 * values. Runs on one Play share its saved data, so a later Run starts from what an earlier one
 * kept. RunHere mixes script lines with actions run in between, after which some tests read the
 * game's static state directly.
 */
using System;
using System.IO;
using System.Linq;
using LANTAVAN.DataStore.Public;
using UnityEngine;
using Xunit;

public class CareerTests
{
    /// <summary>
    /// Both files are written before the Play is returned, so they are in place before its first
    /// Run; "{}" gives an empty object.
    /// </summary>
    static Play With(string user, string prefs)
    {
        var play = new Play();
        File.WriteAllText(Path.Combine(play.Data, "user.json"), user);
        File.WriteAllText(Path.Combine(play.Data, "prefs.json"), prefs);
        return play;
    }

    /// <summary>
    /// The result is three lead lines, then the caller's lines, then "quit": two lines give an
    /// array of 6, with the lines at indices 3 and 4 and "quit" at 5.
    /// </summary>
    static string[] Career(params string[] lines)
    {
        var all = new string[lines.Length + 4];
        new[] { "wait 5", "tap MainMenuState.Career", "wait 3" }.CopyTo(all, 0);
        lines.CopyTo(all, 3);
        all[all.Length - 1] = "quit";
        return all;
    }

    [Fact]
    public void BrowsingMovesToTheNextCarAndKeepsIt()
    {
        using (var play = With("{}", "{\"tutorialCareer\": 1}"))
        {
            string down = play.Run(Career("tap CareerCarSelectState.TapDown", "wait 1", "show"));
            Assert.Contains("CarName: Prototype", down);
            Assert.Contains("LockedText: Unlock in Anniversary Championship", down);
            // This second Run starts on the car the first one left, so two steps up land on Racer,
            // and prefs then show careerCar = 1.
            string up = play.Run(Career("tap CareerCarSelectState.TapUp", "wait 1", "tap CareerCarSelectState.TapUp", "wait 1", "show", "prefs"));
            Assert.Contains("CarName: Racer", up);
            Assert.Contains("careerCar = 1", up);
        }
    }

    [Fact]
    public void BuyingACarPaysItsPriceAndKeepsItNotEnoughCashChangesNothing()
    {
        // The prefs start the browse at car 12 with 20000 cash; one step up shows the 4WD at
        // 15000, which TapCarPurchase buys.
        using (var play = With("{\"CareerCash\": 20000}", "{\"tutorialCareer\": 1, \"careerCar\": 12}"))
        {
            string buy = play.Run(Career("tap CareerCarSelectState.TapUp", "wait 1", "show", "tap CareerCarSelectState.TapBuyCar", "wait 1", "show",
                "tap CareerCarSelectState.TapCarPurchase"));
            Assert.Contains("CarName: 4WD", buy);
            Assert.Contains("BuyPrice: $15,000", buy);
            Assert.Contains("Confirm/Text: Buy this car for $15,000?", buy);
            // 20000 - 15000 leaves 5000, below the next car's 30000, so that purchase is refused
            // and only the 4WD is saved as unlocked.
            string next = play.Run(Career("tap CareerCarSelectState.TapUp", "wait 1", "tap CareerCarSelectState.TapBuyCar", "wait 1", "show", "prefs"));
            Assert.Contains("NotEnough/Text: Not enough cash: this car costs $30,000", next);
            Assert.Contains("\"CareerCash\":5000,", next);
            Assert.Contains("\"4WD_unlocked\":true", next);
            Assert.Contains("\"Muscle_unlocked\":false", next);
        }
    }

    [Fact]
    public void PaintCyclesTheCarsSkins()
    {
        using (var play = With("{}", "{\"tutorialCareer\": 1}"))
        {
            string out1 = play.Run(Career("tap CareerCarSelectState.TapPaint", "prefs", "tap CareerCarSelectState.TapPaint",
                "tap CareerCarSelectState.TapPaint", "tap CareerCarSelectState.TapPaint", "prefs"));
            // The output is split at the last "> prefs": the first part holds the skin after one
            // tap, the rest holds it after four taps, by which point the skin has come back to 1.
            int second = out1.LastIndexOf("> prefs");
            Assert.Contains("car_0_presentSkin = 2", out1.Substring(0, second));
            Assert.Contains("car_0_presentSkin = 1", out1.Substring(second));
        }
    }

    [Fact]
    public void GarageUpgradesPayAtOnceUndoRefundsAndSavingWritesTheDataStore()
    {
        using (var play = With("{\"CareerCash\": 20000}", "{\"tutorialCareer\": 1}"))
        {
            // The prefs lack tutorialUpgrades, so TapSelect opens TutorialState, which TapOkay
            // closes. Two upgrades of stat 3 cost 500 and 1000, giving 18500; Undo refunds both,
            // and a single upgrade then leaves 19500 with car1Speed at 1 once the save popup is
            // confirmed.
            string out1 = play.Run(Career("tap CareerCarSelectState.TapSelect", "wait 2", "show", "tap TutorialState.TapOkay", "wait 1",
                "tap CareerCarSelectState.TapUpgradeStat 3", "tap CareerCarSelectState.TapUpgradeStat 3", "show",
                "tap CareerCarSelectState.TapUndo", "tap CareerCarSelectState.TapUpgradeStat 3", "tap CareerCarSelectState.TapCars", "wait 1", "show",
                "tap CareerCarSelectState.TapPopupConfirm", "wait 1", "prefs"));
            Assert.Contains("state: TutorialState", out1);
            Assert.Contains("Cash: $18500", out1);
            Assert.Contains("Garage/Speed: $2000", out1);
            Assert.Contains("SavePopup/Text: Save upgrades?", out1);
            Assert.Contains("\"car1Speed\":1}", out1);
            Assert.Contains("\"CareerCash\":19500,", out1);
        }
    }

    [Fact]
    public void UpgradesStopAtTheCarsLimitAndResetClearsTheSameKeys()
    {
        // car1Speed starts at 4, so the first upgrade reaches the limit of 5 for 8000 (20000 to
        // 12000), the second changes nothing and the label reads MAXED; tutorialUpgrades skips the
        // tutorial step.
        using (var play = With("{\"CareerCash\": 20000, \"Upgrades\": {\"car1Speed\": 4}}", "{\"tutorialCareer\": 1, \"tutorialUpgrades\": 1}"))
        {
            string out1 = play.Run(Career("tap CareerCarSelectState.TapSelect", "wait 2", "tap CareerCarSelectState.TapUpgradeStat 3",
                "tap CareerCarSelectState.TapUpgradeStat 3", "show", "tap CareerCarSelectState.TapCars", "wait 1",
                "tap CareerCarSelectState.TapPopupConfirm", "wait 1", "prefs"));
            Assert.Contains("Garage/Speed: MAXED", out1);
            Assert.Contains("\"CareerCash\":12000,", out1);
            Assert.Contains("\"car1Speed\":5", out1);
            Assert.Contains("Social.ReportProgress Tuner 100", out1);
            // The lambda is cast to Action because it is passed among strings and has no type of
            // its own; ResetAllCarStats must write 0 for the existing car1Speed key without adding
            // a key for car 0.
            string reset = play.RunHere("wait 5", (Action)(() => MenuLogic.Instance.ResetAllCarStats()), "prefs");
            Assert.Contains("\"car1Speed\":0", reset);
            Assert.DoesNotContain("car0Speed", reset);
        }
    }

    [Fact]
    public void BuyingALockedChampionshipOpensItsCupsNotEnoughCashSaysSo()
    {
        // Championship 2 costs 25000, leaving 15000 of 40000, which is short of championship 3's
        // 35000; only "extended" is saved as bought.
        using (var play = With("{\"CareerCash\": 40000}", "{\"tutorialCareer\": 1}"))
        {
            string out1 = play.Run(Career("tap CareerCarSelectState.TapNext", "wait 2", "show", "tap ExtendedAdState.TapSkip", "wait 1", "show",
                "tap ChampionshipSelectState.TapChampionship 2", "wait 1", "tap ChampionshipSelectState.TapPurchase", "wait 2", "show",
                "tap CupSelectState.TapChangeChamp", "wait 1", "tap ChampionshipSelectState.TapChampionship 3", "wait 1", "show", "prefs"));
            Assert.Contains("state: ExtendedAdState", out1);
            Assert.Contains("Champ2/Locked/Cost: $25,000", out1);
            Assert.Contains("ChampTitle: Extended Championship", out1);
            Assert.Contains("NotEnough/Text: Not enough cash: this championship costs $35,000", out1);
            Assert.Contains("\"CareerCash\":15000,", out1);
            Assert.Contains("\"Championships\":[\"extended\"]", out1);
        }
    }

    [Fact]
    public void TheCareerAdSellsTheAnniversaryChampionship()
    {
        // The ad's buy path confirms 35000, leaves 5000 of 40000, saves "anniversary" and removes
        // championship 3's locked cost.
        using (var play = With("{\"CareerCash\": 40000}", "{\"tutorialCareer\": 1}"))
        {
            string out1 = play.Run(Career("tap CareerCarSelectState.TapNext", "wait 2", "tap ExtendedAdState.TapBuy", "wait 1", "show",
                "tap ExtendedAdState.TapConfirm", "wait 1", "show", "prefs"));
            Assert.Contains("Confirm/Text: Buy this championship for $35,000?", out1);
            Assert.Contains("state: ChampionshipSelectState", out1);
            Assert.DoesNotContain("Champ3/Locked/Cost", out1);
            Assert.Contains("\"CareerCash\":5000,", out1);
            Assert.Contains("\"Championships\":[\"anniversary\"]", out1);
        }
    }

    [Fact]
    public void CupSelectPagesThroughTheRacesAndLaunchesAnOpenOne()
    {
        using (var play = With("{\"WinningsMultiplier\": 2}", "{\"tutorialCareer\": 1}"))
        {
            // Paging right then left returns to page 1, where cup 0 is open and cup 1 locked;
            // tapping cup 0 must start a single game on Track4.
            string out1 = play.Run(Career("tap CareerCarSelectState.TapNext", "wait 2", "tap ExtendedAdState.TapSkip", "wait 1",
                "tap ChampionshipSelectState.TapChampionship 0", "wait 2", "tap CupSelectState.TapRight", "show", "tap CupSelectState.TapLeft", "show",
                "tap CupSelectPane.TapCup", "wait 3", "show"));
            Assert.Contains("PageNo: Page 2/30", out1);
            Assert.Contains("CupTitle: Beginner Cup", out1);
            Assert.Contains("Cup0/PrizeAmount: $200", out1);
            Assert.Contains("Cup1/LockOverlay/Text: LOCKED", out1);
            // Only the output after the last return to page 1 is checked, so the earlier page 2
            // cannot affect this assertion.
            Assert.DoesNotContain("Cup0/LockOverlay", out1.Substring(out1.LastIndexOf("PageNo: Page 1/30")));
            Assert.Contains("track num: 7 (Tarmac (Day))", out1);
            Assert.Equal(1, Count(out1, "GameManager.initGame()"));
            Assert.Contains("scene: Track4", out1);
        }
    }

    // The last race of the first championship has 12 laps: the HUD's lap counter takes a tens digit.
    [Fact]
    public void ARaceOfMoreThanNineLapsStarts()
    {
        // Builds championship 0's progress as 119 ones followed by a 9, 120 entries, so the Grand
        // Prix is the race that is open.
        using (var play = With("{\"ChampionshipProgress\": {\"0\": [" + string.Join(",", new int[119].Select(_ => 1)) + ",9]}}",
            "{\"tutorialCareer\": 1, \"hasSeenControlsTutorial\": 1}"))
        {
            string out1 = play.Run(Career("tap CareerCarSelectState.TapNext", "wait 2", "tap ExtendedAdState.TapSkip", "wait 1",
                "tap ChampionshipSelectState.TapChampionship 0", "wait 2", "tap CupSelectPane.TapCup Grand Prix", "wait 5"));
            Assert.Contains("initialise LapCounter: 12", out1);
            Assert.Contains("Application.loadedLevelName = Track5_Night", out1);
            Assert.DoesNotContain("Exception", out1);
        }
    }

    [Fact]
    public void UnlockingAllCupsSavesEveryChampionship()
    {
        using (var play = With("{}", "{}"))
        {
            // Every championship's progress must then hold no 0, the value for a race not yet
            // open.
            play.RunHere("wait 5", (Action)(() => GameManager.Script__GameManager.UnlockAllCareerCups()));
            for (int c = 0; c < GameManager.numChampionships; c++) Assert.DoesNotContain(0, GameStateAssistant.GetProgress(c));
        }
    }

    /// <summary>
    /// Splitting gives one piece more than the number of matches: "a x b x" split on "x" gives 3
    /// pieces, so 2.
    /// </summary>
    static int Count(string s, string part) { return s.Split(part).Length - 1; }

    // The race is not played here: its result is set as Base_GameLogic_NEW.RaceFinish leaves it (first place in
    // race 0 of the first championship, prize 100), then the results screen's way back: the flag and "Track_Empty".
    [Fact]
    public void AfterARaceWonTheCupScreenPaysAndOpensTheNextRace()
    {
        using (var play = With("{\"CareerCash\": 1000, \"WinningsMultiplier\": 2}", "{}"))
        {
            // The winnings of 100 are doubled by the multiplier of 2, so cash goes from 1000 to
            // 1200; progress becomes 1 for the race won, 9 for the race it opens and 0 for the one
            // after.
            play.RunHere("wait 5", (Action)(() =>
            {
                GameManager.game_Mode = gameMode.career;
                GameManager.cupCurrentChampionship = 0;
                GameManager.cupCurrentRace[0] = 0;
                GameManager.cupRaceProgressNewRank[0][0] = 1;
                GameManager.cupRaceWinnings = 100;
                GameManager.mainMenu_LaunchAtCareerCupSelect = true;
                Application.LoadLevel("Track_Empty");
            }), "wait 10");
            Assert.Equal(typeof(CupSelectState), StateMachine.currentState.GetType());
            Assert.Equal(1200, GameStateAssistant.CareerCash);
            // The cash box slid in for the count and out again.
            Assert.True(CupSelectState.GetInstance().cashObject.lerp.hidden);
            Assert.Equal(new[] { 1, 9, 0 }, GameStateAssistant.GetProgress(0)[..3]);
            Assert.True(CupSelectState.GetInstance().cupPanes[0].trophy.trophy.enabled);
            // The quick race track used by race 1 is unlocked too; the index is the absolute track
            // number less one.
            Assert.False(GameManager.quickraceTrackLocked[Math.Abs(GameManager.cupTrack[0][1]) - 1]);
        }
    }
}
