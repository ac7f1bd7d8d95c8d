/*
 * Draws one world-space line along a chain of spring joints, rebuilding its positions every frame.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SpringJointsLineRenderer : MonoBehaviour
    {
        public SpringJoint[] springJoints;
        public LineRenderer lineRenderer;

        protected virtual void Update()
        {
            lineRenderer.useWorldSpace = true;
            // N joints give N+1 positions: each joint's connected anchor in order, then the last
            // joint's own anchor, so 3 joints give 4.
            lineRenderer.positionCount = springJoints.Length + 1;
            for (int i = 0; i < springJoints.Length; i++)
            {
                SpringJoint springJoint = springJoints[i];
                lineRenderer.SetPosition(i, springJoint.connectedBody != null ? springJoint.connectedBody.transform.TransformPoint(springJoint.connectedAnchor) : springJoint.connectedAnchor);
            }
            SpringJoint lastJoint = springJoints[springJoints.Length - 1];
            lineRenderer.SetPosition(springJoints.Length, lastJoint.transform.TransformPoint(lastJoint.anchor));
        }
    }
}
