/*
 * While the scene is not paused and physics auto-simulates, cycles between off for offDuration and
 * on for onDuration. It starts at a random point in the cycle.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TimelineActivator : Activator
    {
        public float offDuration;
        public float onDuration;

        float timer;

        void Awake()
        {
            timer = Random.Range(0, offDuration + onDuration);
        }

        void Update()
        {
            if (!Scene.paused && Physics.autoSimulation)
            {
                timer += Time.deltaTime;
                // Wraps the timer into one cycle. The positive-length test keeps the loop from
                // spinning forever when both durations are 0.
                while (offDuration + onDuration > 0 && timer > offDuration + onDuration)
                {
                    timer -= offDuration + onDuration;
                }
                
                bool activate = timer > offDuration;
                
                // Calls Activate only when the reading differs. With off 2, on 1 and a timer of
                // 2.5, the state is on.
                if (activeObject.IsActivated() != activate)
                {
                    Activate(timer > offDuration);
                }
            }
        }
    }
}
