/*
 * Each activation clones a random prefab at a local spawn point and gives it a velocity change
 * along a local direction. The push lands at a random offset from its rigidbody. With a positive
 * maxSpawnCount, the spawned objects are tracked and the oldest are destroyed to keep the count
 * within limit. Otherwise spawns are unlimited and untracked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class SpawnActiveObject : ActiveObject
    {
        public DynamicObject[] prefabs;
        public Vector3 spawnLocalDirection, spawnLocalPosition;
        public float spawnStrength;
        public Vector3 forcePositionRandom;
        public int maxSpawnCount;
        private List<DynamicObject> spawnedObjects = new List<DynamicObject>();

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated() && prefabs != null && prefabs.Length > 0)
            {
                // Random.Range with int bounds excludes the upper one, so any index from 0 to
                // Length - 1 can be chosen.
                DynamicObject newObj = Instantiate(prefabs[Random.Range(0, prefabs.Length)]);
                newObj.transform.position = this.transform.TransformPoint(spawnLocalPosition);
                // VelocityChange ignores mass, so every prefab gets the same speed from
                // spawnStrength.
                newObj.AddForceAtPosition(
                    this.transform.TransformDirection(spawnLocalDirection) * spawnStrength,
                    newObj.mainRigidbody.transform.position + Helper.RandomVector(forcePositionRandom),
                    ForceMode.VelocityChange);
                if (maxSpawnCount > 0)
                {
                    // Runs backward so RemoveAt does not shift entries not yet visited, and drops
                    // objects destroyed elsewhere before counting.
                    for (int i = spawnedObjects.Count - 1; i >= 0; i--)
                    {
                        if (spawnedObjects[i] == null || spawnedObjects[i].isDestroyed)
                            spawnedObjects.RemoveAt(i);
                    }
                    // Oldest first are destroyed; the check runs before adding, so it leaves room
                    // for the new one and at most maxSpawnCount exist at once.
                    while (spawnedObjects.Count >= maxSpawnCount)
                    {
                        spawnedObjects[0].Destroy();
                        spawnedObjects.RemoveAt(0);
                    }
                    spawnedObjects.Add(newObj);
                }
            }
        }
    }
}
