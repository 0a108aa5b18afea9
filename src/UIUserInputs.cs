/*
 * Runs the in-game touch control overlay and nitro HUD in a Unity scene. It finds named UI
 * objects, then shows, scales and places the buttons for one of four control schemes. Each frame
 * it moves button visuals to mirror steering, accelerator and nitro presses, and it shows the
 * nitro count by shifting mesh UVs. Awake measures the screen and UI camera. initialise must run
 * next, because the layout, input and nitro methods use the object references and meshes it
 * caches. setControlScheme, rescaleUI and updateScheme rebuild the layout from GameManager
 * settings; the nitro methods change the shared nitrosRemaining count and redraw through
 * updateNitroDisplay.
 */
using UnityEngine;


/// <summary>
/// A component kept on the UI object. Its public methods are driven from outside, and FixedUpdate
/// runs the nitro pulse on its own.
/// </summary>
[System.Serializable]
public class UIUserInputs : MonoBehaviour {
    
	/// <summary>
	/// setControlScheme handles indices 0 to 3 in that order. Any other index changes nothing
	/// except hiding Nitro2 and NitrosGone2 before the final nitro redraw.
	/// </summary>
	public int numControlSchemes = 4;		// slider, wheel, toggle, tank
	
	// these inputs can change throughout gameplay
	// - pause menu toggle vars, tutorial instructions, etc, eg
	// bridge between GUI controller & game controller and the rest of the world
	
	// flipControls
	// autoAccelerate
	// controlScheme
	private bool input_controlFlip;
	/// <summary>
	/// When true, schemes 0 to 2 hide the accelerator button and put the nitro button in the
	/// accelerator's corner. The tank scheme hides the accelerator whatever this flag says.
	/// </summary>
	private bool input_controlAutoAccelerate;
	private bool input_controlAutoAccelerateActive;
	
	/// <summary>
	/// These are null until initialise fills them with GameObject.Find, so layout and update calls
	/// must come after it.
	/// </summary>
	private GameObject UI_button_Accelerator;
	private GameObject UI_button_AnalogueSlider;
	private GameObject UI_button_DirectionalWheel;
	private GameObject UI_button_Nitro;
	private GameObject UI_button_Nitro2;
	private GameObject UI_button_Pause;
	private GameObject UI_button_TurnLeft;
	private GameObject UI_button_TurnRight;
	private GameObject UI_hud_SliderBar;
	private GameObject UI_hud_NitrosGone;
	private GameObject UI_hud_NitrosGone2;
	private GameObject UI_hud_NitroBoltsLeft;
	private GameObject UI_hud_NitroBoltsRight;
	private GameObject UI_hud_NitroGauge;
	private GameObject UI_hud_NitroGaugeSlots;
	private GameObject UI_hud_NitroNumber;
	/// <summary>
	/// fireNitro, endNitro and addNitro return early if their emitter is missing, so nitro counts
	/// only change when the emitters were found.
	/// </summary>
	private ParticleEmitter UI_hud_Particles_NitroAdded;
	private ParticleEmitter UI_hud_Particles_NitroUsed;

	/// <summary>
	/// Taken from MeshFilter.mesh, which gives each object its own mesh instance, so UV edits here
	/// only change these HUD objects.
	/// </summary>
	private Mesh Mesh__UI_hud_NitroNumber;
	private Mesh Mesh__UI_hud_NitroGauge;
	private Mesh Mesh__UI_hud_NitroGaugeSlots;
	
	
	
	private float controls_output_Steering = 0.0f;
	private float controls_output_Accelerator = 0.0f;
	private bool controls_output_Nitro = false;
	private bool controls_output_Pause = false;
	
	/// <summary>
	/// Pip capacity used for clamping, for the gauge texture name and for spacing the particle
	/// positions. setMaxNitros changes it and refills the count.
	/// </summary>
	private int nitrosMax = 3;
	/// <summary>
	/// Static, so it is shared by every instance and read or written without a reference.
	/// initialise and setMaxNitros reset it to nitrosMax.
	/// </summary>
	[System.NonSerialized] public static int nitrosRemaining = 0;
	private bool nitroActive = false, nitroFinished = false;
	/// <summary>
	/// addNitro sets this to 1 and FixedUpdate lowers it by 0.075 per step, which drives a
	/// grow-then-shrink pulse on the nitro button.
	/// </summary>
	private float nitroZoomDelta = 0;
	
	/// <summary>
	/// A four-entry scratch array reused for every UV write, so each write fills all four entries
	/// before assigning them to a mesh.
	/// </summary>
	private Vector2[] uvs;
	/// <summary>
	/// Base UVs that updateNitroDisplay offsets from, so repeated redraws don't add up offsets on
	/// top of the mesh's current UVs.
	/// </summary>
	private Vector2[] uvs_default_NitroNumber;
	private Vector2[] uvs_default_NitroGauge;
	private Vector2[] uvs_default_NitroGaugeSlots;

