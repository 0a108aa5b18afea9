/*
 * Tracks a car's progress through lap markers, where marker 12 is followed by marker 0, as one
 * mark count. Initialise must run first to find the parent's CarBaseLogic; without it markers are
 * counted but nothing is reported. hitTrigger updates the count, moves the respawn point to the
 * marker just passed, and sends "carID;totalMarks" through NetService for a networked local
 * player, otherwise straight to the car.
 */
using System;
using UnityEngine;

[Serializable]
public class CarLapCounterHandler : MonoBehaviour
{
	private int numberOfCounters;

	private int lastMarkerPassed;

	public int totalMarks;

	private bool hasPassedFirstMarker;

	private int currentLap;

	private int lapsCompleted;

	private int highestLap;

	private bool movingForward;

	private CarBaseLogic Script__CarLogic;

	public int markUp;

	public CarLapCounterHandler()
	{
		numberOfCounters = Base_GameLogic_NEW.maxNoOfMarkers;
		lastMarkerPassed = -1;
		totalMarks = -1;
		movingForward = true;
	}

	public virtual void Initialise()
	{
		Script__CarLogic = (CarBaseLogic)base.transform.parent.GetComponent(typeof(CarBaseLogic));
	}

	public virtual void hitTrigger(int markerHit)
	{
		UpdateLapCount(markerHit);
		if ((bool)Script__CarLogic)
		{
			Script__CarLogic.setRespawnPoint(GameManager.lapMarkerTransform[lastMarkerPassed]);
			string message = null;
			message = Script__CarLogic.getCarID() + ";" + totalMarks;
			if (NetService.isConnected && Script__CarLogic.isLocalPlayer)
			{
				NetService.BroadcastMessageToEveryone(Script__CarLogic, "SetCarRaceProgress", message, true);
			}
			else
			{
				Script__CarLogic.SetCarRaceProgress(message);
			}
		}
	}

	public virtual void UpdateLapCount(int thisMarker)
	{
		// Counting starts only once the car hits a marker 0-3; until then only lastMarkerPassed
		// changes.
		if (hasPassedFirstMarker)
		{
			if (thisMarker == 12 && lastMarkerPassed == 0)
			{
				movingForward = false;
			}
			else if (thisMarker == 0)
			{
				// Only a 12-to-0 crossing advances the lap, and only if no backward move (0 then
				// 12, or 1 then 0) came since; that crossing also clears the backward flag.
				if (lastMarkerPassed == 12)
				{
					if (movingForward)
					{
						highestLap++;
						markUp++;
					}
					movingForward = true;
					currentLap = highestLap;
					RecalculateTotal(thisMarker);
				}
				else if (lastMarkerPassed == 1)
				{
					movingForward = false;
				}
			}
			else if (thisMarker > lastMarkerPassed && movingForward)
			{
				RecalculateTotal(thisMarker);
				movingForward = true;
			}
		}
		else if (thisMarker >= 0 && thisMarker < 4)
		{
			hasPassedFirstMarker = true;
		}
		lastMarkerPassed = thisMarker;
	}

	public virtual void RecalculateTotal(int thisMarker)
	{
		// Progress is 12 per lap plus the marker just passed plus markUp. For example, lap 2 at
		// marker 5 with markUp 2 gives 24 + 5 + 2 = 31.
		totalMarks = ((lastMarkerPassed == 12) ? (highestLap * 12 + markUp) : (highestLap * 12 + thisMarker + markUp));
	}
}
