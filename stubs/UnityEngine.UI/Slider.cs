// Stand-in for UnityEngine.UI.Slider (Unity UI package, left-to-right only): a value between its minimum and
// maximum (0 and 1), changed by setting it or by horizontal moves; no handle or fill graphics.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float m_MinValue = 0f;
		private float m_MaxValue = 1f;
		private bool m_WholeNumbers = false;
		private float m_Value;
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value, true); }
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Clamps (and rounds for wholeNumbers); onValueChanged fires only when the value changes.</summary>
		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
				newValue = Mathf.Round(newValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}

		private float stepSize
		{
			get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; }
		}

		/// <summary>Left/right change the value by one step (a tenth of the range, or 1 for whole numbers).</summary>
		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				base.OnMove(eventData);
				return;
			}
			if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null)
				Set(value - stepSize, true);
			else if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null)
				Set(value + stepSize, true);
			else
				base.OnMove(eventData);
		}

		public override Selectable FindSelectableOnLeft()
		{
			if (navigation.mode == Navigation.Mode.Automatic)
				return null;
			return base.FindSelectableOnLeft();
		}

		public override Selectable FindSelectableOnRight()
		{
			if (navigation.mode == Navigation.Mode.Automatic)
				return null;
			return base.FindSelectableOnRight();
		}
	}
}
