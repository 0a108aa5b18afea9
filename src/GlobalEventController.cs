/*
 * Relays multiplayer race events between peers. Static helpers pack a value into a string and
 * broadcast it through NetService to a named RPC method on the registered instance. Each peer's
 * RPC handler then updates shared static flags, the result arrays or the GameManager player slots.
 * Loading and start readiness are kept as per-player flags that are recombined on every message.
 * Pause state is mirrored in isGamePaused, GameManager.game_IsPaused and Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class GlobalEventController : MonoBehaviour{
	/// <summary>
	/// Set only by the first Awake; every static sender passes it as the broadcast target, so the
	/// senders depend on that Awake having run.
	/// </summary>
	private static GlobalEventController _instance;
	public static bool isEveryoneLoaded = false;	
	public static bool isEveryoneReadyToStart = false;	
	public static bool isGamePaused = false;
	public static bool blockOptions = false;
	/// <summary>
	/// Indexed by car number and sized to Consts.MAX_NUM_CARS; lapStore, raceStore and carStore are
	/// filled together by RecieveEndOfRaceTime.
	/// </summary>
	public static float[] lapStore;
	public static float[] raceStore;
	public static int[] carStore;
	public static bool refreshResults = false;
	

public virtual void  Awake (){
	
	if (_instance==null ){
		_instance =this;
		// The disconnect handlers are subscribed only once, by the instance that becomes
		// _instance.
		NetService.eventServerPlayerDisconnected+=OnNetServerPlayerDisconnected;
		NetService.eventDisconnectedFromServer +=OnNetDisconnectedFromServer;
	}
	

	// Runs on every Awake, not just the first, so any stored race results are discarded and the
	// arrays start zeroed.
	refreshResults = false;
	lapStore = new float[Consts.MAX_NUM_CARS];
	raceStore = new float[Consts.MAX_NUM_CARS];
	carStore = new int[Consts.MAX_NUM_CARS];
}

[RPC]
public virtual void RecieveEndOfRaceTime(string data){
	
	Debug.Log("RecieveEndOfRaceTime "+data);
	
	// Expects "car;raceTime;lapTime" as built by SendEndOfRaceEvent; e.g. "2;95.5;31.2" stores
	// 31.2 in lapStore[2], 95.5 in raceStore[2] and 2 in carStore[2].
	string[] reads = data.Split(';');
	
	if(reads.Length == 3){
		
		int car = int.Parse(reads[0]);
		float raceTime = float.Parse(reads[1], CultureInfo.InvariantCulture);
		float lapTime = float.Parse(reads[2], CultureInfo.InvariantCulture);
		
		// A car number outside the arrays is ignored instead of being written.
		if (car >= 0 && car < lapStore.Length && car < raceStore.Length && car < carStore.Length){
			lapStore[car] = lapTime;
			raceStore[car] = raceTime;
			carStore[car] = car;
		}
		
	}
	
	// Raised for every message, including ones with the wrong number of fields.
	refreshResults = true;
}

public static void SendEndOfRaceEvent (int carNo, float raceTime, float bestLapTime){
	
	string data = null;
	
	// Invariant culture writes the floats with a '.' decimal separator, which matches the
	// invariant parsing on the receiving side whatever the locale.
	data = carNo+";"+raceTime.ToString(CultureInfo.InvariantCulture)+";"+bestLapTime.ToString(CultureInfo.InvariantCulture);
	Debug.Log("Sending end of race event with data: "+data);
	NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "RecieveEndOfRaceTime", data, true );
	
}


[RPC]
public virtual void DestroyNetworkPlayer( string playerNetID  ){
	Debug.Log("destroy network player "+playerNetID);
	
	ResultsState.RemoveMPReplayButton();
	
	// Only a slot whose ID matches and which still has a car is cleared: its car logic is told it
	// disconnected, the car is hidden and the ID is blanked so the slot no longer matches.
	for (int i=0; i<GameManager.MPplayer.Length; i++){
		Player player =  GameManager.MPplayer[i];
		if (player._netID==playerNetID){
			if (player.carObject){
				CarBaseLogic remoteCarLogic = (CarBaseLogic) player.carObject.GetComponent(typeof(CarBaseLogic));
				remoteCarLogic.Disconnected();
				player.carObject.SetActive (false);
				player.carObject = null;
				player._netID = string.Empty;
				// Writes the changed player back into the array so the cleared fields are kept.
				GameManager.MPplayer[i] = player;
			}
		}

	}	

}

[RPC]
public virtual void OnNetServerPlayerDisconnected( string clientNetID  ){
	
	Debug.Log("GlobalEventController:OnNetServerPlayerDisconnected( "+clientNetID+" )");
	
	
	// Turns the local disconnect event into a broadcast, so every peer runs DestroyNetworkPlayer
	// for that client.
	NetService.BroadcastMessageToEveryone(this, "DestroyNetworkPlayer", clientNetID, true );

}


[RPC]
public virtual void OnNetDisconnectedFromServer(){
	
	Debug.Log("GlobalEventController:OnNetDisconnectedFromServer");
	
	//remove multiplayer replay button on results window
	ResultsState.RemoveMPReplayButton();

	
	for (int i=0; i<GameManager.MPplayer.Length; i++){
		Player player = GameManager.MPplayer[i];
		
		// destroy all players except myself
		if (player._netID!=NetService.netID){
			if (player.carObject){
				CarBaseLogic remoteCarLogic = (CarBaseLogic) player.carObject.GetComponent(typeof(CarBaseLogic));
				remoteCarLogic.Disconnected();
				player.carObject.SetActive (false);
				player.carObject = null;
				player._netID = string.Empty;
				GameManager.MPplayer[i] = player;
			}
		}
	}	
}

public static void RestartMPRace(){
	NetService.BroadcastMessageToEveryone(GlobalEventController._instance, "RestartMPRaceEventHandler", string.Empty, true );
}


[RPC]
public virtual IEnumerator RestartMPRaceEventHandler(string emptyVar  ){
	Debug.Log("Race Again_MP recieve");
	
	GameManager.ResetMPGame();

	StateMachine.CloseState();
	
	// Cleared before reloading so the new level waits for fresh load and ready messages from every
	// player.
	isEveryoneLoaded = false;
	isEveryoneReadyToStart = false;
	
	
	GameManager.showLoadingScreen(GameManager.race_Track);
	// Gives the loading screen a second to show before the level load starts.
	yield return new WaitForSeconds(1.0f);

	Application.LoadLevel( GameManager.levelFileNameString(GameManager.race_Track));

	
}
    public static void PauseGame( bool pause ){

        // Nothing is sent when the requested state already holds.
        if (pause == isGamePaused)
            return;

		
		string netID = NetService.netID;
				
		MMRGameCenterFacilitator facilitator = (MMRGameCenterFacilitator) (GameObject.Find("/NetworkManager/MMRGameCenterFacilitator").GetComponent(typeof(MMRGameCenterFacilitator)));
		// The NetService.netID value is always replaced: a LAN connection sends the local IP
		// address, and any other phase sends the facilitator's WanNetID.
		if (facilitator.ConnectionPhase == MMRGameCenterFacilitator.connectionPhases.Lan)
			netID = Network.player.ipAddress;
		else
			netID = facilitator.WanNetID;	
		
		
        if( pause )		
            NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "OnRecivePauseGame", netID, true );
        else
            NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "OnReciveUnpauseGame", netID, true );
    }
	

	public static void PauseGameInTutorialMode() {
		// Unlike PauseGame, this pauses only the local game and broadcasts nothing.
		if (isGamePaused)
			return;
		
		Debug.Log("Paused for tutorial");
		
		isGamePaused = true;
		GameManager.game_IsPaused = true;
		Time.timeScale=0;
		
		Base_GameLogic_NEW.Script__GameUIHandler.pauseUIForTutorial();
	}



	[RPC]
	public virtual void OnRecivePauseGame( string playerNetID  ){
		
		Debug.Log("OnRecivePauseGame( "+playerNetID+", "+isGamePaused+")");
		
		     
        // Pause messages are ignored while the results screen is the current state.
        if( StateMachine.currentState!=null && StateMachine.currentState.GetType()==typeof(ResultsState)  ){
			Debug.Log("Dont pause during ResultState");
			return;
		}
		
		if (isGamePaused)
			return;
		
		
		isGamePaused = true;
		GameManager.game_IsPaused = true;
		Time.timeScale=0;
		
        Base_GameLogic_NEW.Script__GameUIHandler.pauseUI();

	}

	[RPC]
	public virtual void OnReciveUnpauseGame( string playerNetID  ){
		Debug.Log("OnReciveUnpauseGame( "+playerNetID +", "+isGamePaused+")");
		
		
        if( StateMachine.currentState!=null && StateMachine.currentState.GetType()==typeof(ResultsState)  ){
			Debug.Log("Dont unpause during ResultState");
			return;
		}
			

		if (!isGamePaused)
			return;

		isGamePaused = false;
		GameManager.game_IsPaused = false;
		
        Base_GameLogic_NEW.Script__GameUIHandler.unpauseUI();
        
        // Only the first pause menu found is destroyed, checked in the order desktop, Android,
        // then iPhone.
        GameObject pauseMenu = GameObject.Find("Pause-Menu(Clone)");
        GameObject pauseMenu_iPhone = GameObject.Find("Pause-Menu_iPhone(Clone)");
        GameObject pauseMenu_droid = GameObject.Find("Pause-Menu-Droid(Clone)");

        if (pauseMenu)
            Destroy(pauseMenu);
        else if (pauseMenu_droid)
            Destroy (pauseMenu_droid);
        else if (pauseMenu_iPhone)
            Destroy (pauseMenu_iPhone);
        
        StateMachine.CloseState();
        
        Resources.UnloadUnusedAssets();
		// Time scale is restored only after the menu and state have been torn down.
		Time.timeScale=1.0f;
	}


	[RPC]
	public virtual void  RecieveLevelWasLoadedForPlayer ( string senderNetID  ){
		
		// Starts true and is ANDed with each slot's flag after the sender is marked; e.g. with
		// three players where slots 0 and 2 are loaded, a message from slot 1 makes it true, and
		// with zero players it stays true.
		isEveryoneLoaded = true;
		for (int i=0; i<GameManager.race_NumPlayers; i++){
			if (GameManager.MPplayer[i]._netID == senderNetID)
				GameManager.MPplayer[i]._isLoaded = true;
			
			isEveryoneLoaded = isEveryoneLoaded && GameManager.MPplayer[i]._isLoaded;
		}

		if (isEveryoneLoaded){
			Debug.Log("RecieveLevelWasLoadedForPlayer "+senderNetID+" ALL LOADED");
	
		}
		else { Debug.Log("RecieveLevelWasLoadedForPlayer "+senderNetID);
	
		}
		
	}
	
	[RPC]
	public virtual void  RecievePlayerReadyToStart ( string senderNetID  ){
		
		// Same scheme as RecieveLevelWasLoadedForPlayer, applied to the ready-to-start flags.
		isEveryoneReadyToStart = true;
		for (int i=0; i<GameManager.race_NumPlayers; i++){
			if (GameManager.MPplayer[i]._netID == senderNetID)
				GameManager.MPplayer[i]._isReadyToStart = true;
			
			isEveryoneReadyToStart = isEveryoneReadyToStart && GameManager.MPplayer[i]._isReadyToStart;
		}
		
		if (isEveryoneReadyToStart){
			Debug.Log("RecievePlayerReadyToStart> "+senderNetID+" ALL READY");
	
		}
		else { Debug.Log("RecievePlayerReadyToStart> "+senderNetID);
	
		}
		
	}
	
	


public static void OnLocalPlayerLoaded (){
	Debug.Log("OnLocalPlayerLoaded "+NetService.netID);
	NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "RecieveLevelWasLoadedForPlayer", NetService.netID, true );
	
}

public static void OnLocalPlayerReadyToStart (){
	Debug.Log("OnLocalPlayerReadyToStart "+NetService.netID);
	NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "RecievePlayerReadyToStart", NetService.netID, true );

}


public static void MPBackToMenu(){
	NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "MPallQuit",string.Empty, true );
}

[RPC]
public virtual void MPallQuit( string emptyVar   ){
	GameManager.QuitToMenuMP();
}

public static void disable_Resume(){
	// Toggles across peers: stopResume is broadcast when options are unblocked and startResume
	// when they are blocked, and blockOptions changes only when the RPC is received.
	if (blockOptions==false)
		NetService.BroadcastMessageToEveryone(GlobalEventController._instance, "stopResume", string.Empty, true );
	else 
		NetService.BroadcastMessageToEveryone(GlobalEventController._instance, "startResume", string.Empty, true );

}

[RPC]
public virtual void stopResume( string emptyVar  ){
	blockOptions = true;
}

[RPC]
public virtual void startResume( string emptyVar  ){
	blockOptions = false;
}

public static void OnLocalPlayerFireNitro(){
	Debug.Log("You hit nos, netID is "+NetService.netID);
	NetService.BroadcastMessageToEveryone( GlobalEventController._instance, "RecievePlayerFireNitro", NetService.netID, true );
}

[RPC]
public virtual void RecievePlayerFireNitro( string senderNetID  ){
	GameObject senderCar;
	CarBaseLogic senderCarLogic;
	// The sender's car is found by its object name "Car" plus its net ID; if no such object exists
	// the nitro message is ignored.
	senderCar = GameObject.Find("Car"+senderNetID);
	if (!senderCar) return;
	senderCarLogic = (CarBaseLogic) senderCar.GetComponent("CarBaseLogic");
	senderCarLogic.control_FireNitro = true;
}

}
