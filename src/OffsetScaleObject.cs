/*
 * Pins this object to the point it started at in rootTransform's space, captured in Awake and
 * re-applied on enable and every frame, so it follows the root's moves and scaling.
 */
using UnityEngine;

namespace BugAcademy
{
	public class OffsetScaleObject : MyMonoBehaviour
	{
		public Transform rootTransform;
		private Vector3 localPosition;

		private void Awake()
		{
			if (rootTransform != null)
			{
				localPosition = rootTransform.InverseTransformPoint(transform.position);
			}
		}

		private void OnEnable()
		{
			if (rootTransform != null)
			{
				transform.position = rootTransform.TransformPoint(localPosition);
			}
		}

		private void Update()
		{
			if (rootTransform != null)
			{
				transform.position = rootTransform.TransformPoint(localPosition);
			}
		}
	}
}
