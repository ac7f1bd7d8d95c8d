/*
 * While the scene is not paused and physics auto-simulates, calls Activate(true) at random
 * intervals between intervalMin and intervalMax. It never deactivates.
 */
using UnityEngine;

namespace BugAcademy
{
	public class TimerActivator : Activator
	{
		private float _timer;

		public float intervalMin = 1.0f;
		public float intervalMax = 3.0f;

		float GetNewInterval()
		{
            return Random.Range(intervalMin, intervalMax);
        }

		void Awake()
		{
			_timer = GetNewInterval();
		}
		
		void Update()
		{
            if (!Scene.paused && Physics.autoSimulation)
            {
                _timer -= Time.deltaTime;
                
                if (_timer <= 0)
                {
                    // Adds a new interval instead of resetting the timer, so overshoot carries
                    // into the next wait.
                    _timer += GetNewInterval();
                    Activate(true);
                }
            }
		}
	}
}