	private int inputSteeringTouchIndex = -1;
	private float inputSteeringTouchStartX = -1f;

	private float inputMaxLeftSteerBuffer = 30f;

	private float controlWheelAngle = 0f;
	
	
	private int resolution_X = Screen.width;
	private int resolution_Y = Screen.height;
	
	private int UIResolutionMultiplier = 1;

	/// <summary>
	/// Set by disable, after which updateControls and updateNitroDisplay do nothing.
	/// </summary>
	private bool isDisabled = false;
	
	/// <summary>
	/// Becomes 0.5 for HD inputs or tablets and stays 1 otherwise. HD layouts use it as a uniform
	/// button scale, and the nitro pulse snaps back to it.
	/// </summary>
	private float scaleModifier = 1f;
	
	/// <summary>
	/// Rest heights for the buttons; pressed visuals sit 0.5 below them. setControlScheme resets
	/// all three on each call.
	/// </summary>
	private float defaultY_Accel = 7.0f;
	private float defaultY_Nitro = 2.875f;
	private float defaultY_DPad = 2.875f;
	
	/// <summary>
	/// In world units. orthographicSize is half the visible height, so viewWidth is half the
	/// visible width. For example, aspect 1.5 with size 16 gives 24. Non-HD layouts place controls
	/// at offsets from plus or minus viewWidth.
	/// </summary>
	private float screenAspect = 1.5f;
	private float viewHeight = 16f;
	private float viewWidth = 24f;
	
	/// <summary>
	/// Set in Awake. It sends a device through the same fixed-position, half-scale layout as HD
	/// inputs.
	/// </summary>
	private bool isAndroidTablet = false;
	
	//------------------------------------
	
	private static void setLocalPositionX (Transform target, float value) {
		// localPosition returns a Vector3 struct by value, so one component is changed on the copy
		// and written back. The helpers below all follow this pattern.
		Vector3 position = target.localPosition;
		position.x = value;
		target.localPosition = position;
	}
	
	private static void setLocalPositionY (Transform target, float value) {
		Vector3 position = target.localPosition;
		position.y = value;
		target.localPosition = position;
	}
	
	private static void setLocalPositionZ (Transform target, float value) {
		Vector3 position = target.localPosition;
		position.z = value;
		target.localPosition = position;
	}
	
	private static void setLocalScaleX (Transform target, float value) {
		Vector3 scale = target.localScale;
		scale.x = value;
		target.localScale = scale;
	}
	
	private static void setLocalScaleY (Transform target, float value) {
		Vector3 scale = target.localScale;
		scale.y = value;
		target.localScale = scale;
	}
	
	private static void setLocalEulerZ (Transform target, float value) {
		Vector3 angles = target.localEulerAngles;
		angles.z = value;
		target.localEulerAngles = angles;
	}
	
	//------------------------------------
	
	virtual public void Awake () {
		
		// Defaults to full scale; the checks below may halve it.
		scaleModifier = 1f;
		
		if (AspectRules.UseHDInputs()) scaleModifier = 0.5f;
		
		// A physical screen size above 6 on a device that is neither HD nor PC counts as a tablet.
		if (GameManager.screenPhysicalSize > 6f && !GameManager.isHD && !GameManager.isPC) {
			isAndroidTablet = true;
			scaleModifier = 0.5f;
		}
		
		// Multiplying by 1f forces float division: 1024x768 gives 1.333 instead of integer 1.
		screenAspect = (1f*Screen.width)/Screen.height;
		// An active object with this exact name and a Camera on it must exist when Awake runs,
		// because GameObject.Find returns null otherwise.
		viewHeight = GameObject.Find("UI_InGame(Clone)").GetComponent<Camera>().orthographicSize;
		viewWidth = (screenAspect * viewHeight);
		
		print("UI screen aspect: " + screenAspect);
	}

	virtual public void Start () {
	}
	
