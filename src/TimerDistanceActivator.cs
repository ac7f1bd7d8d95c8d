/*
 * While the scene is not paused and physics auto-simulates, calls Activate(true) repeatedly,
 * waiting longer the farther objectTransform is. The wait is minInterval at minDistance or nearer
 * and maxInterval at maxDistance or farther. With no object set, the wait is maxInterval.
 */
using UnityEngine;

namespace BugAcademy
{
	public class TimerDistanceActivator : Activator
	{
        public Transform objectTransform;
        public Transform selfTransform;
        public float minDistance;
        public float maxDistance;
        public float minInterval;
        public float maxInterval;

        private float timer = 0;

        void Awake()
        {
            if (selfTransform == null)
            {
                selfTransform = transform;
            }
        }

        void Update()
        {
            if (!Scene.paused && Physics.autoSimulation)
            {
                // Example: distances 2 to 10 and intervals 1 to 3 at a distance of 6 give a factor
                // of 0.5 and a wait of 2.
                var interval = objectTransform != null ? minInterval + (maxInterval - minInterval) * Mathf.Clamp01(((objectTransform.position - selfTransform.position).magnitude - minDistance) / (maxDistance - minDistance)) : maxInterval;

                timer += Time.deltaTime;
                if (timer > interval)
                {
                    // Resetting to 0 drops any overshoot past the interval.
                    timer = 0;
                    Activate(true);
                }
            }
        }
    }
}
