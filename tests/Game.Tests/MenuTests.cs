/*
 * Drives the game as a separate process through Play.Run, typing lines such as wait, tap, key,
 * show and prefs, and checks the printed output for the main menu flow: state changes, popups,
 * saved options, social rewards and the credits. Each test makes its own Play, so it runs in a
 * fresh data folder that Dispose deletes. Shown reduces the output to the ordered names of the
 * states or scenes that each show printed, so a whole navigation path is compared as one string.
 * The credits test uses RunHere instead, because it calls MenuLogic directly in this process.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    // What "show" printed for the scene or the state, in order.
    static string Shown(string output, string what = "state: (\\w+)State")
    {
        // Joins capture group 1 of every match with commas, in output order; with the default
        // pattern, output that shows OptionsState and then MainMenuState gives "Options,MainMenu".
        // A pattern passed in needs one capture group, or every entry is an empty string.
        return string.Join(",", Regex.Matches(output, what).Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void MainMenuOpensStatesAndTheBackKeyReturnsThenQuits()
    {
        using (var play = new Play())
        {
            // Escape goes back one state at a time. From Options and from the social page it
            // returns to MainMenu, and from MainMenu it opens ConfirmQuit. The waits let each
            // change finish before show reads the state.
            string o = play.Run("wait 5", "tap MainMenuState.Options", "wait 2", "show", "key Escape", "wait 2", "show",
                "tap MainMenuState.Facebook", "wait 1", "show", "key Escape", "wait 1", "show",
                "key Escape", "wait 1", "show", "key Escape", "wait 1", "show",
                "key Escape", "wait 1", "tap ConfirmQuitState.TapConfirm", "show");
            // Six names for seven shows. Escape on ConfirmQuit returns to MainMenu, and the last
            // Escape reopens the confirmation so TapConfirm can quit. The final show adds no name
            // because the game has already quit.
            Assert.Equal("Options,MainMenu,Facebook,MainMenu,ConfirmQuit,MainMenu", Shown(o));
            // TrimEnd drops the trailing newline, so the quit call must be the last thing printed.
            Assert.EndsWith("Application.Quit", o.TrimEnd());
        }
    }

    [Fact]
    public void PopupShowsItsTextsAndCancelOrEscapeCloseItWithoutTheCallback()
    {
        using (var play = new Play())
        {
            string o = play.Run("wait 5", "tap MainMenuState.TapSteam", "wait 1", "show", "key Escape", "wait 1", "show",
                "tap MainMenuState.TapSteam", "wait 1", "tap GenericPopup.TapCancel", "wait 1", "show", "prefs");
            Assert.Contains("titleTxt: Steam", o);
            Assert.Contains("subTxt: Follow us on Steam for 200 Career Cash!", o);
            Assert.Contains("/GenericPopup(Clone)/Button/Text: OK", o);
            // The popup is not a state, so all three shows name MainMenu whether the popup is
            // open, closed by Escape or cancelled. Its texts appear only once, while it is open.
            Assert.Equal("MainMenu,MainMenu,MainMenu", Shown(o));
            Assert.Single(Regex.Matches(o, "titleTxt"));
            // Closing without the OK button must neither open the page nor set the reward flag
            // that prefs would print.
            Assert.DoesNotContain("OpenURL", o);
            Assert.DoesNotContain("giftedForSocial", o);
        }
    }

    [Fact]
    public void OptionsWriteTheSettingsAndShowThem()
    {
        using (var play = new Play())
        {
            string o = play.Run("wait 5", "tap MainMenuState.Options", "wait 2", "show", "tap OptionsView.FlipControls",
                "tap OptionsView.AutoAccelerate", "tap OptionsView.ShakeToNitro", "tap OptionsView.ControlsLeft", "show",
                "tap OptionsView.SetupPanel 0", "tap OptionsView.OnSoundChanged 0.3", "tap OptionsView.OnMusicChanged 0.2",
                "tap OptionsView.OnGameMusicToggled", "show", "prefs", "tap OptionsState.TapMenu", "wait 2", "show");
            // The first show prints Flip as OFF and the show after FlipControls prints it as ON,
            // so both lines must be present.
            Assert.Contains("Controls/Flip: OFF", o);
            Assert.Contains("Controls/Flip: ON", o);
            Assert.Contains("Controls/AutoAccel: ON", o);
            Assert.Contains("Controls/ShakeNitro: ON", o);
            Assert.Contains("Audio/Music: OFF", o);
            Assert.Contains("Ambience recieved Change Volume Command! Volume set to 0.3", o);
            // Each control tapped above must be saved under its preference key by the time prefs
            // runs, which is before TapMenu leaves Options.
            foreach (string pref in new[] { "controlRight = 1", "controlAutoAccel = 1", "user_settings_ShakeOn = 1", "controlScheme = 3",
                "soundVolume = 0.3", "musicVolume = 0.2", "user_settings_AudioOnNew = 0" })
                Assert.Contains(pref, o);
            Assert.Equal("Options,Options,Options,MainMenu", Shown(o));
        }
    }

    [Fact]
    public void SocialButtonsPayOnceAndOpenThePage()
    {
        using (var play = new Play())
        {
            string o = play.Run("wait 5", "tap MainMenuState.TapTwitter", "wait 1", "tap GenericPopup.TapButton", "wait 1", "prefs",
                "tap MainMenuState.TapGooglePlus", "wait 1", "show", "tap GenericPopup.TapButton", "wait 1", "prefs",
                "tap MainMenuState.TapGameCenter");
            Assert.Contains("OpenURL: http://twitter.com/#!/ExampleStudio", o);
            Assert.Contains("OpenURL: https://plus.google.com/PROFILE_ID/posts", o);
            Assert.Contains("subTxt: You are about to open Google+, proceed?", o);
            Assert.Contains("giftedForSocial = 1", o);
            // Both prefs outputs read 200 cash, so the second social OK pays nothing more once
            // giftedForSocial is set.
            Assert.Equal(2, Regex.Matches(o, "\"CareerCash\":200,").Count);
            Assert.Contains("GameCenter: showAchievements", o);
        }
    }

    [Fact]
    public void FacebookPageStaysLoggedOutLikesOnceAndGoesBack()
    {
        using (var play = new Play())
        {
            string o = play.Run("wait 5", "tap MainMenuState.Facebook", "wait 1", "tap FacebookState.ToggleLogin", "show",
                "tap FacebookState.Like", "wait 1", "tap GenericPopup.TapButton", "wait 1", "tap FacebookState.SetupPanel 1", "tap FacebookState.InviteToGame", "wait 1", "show",
                "tap GenericPopup.TapButton", "tap FacebookState.TapMenu", "wait 1", "show", "prefs");
            Assert.Contains("Facebook: not available", o);
            Assert.Contains("General/Login: Login", o);
            Assert.Contains("OpenURL: http://www.facebook.com/ExampleStudio", o);
            Assert.Contains("subTxt: Something went wrong, check internet connection", o);
            // ToggleLogin, Like and Invite all leave the state on the social page. Only TapMenu
            // returns to MainMenu.
            Assert.Equal("Facebook,Facebook,MainMenu", Shown(o));
            Assert.Contains("\"CareerCash\":200,", o);
        }
    }

    [Fact]
    public void CreditsScrollThenGoBackToTheMainMenu()
    {
        using (var play = new Play())
        {
            // The cast to Action makes RunHere call the credits directly in this process, because
            // no typed line reaches them.
            string o = play.RunHere("wait 5", (Action)(() => MenuLogic.Instance.ShowCredits()), "wait 3", "show", "wait 55", "show", "wait 10", "show", "prefs");
            // The credits scene is still showing at about 3 and 58 seconds, and MainMenu is back
            // by about 68 seconds.
            Assert.Equal("Track_Credits,Track_Credits,MainMenu", Shown(o, "scene: (\\w+)"));
            Assert.EndsWith("MainMenu", Shown(o));
            Assert.Contains("Credits = 1", o);
        }
    }
}
