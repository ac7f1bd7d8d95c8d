/*
 * Reports the points held by a PointsItemsActivator, or zero when none is assigned.
 */
using UnityEngine;

namespace BugAcademy
{
    public class PointsItemsCounter : PointsCounter
    {
        public PointsItemsActivator activator;
        public override float GetPoints()
        {
            return (activator != null) ? activator.points : (0f);
        }
    }
}
