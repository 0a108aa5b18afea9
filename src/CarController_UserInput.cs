/*
 * Turns keyboard, gamepad, accelerometer and touch input into the steering, accelerator and nitro
 * values that Update writes to the output fields each frame. Awake must run first: it finds the
 * in-game UI, spawn point and main camera, and measures the screen aspect that sizes every touch
 * zone. Each frame Update clears its per-frame flags, reads the user settings, then hands each
 * live touch to the handler for the chosen scheme. In every scheme the first touch inside the
 * steering zone claims steering by finger ID. steeringTorque persists between frames, and the
 * touch handlers keep it within -1..1.
 */
using System;
using UnityEngine;

[Serializable]
public class CarController_UserInput : CarControllerLogic
{
	public int playerControlScheme;

	/// <summary>
	/// Finger ID that owns steering, or -1 when none does; a touch can claim it only while it is
	/// -1, and it is freed when that finger ends or is cancelled or the game pauses.
	/// </summary>
	private int inputSteeringTouchIndex;

	private float inputSteeringTouchStartX;

	private int input_controlScheme;

	private float input_controlSensitivity;

	private bool input_controlFlip;

	private bool input_controlAutoAccelerate;

	private bool input_controlAutoAccelerateActive;

	private GameUIHandler Script__GameUIHandler;

	private float directionalOffset;

	private float controlWheelAngle;

	/// <summary>
	/// Steering carried from frame to frame; button schemes ramp it, the slider and wheel set it
	/// outright.
	/// </summary>
	private float steeringTorque;

	private bool UI_controls_Accel_down;

	private bool UI_controls_Nitro_down;

	private bool fireNitro;

	private float screenAspect;

	/// <summary>
	/// Screen height divided by width; touch X is a fraction of width, so scaling X thresholds by
	/// this sizes zones by screen height: at 1920x1080 it is 0.5625, and 0.75 * 0.5625 of 1920 is
	/// 810 pixels, which is 0.75 of 1080.
	/// </summary>
	private float inverseAspect;

	private float viewHeight;

	private float viewWidth;

	/// <summary>
	/// Set when a shake fires nitro and cleared by allowShake after a delay, so one shake cannot
	/// fire nitro every frame.
	/// </summary>
	private bool boostOn;

	private bool ismac;

	private bool iswindows;

	/// <summary>
	/// Low-pass filtered accelerometer axes; the gap between a raw reading and these values
	/// measures a sudden shake.
	/// </summary>
	private float myAccelerometer1;

	private float myAccelerometer2;

	private float myAccelerometer3;

	private Transform cam;

	private bool allowUnpause;

	public float rightstickDeadZone;

	public CarController_UserInput()
	{
		inputSteeringTouchIndex = -1;
		inputSteeringTouchStartX = -1.0f;
		input_controlSensitivity = 1.0f;
		// Defaults for a 3:2 screen (16 * 1.5 = 24), replaced with real screen values in Awake.
		screenAspect = 1.5f;
		inverseAspect = 0.666667f;
		viewHeight = 16.0f;
		viewWidth = 24.0f;
		allowUnpause = true;
		rightstickDeadZone = 0.125f;
	}

