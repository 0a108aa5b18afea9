using System.IO;
using Xunit;

public class PropsTests
{
    // A career race won with a fully upgraded car: the race and then the cup screen both look at "First".
    [Fact]
    public void WinningACareerRaceUnlocksFirstOnceAndNotTheNextTime()
    {
        using (var play = new Play())
        {
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), "{\"tutorialCareer\": 1, \"hasSeenControlsTutorial\": 1}");
            File.WriteAllText(Path.Combine(play.Data, "user.json"), "{\"Upgrades\": {\"car1Speed\": 5, \"car1Accel\": 5, \"car1Tires\": 5, \"car1Nitro\": 5}}");
            string[] race = { "wait 5", "tap MainMenuState.Career", "wait 3", "tap CareerCarSelectState.TapNext", "wait 2", "tap ExtendedAdState.TapSkip",
                "wait 1", "tap ChampionshipSelectState.TapChampionship 0", "wait 2", "tap CupSelectPane.TapCup", "wait 3", "hold RightShift",
                "wait 100", "show", "tap ResultsState.TapCareerContinue", "wait 6", "prefs", "quit" };
            string first = play.Run(race), next = play.Run(race);
            Assert.Contains("positionText: 1st", first);
            Assert.Contains("Attempting to unlock GameCenter achievement 'First'", first);
            Assert.Equal(2, first.Split("Social.ReportProgress First 100").Length);
            Assert.Contains("achievmentUnlocked_First = 1", first);
            Assert.Contains("Social.ReportProgress CupGet 25", first);
            Assert.Contains("positionText: 1st", next);
            Assert.DoesNotContain("achievement 'First'", next);
            Assert.DoesNotContain("ReportProgress First", next);
        }
    }
}
