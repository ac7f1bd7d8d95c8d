/*
 * After the base destruction runs, pushes each rigidbody that has a collider within radius
 * directly away from this object with an impulse of magnitude force.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class ExplodingDestructibleObject : CollisionDestructibleObject
	{
		[Header("Exploding Destructible Object")]
		public float radius;
		public float force;

		public override void Destroy()
		{
			base.Destroy();
			var overlapColliders = Physics.OverlapSphere(transform.position, radius);
			List<Rigidbody> rbs = new List<Rigidbody>();
			for (int i = 0; i < overlapColliders.Length; ++i)
			{
				// Several colliders can share one body, so the list ensures each body is pushed
				// once.
				var rb = overlapColliders[i].GetComponentInParent<Rigidbody>();
				if (rb != null && !rbs.Contains(rb))
				{
					rbs.Add(rb);
					rb.AddForce((rb.transform.position - transform.position).normalized * force, ForceMode.Impulse);
				}
			}
		}
	}
}
