/*
 * On each press of mouse button 0, casts a ray from the main camera through the cursor. It moves
 * this object to the hit point, lifted surfaceOffset along the surface normal, and then sends its
 * transform to setTargetOn through SetTarget.
 */
using UnityEngine;

namespace UnityStandardAssets.SceneUtils
{
	public class PlaceTargetWithMouse: MonoBehaviour
	{
		public GameObject setTargetOn;

		public float surfaceOffset = 1.5f;

	
		private void Update ()
		{
			if (!Input.GetMouseButtonDown (0)) {
				return;
            }
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;

			if (!Physics.Raycast (ray, out hit)) {
				return;
            }
			
			transform.position = hit.point + hit.normal * surfaceOffset;
			
			if (setTargetOn) {
				setTargetOn.SendMessage ("SetTarget", transform);
            }
		}
	}
}
