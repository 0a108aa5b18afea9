using UnityEngine;

// Drives along AIManager's way points: the fast line, or the slow line while further ahead of the
// player than its rubber band target.
[System.Serializable]
public class CarController_AI : CarControllerLogic
{
	public float waypointRadius = 4;
	public float fullLockAngle = 30;
	public float cornerAngle = 60;
	public float maxDrift = 80;
	public float cornerThrottle = 0.6f;
	public float cornerBrake = -0.4f;
	public float cornerSpeed = 8;
	public float slowLineThrottle = 0.85f;
	public int currentWaypoint;
	public bool onSlowLine;
	public float nitroCharge;

	private AIManager aiManager;
	private Base_GameLogic_NEW gameLogic;
	private float startTime;

	public override void Awake()
	{
		base.Awake();
		GameObject logic = GameObject.Find("GameLogic");
		aiManager = (AIManager)logic.GetComponent(typeof(AIManager));
		gameLogic = (Base_GameLogic_NEW)logic.GetComponent(typeof(Base_GameLogic_NEW));
		currentWaypoint = NextWaypoint();
	}

	// The controller is enabled when the race starts.
	public virtual void OnEnable()
	{
		startTime = Time.time;
	}

	public virtual Transform[] Waypoints()
	{
		return onSlowLine ? aiManager.slowWaypoints : aiManager.fastWaypoints;
	}

	// Boost zones add to the charge; each whole unit fires one nitro.
	public virtual void AddNitroModifier(float modifier)
	{
		nitroCharge += modifier;
	}

	public virtual void Update()
	{
		Transform[] line = Waypoints();
		if (line.Length == 0)
			return;
		Vector3 toTarget = line[currentWaypoint].position - transform.position;
		toTarget.y = 0;
		// The car drives along its right axis and positive steering turns that axis toward up.
		Vector3 heading = transform.right;
		heading.y = 0;
		float angle = Vector3.Angle(heading, toTarget);
		if (Vector3.Angle(transform.up, toTarget) > 90)
			angle = -angle;
		// The car slides: drift is where it moves, measured like angle from where it points.
		float drift = Script__CarBaseLogic.Script__BodyRoll.drift;
		// A way point is reached within waypointRadius, or passed when it lies beside or behind the
		// motion nearby (a slide too wide to reach it).
		if (toTarget.magnitude < waypointRadius || (toTarget.magnitude < 3 * waypointRadius && Mathf.Abs(angle - drift) > 90))
		{
			bool slow = IsAheadOfTarget();
			if (slow != onSlowLine)
			{
				onSlowLine = slow;
				currentWaypoint = NextWaypoint();
			}
			else
				currentWaypoint = (currentWaypoint + 1) % line.Length;
			return;
		}
		// The heading turns toward the target but stays within maxDrift of the motion, so the car
		// does not spin.
		float turn = Mathf.Clamp(angle, drift - maxDrift, drift + maxDrift);
		output_Steering = Mathf.Clamp(turn / fullLockAngle, -1, 1);
		output_Accelerator = 1;
		// A sharp turn brakes while fast (an accelerator above -0.5 pushes back), else eases off.
		if (Mathf.Abs(angle - drift) > cornerAngle)
			output_Accelerator = (Script__CarBaseLogic.carCurrentSpeed > cornerSpeed) ? cornerBrake : cornerThrottle;
		if (onSlowLine)
			output_Accelerator *= slowLineThrottle;
		if (Time.time - startTime < aiManager.aiStartDelayTime)
			output_Accelerator *= aiManager.aiStartDelaySpeedModifier;
		output_FireNitro = nitroCharge >= 1 && Script__CarBaseLogic.nitroPossible;
		if (output_FireNitro)
		{
			nitroCharge -= 1;
			Script__CarBaseLogic.control_FireNitro = true;
		}
	}

	// AIRubberbandingTargets holds, per AI car, the lead in lap markers over the local player
	// it aims for.
	public virtual bool IsAheadOfTarget()
	{
		float[] targets = gameLogic.AIRubberbandingTargets;
		CarBaseLogic player = gameLogic.localCarBaseLogic;
		if (targets == null || targets.Length == 0 || Script__CarBaseLogic.isLocalPlayer)
			return false;
		float target = targets[Mathf.Clamp(Script__CarBaseLogic.carNum - 1, 0, targets.Length - 1)];
		return MarkersPassed(Script__CarBaseLogic.carNum) - MarkersPassed(player.carNum) > target;
	}

	public virtual int MarkersPassed(int carNo)
	{
		return gameLogic.carRaceData[gameLogic.currentCarToRank[carNo]].markersPassed;
	}

	// The nearest way point, or the one after it when the nearest is behind the car.
	public virtual int NextWaypoint()
	{
		Transform[] line = Waypoints();
		int best = 0;
		float bestDistance = float.MaxValue;
		for (int i = 0; i < line.Length; i++)
		{
			float distance = Vector3.Distance(line[i].position, transform.position);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = i;
			}
		}
		if (line.Length > 0 && Vector3.Angle(transform.right, line[best].position - transform.position) > 90)
			best = (best + 1) % line.Length;
		return best;
	}

	// After a respawn the car faces its next way point.
	public override void respawned()
	{
		base.respawned();
		currentWaypoint = NextWaypoint();
		Transform[] line = Waypoints();
		if (line.Length == 0)
			return;
		Vector3 direction = line[currentWaypoint].position - transform.position;
		direction.y = 0;
		transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.Cross(Vector3.up, direction));
	}
}
