// Stand-in for UnityEngine.Physics (engine placeholder): global gravity and auto-simulation switch, a fixed step that
// integrates rigidbodies (no collision detection, joints are not solved), and overlap/raycast queries answered from
// the enabled colliders' world bounds. Also ForceMode, RaycastHit and Collision (filled by whoever sends OnCollisionEnter).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public static class Physics
	{
		static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);

		static Physics()
		{
			EngineLoop.resetting += () => { gravity = defaultGravity; autoSimulation = true; };
		}

		public static Vector3 gravity { get; set; } = defaultGravity;
		public static bool autoSimulation { get; set; } = true;

		/// Advances every live, non-kinematic, awake rigidbody by step seconds.
		public static void Simulate(float step)
		{
			if (step <= 0f)
				return;
			foreach (ConstantForce constantForce in Object.FindObjectsOfType<ConstantForce>())
			{
				if (!constantForce.enabled || !constantForce.gameObject.activeInHierarchy)
					continue;
				Rigidbody body = constantForce.GetComponent<Rigidbody>();
				if (body != null)
					constantForce.Apply(body, step);
			}
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				if (body.gameObject.activeInHierarchy)
					body.Integrate(step);
			}
		}

		static IEnumerable<Collider> LiveColliders()
		{
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy)
					yield return collider;
			}
		}

		/// Colliders whose world bounds touch the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in LiveColliders())
			{
				Bounds b = collider.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius)
					result.Add(collider);
			}
			return result.ToArray();
		}

		/// Nearest hit of the ray against the colliders' world bounds (slab test).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			float best = maxDistance;
			Vector3 origin = ray.origin, dir = ray.direction;
			foreach (Collider collider in LiveColliders())
			{
				Bounds b = collider.bounds;
				float tMin = 0f, tMax = float.PositiveInfinity;
				int axis = -1;
				float sign = 0f;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Mathf.Abs(dir[i]) < 1e-8f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i])
							miss = true;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
					float s = -1f;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
					if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
					tMax = Mathf.Min(tMax, t2);
					if (tMin > tMax)
						miss = true;
				}
				if (miss || tMin > best)
					continue;
				Vector3 normal = Vector3.zero;
				if (axis >= 0)
					normal[axis] = sign;
				else
					normal = -dir.normalized;
				best = tMin;
				found = true;
				hitInfo = new RaycastHit { point = origin + dir * tMin, normal = normal, distance = tMin, collider = collider };
			}
			return found;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	/// Contact report passed to OnCollisionEnter; the sender fills it as the engine's physics would.
	public class Collision
	{
		GameObject _gameObject;

		public Collision() { }
		public Collision(Collider collider, Vector3 impulse, Vector3 relativeVelocity = default(Vector3))
		{
			this.collider = collider;
			this.impulse = impulse;
			this.relativeVelocity = relativeVelocity;
			rigidbody = collider != null ? collider.attachedRigidbody : null;
		}

		public Vector3 impulse { get; set; }
		public Vector3 relativeVelocity { get; set; }
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get; set; }
		public GameObject gameObject
		{
			get { return _gameObject != null ? _gameObject : rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; }
			set { _gameObject = value; }
		}
	}
}
