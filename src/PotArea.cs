using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Pot filled by spraying into it: every extinguisher reaching the area raises waterLevel
	/// (0 to 1) by what it sprays, scaled by fillRate.
	/// </summary>
	public class PotArea : Area, IExtinguish
	{
		public float fillRate = 1;
		[HideInInspector]
		public float waterLevel;

		public void Extinguish(float amount)
		{
			waterLevel = Mathf.Clamp01(waterLevel + amount * fillRate);
		}
	}
}
