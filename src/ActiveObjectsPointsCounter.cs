/*
 * Accumulates points over time while objects stay activated: every frame, each non-null activated
 * entry adds pointsPerObject per second of frame time, so the rate grows with the number of active
 * objects. With pointsTransfer set, Start seeds the total from the current level progress.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ActiveObjectsPointsCounter : PointsCounter
    {
        public ActiveObject[] activeObjects;
        public float pointsPerObject;

        private float points = 0;

        public bool pointsTransfer;

        private void Start()
        {
            if (pointsTransfer && LevelProgress.currentLevelProgress != null)
            {
                points = LevelProgress.currentLevelProgress.points;
            }
        }

        private void Update()
        {
            if (activeObjects != null)
            {
                for (int i = 0; i < activeObjects.Length; i++)
                {
                    if (activeObjects[i] != null && activeObjects[i].IsActivated())
                    {
                        // Example: pointsPerObject 2 with three active objects over 0.5 s adds 3
                        // points.
                        points += pointsPerObject * Time.deltaTime;
                    }
                }
            }
        }

        public override float GetPoints()
        {
            return points;
        }
    }
}
