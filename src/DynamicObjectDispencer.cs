/*
 * Keeps up to floor(count) live copies of a prefab, adding them one at a time. count grows by
 * countIncrease per second, capped at countMax. Whenever fewer live copies exist than that floor,
 * a timer starts. After spawnInterval seconds, one instance is placed either at the pipe's spawn
 * point or at the local spawn point with a launch. It can then be handed to a player and to an
 * off-screen indicator panel. Nothing here runs while the scene is paused or physics auto
 * simulation is off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class DynamicObjectDispencer : MyMonoBehaviour
	{
		public DynamicObject prefab;
		public float count;
		public float countMax = Mathf.Infinity;
		public float countIncrease;
		public Vector3 localSpawnPoint;
		public bool forceSpawnPointWorldZ;
		public float spawnPointWorldZ;
		public Vector3 spawnDirection;
		public float spawnStrength;
		public float spawnInterval = 0.33f;
		private float? spawnTime;
		public AudioActiveObject spawnAudioObject;
		public LevelPipeActiveObject levelPipe;
		public float spawnActiveObjectsTimeOverhead;
		public ActiveObject[] spawnActiveObjects;
		private bool spawnActiveObjectsActivated;
		public Player addBugPlayer;
		public OffScreenIndicatorPanel offScreenIndicatorPanel;

		private List<DynamicObject> objects = new List<DynamicObject>();

		private void Update()
		{
			// Destroyed or flagged objects are dropped first so they free a slot for the
			// comparison below; stepping i back rechecks the entry that shifted into the removed
			// index.
			for (int i = 0; i < objects.Count; ++i)
			{
				if (objects[i] == null || objects[i].isDestroyed)
				{
					objects.RemoveAt(i);
					--i;
				}
			}
			if (!Scene.paused && Physics.autoSimulation)
			{
				// Example: count 1.5 with countIncrease 0.5 reaches 2.0 after one second, so two
				// live objects are allowed.
				count = Mathf.Min(count + countIncrease * Time.deltaTime, countMax);
				if (objects.Count < Mathf.FloorToInt(count))
				{
					// The first frame with a shortfall only starts the timer; the spawn itself
					// happens on a later frame.
					if (spawnTime == null)
					{
						spawnTime = Time.time;
						spawnActiveObjectsActivated = false;
					}
					else
					{
						var timeOffset = Time.time - spawnTime.Value;
						// Example: with spawnInterval 0.33 and an overhead of 0.1, the active
						// objects fire once after 0.23 s, ahead of the spawn at 0.33 s; the flag
						// stops them firing again every frame.
						if (spawnActiveObjects != null && spawnActiveObjects.Length > 0 && !spawnActiveObjectsActivated && timeOffset > spawnInterval - spawnActiveObjectsTimeOverhead)
						{
							for (int i = 0; i < spawnActiveObjects.Length; ++i)
							{
								spawnActiveObjects[i].Activate(true);
							}
							spawnActiveObjectsActivated = true;
						}
						if (timeOffset > spawnInterval)
						{
							var spawnedObject = Instantiate(prefab);
							spawnedObject.gameObject.SetActive(true);
							objects.Add(spawnedObject);
							if (levelPipe != null)
							{
								// Pipe placement shifts every body through Move and applies no
								// launch force.
								spawnedObject.Move(levelPipe.worldSpawnPoint);
							}
							else
							{
								spawnedObject.transform.position = transform.TransformPoint(localSpawnPoint);
								if (forceSpawnPointWorldZ)
								{
									spawnedObject.transform.position = new Vector3(spawnedObject.transform.position.x, spawnedObject.transform.position.y, spawnPointWorldZ);
								}
								// VelocityChange makes the launch speed independent of mass; the
								// direction is rotated from this object's local space into world
								// space.
								spawnedObject.AddForce(transform.TransformDirection(spawnDirection) * spawnStrength, ForceMode.VelocityChange);
							}
							// Clearing the timer means the next shortfall waits a full interval
							// again.
							spawnTime = null;
							if (spawnAudioObject != null)
							{
								spawnAudioObject.Play();
							}
							if (addBugPlayer != null)
							{
								var bug = spawnedObject.GetComponent<Bug>();
								if (bug != null)
								{
									// The bug's body is set to Normal before the player takes it.
									bug.body.state = BugBody.State.Normal;
									addBugPlayer.AddBug(bug);
								}
							}
							if (offScreenIndicatorPanel != null)
							{
								var offScreenTarget = spawnedObject.GetComponent<OffScreenTarget>();
								if (offScreenTarget != null)
								{
									offScreenIndicatorPanel.Add(offScreenTarget);
								}
							}
						}
					}
				}
			}
		}
	}
}
