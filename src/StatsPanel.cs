using TMPro;

namespace BugAcademy
{
	/// <summary>
	/// HUD box showing the running time or points of the level.
	/// </summary>
	public class StatsPanel : MyMonoBehaviour
	{
		public TMP_Text label;

		public string text
		{
			set
			{
				if (label == null)
					label = GetComponentInChildren<TMP_Text>();
				if (label != null)
					label.text = value;
			}
		}
	}
}
