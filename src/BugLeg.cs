/*
 * Draws a leg. With no grab joint, the base spring line and the leg mesh are shown. While
 * grabbing, the mesh is hidden, the line runs from the spring's connected anchor to the grab
 * point, and the feet model sits at the grab point.
 */
using UnityEngine;

namespace BugAcademy
{
  public class BugLeg : SpringJointLineRenderer
  {
    public SpringJoint grabJoint;
    public MeshRenderer meshRenderer;
    public GameObject grabFeet;

    protected override void Update()
    {
      if (grabJoint == null)
      {
        base.Update();
        if (meshRenderer != null)
        {
          meshRenderer.enabled = true;
        }
        if (grabFeet != null)
        {
          grabFeet.SetActive(false);
        }
      }
      else
      {
        if (lineRenderer != null && springJoint != null && grabJoint != null && grabJoint.connectedBody != null)
        {
          lineRenderer.useWorldSpace = false;
          // Each anchor is turned into a world point through its connected body, then into this
          // transform's local space, because useWorldSpace is off.
          lineRenderer.SetPosition(0, transform.InverseTransformPoint(springJoint.connectedBody.transform.TransformPoint(springJoint.connectedAnchor)));
          lineRenderer.SetPosition(1, transform.InverseTransformPoint(grabJoint.connectedBody.transform.TransformPoint(grabJoint.connectedAnchor)));

          if (meshRenderer != null)
          {
            meshRenderer.enabled = false;
          }
          if (grabFeet != null)
          {
            grabFeet.SetActive(true);
            grabFeet.transform.position = grabJoint.connectedBody.transform.TransformPoint(grabJoint.connectedAnchor);
          }
        }
      }
    }
  }
}
