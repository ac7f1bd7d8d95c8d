/*
 * Adds pointsPerCow, with an optional sound, each time a cow is destroyed in any listed target
 * area. Awake subscribes the handlers, and with pointsTransfer set, Start replaces the starting
 * total with the current level progress points.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TargetCowPointsCounter : PointsCounter
    {
        public TargetCowArea[] targetCowAreas;
        public float pointsPerCow;

        private float points = 0;

        public AudioActiveObject audioObject;
        public bool pointsTransfer;

        private void Awake()
        {
            for (int i = 0; i < targetCowAreas.Length; i++)
            {
                if (targetCowAreas[i] != null)
                {
                    // += adds to other subscribers instead of replacing them, unlike the plain
                    // assignments used by other counters.
                    targetCowAreas[i].onCowDestroyed += OnCowDestroyed;
                }
            }
        }

        private void Start()
        {
            if (pointsTransfer && LevelProgress.currentLevelProgress != null)
            {
                points = LevelProgress.currentLevelProgress.points;
            }
        }

        private void OnCowDestroyed()
        {
            points += pointsPerCow;
            if (audioObject != null)
            {
                audioObject.Play(1f, 1f);
            }
        }

        public override float GetPoints()
        {
            return points;
        }
    }
}
