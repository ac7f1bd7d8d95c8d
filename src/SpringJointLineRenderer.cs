/*
 * Draws a two-point line from a spring joint's anchor to its connected anchor in this object's
 * local space. The joint and line renderer are taken from this object when not assigned.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SpringJointLineRenderer : MonoBehaviour
    {
        public SpringJoint springJoint;
        public LineRenderer lineRenderer;

        private void Awake()
        {
            if (springJoint == null)
            {
                springJoint = GetComponent<SpringJoint>();
            }
            if (lineRenderer == null)
            {
                lineRenderer = GetComponent<LineRenderer>();
            }
        }

        protected virtual void Update()
        {
            if (lineRenderer != null && springJoint != null)
            {
                lineRenderer.useWorldSpace = false;
                lineRenderer.SetPosition(0, transform.InverseTransformPoint(springJoint.transform.TransformPoint(springJoint.anchor)));
                // Without a connected body, Unity treats connectedAnchor as a world point, so it
                // is converted to local space directly.
                lineRenderer.SetPosition(1, transform.InverseTransformPoint(springJoint.connectedBody != null ? springJoint.connectedBody.transform.TransformPoint(springJoint.connectedAnchor) : springJoint.connectedAnchor));
            }
        }
    }
}
