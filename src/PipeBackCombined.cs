/*
 * Spawns dynamic objects at random intervals and drags each along a polyline through the child
 * PipeBack waypoints in child order. Update picks a random prefab and speed; SpawnData builds the
 * path, instantiates the prefab at its start and ties its main rigidbody to a spring joint whose
 * anchor advances along the path each physics step. When an object passes the path's end,
 * FixedUpdate destroys it and drops it from the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class PipeBackCombined : MyMonoBehaviour
	{
		private PipeBack[] pipes;
		public List<DynamicObject> prefabs;
		private List<SpawnData> dynamicObjects = new List<SpawnData>();
		public float speedMin = 32;
		public float speedMax = 48;
		public float spawnIntervalMin;
		public float spawnIntervalMax;
		private float spawnInterval;
		private float spawnTimeStamp;

		private void Awake()
		{
			pipes = GetComponentsInChildren<PipeBack>();
		}

		private void Start()
		{
			spawnInterval = Random.Range(spawnIntervalMin, spawnIntervalMax);
			spawnTimeStamp = Time.time;
		}

		private void Update()
		{
			// At least two pipes are needed to form one segment, and at least one prefab to pick
			// from.
			if (pipes.Length > 1 && prefabs.Count > 0 && Time.time - spawnTimeStamp > spawnInterval)
			{
				spawnInterval = Random.Range(spawnIntervalMin, spawnIntervalMax);
				spawnTimeStamp = Time.time;
				dynamicObjects.Add(new SpawnData(prefabs[Random.Range(0, prefabs.Count)], pipes, Random.Range(speedMin, speedMax)));
			}
		}

		private void FixedUpdate()
		{
			for (int i = 0; i < dynamicObjects.Count; i++)
			{
				if (!dynamicObjects[i].Update(Time.fixedDeltaTime))
				{
					dynamicObjects[i].Destroy();
					dynamicObjects.RemoveAt(i);
					// Stepping the index back after removal keeps the next entry from being
					// skipped.
					i--;
				}
			}
		}

		private class PathData
		{
			public Vector3 position;
			public Vector3 direction;
			public float length;

			public PathData(Vector3 p1, Vector3 p2)
			{
				position = p1;
				direction = p2 - p1;
				length = direction.magnitude;
				direction /= length;
			}

			public static Vector3 GetPosition(float distance, PathData[] path)
			{
				if (path != null)
				{
					for (int i = 0; i < path.Length; i++)
					{
						// Past the end, the last segment is extended, e.g. lengths 3 and 4 with
						// distance 9 give 6 along the second.
						if (distance < path[i].length || i >= path.Length - 1)
						{
							return path[i].position + path[i].direction * distance;
						}
						distance -= path[i].length;
					}
				}
				return Vector3.zero;
			}
		}

		private class SpawnData
		{
			private DynamicObject dynamicObject;
			private SpringJoint springJoint;
			private float distance;
			private PathData[] path;
			private float pathLength;
			private float speed;

			public SpawnData(DynamicObject prefab, PipeBack[] pipes, float speed)
			{
				distance = 0;
				path = new PathData[pipes.Length - 1];
				pathLength = 0;
				// worldPosition takes a new random offset at each read, so each pipe is read once.
				Vector3 waypoint = pipes[0].worldPosition;
				for (int i = 0; i < pipes.Length - 1; i++)
				{
					Vector3 nextWaypoint = pipes[i + 1].worldPosition;
					path[i] = new PathData(waypoint, nextWaypoint);
					waypoint = nextWaypoint;
					pathLength += path[i].length;
				}
				dynamicObject = Instantiate(prefab, PathData.GetPosition(0, path), Quaternion.identity);
				springJoint = dynamicObject.mainRigidbody.gameObject.AddComponent<SpringJoint>();
				springJoint.spring = 10000;
				springJoint.damper = 100;
				springJoint.autoConfigureConnectedAnchor = false;
				springJoint.anchor = new Vector3(0, 0, -0.4f);
				// With no connected body this anchor is a world position, and it starts at the
				// spawn point so the spring begins near rest.
				springJoint.connectedAnchor = dynamicObject.transform.position;

				this.speed = speed;
			}

			public bool Update(float dt)
			{
				distance += dt * speed;
				springJoint.connectedAnchor = PathData.GetPosition(distance, path);

				return distance < pathLength;
			}

			public void Destroy()
			{
				UnityEngine.Object.Destroy(springJoint);
				UnityEngine.Object.Destroy(dynamicObject.gameObject);
			}
		}
	}
}
