/*
 * Each activation that leaves the object activated adds costPoints to the counter, so repeated
 * activations add up.
 */
using UnityEngine;

namespace BugAcademy
{
    public class PointsCostActiveObject : ActiveObject
    {
        [Header("Points cost")]
        public PointsCounter pointsCounter;
        public int costPoints;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated() && pointsCounter != null)
                pointsCounter.costPoints += costPoints;
        }
    }
}
