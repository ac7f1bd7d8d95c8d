// Stand-in for TextMeshPro's TMPro.TMP_Dropdown: a list of options and the chosen index, shown in its caption
// text; the option list only opens and closes (no item objects are built).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		private List<OptionData> m_Options = new List<OptionData>();
		private int m_Value;
		private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public TMP_Text captionText { get; set; }

		public bool IsExpanded { get; private set; }

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); }
		}

		/// <summary>Setting clamps into the options (ignored while there are none) and fires onValueChanged when it changes.</summary>
		public int value
		{
			get { return m_Value; }
			set { SetValue(value, true); }
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		private void SetValue(int input, bool sendCallback)
		{
			if (m_Options.Count == 0)
				return;
			int newValue = Mathf.Clamp(input, 0, m_Options.Count - 1);
			if (newValue == m_Value)
				return;
			m_Value = newValue;
			RefreshShownValue();
			if (sendCallback)
				m_OnValueChanged.Invoke(m_Value);
		}

		/// <summary>Writes the chosen option's text into captionText (empty without options).</summary>
		public void RefreshShownValue()
		{
			if (captionText == null)
				return;
			captionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : string.Empty;
		}

		public void Show()
		{
			if (IsActive() && IsInteractable())
				IsExpanded = true;
		}

		public void Hide()
		{
			IsExpanded = false;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Show();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Show();
		}

		public virtual void OnCancel(BaseEventData eventData)
		{
			Hide();
		}
	}
}
