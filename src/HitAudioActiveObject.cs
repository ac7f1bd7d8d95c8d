/*
 * Plays on collisions whose impulse exceeds minForce, at volume (impulse/maxForce)² capped at 1;
 * for example 50 against a maxForce of 100 gives 0.25.
 */
using UnityEngine;

namespace BugAcademy
{
    public class HitAudioActiveObject : AudioActiveObject
    {
        public float minForce = 10.0f, maxForce = 100.0f;

        protected virtual void OnCollisionEnter(Collision collision)
        {
            if (collision.impulse.sqrMagnitude > minForce * minForce)
                Play(Mathf.Min(1.0f, collision.impulse.sqrMagnitude / (maxForce * maxForce)));
        }
    }
}
