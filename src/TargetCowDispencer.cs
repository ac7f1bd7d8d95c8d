/*
 * Spawns copies of spawnObject at the given positions while the scene is unpaused and physics
 * steps automatically. Three timing modes are supported: a rate ramping over time, a random rate,
 * or timed batches. Live spawns are tracked and destroyed ones pruned each frame, so maxSpawnCount
 * limits how many exist at once. Each spawn is registered with the points counter and off-screen
 * indicator panel when both sides are present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class TargetCowDispencer : MyMonoBehaviour 
    {
        public Transform[] spawnPositions;
        public GameObject spawnObject;
        public float spawnRateStart;
        public float spawnRateEnd;
        public float spawnDuration;
        public bool multipleAtOnce;
        public float multipleIntervals;
        public bool randomSpawnRate;
        public float randomSpawnRateMin;
        public float randomSpawnRateMax;
        /// <summary>
        /// Fractional number of objects owed in batch mode; whole units are spent when a batch
        /// spawns and the remainder carries over.
        /// </summary>
        private float count;
        public int maxSpawnCount;

        public DestructionPointsCounter pointsCounter;
        public OffScreenIndicatorPanel indicatorPanel;

        private float totalTimer = 0;
        private float spawnTimer = 0;
        private List<GameObject> spawnedObjects = new List<GameObject>();

        /// <summary>
        /// Returns seconds until the next spawn. Batch mode uses multipleIntervals, and random mode
        /// inverts a drawn rate (2..4 per second gives 0.25..0.5 s). Otherwise the rate moves
        /// linearly from spawnRateStart toward spawnRateEnd over spawnDuration and keeps that slope
        /// afterwards. With start 0.5, end 2 and duration 60, the rate is 1.25 per second at 30 s
        /// (interval 0.8 s) and 3.5 per second at 120 s.
        /// </summary>
        private float GetSpawnInterval()
        {
            if (multipleAtOnce)
            {
                return multipleIntervals;
            }
            else if (randomSpawnRate)
            {
                return 1.0f / Random.Range(randomSpawnRateMin, randomSpawnRateMax);
            }
            else
            {
                return 1.0f / (spawnRateStart + (totalTimer / spawnDuration) * (spawnRateEnd - spawnRateStart));
            }
        }

        private void Start()
        {
            // The first spawn waits one full interval, which is 1/spawnRateStart seconds in ramp
            // mode.
            spawnTimer = GetSpawnInterval();
        }

        private void Update()
        {
            // Destroyed objects compare equal to null in Unity. Walking backwards lets RemoveAt
            // run without skipping entries, so the cap counts only live objects.
            for (int i = spawnedObjects.Count - 1; i >= 0; i--)
            {
                if (spawnedObjects[i] == null)
                    spawnedObjects.RemoveAt(i);
            }

            if (!Scene.paused && Physics.autoSimulation)
            {
                // A maxSpawnCount of zero or less means no cap; while the cap is reached, both
                // timers stand still, so the ramp pauses too.
                if (maxSpawnCount <= 0 || spawnedObjects.Count < maxSpawnCount)
                {
                    totalTimer += Time.deltaTime;
                    spawnTimer -= Time.deltaTime;

                    if (multipleAtOnce)
                    {
                        // Adds the ramped rate divided by the interval, so each interval owes
                        // about one rate's worth; rate 2 per second with multipleIntervals 3 adds
                        // about 2 per batch.
                        count += Time.deltaTime * (spawnRateStart + (totalTimer / spawnDuration) * (spawnRateEnd - spawnRateStart)) / multipleIntervals;
                        if (spawnTimer <= 0)
                        {
                            List<Transform> spawnTransformPositions = new List<Transform>(spawnPositions);
                            // Each batch draws distinct positions from a copy of the list, so at
                            // most spawnPositions.Length objects spawn per batch and the rest of
                            // count waits for the next batch.
                            while (count >= 1 && spawnTransformPositions.Count > 0 && (maxSpawnCount <= 0 || spawnedObjects.Count < maxSpawnCount))
                            {
                                int index = Random.Range(0, spawnTransformPositions.Count);
                                Spawn(spawnTransformPositions[index].position);
                                spawnTransformPositions.RemoveAt(index);
                                count--;
                            }
                            spawnTimer = GetSpawnInterval();
                        }
                    }
                    else
                    {
                        if (spawnTimer <= 0)
                        {
                            // Single mode picks any position, so consecutive spawns may share one.
                            Spawn(spawnPositions[Random.Range(0, spawnPositions.Length)].position);
                            spawnTimer = GetSpawnInterval();
                        }
                    }
                }
            }
        }

        private void Spawn(Vector3 position)
        {
            // Random.Range's integer form makes each rotation angle a whole degree from 0 to 359;
            // the copy is activated, so the template may be inactive.
            GameObject spawnedObject = GameObject.Instantiate(spawnObject, position, Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
            spawnedObject.gameObject.SetActive(true);
            spawnedObjects.Add(spawnedObject);
            DestructibleObject destructibleObject = spawnedObject.GetComponent<DestructibleObject>();
            if (destructibleObject != null && pointsCounter != null)
            {
                pointsCounter.Add(destructibleObject);
            }
            OffScreenTarget offScreenTarget = spawnedObject.GetComponent<OffScreenTarget>();
            if (offScreenTarget != null && indicatorPanel != null)
            {
                indicatorPanel.Add(offScreenTarget);
            }
        }
    }
}
