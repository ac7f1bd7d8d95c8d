/*
 * Guards an area with detectors that switch on and off on a repeating schedule of timings. When
 * the main bug enters an active area, onDetected is raised, that area stays off for one second and
 * the alarm object is activated.
 */
using UnityEngine;

namespace BugAcademy
{
	public class LaserDetector : MyMonoBehaviour
	{
		[System.Serializable]
		public class Timing
		{
			public bool state;
			public float duration;
		}

		public delegate void LaserDetectorDelegate(LaserDetector laserDetector, Bug bug);

		public BugDetectArea[] detectAreas;
		public LaserDetectorDelegate onDetected;

		public Timing[] timings;
		public float timingsShift;
		private float totalTimingsDuration;

		private const float disabledDuration = 1.0f;

		public ActiveObject alarmActiveObject;

		private void Awake()
		{
			for (int i = 0; i < detectAreas.Length; i++)
			{
				detectAreas[i].onDetected = OnBugDetected;
			}

			totalTimingsDuration = 0f;
			if (timings != null)
			{
				for (int i = 0; i < timings.Length; i++)
				{
					totalTimingsDuration += timings[i].duration;
				}
			}
		}

		private void OnBugDetected(BugDetectArea bugDetectArea, Bug bug)
		{
			if (bug.IsMainBug())
			{
				if (onDetected != null)
				{
					onDetected(this, bug);
				}

				bugDetectArea.gameObject.SetActive(false);
				bugDetectArea.disabledTimeStamp = Time.time;

				if (alarmActiveObject != null)
				{
					alarmActiveObject.Activate(true);
				}
			}
		}

		private void Update()
		{
			bool activate = true;
			// Without timings, or with a total duration of zero, the areas stay scheduled on.
			if (timings != null && timings.Length > 0 && totalTimingsDuration > 0)
			{
				float localTime = Helper.Rest(Time.time - timingsShift, totalTimingsDuration);
				// Each timing's state is kept until the remaining time fits within its duration.
				// For timings on 2 s and off 1 s with localTime 2.5, the first is passed with 0.5
				// left, and the second gives off.
				for (int i = 0; i < timings.Length; i++)
				{
					activate = timings[i].state;
					if (localTime <= timings[i].duration)
					{
						break;
					}

					localTime -= timings[i].duration;
				}
			}

			for (int i = 0; i < detectAreas.Length; i++)
			{
				detectAreas[i].gameObject.SetActive(activate && (Time.time - detectAreas[i].disabledTimeStamp > disabledDuration));
			}
		}
	}
}
