// Stand-in for UnityEngine.UI.Selectable (Unity UI package): a UI element the event system can select and navigate
// between. No visual transitions; the automatic navigation looks at transform positions, not rectangles.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
	{
		private Navigation m_Navigation = Navigation.defaultNavigation;
		private bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		/// <summary>Whether the event system currently has this object selected (set by OnSelect/OnDeselect).</summary>
		protected bool hasSelection { get; private set; }

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			hasSelection = true;
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			hasSelection = false;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right:
					Navigate(eventData, FindSelectableOnRight());
					break;
				case MoveDirection.Up:
					Navigate(eventData, FindSelectableOnUp());
					break;
				case MoveDirection.Left:
					Navigate(eventData, FindSelectableOnLeft());
					break;
				case MoveDirection.Down:
					Navigate(eventData, FindSelectableOnDown());
					break;
			}
		}

		private void Navigate(AxisEventData eventData, Selectable selectable)
		{
			if (selectable != null && selectable.IsActive())
				eventData.selectedObject = selectable.gameObject;
		}

		public virtual Selectable FindSelectableOnLeft()
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return m_Navigation.selectOnLeft;
			if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0)
				return FindSelectable(transform.rotation * Vector3.left);
			return null;
		}

		public virtual Selectable FindSelectableOnRight()
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return m_Navigation.selectOnRight;
			if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0)
				return FindSelectable(transform.rotation * Vector3.right);
			return null;
		}

		public virtual Selectable FindSelectableOnUp()
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return m_Navigation.selectOnUp;
			if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0)
				return FindSelectable(transform.rotation * Vector3.up);
			return null;
		}

		public virtual Selectable FindSelectableOnDown()
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit)
				return m_Navigation.selectOnDown;
			if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0)
				return FindSelectable(transform.rotation * Vector3.down);
			return null;
		}

		/// <summary>
		/// The active, interactable, navigable Selectable lying in direction dir from this one that scores best by
		/// alignment over squared distance (a near one straight ahead wins), or null.
		/// </summary>
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 position = transform.position;
			float bestScore = 0f;
			Selectable best = null;
			foreach (Selectable selectable in Object.FindObjectsOfType<Selectable>())
			{
				if (selectable == this || !selectable.IsActive() || !selectable.IsInteractable() || selectable.navigation.mode == Navigation.Mode.None)
					continue;
				Vector3 offset = selectable.transform.position - position;
				float dot = Vector3.Dot(dir, offset);
				if (dot <= 0f)
					continue;
				float score = dot / offset.sqrMagnitude;
				if (score > bestScore)
				{
					bestScore = score;
					best = selectable;
				}
			}
			return best;
		}
	}
}
