/*
 * Tests the multiplayer menus, lobby and race. Mp writes a saved player name of Tester into a
 * fresh data folder, opens multiplayer from the main menu, plays the steps, then shows and quits.
 * It splits the output at each show, so index 0 is everything before the first show. If every step
 * is a string, the steps run in a separate process. Any Action step makes the whole list run in
 * this process through RunHere, where Peer calls a script's network handler as another device
 * would, and InFrench runs a step under a culture that writes a decimal comma. A test that changes
 * static game state in a step must set it back itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MultiplayerTests
{
    /// <summary>
    /// Host chooses wifi and hosts a lobby. Race adds ready, start and 15 seconds, which the race
    /// test expects to be enough for the track scene. Both arrays are only read: Concat builds new
    /// arrays from them.
    /// </summary>
    static readonly object[] Host = { "tap MultiplayerState.TappedWifi", "wait 1", "tap MultiplayerState.TappedHost", "wait 1" };
    static readonly object[] Race = Host.Concat(new[] { "tap MultiplayerState.TapReady", "tap MultiplayerState.StartGame", "wait 15" }).ToArray();

    // Opens multiplayer with the saved name Tester, plays the steps (in this process where one is the test's own call);
    // the result is split at each "show".
    static string[] Mp(params object[] steps)
    {
        using (var play = new Play())
        {
            // Written before the run, so the game starts with Tester as the saved name.
            File.WriteAllText(Path.Combine(play.Data, "prefs.json"), "{\"playerName\": \"Tester\"}");
            // The closing show puts the end state in the last chunk. Quit stops the separate
            // process, and RunHere clears the quit request afterwards.
            object[] all = new object[] { "wait 5", "tap MainMenuState.Multiplayer", "wait 2" }.Concat(steps).Concat(new[] { "show", "quit" }).ToArray();
            // Cast is reached only when no step is an Action. Splitting on the echoed "> show"
            // means o[1] holds the first show's output plus everything logged until the next show.
            return (steps.Any(s => s is Action) ? play.RunHere(all) : play.Run(all.Cast<string>().ToArray())).Split("> show");
        }
    }

    // What another peer's game sends to this one's script.
    static Action Peer<T>(Action<T> message) where T : UnityEngine.Object { return () => message(UnityEngine.Object.FindObjectOfType<T>()); }

    // A step on a device whose locale writes a decimal comma.
    static Action InFrench(Action step)
    {
        return () =>
        {
            CultureInfo was = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            // The culture is restored in finally, so a failing step does not leave fr-FR for later
            // tests. Under fr-FR, float formatting and parsing use a comma, which tests the
            // dot-separated messages.
            try { step(); } finally { CultureInfo.CurrentCulture = was; }
        };
    }

    [Fact]
    public void OpensWithTheSavedNameAndANameTheFilterFlagsSavesPlayer()
    {
        // SaveName replaces a name that the filter flags with Player. prefs prints this inside
        // o[1], and the next show prints it in o[2].
        string[] o = Mp("show", "tap MultiplayerState.SaveName Bloody Fool", "prefs");
        Assert.Contains("state: MultiplayerState", o[1]);
        Assert.Contains("ChooseConnection/Name: Tester", o[1]);
        Assert.Contains("playerName = Player", o[1]);
        Assert.Contains("ChooseConnection/Name: Player", o[2]);
    }

    [Fact]
    public void WifiFindsNoGameHostingShowsTheLobbyAndItsSettingsChange()
    {
        // In a game open to clients older than 1.5 the car sent is rolled back to the first; the player's choice stays.
        string[] o = Mp("tap MultiplayerState.TappedWifi", "wait 3", "show", "tap MultiplayerState.TappedHost", "wait 1", "show",
            "tap MultiplayerState.TrackArrowRight", "tap MultiplayerState.ToggleLaps", (Action)(() => GameManager.minClientVersion = "1.4"),
            InFrench(() => Program.Line("tap MultiplayerState.ToggleCar")), "tap MultiplayerState.ToggleCar");
        // The step changed a shared static in this process, so it is reset here to keep later
        // tests on the current version.
        GameManager.minClientVersion = GameManager.gameVersion;
        Assert.Contains("Searching/Text: No game found, searching", o[1]);
        Assert.Contains("NetService.StartSession LocalNetwork as Server", o[1]);
        // o[2] is the fresh lobby: the default track and laps, with only the host as Player0.
        Assert.Contains("MatchSettings/Track: Island (Day)", o[2]);
        Assert.Contains("MatchSettings/Laps: x5", o[2]);
        Assert.Contains("Player0/Name: Tester", o[2]);
        Assert.DoesNotContain("Player1/", o[2]);
        // o[3] is after the track arrow, the laps toggle and two car toggles, one of them under
        // fr-FR.
        Assert.Contains("MatchSettings/Track: Island (Night)", o[3]);
        Assert.Contains("MatchSettings/Laps: x1", o[3]);
        Assert.Contains("MatchSettings/Player0/Car: Pickup", o[3]);
        // The rollback is logged by the toggles that run after the second show, so it lands in
        // o[2] rather than o[3].
        Assert.Contains("ROLLING BACK CAR VERSION", o[2]);
        Assert.DoesNotContain("Exception", o[2]);
    }

    [Fact]
    public void TheLobbyTakesTheOthersSettingsAndPlayersAndWaitsForThemToBeReady()
    {
        // Peer resolves its target with FindObjectOfType when the step runs, so these steps come
        // after Host has opened the lobby. Two race-info messages and two player-info messages
        // from one address are delivered before the show.
        string[] o = Mp(Host.Concat(new object[] {
            Peer<MultiplayerGUI>(g => g.RecieveRaceInfoNetworkMessage("4;2;7")), Peer<MultiplayerGUI>(g => g.RecieveRaceInfoNetworkMessage("40;0;3")),
            Peer<MultiplayerGUI>(g => g.RecievePlayerInfoNetworkMessage("10.0.0.2;Guest;1;2;False;g")),
            Peer<MultiplayerGUI>(g => g.RecievePlayerInfoNetworkMessage("10.0.0.2;Guest2;1;2;False;g")),
            "tap MultiplayerState.TapReady", "tap MultiplayerState.StartGame", "wait 3" }).ToArray());
        Assert.Contains("MatchSettings/Track: Desert (Night)", o[1]);
        Assert.Contains("MatchSettings/Laps: x7", o[1]);
        Assert.Contains("MatchSettings/Upgrades: High", o[1]);
        Assert.Contains("Player1/Name: Guest2", o[1]);
        Assert.Contains("Player1/Status: Waiting...", o[1]);
        // The second player message from the same address must replace the first guest rather than
        // add a Player2 row.
        Assert.DoesNotContain("Player2/", o[1]);
        // With the guest still waiting, StartGame must leave the scene at MainMenu after three
        // seconds.
        Assert.Contains("scene: MainMenu", o[1]);
    }

    [Fact]
    public void BluetoothCannotBePressedAndOnlineSaysItIsNotAvailable()
    {
        string[] o = Mp("tap MultiplayerState.TappedBluetooth", "tap MultiplayerState.TappedOnline", "wait 11");
        // Bluetooth has no button, so the tap only prints a notice, which lands in o[0] before any
        // show. The online error shows within the 11 seconds waited.
        Assert.Contains("! no button for MultiplayerState.TappedBluetooth", o[0]);
        Assert.Contains("Error/Text: Couldn't configure online.", o[1]);
    }

    [Fact]
    public void ReadyAndStartRacesTheLobbysOnePlayer()
    {
        string[] o = Mp(Race);
        Assert.Contains("scene: Track1", o[1]);
        Assert.Contains("/MPNameText0: Tester", o[1]);
        Assert.Contains("RecievePlayerReadyToStart> 127.0.0.1 ALL READY", o[0]);
        // With one player in the lobby, exactly one car is activated as the local player and no
        // second car number is logged.
        Assert.Single(Regex.Matches(o[0], "initialiseCarData. Activate isLocalPlayer"));
        Assert.DoesNotContain("car num = 1", o[0]);
    }

    [Fact]
    public void AnotherPlayersCarLeavesTheRaceOnceWhenTheyDisconnect()
    {
        // The same disconnect is delivered twice, and the car must leave only once.
        Action left = Peer<GlobalEventController>(g => g.OnNetServerPlayerDisconnected("10.0.0.2"));
        string[] o = Mp(Host.Concat(new object[] { Peer<MultiplayerGUI>(g => g.RecievePlayerInfoNetworkMessage("10.0.0.2;Guest;1;2;True;g")),
            "tap MultiplayerState.TapReady", "tap MultiplayerState.StartGame", "wait 5", Peer<GlobalEventController>(g => g.RecieveLevelWasLoadedForPlayer("10.0.0.2")),
            "wait 5", InFrench(Peer<GlobalEventController>(g => g.RecieveEndOfRaceTime("1;83.25;20.5"))), "show", left, left }).ToArray());
        Assert.Equal(83.25f, GlobalEventController.raceStore[1]);
        Assert.Equal(20.5f, GlobalEventController.lapStore[1]);
        Assert.Contains("---- Adding network controller", o[0]);
        Assert.Contains("/MPNameText1: Guest", o[1]);
        Assert.Single(Regex.Matches(o[1], "car disconnected"));
        // o[2] is the closing show after both disconnects, with the guest's name text gone.
        Assert.DoesNotContain("MPNameText1", o[2]);
    }

    [Fact]
    public void LeavingClosesTheSessionAndGoesBackToTheMenuOrTheLobby()
    {
        // In the lobby, TappedBack closes the session, then Escape returns to the main menu.
        string[] lobby = Mp(Host.Concat(new[] { "show", "tap MultiplayerState.TappedBack", "key Escape", "wait 2" }).ToArray());
        Assert.Contains("NetService.CloseSession", lobby[1]);
        Assert.Contains("state: MainMenuState", lobby[2]);
        string[] pause = Mp(Race.Concat(new[] { "key Escape", "show", "tap PauseState.TapExit", "wait 5" }).ToArray());
        Assert.Contains("state: PauseState", pause[1]);
        Assert.Contains("NetService.CloseSession", pause[1]);
        Assert.Contains("state: MainMenuState", pause[2]);
        // Race has no show of its own, so [1] is the closing show. A peer's all-quit message
        // during the race must return to the lobby with the host still as Player0.
        string again = Mp(Race.Concat(new object[] { Peer<GlobalEventController>(g => g.MPallQuit("x")), "wait 5" }).ToArray())[1];
        Assert.Contains("state: MultiplayerState", again);
        Assert.Contains("Player0/Name: Tester", again);
    }
}
