/*
 * Runs the multiplayer lobby. It keeps a static list of connected players and static race settings
 * (track, difficulty, laps) that outlive a scene load, starts network sessions in the chosen mode,
 * and trades player and race data as string messages through NetService. Handlers subscribed in
 * OnEnable rebuild or update the list when the server starts, a client connects, a player joins or
 * leaves, or the link drops. Each frame Update copies the list into MenuLogic's four entry slots
 * and its all-ready flag; the Display methods draw an immediate-mode version of the same menus.
 * Launching broadcasts HostLaunchGame, which hands the list and settings to GameManager and loads
 * the track level.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class MultiplayerGUI : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance; Awake overwrites it with the length of MenuLogic's
    /// quickRaceCars array.
    /// </summary>
    public static int kMaxNumTypeCars = 4;
    public static int kMaxNumCarSkins = 4;
    /// <summary>
    /// Scale for every GUI rectangle: 1, or 2 once Awake sees a screen at least 960 pixels wide, so
    /// a 100x50 button becomes 200x100.
    /// </summary>
    private float _resolutionMultiplier = 1;
    /// <summary>
    /// Static local name sent in player entries; replaced by the name field, PlayerPrefs
    /// "playerName" (default "Player") or the GameCenter facilitator, depending on the entry path.
    /// </summary>
    private static string _localPlayerName = "LocalPlayerName";

    /// <summary>
    /// Last state passed to ChangeMenuState, which also forwards each new state to MenuLogic.
    /// </summary>
    private MultiplayerGUIState _menuState;

    /// <summary>
    /// Static choice of transport, set by the mode buttons and Set*Mode methods and read by
    /// HostGame, JoinGame and FacilitateOnline.
    /// </summary>
    private static NetService.ConnectionMode _chosenConnectionMode;

    /// <summary>
    /// The race settings are static so they survive a level load. Track ranges 1..11 and difficulty
    /// 0..2 (both enforced when received); the lobby button cycles laps through 3..9. Init restores
    /// 1, 0 and 5.
    /// </summary>
    public static int _raceSettingsTrack = 1;
    public static int _raceSettingsDifficulty = 0;
    public static int _raceSettingsNumLaps = 5;
    
    /// <summary>
    /// Static player list, sorted again after every add or remove, so an entry's index can change.
    /// It is null until Awake creates it and after ClearPlayers; the members that walk it do not
    /// test for null.
    /// </summary>
    private static UnityScript.Lang.Array _connectedPlayers;

    /// <summary>
    /// Both references are filled in Awake by GameObject name; if either object is missing from the
    /// scene, the GetComponent call on the null result throws.
    /// </summary>
    private MenuLogic Script__MenuLogic;
    private MMRGameCenterFacilitator Script__MMRGameCenterFacilitator;

    new public void Awake()
    {
        Script__MenuLogic = (MenuLogic)GameObject.Find("MenuLogic").GetComponent(typeof(MenuLogic));
        Script__MMRGameCenterFacilitator = (MMRGameCenterFacilitator)GameObject.Find("MMRGameCenterFacilitator").GetComponent(typeof(MMRGameCenterFacilitator));

		// A non-null list means the static state survived from an earlier scene, so the stored
		// race settings and the local player's car are pushed back into MenuLogic instead of
		// starting empty.
		if (_connectedPlayers == null)
			_connectedPlayers = new UnityScript.Lang.Array();
		else
		{
			Debug.Log("connected players: " + _connectedPlayers.length);
			Script__MenuLogic.SetRaceSettings(MultiplayerGUI._raceSettingsTrack, MultiplayerGUI._raceSettingsNumLaps, MultiplayerGUI._raceSettingsDifficulty);

			// Only the first entry that reports IsLocal is applied.
			foreach (NetworkPlayerDesc player in _connectedPlayers)
			{
				if (player.IsLocal())
				{
					Script__MenuLogic.SetMpCar(player._carType);
					break;
				}
			}
		}

        // For example, a 1024-pixel-wide screen gives a multiplier of 2, and a 800-pixel-wide one
        // keeps 1.
        if (Screen.width >= 960)
            _resolutionMultiplier = 2;

        kMaxNumTypeCars = Script__MenuLogic.quickRaceCars.Length;
    }
	
    

    /// <summary>
    /// ContextMenu adds this to the component's Inspector menu, so the list can be dumped while the
    /// game runs.
    /// </summary>
    [ContextMenu("Log Connected Players")]
    public new void LogPlayers()
    {
		if (_connectedPlayers == null)
			Debug.Log("Array is null");
		else
		{
			for (int i = 0; i < ((System.Collections.CollectionBase)_connectedPlayers).Count; i++)
			{
				NetworkPlayerDesc connectedPlayer = (NetworkPlayerDesc) _connectedPlayers[i];
				Debug.Log("Connected Player " + i + ": netid: " + connectedPlayer._netID + ", userid: " + connectedPlayer._userName + ", guiid: " + connectedPlayer._guid );
			}
		}
    }

    new void Start()
    {
        // Every start of this component opens the name-entry and network-choice screen.
        ChangeMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
    }

    new void OnEnable()
    {
        // These subscriptions pair one-to-one with the removals in OnDisable. Since Deactivate
        // disables the component, a disabled menu stops reacting to NetService events.
        NetService.eventServerInitialized += OnNetServerInitialized;
        NetService.eventServerPlayerConnected += StartOnNetServerPlayerConnected;
        NetService.eventServerPlayerDisconnected += OnNetServerPlayerDisconnected;
        NetService.eventClientConnectedToServer += OnNetClientConnectedToServer;
        NetService.eventDisconnectedFromServer += OnNetDisconnectedFromServer;
    }

    new void OnDisable()
    {
        NetService.eventServerInitialized -= OnNetServerInitialized;
        NetService.eventServerPlayerConnected -= StartOnNetServerPlayerConnected;
        NetService.eventServerPlayerDisconnected -= OnNetServerPlayerDisconnected;
        NetService.eventClientConnectedToServer -= OnNetClientConnectedToServer;
        NetService.eventDisconnectedFromServer -= OnNetDisconnectedFromServer;
    }

    /// <summary>
    /// The player-connected event calls a plain void handler, but the real handler is a coroutine,
    /// so this wrapper starts it with StartCoroutine.
    /// </summary>
    void StartOnNetServerPlayerConnected(string clientNetID)
    {
        StartCoroutine(OnNetServerPlayerConnected(clientNetID));
    }

    /// <summary>
    /// Resets the race settings to their defaults; HostGame, JoinGame and FacilitateOnline call it
    /// first, so each new session starts from track 1, difficulty 0 and 5 laps.
    /// </summary>
    new public void Init()
    {
        _raceSettingsTrack = 1;
        _raceSettingsDifficulty = 0;
        _raceSettingsNumLaps = 5;
    }

    new public void Activate()
    {
        this.enabled = true;
    }

    new public void Deactivate()
    {
        this.enabled = false;
    }

    /// <summary>
    /// Sets the list to null rather than emptying it, so the next Awake allocates a new list and
    /// skips the restore branch.
    /// </summary>
    public static void ClearPlayers()
    {
        _connectedPlayers = null;
    }

    new public void ChangeMenuState(MultiplayerGUIState newMenuState)
    {
        _menuState = newMenuState;
        Script__MenuLogic.MPMenuNewState(newMenuState);
    }

    /// <summary>
    /// Closes the session before clearing the list, then moves the menu to the given state.
    /// </summary>
    new public void QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState menuState)
    {
        NetService.CloseSession();
        ((System.Collections.CollectionBase)_connectedPlayers).Clear();
        ChangeMenuState(menuState);
    }

    /// <summary>
    /// Rejects any null argument with an exception. A netID already in the list returns null and
    /// adds nothing. Otherwise it creates the entry, appends it, re-sorts the list and returns the
    /// new object.
    /// </summary>
    new public NetworkPlayerDesc AddPlayerToConnectedList(string playerNetID, string playerName, string guid)
    {
        if (playerNetID == null || playerName == null || guid == null)
            throw new MissingReferenceException("AddPlayerToConnectedList is missing a paramater");

		Debug.Log("AddPlayerToConnectedList( " + playerName + " with playerNetID= " + playerNetID + " ) with " + _connectedPlayers.length + " players connected, guid: " + guid);
        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            Debug.Log("AddPlayerToConnectedList() comparing " + player._netID + " to " + playerNetID + " " + guid);
            if (player._netID == playerNetID)
                return null;
        }

        NetworkPlayerDesc newPlayer = new NetworkPlayerDesc(playerNetID, playerName, guid);

        if (NetService.netID == string.Empty)
            Debug.Log("ERROR: AddPlayerToConnectedListAdding empty netID");
        _connectedPlayers.Add(newPlayer);
        _connectedPlayers.Sort();
        return newPlayer;
    }

    /// <summary>
    /// The index is counted beside the foreach so RemoveAt can hit the matching entry. The loop
    /// breaks right after removing, so the enumerator is never advanced over the changed list. An
    /// unknown netID removes nothing.
    /// </summary>
    new public void RemovePlayerFromConnectedList(string playerNetID)
    {
        int index = 0;
        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            Debug.Log("Comparing " + player._netID + " to " + playerNetID);
            if (player._netID == playerNetID)
            {
                Debug.Log("PeerID: " + player._netID + " was successfully removed from the list");

                ((System.Collections.CollectionBase)_connectedPlayers).RemoveAt(index);
                _connectedPlayers.Sort();
                break;
            }
            index++;
        }
    }

    /// <summary>
    /// Remote entry point for a packed player entry. An entry with an existing netID is updated in
    /// place through CopyFrom, so references to the stored object stay valid; an unknown netID is
    /// appended and the list re-sorted.
    /// </summary>
    [RPC]
    new public void RecievePlayerInfoNetworkMessage(string data)
    {
        Debug.Log("Recieved PLAYER messsage with data: " + data);
        NetworkPlayerDesc newPlayer = new NetworkPlayerDesc(string.Empty, string.Empty, string.Empty);
        newPlayer.UnpackItself(data);

        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            Debug.Log("RecievePlayerInfoNetworkMessage, comparing existing player: " + player._netID + " against new player: " + newPlayer._netID + " to see if it already exists");
            if (player._netID == newPlayer._netID)
            {
                Debug.Log(player._netID + " already exists, with " + player.PackItself() + " so update it to " + newPlayer.PackItself());
				player.CopyFrom(newPlayer);
                return;
            }
        }

        _connectedPlayers.Add(newPlayer);
        _connectedPlayers.Sort();
    }

    /// <summary>
    /// Expects "track;difficulty;laps", for example "3;1;5" gives track 3, difficulty 1, 5 laps. A
    /// message without three integer parts, or with track outside 1..11 or difficulty outside 0..2,
    /// leaves the stored values unchanged; laps is not range-checked.
    /// </summary>
    [RPC]
    new public void RecieveRaceInfoNetworkMessage(string data)
    {
        Debug.Log("Recieved RACE messsage with data: " + data);

        string[] splitData = data.Split(';');

        int track;
        int difficulty;
        int numLaps;
        if (splitData.Length == 3
            && int.TryParse(splitData[0], out track)
            && int.TryParse(splitData[1], out difficulty)
            && int.TryParse(splitData[2], out numLaps)
            && track >= 1 && track <= 11
            && difficulty >= 0 && difficulty <= 2)
        {
            _raceSettingsTrack = track;
            _raceSettingsDifficulty = difficulty;
            _raceSettingsNumLaps = numLaps;
        }
        else
            Debug.Log("ERROR: Wrong track info network message format");

        // Runs on both branches, so MenuLogic shows the current settings even after a rejected
        // message.
        Script__MenuLogic.SetRaceSettings(MultiplayerGUI._raceSettingsTrack, MultiplayerGUI._raceSettingsNumLaps, MultiplayerGUI._raceSettingsDifficulty);
    }

    /// <summary>
    /// Finds the entry whose netID matches the argument, packs it and sends it to the other peers
    /// as RecievePlayerInfoNetworkMessage. If nothing matches, nothing is sent. The combined string
    /// built first is only logged.
    /// </summary>
    new public void SendPlayerInfoNetworkMessage(string playerNetID)
    {
        Debug.Log("SendPlayerInfoNetworkMessage game currently at state: Networking: client- " + Network.isClient + " server-" + Network.isServer + " localPlayerInfo-" + playerNetID);
        string data = _connectedPlayers.length + " " + NetService.netID;
        foreach (NetworkPlayerDesc player in _connectedPlayers)
            data += "|" + player.PackItself() + " ";  

        Debug.Log("SendPlayerInfoNetworkMessage working with:" + data);

        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            Debug.Log("SendPlayerInfoNetworkMessage comaring " + player._netID + " to " + playerNetID + " to find local NetworkPlayerDesc");
            if (player._netID == playerNetID)
            {
				// Clients sending to a game whose minimum client version is below 1.5 fall back to
				// car type 0 in the packed copy that is sent; the stored entry keeps the chosen car.
				int carType = player._carType;
				// Parsing with the invariant culture reads a value such as "1.4" the same way on
				// devices whose locale uses a comma decimal separator; a non-numeric string makes
				// double.Parse throw.
				if(double.Parse(GameManager.minClientVersion, CultureInfo.InvariantCulture) < 1.5f)
				{
					Debug.Log("!!!!!!!!!ROLLING BACK CAR VERSION");
					player._carType = 0;
				}
				
                // The entry is packed while the car type may be 0, then the saved car type is
                // restored, so only the sent copy is rolled back.
                string dataPlayerStruct = player.PackItself();
				player._carType = carType;
                NetService.SendMessageToOthers(this, "RecievePlayerInfoNetworkMessage", dataPlayerStruct, true);
                Debug.Log("local _netID " + playerNetID + " found among array of NetworkPlayerDesc, sending: " + dataPlayerStruct);
                break;
            }
        }
    }

    /// <summary>
    /// Builds the same "track;difficulty;laps" layout that RecieveRaceInfoNetworkMessage splits on
    /// ';'.
    /// </summary>
    new public void SendRaceInfoNetworkMessage()
    {
        string data = _raceSettingsTrack + ";" + _raceSettingsDifficulty + ";" + _raceSettingsNumLaps;
        NetService.SendMessageToOthers(this, "RecieveRaceInfoNetworkMessage", data, true);
        Debug.Log("Send RACE messsage with data: " + data);
    }

    /// <summary>
    /// Closes any open session, then starts an online session that matches the chosen mode. Any
    /// other mode leaves sessionStarted false and shows the network-not-available state. After a
    /// successful start the stored mode becomes LocalNetwork.
    /// </summary>
    new public void FacilitateOnline()
    {
        Init();
        Debug.Log("Facilitating Online with session mode: " + _chosenConnectionMode);
        if (NetService.isConnected || NetService.isServer)
            NetService.CloseSession();

        bool sessionStarted = false;
        if (_chosenConnectionMode == NetService.ConnectionMode.OnlineAutoMatch)
            sessionStarted = NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.OnlineAutoMatch);
        else if (_chosenConnectionMode == NetService.ConnectionMode.OnlineInvite)
            sessionStarted = NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.OnlineInvite);

        if (sessionStarted)
            _chosenConnectionMode = NetService.ConnectionMode.LocalNetwork;
        else
            ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
    }

    /// <summary>
    /// The menu moves to Lobby on a successful start; the local entry is added later, when
    /// OnNetServerInitialized fires.
    /// </summary>
    new public void HostGame()
    {
        Init();
        Debug.Log("Hosting A Game in connection mode: " + _chosenConnectionMode + " mode");
        if (NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.Server))
            ChangeMenuState(MultiplayerGUIState.Lobby);
        else
            ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
    }

    /// <summary>
    /// On a successful start the menu shows the searching state until OnNetClientConnectedToServer
    /// moves it to Lobby.
    /// </summary>
    new public void JoinGame()
    {
        Init();
        Debug.Log("Join A Game in connection mode: " + _chosenConnectionMode);
        if (NetService.StartSession(_chosenConnectionMode, NetConnection.SessionMode.Client))
            ChangeMenuState(MultiplayerGUIState.SearchingForGame);
        else
            ChangeMenuState(MultiplayerGUIState.ShowNetworkNotAvailable);
    }

    /// <summary>
    /// Broadcast to everyone, the launcher included. Deactivate runs before the first yield, so a
    /// repeated call finds the component disabled and returns at once, and the level is loaded only
    /// once per instance.
    /// </summary>
    [RPC]
    new public System.Collections.IEnumerator HostLaunchGame(string playerID)
    {
        if (!(this.enabled))
            yield break;

        NetService.BlockIncomingConnections();
        Deactivate();

        foreach (NetworkPlayerDesc player in _connectedPlayers)
            Debug.Log("_connectedPlayers contains A connected player: " + player.PackItself());
        Debug.Log("_conenctedPlayers.length: " + _connectedPlayers.length);

        // Order matters: incoming connections are already blocked, the list and settings go to
        // GameManager, then SetReady(false) clears and sends the local ready flag before the
        // loading screen and the one-second wait ahead of the level load.
        GameManager.InitialiseMPGameToLaunch(_raceSettingsTrack, _raceSettingsNumLaps, _raceSettingsDifficulty, _connectedPlayers);
        SetReady(false);
        GameManager.showLoadingScreen(_raceSettingsTrack);
        yield return new WaitForSeconds(1);                    
        Application.LoadLevel(GameManager.levelFileNameString(_raceSettingsTrack)); 
    }

    //NET EVENT HANDLING
    new public void OnNetServerInitialized()
    {
        Debug.Log("MultiplayerGUI:OnNetServerInitialized, adding " + NetService.netID + ", " + _localPlayerName + " to connected players");
        ((System.Collections.CollectionBase)_connectedPlayers).Clear();
        if (NetService.netID == string.Empty)
            Debug.Log("ERROR: OnNetServerInitialized Adding empty netID");
        AddPlayerToConnectedList(NetService.netID, _localPlayerName, Network.player.guid);
    }

    /// <summary>
    /// Waits five seconds, then sends every entry, including the host's, to the other peers,
    /// switches to Lobby and sends the race settings. The client id is only logged. Unlike
    /// SendPlayerInfoNetworkMessage, the car-type rollback here changes the stored entry itself.
    /// </summary>
    new public System.Collections.IEnumerator OnNetServerPlayerConnected(string clientNetID)
    {
        Debug.Log("MultiplayerGUI:OnNetServerPlayerConnected. " + clientNetID);
        yield return new WaitForSeconds(5);
        foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
        {
			if(double.Parse(GameManager.minClientVersion, CultureInfo.InvariantCulture) <= 1.5f && connectedPlayer._carType >= 18)
				connectedPlayer._carType =  0;

			string serialisedData = connectedPlayer.PackItself();
			NetService.SendMessageToOthers(this, "RecievePlayerInfoNetworkMessage", serialisedData, true);
			Debug.Log("Send PLAYER messsage with data: " + serialisedData);
        }

        ChangeMenuState(MultiplayerGUIState.Lobby);
        SendRaceInfoNetworkMessage();
    }

    /// <summary>
    /// Skips the local netID, so a broadcast removal never deletes this peer's own entry.
    /// </summary>
    [RPC]
    new public void RecieveRemovePlayerMessage(string clientNetID)
    {
        Debug.Log("RecieveRemovePlayerMessage recieved " + clientNetID);
        if (clientNetID == NetService.netID)
            return;

        RemovePlayerFromConnectedList(clientNetID);
    }

    /// <summary>
    /// Broadcasting to everyone includes the server, so its own list also drops the player through
    /// RecieveRemovePlayerMessage.
    /// </summary>
    [RPC]
    new public void OnNetServerPlayerDisconnected(string clientNetID)
    {
        Debug.Log("MultiplayerGUI:OnNetServerPlayerDisconnected. " + clientNetID);
        NetService.BroadcastMessageToEveryone(this, "RecieveRemovePlayerMessage", clientNetID, true);
    }

    /// <summary>
    /// Looks up the facilitator by hierarchy path on every call. The id broadcast for removal is
    /// the facilitator's WanNetID; the argument is only logged.
    /// </summary>
    [RPC]
    new public void OnOnlineClientPlayerDisconnected(string clientGUD)
    {
        Debug.Log("MultiplayerGUI:OnNetClientPlayerDisconnected. " + clientGUD);
        MMRGameCenterFacilitator mmrFacilitator = GameObject.Find("/NetworkManager/MMRGameCenterFacilitator").GetComponent(typeof(MMRGameCenterFacilitator)) as MMRGameCenterFacilitator;
        NetService.BroadcastMessageToEveryone(this, "RecieveRemovePlayerMessage", mmrFacilitator.WanNetID, true);
    }

    /// <summary>
    /// The client's list restarts with only its own entry, which it then sends to the others.
    /// Remote entries come back through RecievePlayerInfoNetworkMessage.
    /// </summary>
    new public void OnNetClientConnectedToServer(string serverNetID)
    {
        Debug.Log("MultiplayerGUI:OnNetClientConnectedToServer. " + serverNetID);
        ((System.Collections.CollectionBase)_connectedPlayers).Clear();
        if (NetService.netID == string.Empty)
            Debug.Log("ERROR: OnNetClientConnectedToServer Adding empty netID");

        AddPlayerToConnectedList(NetService.netID, _localPlayerName, Network.player.guid);
        SendPlayerInfoNetworkMessage(NetService.netID);
        ChangeMenuState(MultiplayerGUIState.Lobby);
    }

    /// <summary>
    /// Clears the list and returns to server-or-client choice; the host panel is closed only while
    /// MenuLogic reports being in the lobby.
    /// </summary>
    new public void OnNetDisconnectedFromServer()
    {
        Debug.Log("MultiplayerGUI:OnNetDisconnectedFromServer");
        ((System.Collections.CollectionBase)_connectedPlayers).Clear();
        ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);

		if(Script__MenuLogic.inLobby)
			Script__MenuLogic.closeHostPanel();
    }
    //NET EVENT HANDLING END

    //GUI START
    new public void DisplayEnterPlayerNameAndChooseNetworkModeGUI()
    {
        GUI.Box(new Rect(Screen.width / 2 - (150 * _resolutionMultiplier), Screen.height / 2 - (100 * _resolutionMultiplier), 300 * _resolutionMultiplier, 120 * _resolutionMultiplier), string.Empty);
        GUI.Label(new Rect(100 * _resolutionMultiplier, 70 * _resolutionMultiplier, 280 * _resolutionMultiplier, 40 * _resolutionMultiplier), "Please enter your name and choose network:", GameManager.device_LabelFontStyle);

        // Player name        
        _localPlayerName = GUI.TextField(new Rect(100 * _resolutionMultiplier, 85 * _resolutionMultiplier, 280 * _resolutionMultiplier, 30 * _resolutionMultiplier), PlayerPrefs.GetString("playerName"), GameManager.device_ButtonFontStyle);
        PlayerPrefs.SetString("playerName", _localPlayerName);

        // Back Button
        if (GUI.Button(new Rect(10 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "Back", GameManager.device_ButtonFontStyle))
        {
            Deactivate();

            // The return message goes to the main camera only in the MainMenu scene;
            // DontRequireReceiver avoids an error when no component handles it.
            if (Application.loadedLevelName == "MainMenu")
                Camera.main.gameObject.SendMessage("returnFromMulti", SendMessageOptions.DontRequireReceiver);            
        }        

        // If the player name is not empty we display the network buttons
        if (_localPlayerName.Length >= 1)
        {
            // No more ; in the name
            _localPlayerName = _localPlayerName.Replace(';', ':');

            // Buttons Wi-Fi and Bluetooth
            if (GUI.Button(new Rect(120 * _resolutionMultiplier, 130 * _resolutionMultiplier, 80 * _resolutionMultiplier, 40 * _resolutionMultiplier), "Wi-Fi", GameManager.device_ButtonFontStyle))
            {
                _chosenConnectionMode = NetService.ConnectionMode.LocalNetwork;
                ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
                PlayerPrefs.SetString("playerName", _localPlayerName);
            }  
            
            if (GUI.Button(new Rect(280 * _resolutionMultiplier, 130 * _resolutionMultiplier, 80 * _resolutionMultiplier, 40 * _resolutionMultiplier), "Bluetooth", GameManager.device_ButtonFontStyle))
            {
                _chosenConnectionMode = NetService.ConnectionMode.Bluetooth;
                ChangeMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
                PlayerPrefs.SetString("playerName", _localPlayerName);
            }
        }
        else
            GUI.Label(new Rect(100 * _resolutionMultiplier, 130 * _resolutionMultiplier, 280 * _resolutionMultiplier, 40 * _resolutionMultiplier), "Enter a name to continue...", GameManager.device_LabelFontStyle);
    }

    new public void DisplayChooseServerOrClientModeGUI()
    {
        if (GUI.Button(new Rect(90 * _resolutionMultiplier, 80 * _resolutionMultiplier, 300 * _resolutionMultiplier, 60 * _resolutionMultiplier), "Host A Game", GameManager.device_ButtonFontStyle))
            HostGame();

        if (GUI.Button(new Rect(90 * _resolutionMultiplier, 160 * _resolutionMultiplier, 300 * _resolutionMultiplier, 60 * _resolutionMultiplier), "Join A Game", GameManager.device_ButtonFontStyle))
            JoinGame();

        // Back Button
        if (GUI.Button(new Rect(10 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "Back", GameManager.device_ButtonFontStyle))
            ChangeMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
    }

    /// <summary>
    /// Animation state for the progress label: one dot is added per second, and after the eleventh
    /// dot the string is emptied, so the label cycles through 0 to 10 dots.
    /// </summary>
    float _timer;
    string _points = string.Empty;
    new public void DisplayProgressBarGUI(string message)
    {
        // This box and the label below use fixed pixel sizes centred on the screen and are not
        // scaled by the resolution multiplier.
        GUI.Box(new Rect(Screen.width / 2 - 190, Screen.height / 2 - 100, 380, 60), string.Empty);
        _timer += Time.deltaTime;
        if (_timer > 1)
        {
            _points += ".";
            _timer = 0;
            if (_points.Length > 10)
                _points = string.Empty;
        }
        GUI.Label(new Rect(Screen.width / 2 - 160, Screen.height / 2 - 85, 320, 50), message + _points, GameManager.device_LabelFontStyle);

        // Back Button
        if (GUI.Button(new Rect(10 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "Back", GameManager.device_ButtonFontStyle))
            QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
        }

    /// <summary>
    /// Each press changes one setting and sends it to the others at once. Track wraps from 11 to 1
    /// and difficulty from 2 to 0; laps go 5, 6, ... 9, then back to 3.
    /// </summary>
    new public void DisplayLobbyRaceSettingsGUI()
    {
        // Track
        if (GUI.Button(new Rect(10 * _resolutionMultiplier, 30 * _resolutionMultiplier, 240 * _resolutionMultiplier, 50 * _resolutionMultiplier), "TRACK: " + _raceSettingsTrack, GameManager.device_ButtonFontStyle))
        {
            _raceSettingsTrack++;
            if (_raceSettingsTrack > 11)
                _raceSettingsTrack = 1;
            
            SendRaceInfoNetworkMessage();
        }
        // Difficulty
        if (GUI.Button(new Rect(260 * _resolutionMultiplier, 30 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "SPEED: " + GameManager.powerLevelString(_raceSettingsDifficulty), GameManager.device_ButtonFontStyle))
        {
			_raceSettingsDifficulty++;
			if (_raceSettingsDifficulty > 2)
                _raceSettingsDifficulty = 0;

            SendRaceInfoNetworkMessage();
        }
        // Laps
        if (GUI.Button(new Rect(370 * _resolutionMultiplier, 30 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "LAPS: " + _raceSettingsNumLaps, GameManager.device_ButtonFontStyle))
        {
            _raceSettingsNumLaps++;
            if (_raceSettingsNumLaps > 9)
                _raceSettingsNumLaps = 3;

            SendRaceInfoNetworkMessage();
        }
    }

    /// <summary>
    /// Only the local player's row gets car and paint buttons, and only while not ready; once
    /// ready, the choices are shown as labels. Each change is sent to the others straight away.
    /// </summary>
    new public void DisplayLobbyPlayerGUI(NetworkPlayerDesc connectedPlayer, int playerlistY)
    {
        GUI.Box(new Rect(10 * _resolutionMultiplier, playerlistY * _resolutionMultiplier, 460 * _resolutionMultiplier, 30 * _resolutionMultiplier), string.Empty);
        GUI.Label(new Rect(20 * _resolutionMultiplier, (playerlistY + 5) * _resolutionMultiplier, 140 * _resolutionMultiplier, 30 * _resolutionMultiplier), connectedPlayer._userName, GameManager.device_LabelFontStyle);

		if(connectedPlayer.IsLocal() && !connectedPlayer._isReady)
		{
			if (GUI.Button(new Rect(160 * _resolutionMultiplier, (playerlistY + 2) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), GameManager.carTypeString(connectedPlayer._carType), GameManager.device_ButtonFontStyle))
				{
				connectedPlayer.IterateCarType();
				SendPlayerInfoNetworkMessage(NetService.netID);
			}
		
			if (GUI.Button(new Rect(260 * _resolutionMultiplier, (playerlistY + 2) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "PaintJob " + connectedPlayer._carSkin, GameManager.device_ButtonFontStyle))
			{
				connectedPlayer.IterateCarSkin();
				SendPlayerInfoNetworkMessage(NetService.netID);
			}	
		}
		else
		{
			GUI.Label(new Rect(178 * _resolutionMultiplier, (playerlistY + 5) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), GameManager.carTypeString(connectedPlayer._carType), GameManager.device_LabelFontStyle);
			GUI.Label(new Rect(278 * _resolutionMultiplier, (playerlistY + 5) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "PaintJob " + connectedPlayer._carSkin, GameManager.device_LabelFontStyle);	
		}
        

        if (connectedPlayer.IsLocal())
        {
            if (GUI.Button(new Rect(360 * _resolutionMultiplier, (playerlistY + 2) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), !connectedPlayer._isReady ? "Ready?" : "READY", GameManager.device_ButtonFontStyle))
            {					
                // Toggles readiness both ways, so a player can withdraw after marking ready.
                connectedPlayer._isReady = !connectedPlayer._isReady;
                Debug.Log(connectedPlayer._userName + "'s is ready? " + connectedPlayer._isReady);
                SendPlayerInfoNetworkMessage(NetService.netID);
            }
        }
        else
            GUI.Label(new Rect(400 * _resolutionMultiplier, (playerlistY + 5) * _resolutionMultiplier, 58 * _resolutionMultiplier, 26 * _resolutionMultiplier), !connectedPlayer._isReady ? "----" : "READY", GameManager.device_LabelFontStyle);
    }

    /// <summary>
    /// Rows start at y = 100 and step by 35, so four players sit at 100, 135, 170 and 205 before
    /// scaling. allPlayersReady stays true for an empty list.
    /// </summary>
    new public void DisplayLobbyGUI()
    {
        int playerlistY = 100;

        // Lobby Box
        GUI.Box(new Rect(Screen.width / 2 - 235 * _resolutionMultiplier, Screen.height / 2 - 155 * _resolutionMultiplier, 470 * _resolutionMultiplier, 310 * _resolutionMultiplier), "MULTIPLAYER LOBBY");

        // Display Lap Number
        GUI.Label(new Rect(370 * _resolutionMultiplier, 30 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "LAPS: " + _raceSettingsNumLaps, GameManager.device_LabelFontStyle);

		//Display Column Headings
		GUI.Label(new Rect(20 * _resolutionMultiplier, (playerlistY - 18) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "Name", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect(140 * _resolutionMultiplier, (playerlistY - 18) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "Wins", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect(178 * _resolutionMultiplier, (playerlistY - 18) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "Car", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect(278 * _resolutionMultiplier, (playerlistY - 18) * _resolutionMultiplier, 98 * _resolutionMultiplier, 26 * _resolutionMultiplier), "PaintJob", GameManager.device_LabelFontStyle);
		GUI.Label(new Rect(388 * _resolutionMultiplier, (playerlistY - 18) * _resolutionMultiplier, 58 * _resolutionMultiplier, 26 * _resolutionMultiplier), "Ready?", GameManager.device_LabelFontStyle);

        //Display track and level settings
        DisplayLobbyRaceSettingsGUI();

        //One player not ready means not all are ready
        bool allPlayersReady = true;

        //What number we are at for updating the menu select logic GUI
        int i = 0;
        foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
        {
            DisplayLobbyPlayerGUI(connectedPlayer, playerlistY);
            allPlayersReady &= connectedPlayer._isReady;
            
            playerlistY += 35;
            
            Script__MenuLogic.SetMPEntry(i, connectedPlayer._userName, connectedPlayer._carType, connectedPlayer._carSkin, connectedPlayer._isReady, connectedPlayer.IsLocal());
            ++i;
        }

        // MenuLogic has four slots; the ones after the last player are cleared so departed players
        // vanish.
        for(var e = i; e < 4;e++)
            Script__MenuLogic.ClearMPEntry(e);

        Script__MenuLogic.ChangeAllReadyStatus(allPlayersReady);

        // START OR READY?
        if (allPlayersReady)
        {
            if (GUI.Button(new Rect(370 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "START!", GameManager.device_ButtonFontStyle))
                NetService.BroadcastMessageToEveryone(this, "HostLaunchGame", NetService.netID, true);
        }
        else
            GUI.Label(new Rect(370 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "Waiting for players to be ready", GameManager.device_LabelFontStyle);

        // Back Button
        if (GUI.Button(new Rect(10 * _resolutionMultiplier, 260 * _resolutionMultiplier, 100 * _resolutionMultiplier, 50 * _resolutionMultiplier), "Back", GameManager.device_ButtonFontStyle))
            QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
    }
    //GUI END


    //HAS START/UPDATE
    new public void Update()
    {
        // Runs every frame whatever the menu state, so MenuLogic always mirrors the current list.
        SynchronizeWithVisualGUI();
    }

    /// <summary>
    /// Same slot and ready logic as DisplayLobbyGUI, but without drawing anything.
    /// </summary>
    new public void SynchronizeWithVisualGUI()
    {
		//One player not ready means not all are ready
        bool allPlayersReady = true;
        
        //What number we are at for updating the menu select logic GUI
        int i = 0;
        foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
        {
            allPlayersReady &= connectedPlayer._isReady;

            Script__MenuLogic.SetMPEntry(i, connectedPlayer._userName, connectedPlayer._carType, connectedPlayer._carSkin, connectedPlayer._isReady, connectedPlayer.IsLocal());
            i++;
        }
		
        for (var e = i; e < 4; e++)
            Script__MenuLogic.ClearMPEntry(e);

        Script__MenuLogic.ChangeAllReadyStatus(allPlayersReady);
    }

    /// <summary>
    /// Launches only when the list is non-empty and every entry is ready. The analytics events fire
    /// either way, and the track name is looked up by the track number in levelDisplayName.
    /// </summary>
    new public void LaunchGame()
    {
		//check to see if all players are ready
		bool allPlayersReady = true;
        foreach (NetworkPlayerDesc connectedPlayer in _connectedPlayers)
            allPlayersReady &= connectedPlayer._isReady;

        if(allPlayersReady && _connectedPlayers.length > 0)
            NetService.BroadcastMessageToEveryone(this, "HostLaunchGame", NetService.netID, true);
        
        AnalyticsMediator.FireEvent("Multiplayer:StartedGame");
        AnalyticsMediator.FireEvent("Multiplayer:Track:" + GameManager.levelDisplayName[_raceSettingsTrack]);
        AnalyticsMediator.FireEvent("Multiplayer:Difficulty:" + _raceSettingsDifficulty);
        AnalyticsMediator.FireEvent("Multiplayer:Laps:" + _raceSettingsNumLaps);
    }

    /// <summary>
    /// The Wi-Fi and Bluetooth entry points go straight to joining as a client, with the saved name
    /// or "Player".
    /// </summary>
    new public void SetWifiMode()
    {
        print("SetWifiMode()");
        
        _chosenConnectionMode = NetService.ConnectionMode.LocalNetwork;

        _localPlayerName = PlayerPrefs.GetString("playerName", "Player");
        
        JoinGame();
    }

    new public void SetBluetoothMode()
    {
        print("SetBluetoothMode()");
        
        _chosenConnectionMode = NetService.ConnectionMode.Bluetooth;

        _localPlayerName = PlayerPrefs.GetString("playerName", "Player");
        
        JoinGame();
    }

    /// <summary>
    /// The online modes go through FacilitateOnline; invite mode takes the name from the GameCenter
    /// facilitator instead of PlayerPrefs.
    /// </summary>
    new public void SetOnlineAutoMatchMode()
    {
        print("SetOnlineAutoMatchMode()");
        
        _chosenConnectionMode = NetService.ConnectionMode.OnlineAutoMatch;
        
        _localPlayerName = PlayerPrefs.GetString("playerName", "Player");
        
        FacilitateOnline();
    }
    new public void SetOnlineInviteMode()
    {
        print("SetOnlineInviteMode()");
        
        _chosenConnectionMode = NetService.ConnectionMode.OnlineInvite;
        
        _localPlayerName = Script__MMRGameCenterFacilitator.GetPlayerName();
        
        FacilitateOnline();
    }

    new public void ResolvePlayerName()
    {
        _localPlayerName = PlayerPrefs.GetString("playerName", "Player");
    }

    /// <summary>
    /// Closes the session and clears the list before hosting. The intermediate menu state is then
    /// replaced by Lobby, or by network-not-available if hosting fails.
    /// </summary>
    new public void SwitchFromSearchingToHosting()
    {
        print("SwitchFromSearchingToHosting()");
        
        QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
        HostGame();
    }

    /// <summary>
    /// Same teardown as above, then restarts as a client, which shows the searching state on
    /// success.
    /// </summary>
    new public void QuitHostingAndReturnToSearching()
    {
        print("QuitHostingAndReturnToSearching()");
        
        QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.ChooseServerOrClientMode);
        JoinGame();
    }

    new public void QuitSearchingAndReturnToLogin()
    {
        print("QuitSearchingAndReturnToLogin()");
        
        QuitLobbyAndChangeNetworkMenuState(MultiplayerGUIState.EnterPlayerNameAndChooseNetworkMode);
    }

    /// <summary>
    /// The argument order is track, laps, level, and the level is stored as the difficulty. Values
    /// are not range-checked before they are sent to the others.
    /// </summary>
    new public void SetRaceSettings(int trackIndex, int numLaps, int upgradeLevel)
    {
        _raceSettingsTrack = trackIndex;
        _raceSettingsNumLaps = numLaps;
        _raceSettingsDifficulty = upgradeLevel;

        SendRaceInfoNetworkMessage();
    }

    /// <summary>
    /// Changes only the first local entry, then sends the entry whose netID matches
    /// NetService.netID.
    /// </summary>
    new public void SetLocalCarSkin(int carSkin)
    {
        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            if (player.IsLocal())
            {
                player._carSkin = carSkin;
                break;
            }
        }

        SendPlayerInfoNetworkMessage(NetService.netID);
    }

    /// <summary>
    /// The car type is stored without a range check; the version rollback is applied only to the
    /// sent copy.
    /// </summary>
    new public void SetLocalCarType(int carType)
    {
        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            if (player.IsLocal())
            {
                player._carType = carType;
                break;
            }
        }

        SendPlayerInfoNetworkMessage(NetService.netID);
    }

    /// <summary>
    /// Also called with false by HostLaunchGame, so after a launch the local player is no longer
    /// marked ready on any peer.
    /// </summary>
    new public void SetReady(bool ready)
    {
        foreach (NetworkPlayerDesc player in _connectedPlayers)
        {
            if (player.IsLocal())
            {
                player._isReady = ready;
                break;
            }
        }

        SendPlayerInfoNetworkMessage(NetService.netID);
    }

    //END OF MAIN
}
