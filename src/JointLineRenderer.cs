using UnityEngine;
namespace BugAcademy
{
	/// <summary>
	/// Draws a rope from this object to the joint's connected anchor each frame.
	/// </summary>
	public class JointLineRenderer : MonoBehaviour 
	{ 
		public Joint joint;
		public LineRenderer lineRenderer;

		void Awake()
		{
			if (joint == null)
			{
				// Only a SpringJoint is searched as fallback; other joint types must be assigned.
				joint = GetComponent<SpringJoint>();
			}

			if (lineRenderer == null)
			{
				lineRenderer = GetComponent<LineRenderer>();
			}
		}

		protected virtual void Update()
		{
			if (lineRenderer != null && joint != null)
			{
				lineRenderer.useWorldSpace = true;
				lineRenderer.SetPosition(0, transform.position);
				// connectedAnchor is in the connected body's local space, hence TransformPoint; with
				// no connected body it is already a world position.
				lineRenderer.SetPosition(1, joint.connectedBody != null ? joint.connectedBody.transform.TransformPoint(joint.connectedAnchor) : joint.connectedAnchor);
			}
		}
	}
}
