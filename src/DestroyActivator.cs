/*
 * When a DynamicObject of the chosen type, or of any type with AnyType, enters the trigger, this
 * calls the onDestroyed callback, destroys the object and activates.
 */
using UnityEngine;

namespace BugAcademy
{
	public class DestroyActivator : Activator
	{
		public DestroyDelegate onDestroyed;

		public DynamicObject.Type type;

		void OnTriggerEnter(Collider collider)
		{
			DynamicObject dynamicObject = GetDynamicObject(collider);
			if (dynamicObject != null)
			{
				if (type == DynamicObject.Type.AnyType || dynamicObject.type == type)
				{
					// The callback runs before Destroy, so listeners receive the object while it
					// still exists.
					if (onDestroyed != null)
					{
						onDestroyed(dynamicObject);
					}

					dynamicObject.Destroy();

					Activate(true);
				}
			}
		}

		public delegate void DestroyDelegate(DynamicObject obj);
	}
}
