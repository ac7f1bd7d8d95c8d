/*
 * Wears down a health pool with collision impulses and destroys the object once health reaches
 * zero or below. Only the part of each impulse above minForce counts as damage.
 */
using UnityEngine;

namespace BugAcademy
{
    public class CollisionDestructibleObject : DestructibleObject
    {
        [Header("CollisionDestructibleObject")]
        public float minForce = 0; // minimum impulse magnitude for damaging
        private float minForceSqr;
        public float health = 0;

        public override void Awake()
        {
            base.Awake();

            // The cached square lets each collision compare sqrMagnitude without a square root.
            minForceSqr = minForce * minForce;
        }

        protected override void OnCollisionEnter(Collision collision)
        {
            if (this.enabled)
            {
                float impulseSqr = collision.impulse.sqrMagnitude;
                if (impulseSqr > minForceSqr)
                {
                    // Example: with minForce 5, an impulse of 8 removes 3 health.
                    health -= Mathf.Sqrt(impulseSqr) - minForce;
                    if (health <= 0)
                    {
                        Destroy();
                    }
                }
            }
        }
    }
}
