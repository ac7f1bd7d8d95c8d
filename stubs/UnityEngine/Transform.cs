// Stand-in for UnityEngine.Transform and UnityEngine.RectTransform (engine core): the parent/child hierarchy with
// local position/rotation/scale composed up the chain (non-uniform scale handled per axis, no shear).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		protected Transform()
		{
		}

		// ---------------- hierarchy ----------------

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		/// <summary>
		/// An index outside 0..childCount-1 throws the list's ArgumentOutOfRangeException here;
		/// Unity throws a UnityException with a "Transform child out of bounds" message.
		/// </summary>
		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>Walks the children by index, as the engine does, so children removed on the way shift the rest.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++)
				yield return m_children[i];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (Transform t = parent; t != null; t = t.m_parent)
				if (t == this)
				{
					Debug.LogError("Cannot parent a Transform to itself or to one of its children.");
					return;
				}
			bool wasActive = gameObject.activeInHierarchy;
			SetParentRaw(parent, worldPositionStays);
			if (wasActive != gameObject.activeInHierarchy)
				gameObject.PropagateActivation(true);
		}

		internal void SetParentRaw(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_parent)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			parent?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				m_localScale = parent != null ? Div(scale, parent.lossyScale) : scale;
			}
		}

		internal virtual void CopyLocalFrom(Transform other)
		{
			m_localPosition = other.m_localPosition;
			m_localRotation = other.m_localRotation;
			m_localScale = other.m_localScale;
		}

		/// <summary>Takes the place of another transform of the same object (Transform replaced by RectTransform).</summary>
		internal void TakeOver(Transform old)
		{
			CopyLocalFrom(old);
			m_parent = old.m_parent;
			if (m_parent != null)
				m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
			foreach (Transform c in old.m_children)
			{
				c.m_parent = this;
				m_children.Add(c);
			}
			old.m_children.Clear();
			old.m_parent = null;
		}

		// ---------------- local and world pose ----------------

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent != null ? m_parent.TransformPoint(m_localPosition) : m_localPosition; }
			set { m_localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
			set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
		}

		/// <summary>
		/// Here lossyScale is the per-axis product of local scales up the parent chain, with
		/// rotation ignored. Unity derives it from the world matrix, so it differs from this once a
		/// rotated parent has non-uniform scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		// ---------------- space conversions ----------------

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent != null ? m_parent.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent != null ? m_parent.InverseTransformPoint(position) : position;
			return Div(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 v = m_localRotation * Vector3.Scale(m_localScale, vector);
			return m_parent != null ? m_parent.TransformVector(v) : v;
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			Vector3 v = m_parent != null ? m_parent.InverseTransformVector(vector) : vector;
			return Div(Quaternion.Inverse(m_localRotation) * v, m_localScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		// ---------------- rotation helpers ----------------

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		static Vector3 Div(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}
	}

	/// <summary>The transform of a UI element: a size around a pivot, positioned by anchoredPosition.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// This stub has no anchors, so rect is always sizeDelta placed around the pivot. Unity
		/// adds the anchor span times the parent's size, so the two agree only when the anchors
		/// coincide.
		/// </summary>
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		internal override void CopyLocalFrom(Transform other)
		{
			base.CopyLocalFrom(other);
			if (other is RectTransform r)
			{
				sizeDelta = r.sizeDelta;
				pivot = r.pivot;
			}
		}
	}
}
