// Stand-in for TextMeshPro's TMPro.TMP_Text, TextMeshProUGUI and TMP_FontAsset: text components that hold their
// text and font; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		private string m_text = string.Empty;
		private TMP_FontAsset m_fontAsset;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public virtual TMP_FontAsset font
		{
			get { return m_fontAsset; }
			set { m_fontAsset = value; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
