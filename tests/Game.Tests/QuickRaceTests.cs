/*
 * Drives the quick-race menus with scripted input lines and checks the text the game prints. Run
 * writes the prefs and user JSON into a fresh Play's data folder. It then puts six fixed lines
 * ahead of the caller's lines: these open quick race, show the first-visit tutorial and close it,
 * so each test's own lines start on the car screen. The tests read that prefix's show as Show(o,
 * 0), count their own shows from 1, and also search the whole output for prefs and analytics
 * lines.
 */
using System.IO;
using Xunit;
using static Play;

public class QuickRaceTests
{
    // From the main menu to the quick-race car screen; the first visit shows tutorial 0 and is closed here.
    static string Run(string prefs, string user, params string[] lines)
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), prefs);
            File.WriteAllText(Path.Combine(play.Data, "user.json"), user);
            // The array is six longer than the caller's lines because the prefix fills slots 0 to
            // 5 and the caller's lines are copied in from index 6; with no lines the run is the
            // prefix alone.
            var all = new string[lines.Length + 6];
            new[] { "wait 5", "tap MainMenuState.Quickrace", "wait 3", "show", "tap TutorialState.TapOkay", "wait 1" }.CopyTo(all, 0);
            lines.CopyTo(all, 6);
            return play.Run(all);
        }
    }

    [Fact]
    public void ChoosingACarSkipsLockedOnesPaintsAndGoesOnToTheTracks()
    {
        // Two Rights reach a car with no UnlockText (show 1), and two more reach one that has it
        // (2). Select there stays on the car screen (3). Two Lefts, Paint and Select then pick the
        // Pickup with skin 2 and reach the tracks (4). Escape goes back to the cars (5) and then
        // to the menu (6).
        string o = Run("{}", "{}", "tap QuickRaceCarState.Right", "tap QuickRaceCarState.Right", "show",
            "tap QuickRaceCarState.Right", "tap QuickRaceCarState.Right", "show", "tap QuickRaceCarState.Select", "wait 1", "show",
            "tap QuickRaceCarState.Left", "tap QuickRaceCarState.Left", "tap QuickRaceCarState.Paint", "tap QuickRaceCarState.Select", "wait 1",
            "show", "key Escape", "wait 1", "show", "key Escape", "wait 1", "show", "prefs", "quit");
        Assert.Contains("state: TutorialState", Show(o, 0));
        Assert.Contains("state: QuickRaceCarState", Show(o, 1));
        Assert.DoesNotContain("UnlockText", Show(o, 1));
        Assert.Contains("UnlockText: Unlock in Original Championship", Show(o, 2));
        Assert.Contains("state: QuickRaceCarState", Show(o, 3));
        Assert.Contains("Analytics: Quickrace:Car:Pickup-Skin2", o);
        Assert.Contains("state: QuickRaceTrackState", Show(o, 4));
        Assert.Contains("state: QuickRaceCarState", Show(o, 5));
        Assert.Contains("state: MainMenuState", Show(o, 6));
        Assert.Contains("car_2_presentSkin = 2", o);
        Assert.Contains("tutorialQuickrace = 1", o);
    }

    [Fact]
    public void TheTrackShowsItsBestLapAndALockedTrackDoesNotStart()
    {
        // The prefs give track 0 a best lap of 61.5 seconds, shown on Island by day as 1:01.50
        // (show 1). One Right keeps Island but at night, with no record (2). A second Right
        // reaches Desert, where Select leaves the scene on MainMenu and initGame is never printed
        // (3).
        string o = Run("{\"bestQRLapTimeForTrack0\": 61.5}", "{}", "tap QuickRaceCarState.Select", "wait 1", "show",
            "tap QuickRaceTrackState.Right", "show", "tap QuickRaceTrackState.Right", "tap QuickRaceTrackState.Select", "wait 2", "show", "quit");
        Assert.Contains("TrackName: Island\n", Show(o, 1));
        Assert.Contains("Time: Day", Show(o, 1));
        Assert.Contains("TrackRecord:  1:01.50", Show(o, 1));
        Assert.Contains("Time: Night", Show(o, 2));
        Assert.Contains("TrackRecord: -- --", Show(o, 2));
        Assert.Contains("TrackName: Desert", Show(o, 3));
        Assert.Contains("scene: MainMenu", Show(o, 3));
        Assert.DoesNotContain("initGame", o);
    }

    // The unlock-tracks purchase opens every track: the locked Desert then starts.
    [Fact]
    public void TheUnlockTracksPurchaseOpensEveryTrack()
    {
        string o = Run("{}", "{\"UnlockQuickRace\": 1}", "tap QuickRaceCarState.Select", "wait 1",
            "tap QuickRaceTrackState.Right", "tap QuickRaceTrackState.Right", "tap QuickRaceTrackState.Select", "wait 2", "show", "quit");
        Assert.Contains("Analytics: Quickrace:Map:Desert (Day)", o);
        Assert.Contains("scene: Track2\n", o);
    }
}
