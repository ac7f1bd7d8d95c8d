/*
 * Runs a feeding loop. Start spawns hungryCowsAtOnce cows at random entries of cowSpawnPositions.
 * Each time a cow eats, OnHungryCowEats adds pointsPerCow, plays a pitched sound, spawns a
 * replacement cow and drops a new pizza. CreateCow wires each new cow's onEat callback back to
 * this counter and registers the cow with the off-screen indicator panel. New pizzas are
 * registered with the pizza panel and with every grab activator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class HungryCowsPointsCounter : PointsCounter
    {
        /// <summary>
        /// Number of cows spawned in Start; each eat then spawns one more.
        /// </summary>
        public int hungryCowsAtOnce = 3;
        private float points = 0;

        public float pointsPerCow = 1;

        [Header("Cow")]
        public GameObject cowPrefab;
        public OffScreenIndicatorPanel cowOffScreenIndicatorPanel;
        public Transform cowSpawnPositionsParent;
        /// <summary>
        /// Spawn points are picked uniformly at random, so two cows can share a point; the list
        /// must be non-empty.
        /// </summary>
        public List<Vector3> cowSpawnPositions;
        public ParticleSystem cowSpawnParticles;
        public AudioActiveObject cowSpawnAudio;

        [Header("Pizza")]
        public Pizza pizzaPrefab;
        public OffScreenIndicatorPanel pizzaOffScreenIndicatorPanel;
        public GrabActivator[] pizzaGrabActivators;
        public Transform pizzaSpawnTransform;
        public ParticleSystem pizzaSpawnParticles;
        public AudioActiveObject pizzaSpawnAudio;

        [Header("Audio")]
        public AudioActiveObject pointsAudioObject;
        public float pointsAudioPitchMaxMod;
        public float pointsAudioPitchMaxPoints;

        private void Start()
        {
            for (int i = 0; i < hungryCowsAtOnce; i++)
            {
                CreateCow(cowSpawnPositions[Random.Range(0, cowSpawnPositions.Count)]);
            }
        }
        
        private void OnHungryCowEats(HungryCow cow)
        {
            points += pointsPerCow;
            if (pointsAudioObject != null)
            {
                // Pitch climbs from 1 to 1 + pointsAudioPitchMaxMod as points approach
                // pointsAudioPitchMaxPoints, then stays there; e.g. 5 of 10 points with mod 0.4
                // gives 1.2.
                pointsAudioObject.Play(1f, 1f + Mathf.Clamp01(points / pointsAudioPitchMaxPoints) * pointsAudioPitchMaxMod);
            }
            CreateCow(cowSpawnPositions[Random.Range(0, cowSpawnPositions.Count)]);
            // Random rotation in 90-degree steps about each axis.
            Pizza pizza = Instantiate(pizzaPrefab, pizzaSpawnTransform.position, Quaternion.Euler(Random.Range(0, 4) * 90, Random.Range(0, 4) * 90, Random.Range(0, 4) * 90));
            pizzaOffScreenIndicatorPanel.Add(pizza.offScreenTarget);
            // Every grab activator receives the new pizza's grab object.
            for (int i = 0; i < pizzaGrabActivators.Length; i++)
            {
                pizzaGrabActivators[i].Add(pizza.grabObject);
            }
            if (pizzaSpawnParticles != null)
            {
                ParticleSystem particles = Instantiate(pizzaSpawnParticles, pizza.transform.position, Quaternion.identity);
                particles.Play();
            }
            if (pizzaSpawnAudio != null)
            {
                pizzaSpawnAudio.Play(1f, 1f, pizza.transform);
            }
        }

        public override float GetPoints()
        {
            return points;
        }

        private void CreateCow(Vector3 position)
        {
            GameObject cowGameObject = Instantiate(cowPrefab, position, Quaternion.identity);
            OffScreenTarget offScreenTarget = cowGameObject.GetComponent<OffScreenTarget>();
            if (offScreenTarget != null && cowOffScreenIndicatorPanel != null)
            {
                cowOffScreenIndicatorPanel.Add(offScreenTarget);
            }
            HungryCow hungryCow = cowGameObject.GetComponentInChildren<HungryCow>();
            if (hungryCow != null)
            {
                // Plain assignment replaces any earlier onEat handler, and the cow is put into the
                // Hungry state as soon as it spawns.
                hungryCow.onEat = OnHungryCowEats;
                hungryCow.state = HungryCow.State.Hungry;
            }
            if (cowSpawnParticles != null)
            {
                // Particles appear at the cow's main rigidbody, which may differ from the spawn
                // position of the prefab root.
                ParticleSystem particles = Instantiate(cowSpawnParticles, hungryCow.cowDynamicObject.mainRigidbody.transform.position, Quaternion.identity);
                particles.Play();
            }
            if (cowSpawnAudio != null)
            {
                cowSpawnAudio.Play(1f, 1f, cowGameObject.transform);
            }
        }

    }
}
