// Stand-in for UnityEngine.Collider, SphereCollider, BoxCollider and MeshCollider (engine placeholder): shapes whose world
// bounds follow the transform (position, rotation, lossyScale); used by the Physics queries. No contacts are generated.
// A box or sphere collider added beside a MeshFilter's mesh is sized to the mesh's bounds, as in the engine.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		/// World-space axis-aligned box around the shape.
		public Bounds bounds => ComputeBounds();

		protected virtual Bounds ComputeBounds() { return BoundsOfLocalBox(LocalCenter(), LocalSize()); }

		protected virtual Vector3 LocalCenter() { return Vector3.zero; }
		protected virtual Vector3 LocalSize() { return Vector3.zero; }

		protected Bounds BoundsOfLocalBox(Vector3 center, Vector3 size)
		{
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 world = transform.TransformPoint(corner);
				min = Vector3.Min(min, world);
				max = Vector3.Max(max, world);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		/// Local box around the mesh's vertices (empty without any).
		protected static Bounds MeshBounds(Mesh mesh)
		{
			Vector3[] vertices = mesh != null ? mesh.vertices : null;
			Bounds box = new Bounds(Vector3.zero, Vector3.zero);
			if (vertices == null || vertices.Length == 0)
				return box;
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			box.SetMinMax(min, max);
			return box;
		}

		/// Bounds of the mesh of the object's MeshFilter, which a new box or sphere collider fits; false without a mesh.
		protected bool FitsMesh(out Bounds box)
		{
			MeshFilter filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			box = MeshBounds(mesh);
			return mesh != null;
		}

		/// Point of the shape nearest to position (the bounds for boxes and meshes).
		public virtual Vector3 ClosestPoint(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }

		public SphereCollider()
		{
			if (FitsMesh(out Bounds box))
				(center, radius) = (box.center, Mathf.Max(box.size.x, Mathf.Max(box.size.y, box.size.z)) * 0.5f);
		}

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
		protected override Bounds ComputeBounds() => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius()));

		public override Vector3 ClosestPoint(Vector3 position)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 offset = position - c;
			float r = WorldRadius();
			return offset.sqrMagnitude <= r * r ? position : c + offset.normalized * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }

		public BoxCollider()
		{
			if (FitsMesh(out Bounds box))
				(center, size) = (box.center, box.size);
		}

		protected override Vector3 LocalCenter() { return center; }
		protected override Vector3 LocalSize() { return size; }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		protected override Bounds ComputeBounds()
		{
			Bounds box = MeshBounds(sharedMesh);
			return BoundsOfLocalBox(box.center, box.size);
		}
	}
}
