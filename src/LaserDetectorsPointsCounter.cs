/*
 * Scores a run that starts with a point budget and loses points over time and on laser hits. The
 * first GetPoints call sets the budget, from the previous level's points or from startingPoints.
 * Once started, later calls drain pointsDecrease per second, floored at zero. Activator and
 * detector events count only after that first call, and a detector hit subtracts
 * laserDetectorPenalty and starts the drain.
 */
using UnityEngine;

namespace BugAcademy
{
    public class LaserDetectorsPointsCounter : PointsCounter
    {
        public Activator[] oneTimeActivators;
        public LaserDetector[] laserDetectors;
        public float laserDetectorPenalty;
        private float? points = null;
        private bool started = false;
        public float startingPoints = 0;
        public bool usePreviousLevelStartingPoints = false;
        public float pointsDecrease;

        private void Awake()
        {
            for (int i = 0; i < oneTimeActivators.Length; i++)
            {
                if (oneTimeActivators[i] != null)
                {
                    oneTimeActivators[i].onActivate = OnOneTimeActivator;
                }
            }
            for (int i = 0; i < laserDetectors.Length; i++)
            {
                if (laserDetectors[i] != null)
                {
                    laserDetectors[i].onDetected = OnLaserDetector;
                }
            }
        }

        public override float GetPoints()
        {
            if (points == null)
            {
                points = (usePreviousLevelStartingPoints && LevelProgress.currentLevelProgress != null) ? LevelProgress.currentLevelProgress.points : startingPoints;
            }
            else if (started)
            {
                // Draining happens inside GetPoints, one frame's delta per call; e.g. a decrease
                // of 2 with 0.5 s elapsed subtracts 1.
                points = Mathf.Max(0, points.Value - Time.deltaTime * pointsDecrease);
            }
            return points.Value;
        }

        private void OnOneTimeActivator(bool active)
        {
            if(points != null && active)
            {
                started = true;
            }
        }

        private void OnLaserDetector(LaserDetector laserDetector, Bug bug)
        {
            if (points != null)
            {
                // A hit can push points below zero; the next GetPoints call floors them at zero.
                points -= laserDetectorPenalty;
                started = true;
            }
        }

    }
}
