/*
 * Keeps a joint's connected anchor at a point fixed in rootTransform's space, so the joint follows
 * the root as it moves or scales. The point is taken once in Awake from the starting anchor, then
 * re-applied on enable and every frame.
 */
using UnityEngine;

namespace BugAcademy
{
	[RequireComponent(typeof(Joint))]
	public class OffsetScaleJoint : MyMonoBehaviour
	{
		public Transform rootTransform;
		private Vector3 localPosition;
		private Joint joint;

		private void Awake()
		{
			joint = GetComponent<Joint>();
			if (rootTransform != null)
			{
				localPosition = rootTransform.InverseTransformPoint(joint.connectedBody.transform.TransformPoint(joint.connectedAnchor));
				// Without this the joint may recompute the anchor itself and overwrite the value
				// set each frame.
				joint.autoConfigureConnectedAnchor = false;
			}
		}

		private void OnEnable()
		{
			if (rootTransform != null)
			{
				joint.connectedAnchor = joint.connectedBody.transform.InverseTransformPoint(rootTransform.TransformPoint(localPosition));
			}
		}

		private void Update()
		{
			if (rootTransform != null)
			{
				joint.connectedAnchor = joint.connectedBody.transform.InverseTransformPoint(rootTransform.TransformPoint(localPosition));
			}
		}
	}
}
