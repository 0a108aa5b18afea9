/*
 * Drives an options screen with three tabs: audio, controls and credits. SetupPanel picks a tab,
 * fills its widgets from PlayerPrefs and GameManager settings, and shows only the matching panel
 * and tab highlight. While it fills them, hasSetup is false, so the slider and button callbacks
 * fired by that filling are ignored. Each control handler flips or steps a GameManager setting,
 * redraws the panel and asks any in-game UI to refresh; Update slowly auto-scrolls the credits
 * while they are idle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class OptionsView : MonoBehaviour {

	public GameObject audioPanel;
	public GameObject controlPanel;
	public GameObject creditPanel;

	public Image audioTabBtn;
	public Image controlTabBtn;
	public Image creditTabBtn;

	// Audio Panel...
	public Slider soundSlider;
	public Slider musicSlider;

	// Control Panel...
	public GameObject[] controlPanels;  
	[Header("Toggle Texts")]

	public TextMeshProUGUI gameMusicToggle;
	public TextMeshProUGUI flipControlsToggle;
	public TextMeshProUGUI autoAccelToggle;
	public TextMeshProUGUI shakeNitroToggle;

	int tabActive = 1; // 0 = Audio, 1 = Controls, 2 = Credits.

	public ScrollRect creditScroll;
	/// <summary>
	/// Seconds of idle time before the credits start or resume auto-scrolling.
	/// </summary>
	float creditScrollCooldown = 2f;
	bool hasSetup;
	/// <summary>
	/// When true, the next SetupPanel call skips the beep; it is cleared right away, so only one
	/// call is silent.
	/// </summary>
	public bool firstSetup = false;


	public void SetupPanel (int panel) {
		
		if(!firstSetup)
			MenuLogic.Beep();
		firstSetup = false;
		// Cleared so that assigning slider values below, which fires their change events, does not
		// write settings back.
		hasSetup = false;
		tabActive = panel;

		// Set Panel Info...
		if(tabActive == 0) 
			SetupAudioPanel();

		if(tabActive == 1) 
			SetupControlPanel();

		if(tabActive == 2)
			SetCreditPanel();


		audioPanel.SetActive(tabActive == 0);
		controlPanel.SetActive(tabActive == 1);
		if(creditPanel != null)
			creditPanel.SetActive(tabActive == 2);

		// Unselected tabs become fully transparent white, so only the active tab's highlight is
		// visible.
		audioTabBtn.color = (tabActive == 0)? Color.white: new Color(1, 1, 1, 0);
		controlTabBtn.color = (tabActive == 1)? Color.white: new Color(1, 1, 1, 0);
		if(creditTabBtn != null)
			creditTabBtn.color = (tabActive == 2)? Color.white: new Color(1, 1, 1, 0);

		hasSetup = true;

	}

	public void SetToggle (TextMeshProUGUI toggleText, int isOn) {
		// Any nonzero int counts as on; for example a stored 1 shows "ON" and 0 shows "OFF".
		SetToggle(toggleText, (isOn != 0));
	}

	public void SetToggle (TextMeshProUGUI toggleText, bool isOn) {
		toggleText.text = (!isOn)? "OFF": "ON";
	}



	// Audio Code
	public void SetupAudioPanel () {
		// Defaults are written only when no key exists yet: music at 0.5 and sound at 1.
		if(!PlayerPrefs.HasKey("musicVolume"))
			PlayerPrefs.SetFloat("musicVolume", .5f);

		if(!PlayerPrefs.HasKey("soundVolume"))
			PlayerPrefs.SetFloat("soundVolume", 1f);

		
		soundSlider.value = PlayerPrefs.GetFloat("soundVolume");
		musicSlider.value = PlayerPrefs.GetFloat("musicVolume");

		SetToggle(gameMusicToggle, GameManager.user_settings_AudioOn);
		
	}

	public void OnSoundChanged (float volume) {
		if(!hasSetup)
			return;

		GameManager.user_settings_SoundVolume = volume;
		PlayerPrefs.SetFloat("soundVolume", volume);

		GameObject ambience = GameObject.Find("Audio_Ambience");
		// DontRequireReceiver avoids an error when nothing under the ambience object handles
		// changeVolume.
		if(ambience != null)
			ambience.BroadcastMessage("changeVolume", SendMessageOptions.DontRequireReceiver);

	}

	public void OnMusicChanged (float volume) {
		if(!hasSetup)
			return;

		GameManager.user_settings_MusicVolume = volume;
		PlayerPrefs.SetFloat("musicVolume", volume);

		Camera.main.GetComponent<AudioSource>().volume = volume;

	}

	public void OnGameMusicToggled () {

		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();

		// Anything other than 1 is treated as off here and becomes 1.
		GameManager.SetAudio((GameManager.user_settings_AudioOn == 1)? 0: 1);
		SetToggle(gameMusicToggle, GameManager.user_settings_AudioOn);
		
	}


	// Control Code
	public void SetupControlPanel () {
		SetScheme();
		SetToggle(flipControlsToggle, GameManager.user_settings_ControlFlip);
		SetToggle(autoAccelToggle, GameManager.user_settings_ControlAutoAccelerate);
		SetToggle(shakeNitroToggle, GameManager.user_settings_ShakeOn);
	}

	public void SetScheme () {
		for(int i = 0; i < controlPanels.Length; i ++) 
			if(i == GameManager.user_settings_ControlScheme){
				controlPanels[i].SetActive(true);
				Transform anchorLeft = controlPanels[i].transform.Find("BtnsLeft");
				Transform anchorRight = controlPanels[i].transform.Find("BtnsRight");

				anchorLeft.gameObject.SetActive(!GameManager.user_settings_ControlFlip);
				anchorRight.gameObject.SetActive(GameManager.user_settings_ControlFlip);
				
				Transform anchor = (!GameManager.user_settings_ControlFlip)? anchorLeft: anchorRight;
				
				// The pedal is optional and is hidden when auto accelerate is on.
				Transform aTr = anchor.Find("Pedal");
				if(aTr != null)
					aTr.gameObject.SetActive(!GameManager.user_settings_ControlAutoAccelerate);


			} else {
				controlPanels[i].SetActive(false);
			}
	}

	public void UpdateGameUi () {
		if(GameUIHandler.selfReference == null)
			return;
		
		GameUIHandler.selfReference.updateScheme();
	}


	public void ControlsLeft () {
		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();
		
		// Wraps below zero to 3, so stepping left from scheme 0 lands on 3.
		GameManager.user_settings_ControlScheme --;
		if(GameManager.user_settings_ControlScheme < 0)
			GameManager.user_settings_ControlScheme = 3;

		PlayerPrefs.SetInt("controlScheme", GameManager.user_settings_ControlScheme);
		
		SetupControlPanel();

		UpdateGameUi();

	}

	public void ControlsRight () {
		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();
		
		// Wraps past 3 back to 0, keeping the scheme within 0 to 3.
		GameManager.user_settings_ControlScheme ++;
		if(GameManager.user_settings_ControlScheme > 3)
			GameManager.user_settings_ControlScheme = 0;

		PlayerPrefs.SetInt("controlScheme", GameManager.user_settings_ControlScheme);
		
		SetupControlPanel();

		UpdateGameUi();

	}

	public void FlipControls () {
		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();
		
		GameManager.user_settings_ControlFlip = !GameManager.user_settings_ControlFlip;

		// Stored under "controlRight" as 1 when flipped and 0 otherwise.
		PlayerPrefs.SetInt("controlRight", (GameManager.user_settings_ControlFlip)? 1: 0);
		
		SetupControlPanel();

		UpdateGameUi();

	}
	
	public void AutoAccelerate () {
		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();
		
		GameManager.user_settings_ControlAutoAccelerate = !GameManager.user_settings_ControlAutoAccelerate;

		PlayerPrefs.SetInt("controlAutoAccel", (GameManager.user_settings_ControlAutoAccelerate)? 1: 0);
		
		SetupControlPanel();

		UpdateGameUi();
	}

	public void ShakeToNitro () {


		if(!hasSetup)
			return;
		
		if(MenuLogic.Instance != null)
			MenuLogic.Instance.beep();

		// Toggles between 1 and 0 in the same way as the audio toggle.
		GameManager.SetShake((GameManager.user_settings_ShakeOn == 1)? 0: 1);
		SetupControlPanel();

		UpdateGameUi();
	}



	public void SetCreditPanel () {
		creditScrollCooldown = 2f;
		if(creditScroll != null)
			creditScroll.normalizedPosition = new Vector2(0, 1);
	}


	public void Update () {
		if(tabActive != 2)
			return;
		if(creditScroll == null)
			return;

		// A held mouse button or any leftover scroll velocity pauses the auto-scroll without
		// counting down the cooldown.
		if(Input.GetMouseButton(0))
			return;
		
		if(Mathf.Abs(creditScroll.velocity.y) > 0)
			return;
		
		if(creditScrollCooldown > 0){
			creditScrollCooldown -= Time.deltaTime;
			return;
		}
			
		// A release on this frame restarts the 2 second wait.
		if(Input.GetMouseButtonUp(0)){
			creditScrollCooldown = 2f;
			return;
		}

		// Stops once the bottom, y of 0, is reached.
		if(!(creditScroll.normalizedPosition.y > 0))
			return;

		// Moves 0.02 of the scroll range per second, so a full pass from top to bottom takes 50
		// seconds.
		creditScroll.normalizedPosition -= new Vector2(0, Time.deltaTime * 0.02f);
	}


}
