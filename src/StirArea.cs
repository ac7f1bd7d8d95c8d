/*
 * Measures how hard bodies of one DynamicObject type move inside the trigger and turns it into a
 * stir level from 0 to 1 that drives the water material and steam particles. Bodies are tracked
 * per rigidbody with a collider count, so a body with several colliders enters once and leaves
 * only when its last collider exits.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class StirArea : Area
    {
        public DynamicObject.Type type;
        public float angularStirThreshold;
        public float linearStirThreshold;
        public float stirDecrease;
        public WaterMaterial waterMaterial;
        public ParticleSystem steamParticles;
        [HideInInspector]
        public float totalStir;

        public float waterSpeedMin = 0.05f;
        public float waterSppedMax = 0.2f;
        public float waterNormalMin = 0.1f;
        public float waterNormalMax = 1;
        public float steamEmissionMin = 10;
        public float steamEmissionMax = 200;

        private List<RigidbodyData> rigidbodyData = new List<RigidbodyData>();

        private class RigidbodyData
        {
            public Rigidbody rigidbody;
            public int collidersCount;

            public RigidbodyData(Collider collider)
            {
                rigidbody = collider.attachedRigidbody;
                collidersCount = 1;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger)
            {
                DynamicObject dynamicObject = other.GetComponentInParent<DynamicObject>();
                if (dynamicObject != null && dynamicObject.type == type)
                {
                    for (int i = 0; i < rigidbodyData.Count; i++)
                    {
                        if (rigidbodyData[i].rigidbody == other.attachedRigidbody)
                        {
                            rigidbodyData[i].collidersCount++;
                            return;
                        }
                    }
                    rigidbodyData.Add(new RigidbodyData(other));
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // No type check here: a collider whose rigidbody has no entry finds no match and is
            // ignored.
            if (!other.isTrigger)
            {
                for (int i = 0; i < rigidbodyData.Count; i++)
                {
                    if (rigidbodyData[i].rigidbody == other.attachedRigidbody)
                    {
                        rigidbodyData[i].collidersCount--;
                        if (rigidbodyData[i].collidersCount == 0)
                        {
                            rigidbodyData.RemoveAt(i);
                        }
                        return;
                    }
                }
            }
        }

        private void FixedUpdate()
        {
            float maxStir = 0;
            for (int i = 0; i < rigidbodyData.Count; i++)
            {
                // A body destroyed inside sends no exit, so it is dropped here.
                if (rigidbodyData[i].rigidbody == null)
                {
                    rigidbodyData.RemoveAt(i);
                    i--;
                    continue;
                }
                // Each speed is divided by its threshold, so 1 means at the threshold and a
                // threshold of 0 or less turns that measure off: spinning at 6 rad/s with
                // angularStirThreshold 3 gives 2.
                float angularStir = angularStirThreshold > 0 ? rigidbodyData[i].rigidbody.angularVelocity.magnitude / angularStirThreshold : 0;
                float linearStir = linearStirThreshold > 0 ? rigidbodyData[i].rigidbody.velocity.magnitude / linearStirThreshold : 0;
                maxStir = Mathf.Max(maxStir, Mathf.Max(angularStir, linearStir));
            }

            // The level moves by (maxStir - stirDecrease) per second: with maxStir 2 and
            // stirDecrease 0.5 it rises 1.5 per second, full in about two-thirds of a second from
            // 0; with nothing stirring it falls at stirDecrease per second.
            totalStir = Mathf.Clamp01(totalStir + (maxStir - stirDecrease) * Time.fixedDeltaTime);
            // Squaring keeps effects low at light stirring: a level of 0.5 moves each range only a
            // quarter of the way from min to max.
            float p = totalStir * totalStir;

            if (waterMaterial != null)
            {
                waterMaterial.uvSpeed = waterSpeedMin + (waterSppedMax - waterSpeedMin) * p;
                waterMaterial.normalScale = waterNormalMin + (waterNormalMax - waterNormalMin) * p;
            }

            if (steamParticles != null)
            {
                ParticleSystem.EmissionModule emission = steamParticles.emission;
                // The two-constant curve gives an emission rate chosen between 0 and the
                // interpolated maximum.
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(0, steamEmissionMin + (steamEmissionMax - steamEmissionMin) * p);
            }
        }
    }
}
