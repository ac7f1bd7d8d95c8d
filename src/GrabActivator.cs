/*
 * Activates each frame in which any listed GrabObject is grabbed and not marked to ignore
 * activators. Add creates the list when it is null and skips duplicates. Remove deletes an entry
 * only if it is present.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class GrabActivator : Activator
	{
		public List<GrabObject> grabObjects;

		void Update()
		{
			bool active = false;

			foreach (GrabObject grabObject in grabObjects)
			{
				if (grabObject != null && grabObject.isGrabbed && !grabObject.ignoreActivator)
				{
					active = true;
					// One grabbed object is enough, so the scan stops at the first match.
					break;
				}
			}

			Activate(active);
		}

		public void Add(GrabObject grabObject)
		{
			if (grabObjects == null) grabObjects = new List<GrabObject>(){ grabObject };
			else if (!grabObjects.Contains(grabObject)) grabObjects.Add(grabObject);
		}

		public void Remove(GrabObject grabObject)
		{
			if (grabObjects != null && grabObjects.Contains(grabObject)) grabObjects.Remove(grabObject);
		}
	}
}
