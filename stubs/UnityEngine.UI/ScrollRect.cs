// Stand-in for UnityEngine.UI.ScrollRect (Unity UI package): holds its content, viewport and normalized scroll
// position (vertical 1 = top); nothing is drawn or dragged.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		private RectTransform m_Content;
		private RectTransform m_Viewport;
		private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { m_NormalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
		}
	}
}
