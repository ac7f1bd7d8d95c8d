/*
 * Maps a texture comparison value linearly onto points, clamped between minPoints at minValue and
 * maxPoints at maxValue; e.g. a range of 0.2 to 0.8 with a value of 0.5 gives the midpoint.
 */
using UnityEngine;

namespace BugAcademy
{
    public class PaintingPointsCounter : PointsCounter
    {
        public TextureComparisonActivator textureComparison;
        public float minValue;
        public float maxValue;
        public float minPoints;
        public float maxPoints;

        public override float GetPoints()
        {
            return Mathf.Clamp01((textureComparison.comparisonValue - minValue) / (maxValue - minValue)) * (maxPoints - minPoints) + minPoints;
        }

    }
}
