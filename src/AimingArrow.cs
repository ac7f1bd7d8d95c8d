using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Queen bee aiming indicator: a circle around the aimed drone and an arrow turned to the aim
	/// direction, both faded with the slow motion.
	/// </summary>
	public class AimingArrow : MyMonoBehaviour
	{
		public Renderer circle;
		public Renderer arrow;

		/// <summary>
		/// Turns the arrow around the view (z) axis; direction is in radians, 0 pointing along +x.
		/// </summary>
		public void Rotate(float direction)
		{
			arrow.transform.localEulerAngles = new Vector3(0, 0, direction * Mathf.Rad2Deg);
		}

		/// <summary>
		/// Sets the colour alpha of one of the two materials: 0 is invisible, 1 opaque.
		/// </summary>
		public void SetAlpha(Material material, float alpha)
		{
			Color color = material.color;
			color.a = Mathf.Clamp01(alpha);
			material.color = color;
		}
	}
}
