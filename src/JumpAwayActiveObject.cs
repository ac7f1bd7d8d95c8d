/*
 * Jumps away from awayTransform when it is within distance, otherwise at the base random angle.
 */
using UnityEngine;

namespace BugAcademy
{
    public class JumpAwayActiveObject : JumpActiveObject
    {
        public Transform awayTransform, selfTransform;
        public float distance;
        private float distance2;

        private void Awake()
        {
            // The squared distance is fixed here, so later changes to distance have no effect.
            distance2 = distance * distance;
            if (selfTransform == null)
                selfTransform = this.transform;
        }

        protected override float GetJumpAngleDeg()
        {
            if (awayTransform != null)
            {
                Vector3 diff = awayTransform.position - selfTransform.position;
                if (diff.sqrMagnitude < distance2)
                    return Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg + 180 + Random.Range(-30.0f, 30.0f);
            }
            return base.GetJumpAngleDeg();
        }
    }
}
