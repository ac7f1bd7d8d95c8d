/*
 * Activate only raises a flag. The next physics step gives every listed rigidbody one impulse and
 * clears the flag, so several activations within one step make a single jump. The direction comes
 * from GetJumpAngleDeg, which subclasses override, as an angle in the XY plane. The strength is
 * picked at random between strengthMin and strengthMax.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class JumpActiveObject : ActiveObject
    {
        public List<Rigidbody> rigidbodies;
        private bool jump = false;
        public float angleMin = 45.0f, angleMax = 135.0f;
        public float strengthMin = 3000.0f, strengthMax = 5000.0f;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            // Nothing is queued while disabled, inactive, paused or with automatic simulation off,
            // so such activations are lost rather than deferred.
            if (IsActivated() && base.enabled && base.gameObject.activeInHierarchy && !Scene.paused && Physics.autoSimulation) // Physics autoSimulation check for Physics.Simulate
                jump = true;
        }

        private void FixedUpdate()
        {
            if (jump)
            {
                Vector3 jumpVector = GetJumpVector();
                // One random offset is shared by all bodies but is placed in each body's own
                // space, so every body is hit at the matching local point.
                Vector3 spread = 0.5f * Helper.RandomVector();
                foreach (Rigidbody rb in rigidbodies)
                {
                    // Scaling by mass gives every body the same velocity change regardless of
                    // weight; the off-centre point adds spin.
                    rb.AddForceAtPosition(jumpVector * rb.mass, rb.transform.TransformPoint(spread), ForceMode.Impulse);
                }
                jump = false;
            }
        }

        private Vector3 GetJumpVector()
        {
            float angleRad = GetJumpAngleDeg() * Mathf.Deg2Rad;
            // An angle of 0 points along +x and 90 straight up; 90° at strength 4000 gives (0,
            // 4000, 0).
            return new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad), 0.0f) * Random.Range(strengthMin, strengthMax);
        }

        protected virtual float GetJumpAngleDeg()
        {
            return Random.Range(angleMin, angleMax);
        }
    }
}
