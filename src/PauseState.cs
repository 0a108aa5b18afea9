/*
 * Pause overlay state. In single-player it animates the background, panes and pause controls in
 * and keeps options hidden; in multiplayer it only snaps options hidden. The handlers resume,
 * restart, switch between pause and options, or quit to the main menu, and OnExit destroys the
 * overlay's GameObject.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class PauseState : State
{
	public LerpHide[] paneLerps;
	
	public LerpCanvasGroup bgLerp;
	
	public OptionsView optionsView;
	
	public LerpHide[] pauseLerps;
	
	public LerpHide[] optionsLerps;
	
	public PauseState() : base()
	{
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Each group is snapped hidden before its animated show, so it always slides in from the
		// hidden pose.
		if (!IsMultiplayer())
		{
			LerpItems(false, true);
			LerpItems(true);
			LerpPause(false, true);
			LerpPause(true);
			LerpOptions(false, true);
		}
		else
		{
			LerpOptions(false, true);
		}
	}
	
	public override void OnExit()
	{
		base.OnExit();
		// The GameObject is destroyed on every exit, so this state instance cannot be entered
		// again.
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual bool IsMultiplayer()
	{
		return GameManager.game_Mode == gameMode.multiplayer;
	}
	
	public virtual void LerpItems(bool show)
	{
		LerpItems(show, false);
	}
	
	public virtual void LerpItems(bool show, bool instant)
	{
		int i = 0;
		while (i < paneLerps.Length)
		{
			paneLerps[i].Show(show, instant);
			i++;
		}
		if (instant)
		{
			bgLerp.SetVisibleInstant(show);
		}
		else
		{
			bgLerp.SetVisible(show);
		}
	}
	
	public virtual void LerpPause(bool show)
	{
		LerpPause(show, false);
	}
	
	public virtual void LerpPause(bool show, bool instant)
	{
		int i = 0;
		while (i < pauseLerps.Length)
		{
			pauseLerps[i].Show(show, instant);
			i++;
		}
	}
	
	public virtual void LerpOptions(bool show)
	{
		LerpOptions(show, false);
	}
	
	public virtual void LerpOptions(bool show, bool instant)
	{
		int i = 0;
		while (i < optionsLerps.Length)
		{
			optionsLerps[i].Show(show, instant);
			i++;
		}
	}
	
	public virtual void TapResume()
	{
		// While options are blocked, resume is ignored entirely.
		if (GlobalEventController.blockOptions)
		{
			return;
		}
		if (!IsMultiplayer())
		{
			// Single-player plays the hide animation first; multiplayer unpauses and closes at
			// once.
			StartCoroutine(AnimateResume());
		}
		else
		{
			GlobalEventController.PauseGame(false);
			StateMachine.CloseState();
		}
	}
	
	public virtual IEnumerator AnimateResume()
	{
		LerpItems(false);
		LerpPause(false);
		LerpOptions(false);
		// A realtime wait keeps running whatever Time.timeScale is, and 0.2 seconds lets the hide
		// lerps play before the state closes.
		yield return new WaitForSecondsRealtime(0.2f);
		GlobalEventController.PauseGame(false);
		StateMachine.CloseState();
	}
	
	public virtual void TapRestart()
	{
		// Multiplayer hands the restart to GlobalEventController. Other modes unpause and then
		// reload the current scene.
		if (GameManager.game_Mode == gameMode.multiplayer)
		{
			GlobalEventController.RestartMPRace();
			GlobalEventController.PauseGame(false);
		}
		else
		{
			GlobalEventController.PauseGame(false);
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	public virtual void TapOptions()
	{
		optionsView.firstSetup = true;
		optionsView.SetupPanel(1);
		// Multiplayer swaps the pause and options groups instantly; single-player animates the
		// swap.
		bool instant = IsMultiplayer();
		LerpPause(false, instant);
		LerpOptions(true, instant);
	}
	
	public virtual void TapCloseOptions()
	{
		bool instant = IsMultiplayer();
		LerpPause(true, instant);
		LerpOptions(false, instant);
	}
	
	/// <summary>
	/// Closes any open net session and, for career or quick race, sets the matching main-menu
	/// launch flag (cup select or track select) before quitting to main.
	/// </summary>
	public virtual void TapExit()
	{
		Base_GameLogic_NEW.pauseReady = false;
		if (NetService.isConnected)
		{
			NetService.CloseSession();
		}
		if (GameManager.game_Mode == gameMode.career)
		{
			GameManager.mainMenu_LaunchAtCareerCupSelect = true;
		}
		else
		{
			if (GameManager.game_Mode == gameMode.quickRace)
			{
				GameManager.mainMenu_LaunchAtQuickRaceTrackSelect = true;
			}
		}
		Base_GameLogic_NEW.instance.QuitToMain();
	}
}