	virtual public void initialise () {
		
		// GameObject.Find only returns active objects, so these lookups must happen before
		// setControlScheme hides any of them.
		UI_button_Accelerator = GameObject.Find ("UI_button_Accelerator");
		UI_button_AnalogueSlider = GameObject.Find ("UI_button_AnalogueSlider");
		UI_button_DirectionalWheel = GameObject.Find ("UI_button_DirectionalWheel");
		UI_button_Nitro = GameObject.Find ("UI_button_Nitro");
		UI_button_Nitro2 = GameObject.Find ("UI_button_Nitro2");
		UI_button_Pause = GameObject.Find ("UI_button_Pause");
		UI_button_TurnLeft = GameObject.Find ("UI_button_TurnLeft");
		UI_button_TurnRight = GameObject.Find ("UI_button_TurnRight");
		
		UI_hud_SliderBar = GameObject.Find("UI_hud_SliderBar");
		UI_hud_NitrosGone = GameObject.Find("UI_hud_NitrosGone");
		UI_hud_NitrosGone2 = GameObject.Find("UI_hud_NitrosGone2");
		
		UI_hud_NitroBoltsLeft = GameObject.Find("UI_hud_NitroBoltsLeft");
		UI_hud_NitroBoltsRight = GameObject.Find("UI_hud_NitroBoltsRight");
		UI_hud_NitroGauge = GameObject.Find("UI_hud_NitroGauge");
		UI_hud_NitroGaugeSlots = GameObject.Find("UI_hud_NitroGaugeSlots");
		UI_hud_NitroNumber = GameObject.Find("UI_hud_NitroNumber");
		
		UI_hud_Particles_NitroAdded = GameObject.Find("ParticleEmitter_NitroAdded").GetComponent<ParticleEmitter>();
		UI_hud_Particles_NitroUsed = GameObject.Find("ParticleEmitter_NitroUsed").GetComponent<ParticleEmitter>();
		
		
		//move accelerator over slightly
		setLocalPositionX(UI_button_Accelerator.transform, UI_button_Accelerator.transform.localPosition.x - 1f);
		// Both shifts are relative to the current position, so each extra initialise call moves
		// them again. Schemes 0 to 2 later overwrite the accelerator's X anyway.
		setLocalPositionY(UI_hud_NitroGauge.transform, UI_hud_NitroGauge.transform.localPosition.y - 0.05f);
		
		// The second nitro button and its empty marker are only used by the tank scheme.
		UI_button_Nitro2.active = false;
		UI_hud_NitrosGone2.active = false;
		
		// Cache uv's for full and empty pips (actual images are based on
		// number of pips available and number remaining)
		Mesh__UI_hud_NitroNumber = (UI_hud_NitroNumber.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__UI_hud_NitroGauge = (UI_hud_NitroGauge.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Mesh__UI_hud_NitroGaugeSlots = (UI_hud_NitroGaugeSlots.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		uvs = new Vector2[4]; // To ensure the array is of the right size
		uvs_default_NitroNumber = new Vector2[4];
		// updateNitroDisplay reads entries 0 to 3 of these cached arrays, so each mesh needs at
		// least four vertices.
		uvs_default_NitroNumber = Mesh__UI_hud_NitroNumber.uv;
		uvs_default_NitroGauge = new Vector2[4];
		uvs_default_NitroGauge = Mesh__UI_hud_NitroGauge.uv;
		uvs_default_NitroGaugeSlots = new Vector2[4];
		uvs_default_NitroGaugeSlots = Mesh__UI_hud_NitroGaugeSlots.uv;
		//=============================================
		
		print("Initialising with control scheme "+GameManager.user_settings_ControlScheme);
		// The flags are copied from GameManager here. Later changes through flipControls or
		// autoAccelerate only alter the layout once setControlScheme runs again.
		input_controlFlip = GameManager.user_settings_ControlFlip;
		input_controlAutoAccelerate = GameManager.user_settings_ControlAutoAccelerate;
		setControlScheme(GameManager.user_settings_ControlScheme);
		
		// Starts every run with a full set of three pips and no nitro in progress.
		nitrosMax = 3;
		nitrosRemaining = nitrosMax;
		nitroActive = false;
		nitroFinished = false;
		updateNitroDisplay();
	
	}
	
	
	virtual public void rescaleUI (Camera cam) {
	
		// Same measurement as Awake, but with the camera passed in instead of found by name,
		// followed by a full re-layout and redraw.
		screenAspect = (1f*Screen.width)/Screen.height;
		viewHeight = cam.orthographicSize;
		viewWidth = (screenAspect * viewHeight);
		
		setControlScheme(GameManager.user_settings_ControlScheme);
		updateNitroDisplay();
	}
	
	
	virtual public void updateScheme () {
		// Unlike flipControls and autoAccelerate, which only store a flag, this re-reads both
		// settings and lays the controls out again.
		input_controlFlip = GameManager.user_settings_ControlFlip;
		input_controlAutoAccelerate = GameManager.user_settings_ControlAutoAccelerate;
		setControlScheme(GameManager.user_settings_ControlScheme);
	}


	
	virtual public void FixedUpdate () {

		// Pulse example: delta goes 1, 0.925, 0.85, and so on. Each step adds (delta - 0.5) × 0.15
		// to the scale, so the button grows for 7 steps while delta is above 0.5. It then shrinks
		// for 7 more, and after the 14th step it snaps to scaleModifier.
		if (nitroZoomDelta > 0) {
			setLocalScaleX(UI_button_Nitro.transform, UI_button_Nitro.transform.localScale.x + (nitroZoomDelta-0.5f)*0.15f);
			setLocalScaleY(UI_button_Nitro.transform, UI_button_Nitro.transform.localScale.y + (nitroZoomDelta-0.5f)*0.15f);
			nitroZoomDelta = nitroZoomDelta - 0.075f;
			if (nitroZoomDelta <= 0) {
				setLocalScaleX(UI_button_Nitro.transform, scaleModifier);
				setLocalScaleY(UI_button_Nitro.transform, scaleModifier);
				nitroZoomDelta = 0;
			}
		}
		
		// This runs after the pulse step, so on PC these position and scale values are what remain
		// at the end of every fixed step.
		if (GameManager.isPC) {
			setLocalPositionX(UI_button_Nitro.transform, -20);
			setLocalPositionX(UI_button_Nitro2.transform, -20);
			UI_button_Nitro.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			UI_button_Nitro2.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}
		
	}
	
	
	virtual public void disable () {
		// This deactivates the whole UI hierarchy. The flag also stops input and nitro redraws
		// that would otherwise set parts active again.
		gameObject.SetActiveRecursively(false);
		isDisabled = true;
	}
	
	
	virtual public void flipControls (bool flip) {
		// Only stores the flag. updateControls reads it at once for the slider's rest X, but the
		// other buttons move only on the next setControlScheme.
		input_controlFlip = flip;
	}
	
	
	virtual public void autoAccelerate (bool auto) {
		// Only stores the flag. Showing or hiding the accelerator happens on the next
		// setControlScheme.
		input_controlAutoAccelerate = auto;
	}
	
	
	virtual public void setControlScheme (int selectedScheme) {
		
		print("set control scheme:");
		
		// Reset on every call because the tank branch raises defaultY_Nitro to 11.5. Without this,
		// a later scheme would keep that height.
		defaultY_Accel = 7.0f;
		defaultY_Nitro = 2.875f;
		defaultY_DPad = 2.875f;
		
		// HD and tablet layouts place the nitro and d-pad much higher than the phone defaults.
		if (AspectRules.UseHDInputs() || isAndroidTablet) {
			defaultY_Accel = 7.75f;
			defaultY_Nitro = 7.5f;
			defaultY_DPad = 7.5f;
		}
		
		// Hidden up front so only the tank branch brings the second nitro set back.
		UI_button_Nitro2.active = false;
		UI_hud_NitrosGone2.active = false;
		
		/// SLIDER
		if (selectedScheme == 0) {	
		
			print(" - slider");
				
			// With auto-accelerate there is nothing to press, so the accelerator is hidden.
			if (input_controlAutoAccelerate) UI_button_Accelerator.active = false;
			else UI_button_Accelerator.active = true;
			
			UI_button_AnalogueSlider.active = true;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = false;
			UI_button_TurnRight.active = false;
			
			UI_hud_SliderBar.active = true;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			
			// HD and tablet layouts use fixed X positions and scaleModifier. The other branches
			// set only X from viewWidth, and their Y comes from the defaultY values once
			// updateControls runs.
			if (AspectRules.UseHDInputs() || isAndroidTablet) {
			
				UI_button_AnalogueSlider.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_hud_SliderBar.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				
				setLocalPositionY(UI_hud_SliderBar.transform, 7.75f);
				setLocalPositionY(UI_button_AnalogueSlider.transform, 7.75f);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				
				// Flip mirrors the layout: accelerator on the right and slider on the left. Nitro
				// takes the accelerator's outer spot when auto-accelerate hides it, and otherwise
				// sits further in.
				if (input_controlFlip) {
				
					setLocalPositionX(UI_button_Accelerator.transform, 21f);
					
					setLocalPositionX(UI_hud_SliderBar.transform, -18.5f);
					setLocalPositionX(UI_button_AnalogueSlider.transform, -18.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}					
				}
				else {
				
					setLocalPositionX(UI_button_Accelerator.transform, -21f);
					
					setLocalPositionX(UI_hud_SliderBar.transform, 18.5f);
					setLocalPositionX(UI_button_AnalogueSlider.transform, 18.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}					
				}
				
			}
			else if (input_controlFlip) {
				//original iPhone
				
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				
				// Example with viewWidth 24: accelerator at 18, slider and bar at -12, nitro at
				// 17.375 with auto-accelerate or 7 without.
				setLocalPositionX(UI_button_AnalogueSlider.transform, -viewWidth + 12f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17f);
				}
				
				setLocalPositionX(UI_hud_SliderBar.transform, -viewWidth + 12f);
			}
			else {
			
				// Mirror image of the flipped case: with viewWidth 24, accelerator at -18, slider
				// at 12, nitro at -17.375 or -7.
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				
				setLocalPositionX(UI_button_AnalogueSlider.transform, viewWidth - 12f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17f);
				}
				
				setLocalPositionX(UI_hud_SliderBar.transform, viewWidth - 12f);
				
			}
				
			
		}
		
		/// WHEEL
		else if (selectedScheme == 1) {		
		
			print(" - wheel");
		
			if (input_controlAutoAccelerate) UI_button_Accelerator.active = false;
			else UI_button_Accelerator.active = true;
			
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = true;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = false;
			UI_button_TurnRight.active = false;
			
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			
			// Same pattern as the slider, with the wheel in place of the slider and bar, and the
			// wheel at height 8.
			if (AspectRules.UseHDInputs() || isAndroidTablet) {
  				
				UI_button_DirectionalWheel.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				
				
				//adjust transform.localPosition to make sure it stays within the screen
				
								
				setLocalPositionY(UI_button_DirectionalWheel.transform, 8f);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				
				
				if (input_controlFlip) {
				
					setLocalPositionX(UI_button_Accelerator.transform, 21.5f);
					
					setLocalPositionX(UI_button_DirectionalWheel.transform, -20.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}					
				}
				else {
				
					setLocalPositionX(UI_button_Accelerator.transform, -21.5f);
					
					setLocalPositionX(UI_button_DirectionalWheel.transform, 20.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}					
				}
				
			}
			else if (input_controlFlip) {
					
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				
				// Example with viewWidth 24: wheel at -16 here, or at 16 in the unflipped branch
				// below.
				setLocalPositionX(UI_button_DirectionalWheel.transform, -viewWidth + 8f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17);
				}
				
			}
			else {
			
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				
				setLocalPositionX(UI_button_DirectionalWheel.transform, viewWidth - 8f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17);
				}
				
			}
			
		}
		
