// Stand-in for the off-screen indicator asset's math (PixelPlay.OffScreenIndicator.OffScreenIndicatorCore): screen position
// of a target, whether it is on screen, and the point on the screen-edge box toward it with the direction's angle.
using UnityEngine;

namespace PixelPlay.OffScreenIndicator
{
	public static class OffScreenIndicatorCore
	{
		public static Vector3 GetScreenPosition(Camera mainCamera, Vector3 targetPosition)
		{
			return mainCamera.WorldToScreenPoint(targetPosition);
		}

		/// In front of the camera and inside the screen.
		public static bool IsTargetVisible(Vector3 screenPosition)
		{
			return screenPosition.z > 0 && screenPosition.x > 0 && screenPosition.x < Screen.width && screenPosition.y > 0 && screenPosition.y < Screen.height;
		}

		/// Moves screenPosition (relative to the same origin as screenCentre) onto the edge of the box of half-size screenBounds
		/// around screenCentre, along the direction from the centre, and gives that direction's angle in radians.
		/// Points behind the camera (z < 0) are mirrored first, so the arrow points the way to turn.
		public static void GetArrowIndicatorPositionAndAngle(ref Vector3 screenPosition, ref float angle, Vector3 screenCentre, Vector3 screenBounds)
		{
			screenPosition -= screenCentre;
			if (screenPosition.z < 0)
				screenPosition *= -1;
			angle = Mathf.Atan2(screenPosition.y, screenPosition.x);
			// Scales the direction until it first meets the left/right or the top/bottom edge.
			float toSide = Mathf.Abs(screenPosition.x) > 1e-6f ? screenBounds.x / Mathf.Abs(screenPosition.x) : float.PositiveInfinity;
			float toTop = Mathf.Abs(screenPosition.y) > 1e-6f ? screenBounds.y / Mathf.Abs(screenPosition.y) : float.PositiveInfinity;
			float scale = Mathf.Min(toSide, toTop);
			screenPosition = float.IsPositiveInfinity(scale) ? new Vector3(screenBounds.x, 0, 0) : new Vector3(screenPosition.x * scale, screenPosition.y * scale, 0);
			screenPosition += screenCentre;
		}
	}
}
