/*
 * Forwards this body's collision-enter events to one assigned callback, so another component such
 * as DestructibleObject can react to its hits.
 */
using UnityEngine;

namespace BugAcademy
{
	[RequireComponent(typeof(Rigidbody))]
	public class CollisionEnterObject : MyMonoBehaviour
	{
		public delegate void CollisionDelegate(Collision collision);
		public CollisionDelegate onCollisionEnter;

		private void OnCollisionEnter(Collision collision)
		{
			if (onCollisionEnter != null)
			{
				onCollisionEnter(collision);
			}
		}
	}
}
