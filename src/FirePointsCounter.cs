/*
 * Scores fires from a FireCountActivator: burning fires when burningFires is set, otherwise
 * extinguished ones (total minus active), times pointsPerFire; zero without an activator.
 */
using UnityEngine;

namespace BugAcademy
{
    public class FirePointsCounter : PointsCounter
    {
        public FireCountActivator activator;
        public bool burningFires = false;
        public int pointsPerFire;

        public override float GetPoints()
        {
            return (activator == null ? 0 : (burningFires ? activator.activeFiresCount : (activator.fires.Count - activator.activeFiresCount))) * pointsPerFire;
        }

    }
}
