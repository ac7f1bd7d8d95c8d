/*
 * Activates when a DynamicObject of the chosen type enters and is not already recorded as inside.
 * Exits only remove the record; they never call Activate(false).
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class EnterActivator : Activator
	{
		[Header("Enter Activator")]

		public DynamicObject.Type type;

		/// <summary>
		/// Stops repeated enters of an object that is already inside, such as one per collider,
		/// from activating again.
		/// </summary>
		List<DynamicObject> dynamicObjects = new List<DynamicObject>();

		void OnTriggerEnter(Collider collider)
		{
			DynamicObject dynamicObject = GetDynamicObject(collider);
			if (dynamicObject != null)
			{
				if (type == DynamicObject.Type.AnyType || dynamicObject.type == type)
				{
					if (!dynamicObjects.Contains(dynamicObject))
					{
						Activate(true);
						dynamicObjects.Add(dynamicObject);
					}
				}
			}
		}

		void OnTriggerExit(Collider collider)
		{
			DynamicObject dynamicObject = GetDynamicObject(collider);
			if (dynamicObject != null)
			{
				if (dynamicObjects.Contains(dynamicObject))
				{
					dynamicObjects.Remove(dynamicObject);
				}
			}
		}
	}
}
