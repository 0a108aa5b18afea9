using System.IO;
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
            Assert.DoesNotContain("careerCash =", first);
            Assert.Contains("\"CareerCash\":500", first);
            string second = play.Run("wait 5", "prefs", "quit");
            Assert.Contains("\"CareerCash\":500", second);
            Assert.Contains("musicVolume = 0.5", second);
        }
    }
}
