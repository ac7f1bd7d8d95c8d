/*
 * Tracks what currently holds this object; isGrabbed and grabCount read that list. Entries are
 * either spring joints built here or any Object registered directly. Grab with a rigidbody adds a
 * SpringJoint to the grabber, connected to the collider's body, and Release with the joint
 * destroys it. Update drops entries Unity has destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class GrabObject : MyMonoBehaviour
	{
		public int priority;
		public bool cowGrab;

		[HideInInspector]
		public bool safe;
		[HideInInspector]
		public bool ignoreActivator;
		[HideInInspector]
		public int balloonsAttachedCount;

		private List<Object> grabbers = new List<Object>();

		public bool isGrabbed
		{
			get
			{
				return grabbers.Count > 0;
			}
		}

		public int grabCount
		{
			get
			{
				return grabbers.Count;
			}
		}

		public SpringJoint Grab(Rigidbody grabRigidbody, Vector3 grabAnchorLocal, Collider collider, Vector3? connectedAnchorWorld = null, float distance = 0f, bool addToList = true)
		{
			// A collider without an attached rigidbody yields null and nothing changes.
			if (collider.attachedRigidbody != null)
			{
				var grabJoint = grabRigidbody.gameObject.AddComponent<SpringJoint>();
				grabJoint.autoConfigureConnectedAnchor = false;
				grabJoint.enableCollision = true;
				grabJoint.anchor = grabAnchorLocal;
				// Equal min and max distance hold the two anchors at a fixed gap, which is zero by
				// default.
				grabJoint.minDistance = distance;
				grabJoint.maxDistance = distance;
				grabJoint.connectedBody = collider.attachedRigidbody;
				// The connected anchor is stored in the grabbed body's local space; without an
				// explicit point, it uses the collider's closest point to the grabber's anchor.
				grabJoint.connectedAnchor = collider.attachedRigidbody.transform.InverseTransformPoint(connectedAnchorWorld != null ? connectedAnchorWorld.Value : collider.ClosestPoint(grabRigidbody.transform.TransformPoint(grabAnchorLocal)));
				grabJoint.spring = 2000f;
				grabJoint.damper = 100f;
				// With addToList false, the joint exists but does not count toward isGrabbed, as
				// HungryCow uses it.
				if (addToList && !grabbers.Contains(grabJoint))
				{
					grabbers.Add(grabJoint);
				}
				return grabJoint;
			}
			return null;
		}

		public void Grab(Object obj)
		{
			if (!grabbers.Contains(obj))
			{
				grabbers.Add(obj);
			}
		}

		public void Release(Object obj)
		{
			if (grabbers.Contains(obj))
			{
				grabbers.Remove(obj);
			}
		}

		public void Release(SpringJoint grabJoint)
		{
			if (grabJoint != null)
			{
				Destroy(grabJoint);
				if (grabbers.Contains(grabJoint))
				{
					grabbers.Remove(grabJoint);
				}
			}
		}

		private void Update()
		{
			// Walking backwards lets RemoveAt run without skipping entries.
			for (int i = grabbers.Count - 1; i >= 0; --i)
			{
				if (grabbers[i] == null)
				{
					grabbers.RemoveAt(i);
				}
			}
		}
	}
}
