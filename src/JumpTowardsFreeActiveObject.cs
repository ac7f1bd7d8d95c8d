/*
 * Aims the jump at the nearest listed object that passes Validate, measured in 3D, plus a random
 * spread of towardsAngleVariation. If none qualifies it falls back to the base random angle.
 * Validate is the hook subclasses narrow.
 */
using UnityEngine;

namespace BugAcademy
{
    public class JumpTowardsFreeActiveObject : JumpActiveObject
    {
        public Transform selfTransform;
        public float towardsAngleVariation;
        public GameObject[] jumpTowardsObjects;

        private void Awake()
        {
            if (selfTransform == null)
                selfTransform = this.transform;
        }

        protected override float GetJumpAngleDeg()
        {
            Vector3? jumpTowards = GetTowardsVector();
            if (jumpTowards != null)
                return Mathf.Atan2(jumpTowards.Value.y, jumpTowards.Value.x) * Mathf.Rad2Deg + Random.Range(-towardsAngleVariation / 2, towardsAngleVariation / 2);
            return base.GetJumpAngleDeg();
        }

        protected virtual Vector3? GetTowardsVector()
        {
            if (jumpTowardsObjects != null && jumpTowardsObjects.Length > 0)
            {
                Vector3? jumpTowardsNearest = null;
                float jumpTowardsSqrMagnitude = float.MaxValue;
                for (int i = 0; i < jumpTowardsObjects.Length; i++)
                {
                    if (Validate(i))
                    {
                        Vector3 towards = jumpTowardsObjects[i].transform.position - selfTransform.position;
                        float towardsSqrMagnitude = towards.sqrMagnitude;
                        // A strict comparison keeps the earlier object on equal distances.
                        if (jumpTowardsSqrMagnitude > towardsSqrMagnitude)
                        {
                            jumpTowardsNearest = towards;
                            jumpTowardsSqrMagnitude = towardsSqrMagnitude;
                        }
                    }
                }
                // Stays null when every entry fails Validate, which sends GetJumpAngleDeg to the
                // base range.
                return jumpTowardsNearest;
            }
            return null;
        }

        protected virtual bool Validate(int i)
        {
            return jumpTowardsObjects[i] != null;
        }
    }
}
