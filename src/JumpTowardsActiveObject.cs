/*
 * Picks a jump angle on the side where the horizontally nearest listed object lies. It splits
 * angleMin..angleMax at its midpoint and falls back to the base range when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class JumpTowardsActiveObject : JumpActiveObject
    {
        public List<GameObject> jumpTowardsObjects;
        public Transform bodyTransform;

        private void Awake()
        {
            if (bodyTransform == null)
                bodyTransform = this.transform;
        }

        protected override float GetJumpAngleDeg()
        {
            if (jumpTowardsObjects != null && jumpTowardsObjects.Count > 0)
            {
                float diff = float.MaxValue;
                foreach (GameObject obj in jumpTowardsObjects)
                {
                    float d = obj.transform.position.x - bodyTransform.position.x;
                    // Only the x offset counts, so the object with the smallest |dx| wins
                    // regardless of height.
                    if (Mathf.Abs(diff) > Mathf.Abs(d))
                        diff = d;
                }
                float avg = (angleMin + angleMax) / 2;
                // Angles above the midpoint lean left. With the defaults 45..135 and a target to
                // the left, the pick is 90..135; a target straight above (dx 0) counts as right.
                if (diff < 0.0f)
                    return Random.Range(avg, angleMax);
                else
                    return Random.Range(angleMin, avg);
            }
            return base.GetJumpAngleDeg();
        }
    }
}
