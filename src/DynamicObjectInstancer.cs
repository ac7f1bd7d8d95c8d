/*
 * Uses its direct DynamicObject children as hidden templates and clones them in a shuffled order.
 * In each unpaused frame, it keeps targetActiveCount clones alive and forgets clones once they are
 * destroyed. Each new clone can spawn an effect prefab and register with an off-screen indicator
 * panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BugAcademy
{
	public class DynamicObjectInstancer : MyMonoBehaviour
	{
		private List<DynamicObject> dynamicObjects;
		private List<DynamicObject> createdObjects = new List<DynamicObject>();
		public int targetActiveCount;
		public GameObject activatePrefab;
		public Vector3 activatePrefabPosMod;
		public OffScreenIndicatorPanel offScreenIndicatorPanel;
		private int createdObjectsIndex;

		private void Awake()
		{
			dynamicObjects = new List<DynamicObject>();
			foreach (Transform tr in transform)
			{
				var dynObj = tr.GetComponent<DynamicObject>();
				if (dynObj != null)
				{
					dynamicObjects.Add(dynObj);
					dynObj.gameObject.SetActive(false);
				}
			}
			System.Random r = new System.Random();
			// Ordering by random keys shuffles the templates once per Awake; for example, A B C
			// may become C A B, and clones then follow C A B C A and so on.
			dynamicObjects = dynamicObjects.OrderBy(x => r.Next()).ToList();
		}

		private void Update()
		{
			if (!Scene.paused && Physics.autoSimulation)
			{
				for (int i = 0; i < createdObjects.Count; ++i)
				{
					// A destroyed clone compares equal to null, which opens a slot to refill
					// below.
					if (createdObjects[i] == null)
					{
						createdObjects.RemoveAt(i);
						--i;
					}
				}
				// Unlike the enabler, this fills the whole shortfall in one frame.
				// createdObjectsIndex only grows, so the templates are used in order, starting over
				// after the last.
				while (createdObjects.Count < targetActiveCount)
				{
					// Example: with three templates, index 4 picks template 4 % 3 = 1; the clone
					// is activated because its template was hidden in Awake.
					var dynObj = Instantiate(dynamicObjects[createdObjectsIndex % dynamicObjects.Count]);
					dynObj.gameObject.SetActive(true);
					createdObjects.Add(dynObj);
					++createdObjectsIndex;
					if (activatePrefab != null)
					{
						Instantiate(activatePrefab, dynObj.transform.position + activatePrefabPosMod, Quaternion.identity, transform);
					}
					if (offScreenIndicatorPanel != null)
					{
						// The search includes the clone's children.
						var offScreenTarget = dynObj.GetComponentInChildren<OffScreenTarget>();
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
