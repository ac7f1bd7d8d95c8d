using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class Magnet : MyMonoBehaviour
	{
		public Rigidbody rigidbody;
		public SphereCollider sphereCollider;
		public float pullStrength;
		private float radius;
		private List<MagnetPull> magnets = new List<MagnetPull>();

		private void Awake()
		{
			// World radius assumes uniform scale; only the x component of lossyScale is used, so a
			// sphere of radius 0.5 under scale 4 gives 2.
			radius = sphereCollider.radius * sphereCollider.transform.lossyScale.x;
		}

		private void OnTriggerEnter(Collider other)
		{
			// Only solid colliders count; a body is listed once for each of its colliders inside, so
			// it stays pulled until the last one leaves.
			if (!other.isTrigger && other.GetComponentInParent<MagnetPull>() is MagnetPull magnet && magnet != null)
			{
				magnets.Add(magnet);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (!other.isTrigger && other.GetComponentInParent<MagnetPull>() is MagnetPull magnet && magnet != null)
			{
				magnets.Remove(magnet);
			}
		}

		private void FixedUpdate()
		{
			Vector3 center = sphereCollider.transform.TransformPoint(sphereCollider.center);

			for (int i = 0; i < magnets.Count; i++)
			{
				if (magnets[i] == null)
				{
					// Destroyed pullers are dropped here; stepping i back keeps the next entry
					// from being skipped.
					magnets.RemoveAt(i);
					i--;
				}
				// A body listed for several colliders is pulled once, at its first entry.
				else if (magnets[i].enabled && magnets.IndexOf(magnets[i]) == i)
				{
					Vector3 direction = center - magnets[i].rigidbody.transform.position;
					float distance = direction.magnitude;
					// Falloff example: with radius 2 and distance 1, factor is 0.5, so the force
					// is 0.25 times pullStrength; at or beyond the radius it is zero.
					float factor = Mathf.Clamp01(distance / radius);

					factor = 1 - factor;
					direction = direction / distance * factor * factor * pullStrength;
					magnets[i].rigidbody.AddForce(direction, ForceMode.Force);
					// The equal and opposite force is applied to this body at the sphere centre.
					rigidbody.AddForceAtPosition(-direction, center, ForceMode.Force);
				}
			}
		}
	}
}
