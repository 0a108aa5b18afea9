/*
 * Drives whole races with scripted input and checks results, saved prefs, score reports and
 * pausing. Run writes only prefs.json into a fresh Play and passes the lines on. Values and
 * Between narrow the printed output so that an assertion can look at one label or at what one
 * stretch of input produced. The career test instead runs the same script twice in one Play, so
 * the second run starts from what the first saved.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Play;

// Races on the placeholder track, driven as a user does: the accelerator is held (RightShift; the arrows steer).
// Out of bounds past each corner the game's own respawn turns a car that is not steered onto the next side.
public class RaceTests
{
    static string Run(string prefs, params string[] lines)
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), prefs);
            return play.Run(lines);
        }
    }

    static string[] Values(string shown, string label)
    {
        // Each output line holding "/label: " yields its text after the first ": ", in output
        // order: "…/positionLabel: 3" gives "3". The leading slash makes the label a whole path
        // segment, so labels that only end the same way are not picked.
        return shown.Split('\n').Where(l => l.Contains("/" + label + ": ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
    }

    // Between two typed lines of the output.
    static string Between(string output, string from, string to)
    {
        // From must be in the output and to must follow it; otherwise an index is -1 and Substring
        // or IndexOf throws.
        int start = output.IndexOf("> " + from);
        return output.Substring(start, output.IndexOf("> " + to, start) - start);
    }

    // Island at night with the painted Pickup, raced again and paused; the results' "new race" comes back to that track, then that car.
    [Fact]
    public void AQuickRaceGoesFromTheTutorialToTheResultsRacesAgainAndKeepsTheBestLapTrackAndCar()
    {
        // Two Rights and Paint give the painted Pickup, and one track Right gives Island at night
        // (show 0 is its tutorial). The held RightShift runs 180 waits to the results (1). Race
        // again and then Escape pause the race (2). Resume runs to the second results (3), and new
        // race comes back to the track screen (4).
        string o = Run("{\"tutorialQuickrace\": 1}", "wait 5", "tap MainMenuState.Quickrace", "wait 2", "tap QuickRaceCarState.Right",
            "tap QuickRaceCarState.Right", "tap QuickRaceCarState.Paint", "tap QuickRaceCarState.Select", "wait 2", "tap QuickRaceTrackState.Right",
            "tap QuickRaceTrackState.Select", "wait 3", "show", "tap TutorialState.TapOkay", "wait 7", "hold RightShift", "wait 180",
            "show", "prefs", "tap ResultsState.TapQuickRaceRaceAgain", "wait 15", "key Escape", "show", "tap PauseState.TapResume", "wait 150",
            "show", "tap ResultsState.TapQuickRaceNewRace", "wait 6", "show", "tap QuickRaceTrackState.Menu", "wait 1",
            "tap QuickRaceCarState.Select", "wait 1", "quit");
        Assert.Contains("scene: Track1_Night\nstate: TutorialState", Show(o, 0));
        Assert.Contains("GameManager.initGame()\n            race_NumLaps = 5", o);
        Assert.Contains("game_Mode = quickRace", o);
        Assert.Contains("Analytics: Quickrace:Map:Island (Night)", o);
        Assert.Contains("initialise LapCounter: 5", o);
        string results = Show(o, 1);
        Assert.Contains("state: ResultsState", results);
        // Six positions mean six finishers. The total times must already be in ordinal string
        // order as shown.
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Values(results, "positionLabel"));
        string[] names = Values(results, "playerNameLabel"), laps = Values(results, "fastestLapLabel"), times = Values(results, "totalTimeLabel");
        Assert.Equal(times.OrderBy(t => t, StringComparer.Ordinal).ToArray(), times);
        int me = Array.IndexOf(names, "Player");
        Assert.Equal("Pickup", Values(results, "carNameLabel")[me]);
        // The player's row index me gives the ordinal: row 0 expects "1st", row 2 "3rd", and row 3
        // "4th", with "th" for every place after the third.
        Assert.Equal(new[] { me + 1 == 1 ? "1st" : me + 1 == 2 ? "2nd" : me + 1 == 3 ? "3rd" : (me + 1) + "th" }, Values(results, "positionText"));
        Assert.Equal(new[] { laps[me] }, Values(results, "lapRecordText"));
        Assert.Equal(new[] { times[me] }, Values(results, "trackRecordText"));
        Assert.Contains("bestQRLapTimeForTrack1 = ", o);
        // The race time goes to the leaderboard named after the track's scene, in hundredths of a second.
        Assert.Matches("Social.ReportScore Track1_Night [0-9]{4,5}\n", o);
        Assert.Contains("hasSeenControlsTutorial = 1", o);
        Assert.Contains("state: PauseState", Show(o, 2));
        // Back on the menu the game takes its loading overlay down.
        Assert.Contains("FadeLoadingImage", Between(o, "tap ResultsState.TapQuickRaceNewRace", "show"));
        string menu = Show(o, 4);
        Assert.Contains("scene: MainMenu\nstate: QuickRaceTrackState", menu);
        Assert.Contains("TrackName: Island\n", menu);
        Assert.Contains("Time: Night", menu);
        // The track screen's record for Island at night must equal the lap record on the second
        // results (show 3), so the best lap carries over from the race to the menu.
        Assert.Equal(Values(Show(o, 3), "lapRecordText"), Values(menu, "TrackRecord"));
        // Only output after the Menu tap is searched, so this analytics line must come from going
        // back to the car screen, not from the first pick.
        Assert.Contains("Analytics: Quickrace:Car:Pickup-Skin2", o.Substring(o.IndexOf("> tap QuickRaceTrackState.Menu")));
    }

    [Fact]
    public void PauseStopsTheRaceItsButtonsResumeRestartAndLeave()
    {
        // With both tutorials already seen, show 0 has no state. Return pauses the race (1) and
        // options show AutoAccel OFF (2). After resume, Escape pauses again (3). Restart reloads
        // Track1 with no state (4), and Exit leads to the track screen on MainMenu (5).
        string o = Run("{\"tutorialQuickrace\": 1, \"hasSeenControlsTutorial\": 1}", "wait 5", "tap MainMenuState.Quickrace", "wait 2",
            "tap QuickRaceCarState.Select", "wait 2", "tap QuickRaceTrackState.Select", "wait 3", "show", "hold RightShift", "wait 12",
            "key Return", "show", "wait 60", "tap PauseState.TapOptions", "wait 1", "show", "tap PauseState.TapCloseOptions",
            "tap PauseState.TapResume", "wait 10", "key Escape", "show", "tap PauseState.TapRestart", "wait 3", "show", "wait 12",
            "key Escape", "tap PauseState.TapExit", "wait 6", "show", "quit");
        Assert.Contains("state: none", Show(o, 0));
        Assert.Contains("state: PauseState", Show(o, 1));
        // No "Reset Car" line appears over the 60 waits while paused, but one does once play
        // resumes. That contrast is how the test sees the race held still.
        Assert.DoesNotContain("Reset Car", Between(o, "key Return", "tap PauseState.TapResume"));
        Assert.Contains("Controls/AutoAccel: OFF", Show(o, 2));
        Assert.Contains("Reset Car", Between(o, "tap PauseState.TapResume", "key Escape"));
        Assert.Contains("state: PauseState", Show(o, 3));
        Assert.Contains("scene: Track1\nstate: none", Show(o, 4));
        // Splitting gives one more piece than the marker's count, so 2 means Init ran once at the
        // start and once on Restart.
        Assert.Equal(2, o.Split("BaseGameLogic:Init").Length - 1);
        Assert.Contains("scene: MainMenu\nstate: QuickRaceTrackState", Show(o, 5));
    }

    // A career race won with a fully upgraded car, run twice: the race and then the cup screen both look at "First".
    [Fact]
    public void ACareerRacePaysThePlaceAndThePickupsIntoTheCupScreenAndUnlocksFirstOnce()
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), "{\"tutorialCareer\": 1, \"hasSeenControlsTutorial\": 1}");
            File.WriteAllText(Path.Combine(play.Data, "user.json"), "{\"Upgrades\": {\"car1Speed\": 5, \"car1Accel\": 5, \"car1Tires\": 5, \"car1Nitro\": 5}}");
            string[] race = { "wait 5", "tap MainMenuState.Career", "wait 3", "tap CareerCarSelectState.TapNext", "wait 2", "tap ExtendedAdState.TapSkip",
                "wait 1", "tap ChampionshipSelectState.TapChampionship 0", "wait 2", "tap CupSelectPane.TapCup", "wait 3", "hold RightShift",
                "wait 100", "show", "tap ResultsState.TapCareerContinue", "wait 6", "show", "prefs", "quit" };
            // Both runs share one Play and its data folder, so next starts from what o saved,
            // including the unlocked First achievement.
            string o = play.Run(race), next = play.Run(race);
            string results = Show(o, 0);
            Assert.Contains("scene: Track4\nstate: ResultsState", results);
            Assert.Contains("careerTrackNameText: Tarmac", results);
            Assert.Equal(2, Values(results, "playerNameLabel").Length);
            Assert.Equal(new[] { "1st" }, Values(results, "positionText"));
            // Substring(1) drops the "$": "$100" gives 100. Pickups must come in steps of 50 and
            // the total must be their sum, for example $100 + $150 = $250.
            int prize = int.Parse(Values(results, "careerPrizeText")[0].Substring(1)), pickups = int.Parse(Values(results, "careerPickupsText")[0].Substring(1));
            Assert.Equal(100, prize);
            Assert.Equal(0, pickups % 50);
            Assert.Equal(new[] { "$" + (prize + pickups) }, Values(results, "careerTotalText"));
            // The cup screen pays what the finish added up (pickups taken after it show on the results only).
            string won = o.Split("total winnings: ")[1].Split('\n')[0];
            Assert.Contains("state: CupSelectState", Show(o, 1));
            Assert.Equal(new[] { "$" + won }, Values(Show(o, 1), "Cash"));
            Assert.Contains("Attempting to unlock GameCenter achievement 'First'", o);
            // Two pieces means the First progress report appears exactly once in the first run.
            Assert.Equal(2, o.Split("Social.ReportProgress First 100").Length);
            Assert.Contains("achievmentUnlocked_First = 1", o);
            Assert.Contains("Social.ReportProgress CupGet 25", o);
            Assert.Contains("positionText: 1st", next);
            Assert.DoesNotContain("achievement 'First'", next);
            Assert.DoesNotContain("ReportProgress First", next);
        }
    }
}
