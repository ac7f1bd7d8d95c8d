/*
 * Sums GetPoints of every listed counter and floors the result at zero, so negative parts can
 * offset others but never yield a negative total.
 */
using UnityEngine;

namespace BugAcademy
{
    public class CombinePointsCounter : PointsCounter
    {
        public PointsCounter[] pointsCounters;

        public override float GetPoints()
        {
            float points = 0;
            for (int i = 0; i < pointsCounters.Length; i++)
            {
                points += pointsCounters[i].GetPoints();
            }
            return Mathf.Max(0, points);
        }

    }
}
