/*
 * Tracks the non-trigger colliders inside this trigger and maps each to its parent DynamicObject
 * of an accepted type. Each frame it compares the number of those objects with targetCount and
 * calls Activate only when the outcome changes. Enter and exit events rebuild the object list.
 * Optionally it also collects the off-screen markers of those objects and keeps them disabled
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class CountActivator : Activator
	{
		public List<DynamicObject.Type> types;

		public List<DynamicObject.Type> excludeTypes;

		public Compare compare;
		public int targetCount = 1;

		/// <summary>
		/// Colliders are tracked instead of objects, so an object with several colliders stays
		/// counted until its last collider leaves.
		/// </summary>
		private List<Collider> collidersInside = new List<Collider>();
		public List<DynamicObject> objectsInside = new List<DynamicObject>();

		public bool disableOffScreenTargetsInside;
		private List<OffScreenTarget> offScreenTargetsInside = new List<OffScreenTarget>();

		public int objectsCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < objectsInside.Count; i++)
				{
					// Counts only non-null entries. A Unity object destroyed while inside compares
					// equal to null, so it drops out of the count without an exit event.
					if (objectsInside[i] != null) count ++;
				}
				return count;
			}
		}

		void OnTriggerEnter(Collider other)
		{
			// Trigger colliders are ignored. The Contains check stops a repeated enter from adding
			// the same collider twice.
			if (!other.isTrigger && !collidersInside.Contains(other))
			{
				collidersInside.Add(other);
				ReloadObjects();
			}
		}

		void OnTriggerExit(Collider other)
		{
			if (!other.isTrigger && collidersInside.Contains(other))
			{
				collidersInside.Remove(other);
				ReloadObjects();
			}
		}

		/// <summary>
		/// Rebuilds both lists from scratch on every enter or exit and drops destroyed colliders on
		/// the way. The i-- after RemoveAt makes sure the element shifted into slot i is not
		/// skipped.
		/// </summary>
		void ReloadObjects()
		{
			objectsInside = new List<DynamicObject>();
			offScreenTargetsInside = new List<OffScreenTarget>();

			for (int i = 0; i < collidersInside.Count; i++)
			{
				if (collidersInside[i] == null)
				{
					collidersInside.RemoveAt(i);
					i--;
				}
				else
				{
					var dynamicObject = collidersInside[i].GetComponentInParent<DynamicObject>();
					if (dynamicObject != null && IsType(dynamicObject.type) && !objectsInside.Contains(dynamicObject))
					{
						objectsInside.Add(dynamicObject);
						if (disableOffScreenTargetsInside)
						{
							OffScreenTarget target = dynamicObject.GetComponentInChildren<OffScreenTarget>();
							if (target != null) offScreenTargetsInside.Add(target);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null or empty list means no restriction: empty types accepts every type, and empty
		/// excludeTypes rejects none. With types {A} and excludeTypes {A}, type A is rejected.
		/// </summary>
		private bool IsType(DynamicObject.Type type)
		{
			return (types == null || types.Count == 0 || types.Contains(type)) &&
				(excludeTypes == null || excludeTypes.Count == 0 || !excludeTypes.Contains(type));
		}

		/// <summary>
		/// Starts false, so a check that is false on the first frame sends no Activate call.
		/// </summary>
		private bool activeOld = false;
		void Update()
		{
			bool active = Check();
			if (activeOld != active)
			{
				Activate(active);
				activeOld = active;
			}

			// Only markers found by the last rebuild are touched. A marker whose object leaves is
			// dropped from the list, but its flag is not set back.
			if (disableOffScreenTargetsInside)
			{
				for (int i = 0; i < offScreenTargetsInside.Count; i++)
				{ // disable target counter so message is not displayed
					offScreenTargetsInside[i].disable = true;
				}	
			}
		}

		/// <summary>
		/// Example with targetCount 1 and two objects inside: MoreThanOrEqual and MoreThan give
		/// true, while Equal, LessThan and LessThanOrEqual give false.
		/// </summary>
		private bool Check()
		{
			switch (compare)
			{
				case Compare.MoreThanOrEqual: return objectsCount >= targetCount;
				case Compare.MoreThan: return objectsCount > targetCount;
				case Compare.LessThanOrEqual: return objectsCount <= targetCount;
				case Compare.LessThan: return objectsCount < targetCount;
				case Compare.Equal: return objectsCount == targetCount;
			}
			return false;
		}

		public enum Compare
		{
			MoreThanOrEqual,
			MoreThan,
			LessThanOrEqual,
			LessThan,
			Equal
		}
	}
}
