// Stand-in for UnityEngine.Camera, CameraClearFlags, Light, Canvas and Sprite (engine rendering placeholders): they hold
// their settings and draw nothing; the camera projects points with a plain pinhole (or orthographic) model taken from its
// transform's position and rotation.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3
	}

	public sealed class Camera : Behaviour
	{
		private float m_Aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture { get; set; }

		/// <summary>Size of the target: the target texture when set, else the screen.</summary>
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

		/// <summary>Width over height of the target unless set explicitly.</summary>
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
			set { m_Aspect = value; }
		}

		/// <summary>The first enabled camera, in an active GameObject, tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		/// <summary>Draws nothing: rendering is not rebuilt.</summary>
		public void Render()
		{
		}

		/// <summary>Viewport coordinates (0..1 across the view) with z the distance along the camera's forward axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			if (Math.Abs(halfHeight) < 1e-12f)
				halfHeight = halfHeight < 0f ? -1e-12f : 1e-12f;
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		/// <summary>World point at viewport (x, y) and distance z in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfHeight * aspect, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
			=> ViewportToWorldPoint(new Vector3(position.x / Math.Max(1, pixelWidth), position.y / Math.Max(1, pixelHeight), position.z));

		/// <summary>Ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
			if (orthographic)
				return new Ray(near, transform.rotation * Vector3.forward);
			return new Ray(near, ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1f)) - transform.position);
		}

		/// <summary>Half the view height at distance z (constant when orthographic).</summary>
		private float HalfHeightAt(float z)
			=> orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	/// <summary>Holds no settings: the game only refers to canvases.</summary>
	public sealed class Canvas : Behaviour
	{
	}

	/// <summary>An image asset reference; nothing draws it.</summary>
	public sealed class Sprite : Object
	{
	}
}