		/// TOGGLE
		else if (selectedScheme == 2) {		
		
			print(" - toggle");
		
			if (input_controlAutoAccelerate) UI_button_Accelerator.active = false;
			else UI_button_Accelerator.active = true;
			
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = false;
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = true;
			UI_button_TurnRight.active = true;
			
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			
			if (AspectRules.UseHDInputs() || isAndroidTablet) {
			
				UI_button_TurnLeft.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_TurnRight.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				
				// In this layout the turn buttons start at the accelerator height. updateControls
				// later sets their Y from defaultY_DPad.
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_Accel);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				
				if (input_controlFlip) {
				
					// With flip, both turn buttons go on the left and TurnRight is the outer one.
					// Without flip, both go on the right and TurnLeft is the outer one.
					setLocalPositionX(UI_button_TurnLeft.transform, -15f);
					setLocalPositionX(UI_button_TurnRight.transform, -21f);
					
					setLocalPositionX(UI_button_Accelerator.transform, 21.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, 20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, 14f);
					}					
				}
				
				else {
				
					setLocalPositionX(UI_button_TurnLeft.transform, 21f);
					setLocalPositionX(UI_button_TurnRight.transform, 15f);
					
					setLocalPositionX(UI_button_Accelerator.transform, -21.5f);
					
					if (input_controlAutoAccelerate) {
						setLocalPositionX(UI_button_Nitro.transform, -20.5f);
					}
					else {					
						setLocalPositionX(UI_button_Nitro.transform, -14f);
					}					
				}
			}

			else if (input_controlFlip) {
			
				setLocalPositionX(UI_button_Accelerator.transform, viewWidth - 6f);
				
				// Example with viewWidth 24: TurnLeft at -6 and TurnRight at -17.375; the
				// unflipped branch mirrors them to the right side.
				setLocalPositionX(UI_button_TurnLeft.transform, -viewWidth + 18f);
				setLocalPositionX(UI_button_TurnRight.transform, -viewWidth + 6.625f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, viewWidth - 17f);
				}
				
			}
			
			else {
							
				setLocalPositionX(UI_button_Accelerator.transform, -viewWidth + 6f);
				
				setLocalPositionX(UI_button_TurnLeft.transform, viewWidth - 6.625f);
				setLocalPositionX(UI_button_TurnRight.transform, viewWidth - 18f);
				
				if (input_controlAutoAccelerate) {
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 6.625f);
				}
				else {					
					setLocalPositionX(UI_button_Nitro.transform, -viewWidth + 17f);
				}
				
			}
			
		}
		
		/// TANK
		else if (selectedScheme == 3) {
		
			print(" - tank");
		
			// Tank always hides the accelerator and shows both nitro buttons. The flip and
			// auto-accelerate flags are not read in this branch.
			UI_button_Accelerator.active = false;
			UI_button_AnalogueSlider.active = false;
			UI_button_DirectionalWheel.active = false;
			UI_button_Nitro.active = true;
			UI_button_Nitro2.active = true;
			
			if (AspectRules.UseHDInputs() || isAndroidTablet) {
			
				UI_button_TurnLeft.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_TurnRight.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
				UI_button_Nitro2.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);	
				UI_button_Accelerator.transform.localScale = new Vector3(scaleModifier, scaleModifier, scaleModifier);
			
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_Accel);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_Accel);
				setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
				
				// Raised only for tank. updateControls uses it for both nitro buttons, and the
				// next setControlScheme call resets it.
				defaultY_Nitro = 11.5f;
				setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
				setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro);
				
				// TurnLeft sits on the right and TurnRight on the left, with one nitro button
				// beside each.
				setLocalPositionX(UI_button_TurnLeft.transform, 20.5f);
				setLocalPositionX(UI_button_TurnRight.transform, -20.5f);
				
				setLocalPositionX(UI_button_Nitro.transform, -20.5f);
				setLocalPositionX(UI_button_Nitro2.transform, 20.5f);
				
			}
			
			else {
			
				// Phone tank centres the single nitro button and pins the turn buttons near the
				// edges, with TurnRight on the left.
				setLocalPositionX(UI_button_Nitro.transform, 0);
				
				setLocalPositionX(UI_button_TurnRight.transform, -viewWidth + 6.625f);
				setLocalPositionX(UI_button_TurnLeft.transform, viewWidth - 6.625f);
				
			}
			
			// These are set after the positioning above, as in the other branches.
			UI_button_Pause.active = true;
			UI_button_TurnLeft.active = true;
			UI_button_TurnRight.active = true;
			
			UI_hud_SliderBar.active = false;
			UI_hud_NitrosGone.active = false;
			UI_hud_NitrosGone2.active = false;
			UI_hud_NitroBoltsLeft.active = true;
			UI_hud_NitroBoltsRight.active = true;
			UI_hud_NitroGauge.active = true;
			UI_hud_NitroGaugeSlots.active = true;
			UI_hud_NitroNumber.active = true;
			
		}
		
		
		//=============================================
		
		
		updateNitroDisplay();
		
	}
	
	
	
	
	virtual public void updateControls(float steeringPosition, bool accelDown, bool nitroDown) {
	
		// Once disabled, no visual changes are made.
		if (isDisabled)
			return;
		
		// The scheme comes from GameManager and not from the last setControlScheme argument, so
		// the two must agree for the right visuals to move.
		int selectedControlScheme = GameManager.user_settings_ControlScheme;
		
		if (selectedControlScheme == 0) {		
		
			if (AspectRules.UseHDInputs() || isAndroidTablet) {

				if (input_controlFlip) {
					// The slider knob moves 4 units per unit of steering, opposite in sign. For
					// example, steering -1 puts it at -14.5 when flipped.
					setLocalPositionX(UI_button_AnalogueSlider.transform, -18.5f - steeringPosition*4f);
				}
				else {
					setLocalPositionX(UI_button_AnalogueSlider.transform, 18.5f - steeringPosition*4f);
				}
				
			}
			
			else if (input_controlFlip) {
				setLocalPositionX(UI_button_AnalogueSlider.transform, -viewWidth + 12f - steeringPosition*8f);
			}
			else {
				// Phone slider travel is 8 units per unit of steering. With viewWidth 24 and
				// steering -1 it sits at 20.
				setLocalPositionX(UI_button_AnalogueSlider.transform, viewWidth - 12f - steeringPosition*8f);
			}
		}
		
		else if (selectedControlScheme == 1) {	
			// Steering maps straight to degrees: 0.5 turns the wheel 90.
			setLocalEulerZ(UI_button_DirectionalWheel.transform, steeringPosition * 180);
		}
		
		else if (selectedControlScheme == 2) {		
		
			// Only the sign matters: the button for the current direction drops 0.5 below its rest
			// height, and zero raises both.
			if (steeringPosition < 0) {
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad-0.5f);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
			else if (steeringPosition > 0) {
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad-0.5f);
			}
			else {
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
			}
			
		}
		
		else if (selectedControlScheme == 3) {		
		
			// Same press feedback as the toggle scheme.
			if (steeringPosition < 0) {
			
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad-0.5f);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
				
			}
			else if (steeringPosition > 0) {
			
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad-0.5f);
				
			}
			else {
			
				setLocalPositionY(UI_button_TurnLeft.transform, defaultY_DPad);
				setLocalPositionY(UI_button_TurnRight.transform, defaultY_DPad);
				
			}
			
		}
		
		
		
		// The drop happens even when auto-accelerate has hidden the button.
		if (accelDown) {
		
			setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel-0.5f);
			
		}
		else {
		
			setLocalPositionY(UI_button_Accelerator.transform, defaultY_Accel);
			
		}
		
		if (nitroDown) {
		
			setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro-0.5f);
			
			// Nitro2 only mirrors the press in the HD tank layout, the one layout that positions
			// it.
			if (GameManager.user_settings_ControlScheme == 3) {
				if (AspectRules.UseHDInputs() || isAndroidTablet) {
					setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro-0.5f);
				}
			}
		}
		else {
		
			setLocalPositionY(UI_button_Nitro.transform, defaultY_Nitro);
			
			if (GameManager.user_settings_ControlScheme == 3) {
				if (AspectRules.UseHDInputs() || isAndroidTablet) {					
					setLocalPositionY(UI_button_Nitro2.transform, defaultY_Nitro);
				}
			}
		}
	}
	
	
	
	virtual public void fireNitro () {
	
		// A missing emitter stops the whole call, count included.
		if (!UI_hud_Particles_NitroUsed) return;
	
		float spawnPip = 2.6f + (nitrosMax-3)*0.2f;
		// Spreads the pips evenly from +spawnPip to -spawnPip. For example, with max 3, spawnPip
		// is 2.6, and remaining values 1, 2 and 3 give x positions of 2.6, 0 and -2.6. A lone pip
		// sits at spawnPip.
		float spawnX = spawnPip - (nitrosRemaining-1)*(spawnPip*2)/Mathf.Max(nitrosMax-1, 1);
		
		// spawnX is computed before the decrement, so the particles appear over the pip being
		// used.
		setLocalPositionX(UI_hud_Particles_NitroUsed.transform, spawnX);
		
		// Emission stays on until endNitro switches it off.
		UI_hud_Particles_NitroUsed.emit = true;
		
		// There is no lower clamp here; updateNitroDisplay treats zero or below as empty.
		nitrosRemaining--;
		
		updateNitroDisplay();
		
	}
	
	
	
	virtual public void endNitro () {
	
		if (!UI_hud_Particles_NitroUsed) return;
	
		// Stops the continuous emission started by fireNitro and redraws.
		UI_hud_Particles_NitroUsed.emit = false;
		nitroActive = false;
		nitroFinished = false;
		
		updateNitroDisplay();
	}
	
	
	
	virtual public void addNitro () {
	
		if (!UI_hud_Particles_NitroAdded) return;
	
		// The pulse starts even when the count is already full. In that case the clamp undoes the
		// increment and no particles are emitted.
		nitrosRemaining ++;
		nitroZoomDelta = 1.0f;
		
		if (nitrosRemaining > nitrosMax) nitrosRemaining = nitrosMax;
		
		else {
			// Emit nitro added particles 
			float spawnPip = 2.6f + (nitrosMax-3)*0.2f;
			// Example with max 3: the count goes from 1 to 2, so spawnX = 2.6 - 1 × 5.2 / 2 = 0,
			// the middle pip.
			float spawnX = spawnPip - (nitrosRemaining-1)*(spawnPip*2)/Mathf.Max(nitrosMax-1, 1);
			
			setLocalPositionX(UI_hud_Particles_NitroAdded.transform, spawnX);
			
			// A one-off burst of 24 particles, unlike the continuous emit flag used by fireNitro.
			UI_hud_Particles_NitroAdded.Emit(24);
			
		}
		
		updateNitroDisplay();
	}
	
	
	
	virtual public void setAvailableNitros(int newNitros) {
	
		// Only the upper bound is clamped. Zero or negative values show the empty state with no
		// particles or pulse.
		nitrosRemaining = newNitros;
		
		if (nitrosRemaining > nitrosMax) nitrosRemaining = nitrosMax;
		
		updateNitroDisplay();
		
	}
	
	
	
	virtual public void setMaxNitros(int newMax) {
	
		print("UI - Max nitros set to: "+newMax);
	
		nitrosMax = newMax;
		// Changing capacity also refills every pip.
		nitrosRemaining = nitrosMax;
		
						
		// Set the gauge texture based on the number of pips
		string fileName = "max" + nitrosMax + "nitros";
		// For max 5 this loads "NitroPips/max5nitros". That texture must exist, and the gauge
		// texture must accept SetPixels over the source's full width and height.
		Texture2D source = Resources.Load("NitroPips/"+fileName, typeof(Texture2D)) as Texture2D;
		Texture2D target = UI_hud_NitroGauge.GetComponent<Renderer>().material.mainTexture as Texture2D;
		Color[] pix = source.GetPixels(0);
		target.SetPixels(0, 0, source.width, source.height,  pix, 0);                   
		target.Apply(false);		
		
		// Re-cache the uv's since we've changed the frame size and therefor the uv mapping for the sprite sheet
		uvs[2] = new Vector2(0f, 0f);
		uvs[3] = new Vector2(0.16601562f, 0f);
		uvs[0] = new Vector2(0f, 0.029296875f);
		uvs[1] = new Vector2(0.16601562f, 0.029296875f);
		Mesh__UI_hud_NitroGauge.uv = uvs;
		// Re-cached so later redraws offset from this new base and not from the texture's old
		// layout.
		uvs_default_NitroGauge = Mesh__UI_hud_NitroGauge.uv;
		
		uvs[2] = new Vector2(0f, 0f);
		uvs[3] = new Vector2(0.16601562f, 0f);
		uvs[0] = new Vector2(0f, 0.029296875f);
		uvs[1] = new Vector2(0.16601562f, 0.029296875f);
		Mesh__UI_hud_NitroGaugeSlots.uv = uvs;
		uvs_default_NitroGaugeSlots = Mesh__UI_hud_NitroGaugeSlots.uv;
		
		// An absolute Z, so repeated calls don't move it further.
		setLocalPositionZ(UI_hud_NitroGaugeSlots.transform, -0.1f);
		
		updateNitroDisplay();
		
	}
	
	
	
	
	
	virtual public void updateNitroDisplay () {
	
		// Returns at once after disable.
		if (isDisabled)
			return;
	
		// If we have some usable nitros left
		if (nitrosRemaining > 0) {
		
			// This clamp also catches counts raised above nitrosMax elsewhere, since the field is
			// static.
			if (nitrosRemaining > nitrosMax) nitrosRemaining = nitrosMax;
			
			// Update the indicator text
			UI_button_Nitro.SetActiveRecursively(true);
			UI_button_Nitro.GetComponent<Renderer>().enabled = true;
			
			// The number sprite moves along U by one quad width, measured between vertices 3 and
			// 0, per pip above one. A count of 1 shows the default frame and a count of 3 is two
			// widths along.
			float displacement = (nitrosRemaining-1) * (uvs_default_NitroNumber[3].x-uvs_default_NitroNumber[0].x);
			uvs[0] = new Vector2(uvs_default_NitroNumber[0].x + displacement, uvs_default_NitroNumber[0].y);
			uvs[1] = new Vector2(uvs_default_NitroNumber[1].x + displacement, uvs_default_NitroNumber[1].y);
			uvs[2] = new Vector2(uvs_default_NitroNumber[2].x + displacement, uvs_default_NitroNumber[2].y);
			uvs[3] = new Vector2(uvs_default_NitroNumber[3].x + displacement, uvs_default_NitroNumber[3].y);
			Mesh__UI_hud_NitroNumber.uv = uvs;
			
			// And the gauge/number of empty pips
			int techOffset = 0;
			techOffset = 1;
			// The offset is one fixed step plus one per spent pip. With max 3, a full gauge moves
			// 1 step and a gauge with one pip left moves 3. The slot mesh is not offset here.
			displacement = (techOffset + (nitrosMax-nitrosRemaining))*0.029296875f;
			
			uvs[0] = new Vector2(uvs_default_NitroGauge[0].x, uvs_default_NitroGauge[0].y + displacement);
			uvs[1] = new Vector2(uvs_default_NitroGauge[1].x, uvs_default_NitroGauge[1].y + displacement);
			uvs[2] = new Vector2(uvs_default_NitroGauge[2].x, uvs_default_NitroGauge[2].y + displacement);
			uvs[3] = new Vector2(uvs_default_NitroGauge[3].x, uvs_default_NitroGauge[3].y + displacement);
			Mesh__UI_hud_NitroGauge.uv = uvs;
			
			
			UI_hud_NitrosGone.active = false;
			UI_hud_NitrosGone2.active = false;
			
			// Nitro2 only returns in the HD tank layout that positions it.
			if (GameManager.user_settings_ControlScheme == 3) {
				if (AspectRules.UseHDInputs() || isAndroidTablet) {
					UI_button_Nitro2.active = true;
				}
			}
			
			
		} else {
		
			// No usable nitros left
			UI_button_Nitro.SetActiveRecursively(false);
			UI_button_Nitro.active = true;
			UI_button_Nitro.GetComponent<Renderer>().enabled = false;
			
			// The empty marker replaces the nitro button, and the tank's second marker only
			// appears in its HD layout.
			UI_hud_NitrosGone.active = true;
			UI_button_Nitro2.active = false;
			
			if (GameManager.user_settings_ControlScheme == 3) {
				if (AspectRules.UseHDInputs() || isAndroidTablet) {
					UI_hud_NitrosGone2.active = true;
				}
			}
		}
	}
}
