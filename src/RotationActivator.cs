/*
 * Activates when the watched object's local rotation is within size of anglesOn on every axis, and
 * deactivates when it is within size of anglesOff. Between the two, the last state holds.
 */
using BugAcademy;
using UnityEngine;

namespace BugAcademy
{
	public class RotationActivator : Activator
	{
		public Vector3 anglesOn;
		public Vector3 anglesOff;
		public float size;

		public GameObject rotatingObject;

		private bool lastActive;

		void Update()
		{
			bool? newActive = null;

			// If both targets match, anglesOn wins.
			if (TestVector(anglesOn, size)) newActive = true;
			else if (TestVector(anglesOff, size)) newActive = false;
			
			if (newActive != null && lastActive != newActive.Value)
			{
				Activate(newActive.Value);
				lastActive = newActive.Value;
			}
		}

		private bool TestVector(Vector3 v, float s)
		{
			Vector3 d = Helper.EulerAnglesDifference((rotatingObject != null ? rotatingObject : gameObject).transform.localEulerAngles, v);
			return (Mathf.Abs(d.x) < s) && (Mathf.Abs(d.y) < s) && (Mathf.Abs(d.z) < s);
		}

		/// <summary>
		/// Resets to off so that the next enable starts from a known state.
		/// </summary>
		void OnDisable()
		{
			lastActive = false;
			Activate(false);
		}
	}
}
