using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Holds the hat the player has chosen, kept across runs in PlayerPrefs; bugs in play put it
	/// on as soon as it changes.
	/// </summary>
	public class HatsManager
	{
		private const string prefsKey = "HatId";

		private static HatsManager _instance;
		public static HatsManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new HatsManager();
				}
				return _instance;
			}
		}

		public Hat.HatId hatId
		{
			get
			{
				return (Hat.HatId)PlayerPrefs.GetInt(prefsKey, (int)Hat.HatId.None);
			}
			set
			{
				PlayerPrefs.SetInt(prefsKey, (int)value);
				PlayerPrefs.Save();
				foreach (HatPlacer hatPlacer in Object.FindObjectsOfType<HatPlacer>())
				{
					if (hatPlacer.GetComponentInParent<Bug>() != null)
					{
						hatPlacer.ChangeHat(value);
					}
				}
			}
		}
	}
}
