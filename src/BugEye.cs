/*
 * Turns the eye toward a smoothed target point. The target is the lookAt object's position if one
 * is set; otherwise it is built from the constant force plus an upward offset from the parent.
 * SmoothDamp moves toward the target over roughly 0.1 seconds.
 */
using UnityEngine;

namespace BugAcademy
{
  public class BugEye : MyMonoBehaviour
  {
    public ConstantForce constanForce;
    public GameObject lookAt;

    private Vector3 lookAtPosition;
    private Vector3 lookAtVelocity;

    void Awake()
    {
      lookAtPosition = GetLookAtTargetPosition();
    }

    void Update()
    {
      lookAtPosition = Vector3.SmoothDamp(lookAtPosition, GetLookAtTargetPosition(), ref lookAtVelocity, .1f);

      if (lookAt != null)
      {
        transform.LookAt(lookAtPosition);
      }
      else if (constanForce != null)
      {
        // In this branch the smoothed value is used as a look direction, not as a world point.
        transform.rotation = Quaternion.LookRotation(lookAtPosition);
      }
    }

    private Vector3 GetLookAtTargetPosition()
    {
      if (lookAt != null)
      {
        return lookAt.transform.position;
      }
      else if (constanForce != null)
      {
        return constanForce.force / 20f + transform.parent.TransformDirection(Vector3.up) * 7f;
      }

      return Vector3.zero;
    }
  }
}
