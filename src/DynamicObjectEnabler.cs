/*
 * Treats its direct DynamicObject children as a hidden pool. In each unpaused frame, it reveals
 * one random hidden child while fewer than targetActiveCount are active. Revealed children stay in
 * the list, and nothing here hides them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class DynamicObjectEnabler : MyMonoBehaviour
	{
		private List<DynamicObject> dynamicObjects;
		public int targetActiveCount;
		public GameObject activatePrefab;
		public Vector3 activatePrefabPosMod;

		private void Awake()
		{
			dynamicObjects = new List<DynamicObject>();
			// Only direct children are scanned, not deeper descendants.
			foreach (Transform tr in transform)
			{
				var dynObj = tr.GetComponent<DynamicObject>();
				if (dynObj != null)
				{
					dynamicObjects.Add(dynObj);
					dynObj.gameObject.SetActive(false);
				}
			}
		}

		private void Update()
		{
			if (!Scene.paused && Physics.autoSimulation)
			{
				int activeCount = 0;
				for (int i = 0; i < dynamicObjects.Count; ++i)
				{
					// Destroyed children leave the list; i steps back to recheck the shifted
					// entry.
					if (dynamicObjects[i] == null)
					{
						dynamicObjects.RemoveAt(i);
						--i;
					}
					else if (dynamicObjects[i].gameObject.activeSelf)
					{
						++activeCount;
					}
				}

				if (activeCount < targetActiveCount)
				{
					List<DynamicObject> inactiveObjects = new List<DynamicObject>();
					for (int i = 0; i < dynamicObjects.Count; ++i)
					{
						if (!dynamicObjects[i].gameObject.activeSelf)
						{
							inactiveObjects.Add(dynamicObjects[i]);
						}
					}
					// If every remaining child is already active, the shortfall is left as is.
					if (inactiveObjects.Count > 0)
					{
						var dynObj = inactiveObjects[Random.Range(0, inactiveObjects.Count)];
						dynObj.gameObject.SetActive(true);
						if (activatePrefab != null)
						{
							// The effect is parented to this object and offset by
							// activatePrefabPosMod from the revealed child.
							Instantiate(activatePrefab, dynObj.transform.position + activatePrefabPosMod, Quaternion.identity, transform);
						}
					}
				}
			}
		}
	}
}