	public virtual void Awake()
	{
		// Update overwrites playerControlScheme from the user settings every frame, so this
		// desktop default lasts only until then.
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			iswindows = true;
			playerControlScheme = 1;
		}
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			ismac = true;
			playerControlScheme = 1;
		}
		// Each Find expects its object to exist when Awake runs; a missing one makes the following
		// GetComponent or transform access throw.
		Script__GameUIHandler = (GameUIHandler)GameObject.Find("UI_InGame(Clone)").GetComponent(typeof(GameUIHandler));
		Transform spawnPoint = GameObject.Find((!GameManager.race_Reverse) ? "RaceSpawn1" : "RaceSpawn_Reverse1").transform;
		cam = GameObject.Find("Main Camera").transform;
		GameObject wheelReference = new GameObject("WheelReferenceObject(TEMP)");
		Transform wheelReferenceTrans = wheelReference.transform;
		// One unit to the spawn's left, looking at it, the object faces the spawn's right; turning
		// -90 degrees about Y then faces roughly along the spawn's forward.
		wheelReferenceTrans.position = spawnPoint.position - spawnPoint.right.normalized;
		wheelReferenceTrans.LookAt(spawnPoint, Vector3.up);
		wheelReferenceTrans.Rotate(0f, -90f, 0f);
		// Update shows this starting wheel angle for scheme 1 until a wheel touch replaces it.
		controlWheelAngle = 0f - (wheelReferenceTrans.eulerAngles.y - cam.eulerAngles.y + 90f);
		UnityEngine.Object.Destroy(wheelReference);
		screenAspect = 1f * (float)Screen.width / (float)Screen.height;
		inverseAspect = 1f * (float)Screen.height / (float)Screen.width;
		// UI height in world units from the UI camera's orthographic size; the width follows from
		// the aspect.
		viewHeight = GameObject.Find("UI_InGame(Clone)").GetComponent<Camera>().orthographicSize;
		viewWidth = screenAspect * viewHeight;
		base.Awake();
	}

	public virtual float GetCameraOffset()
	{
		// Looks the camera up again when the cached reference is null, which Unity's null check
		// also reports for a destroyed object.
		if (cam == null)
		{
			cam = GameObject.Find("Main Camera").transform;
		}
		return cam.eulerAngles.y + 90f;
	}

	public virtual void UpdateControlSchemeAnalogueSlider(Touch touch, float touch_X, float touch_Y)
	{
		// A touch claims steering only inside the bottom-corner slider zone on the side
		// input_controlFlip picks.
		if (inputSteeringTouchIndex == -1)
		{
			if (AspectRules.UseHDControls())
			{
				if (!input_controlFlip && !(touch_X >= 0.365f * inverseAspect) && !(touch_Y >= 0.26f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
				else if (input_controlFlip && !(touch_X <= 1f - 0.365f * inverseAspect) && !(touch_Y >= 0.26f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else if (!input_controlFlip && !(touch_X >= 0.75f * inverseAspect) && !(touch_Y >= 0.5f))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
			else if (input_controlFlip && !(touch_X <= 1f - 0.75f * inverseAspect) && !(touch_Y >= 0.5f))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
		}
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			float deadZone = 0.1f;
			float sliderMargin = 0.1f * inverseAspect;
			float sensitivity = 1f;
			// The default slider spans 0.75 * inverseAspect with a 0.1 * inverseAspect margin each
			// side, leaving 0.55 * inverseAspect of width centred at 0.375 * inverseAspect.
			float sliderWidth = 0.75f * inverseAspect * sensitivity - sliderMargin * 2f;
			if (AspectRules.UseHDControls())
			{
				sliderMargin = 0.052f * inverseAspect;
				sliderWidth = 0.3125f * inverseAspect * sensitivity - sliderMargin * 2f;
			}
			float sliderCentre = sliderWidth / 2f + sliderMargin;
			if (input_controlFlip)
			{
				sliderCentre = 1f - sliderCentre;
			}
			// Maps the slider edges to -1 and +1: at 1920x1080 the width is 0.309 and the centre
			// 0.211, so a touch at x = 0.3 gives (0.3 - 0.211) * 2 / 0.309 ≈ 0.58.
			steeringTorque = (touch_X - sliderCentre) * 2f / (sliderWidth * sensitivity);
			// Values within 0.1 of centre snap to 0, and values past the ends clamp to ±1, since a
			// claimed finger keeps steering after sliding out of the zone.
			if (steeringTorque > 0f)
			{
				steeringTorque = ((steeringTorque < deadZone / sensitivity) ? 0f : ((!(steeringTorque > 1f)) ? steeringTorque : 1f));
			}
			else
			{
				steeringTorque = ((steeringTorque > (0f - deadZone) / sensitivity) ? 0f : ((!(steeringTorque < -1f)) ? steeringTorque : (-1f)));
			}
		}
		else
		{
			Accelerate(touch, touch_X, touch_Y);
		}
	}

	public virtual void UpdateControlSchemeFullWheel(Touch touch, float touch_X, float touch_Y)
	{
		// Wheel hub in normalised screen space, mirrored to the right side when flipped.
		float wheelCentreX = 0.25f * inverseAspect;
		float wheelCentreY = 0.25f;
		if (input_controlFlip)
		{
			wheelCentreX = 1f - 0.25f * inverseAspect;
		}
		if (AspectRules.UseHDControls())
		{
			wheelCentreX = 0.135f * inverseAspect;
			if (input_controlFlip)
			{
				wheelCentreX = 1f - 0.135f * inverseAspect;
			}
			wheelCentreY = 0.21f;
		}
		if (inputSteeringTouchIndex == -1)
		{
			if (AspectRules.UseHDControls())
			{
				if (!input_controlFlip)
				{
					if (!(touch_X >= 0.271f * inverseAspect) && !(touch_Y >= 0.344f))
					{
						inputSteeringTouchIndex = touch.fingerId;
					}
				}
				else if (!(touch_X <= 1f - 0.271f * inverseAspect) && !(touch_Y >= 0.344f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else if (!input_controlFlip)
			{
				if (!(touch_X >= 0.5f * inverseAspect) && !(touch_Y >= 0.5f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else if (!(touch_X <= 1f - 0.5f * inverseAspect) && !(touch_Y >= 0.5f))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
		}
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			float maxSteerAngle = 60f;
			// Hub-to-touch direction laid into the XZ plane: the touch's downward offset goes on
			// X, its rightward offset on Z.
			Vector3 touchDirection = new Vector3(wheelCentreY - touch_Y, 0f, touch_X - wheelCentreX);
			// Used only for display; Update divides it by -180 before passing it to
			// updateControlsUI.
			controlWheelAngle = 0f - Utils.GetSignedXZAngle(touchDirection, new Vector3(-1f, 0f, 0f));
			Vector3 right = base.transform.right;
			float signedXZAngle = Utils.GetSignedXZAngle(right, touchDirection);
			// Subtracting the camera offset measures the angle against the view, not world yaw;
			// the wrap keeps it in -180..180, so 200 becomes -160.
			float angleDiff = signedXZAngle - GetCameraOffset();
			angleDiff = ((!(angleDiff > 180f)) ? ((!(angleDiff < -180f)) ? angleDiff : (angleDiff + 360f)) : (angleDiff - 360f));
			// An angleDiff of 30 gives -0.5; 60 degrees or more gives full lock.
			steeringTorque = Mathf.Clamp((0f - angleDiff) / maxSteerAngle, -1f, 1f);
		}
		else
		{
			Accelerate(touch, touch_X, touch_Y);
		}
	}

	public virtual void UpdateControlSchemeDigitalButtons(Touch touch, float touch_X, float touch_Y)
	{
		// This start value is always replaced, since each of the four layout branches sets
		// buttonCentre.
		float buttonCentre = 120f;
		if (AspectRules.UseHDControls())
		{
			if (input_controlFlip)
			{
				buttonCentre = 1f - 0.2f * inverseAspect;
				if (inputSteeringTouchIndex == -1 && !(touch_X <= 1f - 0.4167f * inverseAspect) && !(touch_Y >= 0.3125f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else
			{
				buttonCentre = 0.2f * inverseAspect;
				if (inputSteeringTouchIndex == -1 && !(touch_X >= 0.4167f * inverseAspect) && !(touch_Y >= 0.3125f))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
		}
		else if (input_controlFlip)
		{
			buttonCentre = 1f - 0.375f * inverseAspect;
			if (inputSteeringTouchIndex == -1 && !(touch_X <= 1f - 0.75f * inverseAspect) && !(touch_Y >= 0.3f))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
		}
		else
		{
			buttonCentre = 0.375f * inverseAspect;
			if (inputSteeringTouchIndex == -1 && !(touch_X >= 0.75f * inverseAspect) && !(touch_Y >= 0.3f))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
		}
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			// A dead band around the centre: touches inside it ease steering to 0, touches left of
			// it steer left, right of it steer right.
			float buttonGap = ((!AspectRules.UseHDControls()) ? (0.03125f * inverseAspect) : (0.026f * inverseAspect));
			if (!(touch_X >= buttonCentre - buttonGap))
			{
				// Changing direction first drops any opposite torque to 0; the ramp then moves 0.1
				// per frame, reaching full lock in 10 frames.
				if (steeringTorque > 0f)
				{
					steeringTorque = 0f;
				}
				steeringTorque -= 0.1f;
				if (!(steeringTorque >= -1f))
				{
					steeringTorque = -1f;
				}
			}
			else if (!(touch_X <= buttonCentre + buttonGap))
			{
				if (steeringTorque < 0f)
				{
					steeringTorque = 0f;
				}
				steeringTorque += 0.1f;
				if (!(steeringTorque <= 1f))
				{
					steeringTorque = 1f;
				}
			}
			else if (steeringTorque > 0f)
			{
				steeringTorque -= 0.1f;
				if (!(steeringTorque >= 0f))
				{
					steeringTorque = 0f;
				}
			}
			else if (steeringTorque < 0f)
			{
				steeringTorque += 0.1f;
				if (!(steeringTorque <= 0f))
				{
					steeringTorque = 0f;
				}
			}
		}
		else
		{
			Accelerate(touch, touch_X, touch_Y);
		}
	}

	public virtual void UpdateControlSchemeDigitalButtonsCombined(Touch touch, float touch_X, float touch_Y)
	{
		// Steering can be claimed from either bottom corner whatever input_controlFlip says; which
		// half of the screen the finger is on then picks the direction.
		if (inputSteeringTouchIndex == -1)
		{
			if (AspectRules.UseHDControls())
			{
				if (!(touch_Y >= 0.247f) && (touch_X < 0.26f * inverseAspect || !(touch_X <= 1f - 0.26f * inverseAspect)))
				{
					inputSteeringTouchIndex = touch.fingerId;
				}
			}
			else if (!(touch_Y >= 0.3f) && (touch_X < 0.375f * inverseAspect || !(touch_X <= 1f - 0.375f * inverseAspect)))
			{
				inputSteeringTouchIndex = touch.fingerId;
			}
		}
		if (touch.fingerId == inputSteeringTouchIndex)
		{
			// There is no dead band here; when the finger lifts, Update sets steering straight
			// back to 0.
			if (!(touch_X >= 0.5f))
			{
				if (steeringTorque > 0f)
				{
					steeringTorque = 0f;
				}
				steeringTorque -= 0.1f;
				if (!(steeringTorque >= -1f))
				{
					steeringTorque = -1f;
				}
			}
			else
			{
				if (steeringTorque < 0f)
				{
					steeringTorque = 0f;
				}
				steeringTorque += 0.1f;
				if (!(steeringTorque <= 1f))
				{
					steeringTorque = 1f;
				}
			}
		}
		else if (AspectRules.UseHDControls())
		{
			// In the HD layout nitro counts only for a side column within 0.286 * inverseAspect of
			// either edge and above 0.26 of the height; any other touch returns.
			if (!(touch_X < 0.286f * inverseAspect || !(touch_X <= 1f - 0.286f * inverseAspect)) || touch_Y <= 0.26f)
			{
				return;
			}
			UI_controls_Nitro_down = true;
			// Nitro fires only on the frame a touch begins, so holding the zone does not repeat
			// it.
			if (!(Script__CarBaseLogic.nitroPossible && touch.phase == TouchPhase.Began))
			{
				return;
			}
			fireNitro = true;
			Script__GameUIHandler.fireNitro();
		}
		else if (!(touch_X <= 0.375f * inverseAspect) && !(touch_X >= 1f - 0.375f * inverseAspect) && !(touch_Y >= 0.3f))
		{
			UI_controls_Nitro_down = true;
			if (Script__CarBaseLogic.nitroPossible && touch.phase == TouchPhase.Began)
			{
				fireNitro = true;
				Script__GameUIHandler.fireNitro();
			}
		}
	}

	public virtual void Update()
	{
		// While paused no input is read and steering ownership is dropped; a finger held through
		// the pause must touch again to steer.
		if (GlobalEventController.isGamePaused)
		{
			inputSteeringTouchIndex = -1;
			return;
		}
		fireNitro = false;
		UI_controls_Accel_down = false;
		UI_controls_Nitro_down = false;
		playerControlScheme = GameManager.user_settings_ControlScheme;
		input_controlFlip = GameManager.user_settings_ControlFlip;
		input_controlAutoAccelerateActive = GameManager.user_settings_ControlAutoAccelerate;
		// The filter keeps 90% of the old value and adds 10% of the new reading: a jump from rest
		// to 2 g on one axis gives a filtered 0.2 and a shake of 1.8, above the 1.5 threshold.
		myAccelerometer1 = Input.acceleration.x * 0.1f + myAccelerometer1 * 0.9f;
		myAccelerometer2 = Input.acceleration.y * 0.1f + myAccelerometer2 * 0.9f;
		myAccelerometer3 = Input.acceleration.z * 0.1f + myAccelerometer3 * 0.9f;
		float shakeX = Input.acceleration.x - myAccelerometer1;
		float shakeY = Input.acceleration.y - myAccelerometer2;
		float shakeZ = Input.acceleration.z - myAccelerometer3;
		float shakeMagnitude = Mathf.Sqrt(shakeX * shakeX + shakeY * shakeY + shakeZ * shakeZ);
		// Shake nitro needs nitros left, the shake setting at 1 and no shake pending; controlBoost
		// fires it and re-arms after one second.
		if (shakeMagnitude >= 1.5f && UIUserInputs.nitrosRemaining != 0 && !boostOn && GameManager.user_settings_ShakeOn == 1)
		{
			boostOn = true;
			controlBoost();
		}
		// With no steering finger torque eases toward 0 by 0.1 per frame, clamping at 0: 0.35,
		// 0.25, 0.15, 0.05, then 0.
		if (inputSteeringTouchIndex == -1)
		{
			if (steeringTorque > 0f)
			{
				steeringTorque -= 0.1f;
				if (!(steeringTorque >= 0f))
				{
					steeringTorque = 0f;
				}
			}
			else if (steeringTorque < 0f)
			{
				steeringTorque += 0.1f;
				if (!(steeringTorque <= 0f))
				{
					steeringTorque = 0f;
				}
			}
		}
		int minSteering = -1;
		int maxSteering = 1;
		// Arrow keys add 0.18 only while torque is not already past the limit, so a step can land
		// just beyond it (0.9 + 0.18 = 1.08); with no steering finger the decay above runs first,
		// so a held arrow nets 0.08 per frame.
		if (Input.GetKey(KeyCode.LeftArrow) && !(steeringTorque < (float)minSteering))
		{
			steeringTorque -= 0.18f;
		}
		if (Input.GetKey(KeyCode.RightArrow) && !(steeringTorque > (float)maxSteering))
		{
			steeringTorque += 0.18f;
		}
		// Nitro fires on every frame these inputs are held while nitroPossible allows it.
		if ((Input.GetKey("joystick button 1") || Input.GetKey("joystick button 3") || Input.GetKey(KeyCode.LeftShift)) && Script__CarBaseLogic.nitroPossible)
		{
			fireNitro = true;
			Script__GameUIHandler.fireNitro();
		}
		if (Input.GetKey("joystick button 0") || Input.GetKey(KeyCode.RightShift))
		{
			UI_controls_Accel_down = true;
		}
		if (Input.GetKey(KeyCode.Return) && !GlobalEventController.isGamePaused)
		{
			GlobalEventController.PauseGame(true);
		}
		else if (Input.GetKey(KeyCode.Return) && GlobalEventController.isGamePaused)
		{
			GlobalEventController.PauseGame(false);
		}
		foreach (Touch touch in Input.touches)
		{
			// An ended or cancelled touch is skipped; the touches after it in the same frame are
			// still handled.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// Lifting the steering finger frees the claim and zeroes steering at once.
				if (touch.fingerId == inputSteeringTouchIndex)
				{
					inputSteeringTouchIndex = -1;
					inputSteeringTouchStartX = -1f;
					steeringTorque = 0f;
				}
				continue;
			}
			// Positions are normalised to 0..1 of the screen before any handler sees them; scheme
			// values other than 0-3 leave the touch unhandled.
			float touchX = touch.position.x;
			float touchY = touch.position.y;
			touchX /= Screen.width;
			touchY /= Screen.height;
			switch (playerControlScheme)
			{
			case 0:
				UpdateControlSchemeAnalogueSlider(touch, touchX, touchY);
				break;
			case 1:
				UpdateControlSchemeFullWheel(touch, touchX, touchY);
				break;
			case 2:
				UpdateControlSchemeDigitalButtons(touch, touchX, touchY);
				break;
			case 3:
				UpdateControlSchemeDigitalButtonsCombined(touch, touchX, touchY);
				break;
			}
		}
		// Auto-accelerate and scheme 3 hold the accelerator on whatever the touches were.
		if (input_controlAutoAccelerateActive || playerControlScheme == 3)
		{
			UI_controls_Accel_down = true;
		}
		// The wheel scheme shows the touch angle scaled by -1/180 instead of the torque.
		if (playerControlScheme == 1)
		{
			Script__GameUIHandler.updateControlsUI(controlWheelAngle / -180f, UI_controls_Accel_down, UI_controls_Nitro_down);
		}
		else
		{
			Script__GameUIHandler.updateControlsUI(steeringTorque, UI_controls_Accel_down, UI_controls_Nitro_down);
		}
		// Results go to output fields inherited from CarControllerLogic.
		output_Steering = steeringTorque;
		output_Accelerator = ((!UI_controls_Accel_down) ? 0f : 1f);
		output_FireNitro = fireNitro;
		if (fireNitro)
		{
			Script__CarBaseLogic.FireNitro();
		}
	}

	public virtual void Accelerate(Touch touch, float touch_X, float touch_Y)
	{
		// Without auto-accelerate the accelerator is the bottom corner opposite the steering side,
		// up to 0.6 of the height (0.365 in HD).
		if (!input_controlAutoAccelerateActive)
		{
			if (AspectRules.UseHDControls())
			{
				if (input_controlFlip)
				{
					if (!(touch_X >= 0.2f * inverseAspect) && !(touch_Y >= 0.365f))
					{
						UI_controls_Accel_down = true;
					}
				}
				else if (!(touch_X <= 1f - 0.2f * inverseAspect) && !(touch_Y >= 0.365f))
				{
					UI_controls_Accel_down = true;
				}
			}
			else if (input_controlFlip)
			{
				if (!(touch_X >= 0.375f * inverseAspect) && !(touch_Y >= 0.6f))
				{
					UI_controls_Accel_down = true;
				}
			}
			else if (!(touch_X <= 1f - 0.375f * inverseAspect) && !(touch_Y >= 0.6f))
			{
				UI_controls_Accel_down = true;
			}
		}
		// Nitro sits beside the accelerator toward the middle, below 0.3 of the height; in HD it
		// lies 0.2 to 0.4167 * inverseAspect from that edge.
		if (!input_controlAutoAccelerateActive)
		{
			if (AspectRules.UseHDControls())
			{
				if (input_controlFlip)
				{
					if (!(touch_X <= 0.2f * inverseAspect) && !(touch_X >= 0.4167f * inverseAspect) && !(touch_Y >= 0.365f))
					{
						UI_controls_Nitro_down = true;
					}
				}
				else if (!(touch_X <= 1f - 0.4167f * inverseAspect) && !(touch_X >= 1f - 0.2f * inverseAspect) && !(touch_Y >= 0.365f))
				{
					UI_controls_Nitro_down = true;
				}
			}
			else if (input_controlFlip)
			{
				if (!(touch_X <= 0.375f * inverseAspect) && !(touch_X >= 0.5f) && !(touch_Y >= 0.3f))
				{
					UI_controls_Nitro_down = true;
				}
			}
			else if (!(touch_X <= 0.5f) && !(touch_X >= 1f - 0.375f * inverseAspect) && !(touch_Y >= 0.3f))
			{
				UI_controls_Nitro_down = true;
			}
		}
		else if (AspectRules.UseHDControls())
		{
			if (input_controlFlip)
			{
				if (!(touch_X >= 0.21f * inverseAspect) && !(touch_Y >= 0.365f))
				{
					UI_controls_Nitro_down = true;
				}
			}
			else if (!(touch_X <= 1f - 0.21f * inverseAspect) && !(touch_Y >= 0.365f))
			{
				UI_controls_Nitro_down = true;
			}
		}
		else if (input_controlFlip)
		{
			if (!(touch_X >= 0.5f * inverseAspect) && !(touch_Y >= 0.3f))
			{
				UI_controls_Nitro_down = true;
			}
		}
		else if (!(touch_X <= 1f - 0.5f * inverseAspect) && !(touch_Y >= 0.3f))
		{
			UI_controls_Nitro_down = true;
		}
		// UI_controls_Nitro_down is shared by every touch in the frame, so a touch that begins
		// anywhere here fires nitro if an earlier touch this frame already held the nitro zone.
		if (UI_controls_Nitro_down && Script__CarBaseLogic.nitroPossible && touch.phase == TouchPhase.Began)
		{
			fireNitro = true;
			Script__GameUIHandler.fireNitro();
		}
	}

	/// <summary>
	/// Called by name through Invoke, so its name must match those strings.
	/// </summary>
	public virtual void allowShake()
	{
		boostOn = false;
	}

	public virtual void controlBoost()
	{
		if (boostOn)
		{
			fireNitro = true;
			Script__GameUIHandler.fireNitro();
			Invoke("allowShake", 1f);
		}
	}

	/// <summary>
	/// Like controlBoost with a half-second re-arm, and it does nothing unless boostOn is already
	/// set.
	/// </summary>
	public virtual void controlBoostXbox()
	{
		if (boostOn)
		{
			fireNitro = true;
			Script__GameUIHandler.fireNitro();
			Invoke("allowShake", 0.5f);
		}
	}
}
