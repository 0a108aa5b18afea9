/*
 * Runs a career menu screen where the player browses cars, buys locked ones, and spends cash on
 * stat upgrades in a garage view before moving on. Each Tap handler checks the locked flag, and
 * some also check MenuLogic.isBusy, before passing the real work to MenuLogic.Instance. The
 * handlers then update the UI through SetMode, SyncPips and the popup coroutines. Car select and
 * garage share the screen: SetMode switches every button and item group between them and records
 * the mode in isGarage. OnEnter either rebuilds the screen or, when ignoreNextEntry is set, only
 * refreshes upgrade prices.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using System.Globalization;

using LANTAVAN.DataStore.Public;

using TMPro;

using UnityEngine;

using UnityEngine.UI;

using Object = UnityEngine.Object;

[Serializable]
public class CareerCarSelectState : State
{
	public CarStatBar[] statBars;
	public TextMeshProUGUI carNameText;
	public LerpCanvasGroup lockedIcon;
	public TextMeshProUGUI lockedText;
	public CanvasGroup selectGroup;
	public Button selectButton;
	public LerpHide selectLerp;
	public LerpHide buyLerp;
	public TextMeshProUGUI buyPrice;
	public Image pip;
	public Sprite pipUnlocked;
	public Sprite pipUnlockedSelected;
	public Sprite pipLocked;
	public Sprite pipLockedSelected;
	public Button[] upgradeButtons;
	public TextMeshProUGUI[] upgradeTexts;
	public GameObject[] standardButtons;
	public GameObject[] garageButtons;
	public LerpHide[] standardItems;
	public LerpHide[] garageItems;
	public GameObject confirmPopup;
	public LerpHide confirmLerp;
	public LerpHide careerCashPanel;
	public TextMeshProUGUI careerCash;
	public LerpHide statLerp;
	public GameObject carPurchaseNotEnough;
	public GameObject carPurchaseConfirm;
	public LerpHide carNotEnoughLerp;
	public LerpHide carConfirmLerp;
	public TextMeshProUGUI carNotEnoughText;
	public TextMeshProUGUI carConfirmText;
	[Multiline]
	public string carNotEnoughString;
	[Multiline]
	public string carConfirmString;
	private Image[] pips;
	[NonSerialized]
	private static CareerCarSelectState instance;
	/// <summary>
	/// While true, the navigation handlers return at once. Transitions set it, and OnEnter,
	/// OpenGarage and OpenCarSelect clear it.
	/// </summary>
	private bool locked;
	/// <summary>
	/// True when the pending upgrade confirmation came from TapNext and false when it came from
	/// TapCars, so TapPopupConfirm continues along the same path.
	/// </summary>
	private bool popupForward;
	/// <summary>
	/// Set by SetEntryAsGarage or TapCash so that the next full OnEnter opens garage mode instead
	/// of car select.
	/// </summary>
	private bool nextEntryGarage;
	/// <summary>
	/// Starting at -1 makes the first UpdateCash call write the label for any balance other than
	/// -1.
	/// </summary>
	private int currentCash = -1;
	private bool ignoreNextEntry;
	private bool isGarage;
	public static CareerCarSelectState GetInstance()
	{
		// Lazily finds the first instance in the scene and caches it for later calls.
		return instance != null ? instance : (instance = (CareerCarSelectState)(UnityEngine.Object.FindObjectOfType(typeof(CareerCarSelectState))));
	}

	public virtual void Start()
	{
		instance = this;
	}

	public override void OnEnter()
	{
		instance = this;
		base.OnEnter();
		lockedIcon.SetVisibleInstant( false );
		// The short path only refreshes upgrade prices and clears both entry flags, leaving mode,
		// pips and popups as they were.
		if ( ignoreNextEntry )
		{
			UpdateUpgrades();
			ignoreNextEntry = false;
			nextEntryGarage = false;
		}
		else
		{
			SpawnPips();
			// Closes any leftover upgrade confirm popup; the coroutine does nothing if the popup
			// is already inactive.
			StartCoroutine( ShowConfirmPopup( false ) );
			// Hides the stat panel instantly so the following Show() starts from hidden.
			statLerp.Show( false , true );
			statLerp.Show();
			// Hides both mode groups instantly so that the animated SetMode below starts from a
			// hidden state.
			SetMode( false , false , true );
			if ( !( nextEntryGarage ) )
			{
				SetMode( true , false , false );
			}
			else
			{
				// Garage entry also asks MenuLogic to recheck car stats, then clears the flag so
				// the next entry defaults to car select.
				SetMode( false , true , false );
				MenuLogic.Instance.CheckCarStats();
				nextEntryGarage = false;
			}
			SyncPips();
			locked = false;
		}
	}

	public virtual void SetEntryAsGarage()
	{
		nextEntryGarage = true;
	}

	/// <summary>
	/// Builds one pip per entry in GameManager.carDisplayName. The scene's pip is index 0, and
	/// clones are parented beside it with local layout kept. It returns early once pips exist, so
	/// pips are spawned only once per object.
	/// </summary>
	public virtual void SpawnPips()
	{
		if ( pips != null && pips.Length > 0 )
		{
			return;
		}
		var carCount = GameManager.carDisplayName.Length;
		pips = new Image[ carCount ];
		for ( var i = 0 ; i < carCount ; i++ )
		{
			Image pipImage = null;
			if ( i == 0 )
			{
				pipImage = pip;
			}
			else
			{
				pipImage = UnityEngine.Object.Instantiate( pip );
				pipImage.transform.SetParent( pip.transform.parent , false );
			}
			pips[ i ] = pipImage;
		}
	}

	/// <summary>
	/// Sets each pip's sprite from its locked state and whether it is the current car. For the
	/// current car it also drives the lock icon, the lock text, the select button and the buy
	/// panel. In garage mode the select button and buy panel are never shown, although the buy
	/// panel is still hidden for an unlocked car. Example: with current index 2 locked, pip 2 gets
	/// pipLockedSelected, select hides, and ShowBuyCar(2) runs unless in garage.
	/// </summary>
	public virtual void SyncPips()
	{
		if ( pips == null )
		{
			return;
		}
		var currentCarIndex = MenuLogic.Instance.GetCurrentCarIndex();
		for ( var i = 0 ; i < pips.Length ; i++ )
		{
			var isLocked = MenuLogic.Instance.GetIsCarLocked( i );
			if ( i == currentCarIndex )
			{
				lockedIcon.SetVisible( isLocked );
				if ( isLocked )
				{
					lockedText.text = GetLockText( i );
					pips[ i ].sprite = pipLockedSelected;
					selectLerp.Show( false );
					if ( !( isGarage ) )
					{
						ShowBuyCar( i );
					}
				}
				else
				{
					lockedText.text = string.Empty;
					pips[ i ].sprite = pipUnlockedSelected;
					if ( !( isGarage ) )
					{
						selectLerp.Show( true );
					}
					buyLerp.Show( false );
				}
			}
			else
			{
				if ( isLocked )
				{
					pips[ i ].sprite = pipLocked;
				}
				else
				{
					pips[ i ].sprite = pipUnlocked;
				}
			}
		}
	}

	public virtual void ShowCash( bool show ,  bool instant )
	{
		careerCashPanel.Show( show , instant );
	}

	public virtual void Update()
	{
		UpdateCash();
	}

	/// <summary>
	/// Update calls this every frame. Comparing against the cached value means the label string is
	/// rebuilt only when career cash changes.
	/// </summary>
	public virtual void UpdateCash()
	{
		if ( currentCash == GameStateAssistant.CareerCash )
		{
			return;
		}
		currentCash = GameStateAssistant.CareerCash;
		careerCash.text = "$" + currentCash;
	}

	/// <summary>
	/// Each stat bar receives the car index, its own stat index, and both the current and temporary
	/// upgrade levels from MenuLogic.
	/// </summary>
	public virtual void UpdateStats()
	{
		var carIndex = MenuLogic.Instance.GetCurrentCarIndex();
		carNameText.text = GameManager.carDisplayName[ carIndex ];
		for ( var stat = 0 ; stat < statBars.Length ; stat++ )
		{
			statBars[ stat ].Display( carIndex , stat , MenuLogic.Instance.GetCurrentStatUpgradeLevel( stat ) , MenuLogic.Instance.GetTempStatUpgradeLevel( stat ) );
		}
	}

	public virtual Color GetPriceRed()
	{
		return new Color( 0.7764706f , 0.24313726f , 0.23137255f );
	}

	public virtual Color GetPriceGreen()
	{
		return new Color( 0.62352943f , 0.8980392f , 0.62352943f );
	}

	/// <summary>
	/// For each stat, the level is the current plus the temporary upgrades, and the next price is
	/// upgradeValue[stat][level]. At or above the car's carNumUpgrades cap, the row shows MAXED and
	/// is disabled. Otherwise the price is red and the button disabled when unaffordable, and green
	/// and enabled when affordable. Only as many rows as the shorter array are processed. Example:
	/// current 1, temp 1, cap 3 shows upgradeValue[j][2].
	/// </summary>
	public virtual void UpdateUpgrades()
	{
		var carIndex = MenuLogic.Instance.GetCurrentCarIndex();
		var upgradeCount = Mathf.Min( upgradeButtons.Length , upgradeTexts.Length );
		for ( var j = 0 ; j < upgradeCount ; j++ )
		{
			var numUpgrades = MenuLogic.Instance.GetCurrentStatUpgradeLevel( j ) + MenuLogic.Instance.GetTempStatUpgradeLevel( j );
			// The price lookup runs before the cap check, so upgradeValue[j] needs an entry at
			// index numUpgrades even for a maxed stat.
			var cost = GameManager.upgradeValue[ j ][ numUpgrades ];
			if ( numUpgrades >= GameManager.carNumUpgrades[ carIndex ][ j ] )
			{
				upgradeTexts[ j ].text = "MAXED";
				upgradeTexts[ j ].color = Color.white;
				upgradeButtons[ j ].interactable = false;
			}
			else
			{
				if ( GameStateAssistant.CareerCash < GameManager.upgradeValue[ j ][ numUpgrades ] )
				{
					upgradeTexts[ j ].color = GetPriceRed();
					upgradeTexts[ j ].text = "$" + cost;
					upgradeButtons[ j ].interactable = false;
				}
				else
				{
					upgradeTexts[ j ].color = GetPriceGreen();
					upgradeTexts[ j ].text = "$" + cost;
					upgradeButtons[ j ].interactable = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns a fixed unlock hint for a few specific car ids and an empty string for every other
	/// id.
	/// </summary>
	public virtual string GetLockText( int id )
	{
		var result = (( id == 4 || id == 11 || id == 12 ) ? "Unlock in Original Championship" : (( id == 15 ) ? "Unlock in Bonus Championship" : (( id == 19 ) ? "Unlock in Extended Championship" : (( id == 21 ) ? "Unlock in Anniversary Championship" : string.Empty ))));
		return result;
	}

	public virtual int GetPurchasePrice( int id )
	{
		return GameManager.carPurchasePrice[ id ];
	}

	public virtual void OpenGarage()
	{
		locked = false;
		SetMode( false , true , false );
	}

	public virtual void OpenCarSelect()
	{
		locked = false;
		SetMode( true , false , false );
		SyncPips();
	}

	/// <summary>
	/// Shows or hides all standard and garage groups together; handlers pass false for both to hide
	/// everything during transitions. The cash panel stays visible while either mode is shown.
	/// </summary>
	public virtual void SetMode( bool showStandard ,  bool showGarage ,  bool instant )
	{
		var i = 0;
		while ( i < standardButtons.Length )
		{
			standardButtons[ i ].SetActive( showStandard );
			i++;
		}
		i = 0;
		while ( i < standardItems.Length )
		{
			standardItems[ i ].Show( showStandard , instant );
			i++;
		}
		i = 0;
		while ( i < garageButtons.Length )
		{
			garageButtons[ i ].SetActive( showGarage );
			i++;
		}
		i = 0;
		while ( i < garageItems.Length )
		{
			garageItems[ i ].Show( showGarage , instant );
			i++;
		}
		isGarage = showGarage;
		ShowCash( showStandard || showGarage , instant );
	}

	/// <summary>
	/// Showing activates the popup, snaps its lerp hidden and animates it in. Hiding animates it
	/// out and waits 0.21 seconds before deactivating it.
	/// </summary>
	public virtual IEnumerator ShowConfirmPopup( bool show )
	{
		if ( show )
		{
			confirmPopup.SetActive( true );
			confirmLerp.Show( false , true );
			confirmLerp.Show();
		}
		else
		{
			if ( !( confirmPopup.activeSelf ) )
			{
				yield break;
			}
			confirmLerp.Show( false );
			yield return new WaitForSeconds( 0.21f );
			confirmPopup.SetActive( false );
		}
		yield break;
	}

	/// <summary>
	/// If MenuLogic reports upgrade spending this session, opens the confirm popup, hides both
	/// modes and returns true, telling the caller to stop. The popup buttons then finish the
	/// navigation.
	/// </summary>
	public virtual bool CheckConfirm()
	{
		var sessionUpgradeSpending = MenuLogic.Instance.GetSessionUpgradeSpending();
		if ( sessionUpgradeSpending > 0 )
		{
			StartCoroutine( ShowConfirmPopup( true ) );
			SetMode( false , false , false );
		}
		return sessionUpgradeSpending > 0;
	}

	/// <summary>
	/// Locks input and hides everything while MenuLogic's leaveGarage coroutine runs.
	/// </summary>
	public virtual void ReturnToCarSelect()
	{
		locked = true;
		SetMode( false , false , false );
		StartCoroutine( MenuLogic.Instance.leaveGarage() );
	}

	/// <summary>
	/// A negative price hides the buy panel. Otherwise the price is shown with en-US grouping, e.g.
	/// 12500 as $12,500: green if career cash covers it, red if not.
	/// </summary>
	public virtual void ShowBuyCar( int i )
	{
		if ( GameManager.carPurchasePrice[ i ] < 0 )
		{
			buyLerp.Show( false );
		}
		else
		{
			buyLerp.Show();
			buyPrice.text = "$" + GameManager.carPurchasePrice[ i ].ToString( "N0" , CultureInfo.CreateSpecificCulture( "en-US" ) );
			var canAfford = GameStateAssistant.CareerCash >= GameManager.carPurchasePrice[ i ];
			buyPrice.color = ((!( canAfford )) ? ( GetPriceRed() ) : ( GetPriceGreen() ));
		}
	}

	public virtual void ToCupSelect()
	{
		StartCoroutine( MenuLogic.Instance.GotoCheckCupSelect() );
	}

	public virtual void TapUp()
	{
		if ( locked )
		{
			return;
		}
		MenuLogic.Instance.escalateUp();
		SyncPips();
	}

	public virtual void TapDown()
	{
		if ( locked )
		{
			return;
		}
		MenuLogic.Instance.escalateDown();
		SyncPips();
	}

	public virtual void TapMenu()
	{
		if ( locked )
		{
			return;
		}
		// Unlike TapUp, TapDown and TapPaint, this handler also waits for MenuLogic.isBusy to
		// clear.
		if ( MenuLogic.isBusy )
		{
			return;
		}
		locked = true;
		StartCoroutine( MenuLogic.Instance.leaveCareer() );
		statLerp.Hide();
		SetMode( false , false , false );
		lockedIcon.SetVisible( false );
	}

	public virtual void TapSelect()
	{
		if ( locked )
		{
			return;
		}
		if ( MenuLogic.isBusy )
		{
			return;
		}
		// Locked cars cannot be selected; TapBuyCar only acts on locked cars.
		if ( MenuLogic.Instance.GetIsCarLocked( MenuLogic.Instance.GetCurrentCarIndex() ) )
		{
			return;
		}
		MenuLogic.Beep();
		locked = true;
		SetMode( false , false , false );
		lockedIcon.SetVisible( false );
		MenuLogic.Instance.gotoGarage();
		AnalyticsMediator.FireEvent( "Cars:Selected:" + GameManager.carDisplayName[ MenuLogic.Instance.GetCurrentCarIndex() ] );
	}

	public virtual void TapPaint()
	{
		if ( locked )
		{
			return;
		}
		MenuLogic.Instance.changePaint();
	}

	/// <summary>
	/// Upgrade and undo skip the locked and isBusy checks and go straight to MenuLogic.
	/// </summary>
	public virtual void TapUpgradeStat( int stat )
	{
		MenuLogic.Instance.UpgradeAttribute( stat );
		AnalyticsMediator.FireEvent( "Cars:Upgrades:" + stat );
	}

	public virtual void TapUndo()
	{
		MenuLogic.Instance.UndoUpgrades();
	}

	public virtual void TapCars()
	{
		if ( locked )
		{
			return;
		}
		// Set before CheckConfirm so that a popup opened now knows to return to car select on
		// confirm.
		popupForward = false;
		MenuLogic.Beep();
		if ( CheckConfirm() )
		{
			return;
		}
		ReturnToCarSelect();
	}

	public virtual void TapNext()
	{
		if ( locked )
		{
			return;
		}
		popupForward = true;
		MenuLogic.Beep();
		if ( CheckConfirm() )
		{
			return;
		}
		statLerp.Hide();
		SetMode( false , false , false );
		lockedIcon.SetVisible( false );
		ToCupSelect();
	}

	/// <summary>
	/// Closes the popup and restores garage mode without calling garageConfirmSave.
	/// </summary>
	public virtual void TapPopupCancel()
	{
		MenuLogic.Beep();
		StartCoroutine( ShowConfirmPopup( false ) );
		SetMode( false , true , false );
	}

	/// <summary>
	/// Saves through garageConfirmSave, closes the popup, then continues along the path that
	/// popupForward recorded.
	/// </summary>
	public virtual void TapPopupConfirm()
	{
		MenuLogic.Instance.garageConfirmSave();
		StartCoroutine( ShowConfirmPopup( false ) );
		if ( popupForward )
		{
			ToCupSelect();
			statLerp.Hide();
			lockedIcon.SetVisible( false );
		}
		else
		{
			ReturnToCarSelect();
		}
	}

	/// <summary>
	/// Stores the current mode in nextEntryGarage, hides the screen and its purchase popups, and
	/// then opens the store with this state as its exit.
	/// </summary>
	public virtual void TapCash()
	{
		MenuLogic.Beep();
		nextEntryGarage = isGarage;
		statLerp.Hide();
		ShowCarConfirm( false );
		ShowCarNotEnough( false );
		SetMode( false , false , false );
		lockedIcon.SetVisible( false );
		StartCoroutine( ToStoreAfter() );
	}

	public virtual void TapCancelPurchase()
	{
		MenuLogic.Beep();
		ShowCarConfirm( false );
		ShowCarNotEnough( false );
	}

	/// <summary>
	/// Acts only when the current car is locked and its price, read by MenuLogic.currentCar, is not
	/// negative. It opens the confirm popup when cash covers the price and the not-enough popup
	/// otherwise.
	/// </summary>
	public virtual void TapBuyCar()
	{
		if ( locked )
		{
			return;
		}
		if ( MenuLogic.isBusy )
		{
			return;
		}
		if ( !( MenuLogic.Instance.GetIsCarLocked( MenuLogic.Instance.GetCurrentCarIndex() ) ) )
		{
			return;
		}
		var currentCar = MenuLogic.Instance.currentCar;
		var price = GameManager.carPurchasePrice[ currentCar ];
		if ( price < 0 )
		{
			return;
		}
		MenuLogic.Beep();
		if ( GameStateAssistant.CareerCash >= price )
		{
			StartCoroutine( ShowCarConfirm( true , price ) );
		}
		else
		{
			StartCoroutine( ShowCarNotEnough( true , price ) );
		}
	}

	/// <summary>
	/// MenuLogic performs the purchase; the pips are then resynced to reflect any unlock, and both
	/// purchase popups close.
	/// </summary>
	public virtual void TapCarPurchase()
	{
		MenuLogic.Instance.careerConfirmPurchase();
		SyncPips();
		ShowCarConfirm( false );
		ShowCarNotEnough( false );
	}

	/// <summary>
	/// Waits 0.22 seconds, just over the 0.21-second popup hide delay, before loading StoreState.
	/// </summary>
	public virtual IEnumerator ToStoreAfter()
	{
		yield return new WaitForSeconds( 0.22f );
		StateMachine.LoadSpawnedState( typeof( StoreState ) );
		StoreState.exitState = typeof( CareerCarSelectState );
		yield break;
	}

	/// <summary>
	/// Callers here only pass false, so the zero cost is never formatted.
	/// </summary>
	public virtual void ShowCarNotEnough( bool show )
	{
		StartCoroutine( ShowCarNotEnough( show , 0 ) );
	}

	/// <summary>
	/// carNotEnoughString is a format string whose {0} receives the cost with en-US grouping, e.g.
	/// 3000 becomes 3,000.
	/// </summary>
	public virtual IEnumerator ShowCarNotEnough( bool show ,  int cost )
	{
		if ( show )
		{
			carNotEnoughText.text = string.Format( carNotEnoughString , cost.ToString( "N0" , CultureInfo.CreateSpecificCulture( "en-US" ) ) );
			carPurchaseNotEnough.SetActive( true );
			carNotEnoughLerp.Show( false , true );
			carNotEnoughLerp.Show();
		}
		else
		{
			if ( !( carPurchaseNotEnough.activeSelf ) )
			{
				yield break;
			}
			carNotEnoughLerp.Show( false );
			yield return new WaitForSeconds( 0.21f );
			carPurchaseNotEnough.SetActive( false );
		}
		yield break;
	}

	public virtual void ShowCarConfirm( bool show )
	{
		StartCoroutine( ShowCarConfirm( show , 0 ) );
	}

	/// <summary>
	/// Works the same way as ShowCarNotEnough, but for the purchase confirm popup and
	/// carConfirmString.
	/// </summary>
	public virtual IEnumerator ShowCarConfirm( bool show ,  int cost )
	{
		if ( show )
		{
			carConfirmText.text = string.Format( carConfirmString , cost.ToString( "N0" , CultureInfo.CreateSpecificCulture( "en-US" ) ) );
			carPurchaseConfirm.SetActive( true );
			carConfirmLerp.Show( false , true );
			carConfirmLerp.Show();
		}
		else
		{
			if ( !( carPurchaseConfirm.activeSelf ) )
			{
				yield break;
			}
			carConfirmLerp.Show( false );
			yield return new WaitForSeconds( 0.21f );
			carPurchaseConfirm.SetActive( false );
		}
		yield break;
	}
}
