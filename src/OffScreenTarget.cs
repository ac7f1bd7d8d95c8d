using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Marks an object that gets an edge-of-screen indicator from an OffScreenIndicatorPanel.
	/// Setting disable hides the indicator for the current frame only; it is set again every frame
	/// by whatever wants it hidden.
	/// </summary>
	public class OffScreenTarget : MyMonoBehaviour
	{
		public MyIndicator indicatorPrefab;
		[HideInInspector]
		public bool disable;

		/// <summary>
		/// disable as it stood at the end of the last frame; the panel may read the target before or
		/// after this LateUpdate, so both values hide it.
		/// </summary>
		private bool disabledLastFrame;

		public Vector3 trackPosition
		{
			get
			{
				return transform.position;
			}
		}

		public bool IsVisible()
		{
			return enabled && !disable && !disabledLastFrame;
		}

		private void LateUpdate()
		{
			disabledLastFrame = disable;
			disable = false;
		}
	}
}
