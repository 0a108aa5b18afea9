using System;
using UnityEngine;

// Online play: the player's identity, invites from Facebook and the game service, and which
// service or network the current session goes through.
[System.Serializable]
public class MMRGameCenterFacilitator : MonoBehaviour
{
	public enum connectionPhases { none, photon, gameService, Lan, bluetoothMode }

	public static MMRGameCenterFacilitator Instance;
	public static event Action OnInvitesUpdated;
	public static string CustomLoadingString;

	public connectionPhases onlinePhase;
	public bool OnMultiplayerMenu;
	public bool OnFeedbackMenu;

	private string lastInviteID = string.Empty;
	private string acceptedInviteID = string.Empty;
	private RaceInv gameServiceInvite = new RaceInv();

	// The id this player has in the running session; empty while none runs.
	public string WanNetID
	{
		get { return NetService.netID; }
	}

	public connectionPhases ConnectionPhase
	{
		get
		{
			if (NetService.connectionMode == NetService.ConnectionMode.PeerToPeer)
				return connectionPhases.bluetoothMode;
			if (NetService.connectionMode == NetService.ConnectionMode.StateServer)
				return connectionPhases.Lan;
			return onlinePhase;
		}
	}

	public virtual void Awake()
	{
		Instance = this;
	}

	// A new Facebook race invite is announced once.
	public virtual void Update()
	{
		RaceInv invite = FacebookHandler.CurrentInv;
		string id = (invite != null) ? invite.id : string.Empty;
		if (id == lastInviteID)
			return;
		lastInviteID = id;
		if (!string.IsNullOrEmpty(id) && OnInvitesUpdated != null)
			OnInvitesUpdated();
	}

	public virtual string GetPlayerName()
	{
		string alias = SocialKit.playerAlias;
		return string.IsNullOrEmpty(alias) ? PlayerPrefs.GetString("playerName", "Player") : alias;
	}

	// Row 0 is the Facebook invite, row 1 the game service invite; an empty id hides the row.
	public virtual RaceInv[] GetInviteData()
	{
		RaceInv facebook = FacebookHandler.CurrentInv;
		if (facebook == null || facebook.id == acceptedInviteID)
			facebook = new RaceInv();
		RaceInv service = (gameServiceInvite.id == acceptedInviteID) ? new RaceInv() : gameServiceInvite;
		return new RaceInv[] { facebook, service };
	}

	public virtual bool HasInvite()
	{
		foreach (RaceInv invite in GetInviteData())
		{
			if (!string.IsNullOrEmpty(invite.id))
				return true;
		}
		return false;
	}

	public virtual void SetupPhoton()
	{
		onlinePhase = connectionPhases.photon;
		Debug.Log("MMRGameCenterFacilitator: matchmaking through Photon");
	}

	public virtual void SetupGameService()
	{
		onlinePhase = connectionPhases.gameService;
		if (GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated())
			GameCenterBinding.authenticateLocalPlayer();
	}

	public virtual void ResetGCFacilitator()
	{
		onlinePhase = connectionPhases.none;
		CustomLoadingString = null;
		OnFeedbackMenu = false;
		PhotonMatchMaker.Instance.disconnectFromMatch();
	}

	public virtual void AcceptFacebookInvite()
	{
		RaceInv invite = FacebookHandler.CurrentInv;
		acceptedInviteID = invite.id;
		onlinePhase = connectionPhases.photon;
		CustomLoadingString = "Joining " + invite.name + "'s race";
	}

	public virtual void AcceptGameServiceInvite()
	{
		acceptedInviteID = gameServiceInvite.id;
		SetupGameService();
		CustomLoadingString = "Joining game";
	}

	// Brings the invite list up to date on screen.
	public virtual void OpenGameServiceInvites()
	{
		SetupGameService();
		if (OnInvitesUpdated != null)
			OnInvitesUpdated();
	}
}
