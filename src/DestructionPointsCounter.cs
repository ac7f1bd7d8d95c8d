/*
 * Scores destroyed objects: Awake registers OnDestroyed on each listed DestructibleObject, and Add
 * can register more later. Each destruction adds that object's destructionPoints, and GetPoints
 * returns the sum times pointsMultiplier minus the inherited costPoints. An optional sound's pitch
 * rises with the running total.
 */
using UnityEngine;

namespace BugAcademy
{
    public class DestructionPointsCounter : PointsCounter
    {
        public DestructibleObject[] destructibleObjects;

        private int destructionPoints = 0;

        public float pointsMultiplier = 1f;

        public AudioActiveObject audioObject;
        public float audioMaxPoints;
        public float audioMaxMod;

        private void Awake()
        {
            int points = 0;
            if(destructibleObjects != null)
            {
                for(int i=0; i<destructibleObjects.Length; i++)
                {
                    // Also totals the maximum reachable points, which is only logged.
                    Add(destructibleObjects[i]);
                    points += destructibleObjects[i].destructionPoints;
                }
            }
            Debug.Log("max points: " + points);
        }

        private void OnDestroyed(DestructibleObject destructibleObject)
        {
            destructionPoints += destructibleObject.destructionPoints;
            if (audioObject != null)
            {
                // Pitch is 1 + (total / audioMaxPoints) * audioMaxMod, unclamped; e.g. a total of
                // 50 with max 100 and mod 0.5 gives 1.25.
                audioObject.Play(1f, 1f + (destructionPoints / audioMaxPoints) * audioMaxMod);
            }
        }

        public override float GetPoints()
        {
            return (destructionPoints * pointsMultiplier) - costPoints;
        }

        public void Add(DestructibleObject destructibleObject)
        {
            if(destructibleObject != null)
            {
                destructibleObject.onDestroyed = OnDestroyed;
            }
        }
    }
}
