/*
 * Counts points for activations of one Activator: Awake hooks its onActivate callback, and each
 * true signal adds pointsPerActivation to the total that GetPoints returns.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ActivatorPointsCounter : PointsCounter
    {
        public Activator activator;
        public int pointsPerActivation;

        private int points = 0;

        private void Awake()
        {
            if (activator != null)
            {
                // Plain assignment replaces any earlier onActivate handler.
                activator.onActivate = OnActivate;
            }
        }

        public override float GetPoints()
        {
            return points;
        }

        private void OnActivate(bool active)
        {
            if (active)
            {
                points += pointsPerActivation;
            }
        }
    }
}
