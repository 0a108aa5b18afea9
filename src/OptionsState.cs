/*
 * Options menu state. On entry it sets up panel 1 of the OptionsView and animates its panes in
 * from hidden. TapMenu animates them out while MenuLogic's leaveOptions coroutine runs.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OptionsState : State
{
	public OptionsView optionsView;
	
	public LerpHide[] paneLerps;
	
	public OptionsState() : base()
	{
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		optionsView.firstSetup = true;
		optionsView.SetupPanel(1);
		// Snapping the panes hidden first makes the animated show start from the hidden pose.
		LerpItems(false, true);
		LerpItems(true);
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
	}
	
	public virtual void TapMenu()
	{
		LerpItems(false);
		StartCoroutine(MenuLogic.Instance.leaveOptions());
	}
	
	public virtual void TapBeep()
	{
		MenuLogic.Beep();
	}
}
