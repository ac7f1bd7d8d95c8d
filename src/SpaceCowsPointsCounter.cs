/*
 * Accrues points on each unpaused, physics-simulated frame in proportion to how full a
 * CountActivator is. The multiplier ramps linearly from startMultiplier to endMultiplier between
 * startTime and endTime of accumulated time.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SpaceCowsPointsCounter : PointsCounter
    {
        public CountActivator countActivator;
        public float startTime;
        public float endTime;
        public float startMultiplier;
        public float endMultiplier;

        private float points = 0;
        private float time = 0;

        private void Update()
        {
            if (!Scene.paused && Physics.autoSimulation)
            {
                time += Time.deltaTime;

                float objectsMod = (float)countActivator.objectsCount / (float)countActivator.targetCount;
                float timeMod = Mathf.Clamp01((time - startTime) / (endTime - startTime));
                // Example: 5 of 10 objects, halfway through a ramp from 1 to 3, gives 1 point per
                // second.
                points += objectsMod * Time.deltaTime * (startMultiplier + timeMod * (endMultiplier - startMultiplier));
            }
        }

        public override float GetPoints()
        {
            return points;
        }
    }
}
