// Stand-in for UnityEngine.Renderer, MeshRenderer, ParticleSystemRenderer, LineRenderer, Material, Shader, Mesh and
// MeshFilter (engine rendering placeholders): they keep what is set on them and draw nothing. Renderer.material and
// MeshFilter.mesh give the component its own copy on first read, as Unity does. Stored arrays and property tables are
// never changed in place, so a field-by-field copy (Instantiate) shares nothing that a later write alters.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_Material;

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		/// <summary>The renderer's own material: the first read replaces a shared material by a copy of it.</summary>
		public Material material
		{
			get
			{
				if (m_Material != null && !ReferenceEquals(m_Material.m_Owner, this))
				{
					m_Material = new Material(m_Material);
					m_Material.name = m_Material.name + " (Instance)";
					m_Material.m_Owner = this;
				}
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_Positions = new Vector3[2];

		public bool useWorldSpace { get; set; } = true;
		public float widthMultiplier { get; set; } = 1f;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				Vector3[] positions = new Vector3[Math.Max(0, value)];
				Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length));
				m_Positions = positions;
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
				throw new ArgumentOutOfRangeException(nameof(index), "LineRenderer.SetPosition index out of bounds!");
			Vector3[] positions = (Vector3[])m_Positions.Clone();
			positions[index] = position;
			m_Positions = positions;
		}

		public Vector3 GetPosition(int index) => m_Positions[index];
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		private Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		/// <summary>The renderer that made this copy for itself (a copied renderer is not its owner).</summary>
		internal object m_Owner;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		/// <summary>A copy of source with the same shader, name and property values.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Properties = source.m_Properties;
		}

		public Shader shader { get; set; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		private void Set(string key, object value)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>(m_Properties);
			properties[key] = value;
			m_Properties = properties;
		}

		private T Get<T>(string key, T fallback) => m_Properties.TryGetValue(key, out object value) ? (T)value : fallback;

		public void SetFloat(string name, float value) => Set("f:" + name, value);
		public float GetFloat(string name) => Get("f:" + name, 0f);
		public void SetColor(string name, Color value) => Set("c:" + name, value);
		public Color GetColor(string name) => Get("c:" + name, Color.white);
		public void SetTexture(string name, Texture value) => Set("t:" + name, value);
		public Texture GetTexture(string name) => Get<Texture>("t:" + name, null);
		public void SetTextureOffset(string name, Vector2 value) => Set("o:" + name, value);
		public Vector2 GetTextureOffset(string name) => Get("o:" + name, Vector2.zero);
		public void SetTextureScale(string name, Vector2 value) => Set("s:" + name, value);
	}

	public sealed class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector3[] m_Normals = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private Vector2[] m_Uv2 = new Vector2[0];
		private int[] m_Triangles = new int[0];
		/// <summary>The mesh filter this mesh was given to through MeshFilter.mesh.</summary>
		internal object m_Owner;

		private static T[] Copy<T>(T[] array) => array != null ? (T[])array.Clone() : new T[0];

		// Like Unity, reading returns a copy and writing stores a copy.
		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }

		internal Mesh CopyMesh()
		{
			return new Mesh
			{
				name = name + " Instance",
				m_Vertices = m_Vertices,
				m_Normals = m_Normals,
				m_Uv = m_Uv,
				m_Uv2 = m_Uv2,
				m_Triangles = m_Triangles
			};
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		/// <summary>The filter's own mesh: the first read replaces a shared mesh by a copy of it.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && !ReferenceEquals(m_Mesh.m_Owner, this))
				{
					m_Mesh = m_Mesh.CopyMesh();
					m_Mesh.m_Owner = this;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				if (value != null)
					value.m_Owner = this;
			}
		}
	}
}
