/*
 * Maps a HeightActivator's current height, or its peak height when useMax is set, linearly onto
 * points: heights at or below minHeight give minPoints, and heights at or above maxHeight give
 * maxPoints.
 */
using UnityEngine;

namespace BugAcademy
{
    public class HeightPointsCounter : PointsCounter
    {
        public HeightActivator heightActivator;
        public float minHeight;
        public float maxHeight;
        public float minPoints;
        public float maxPoints;

        public bool useMax = false;

        public override float GetPoints()
        {
            return Mathf.Clamp01(((useMax ? heightActivator.maxHeight : heightActivator.currentHeight) - minHeight) / (maxHeight - minHeight)) * (maxPoints - minPoints) + minPoints;
        }
    }
}
