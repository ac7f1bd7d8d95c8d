/*
 * Gives a waypoint in this object's space, re-jittered on every read of worldPosition.
 */
using UnityEngine;

namespace BugAcademy
{
	public class PipeBack : MyMonoBehaviour
	{
		public Vector3 localPosition;
		public Vector3 localPositionRandom;

		public Vector3 worldPosition
		{
			get
			{
				return transform.TransformPoint(localPosition + Helper.RandomVector(localPositionRandom));
			}
		}
	}
}
