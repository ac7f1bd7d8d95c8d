/*
 * Extends the wandering bug so it keeps hold of the assigned grabObject. The grab key stays
 * pressed in its controls, and whenever no joint exists Update grabs the object directly.
 */
using UnityEngine;

namespace BugAcademy
{
  [RequireComponent(typeof(WingedBug))]
  public class AutonomousGrabBug : AutonomousBug
  {
    [Header("Autonomous Grab Bug")]
    public GrabObject grabObject;
    protected GrabBug grabBug;

    protected override void Awake()
    {
      base.Awake();

      grabBug = GetComponent<GrabBug>();
    }

    public override void Update()
    {
      base.Update();

      if (grabObject != null && grabBug.grabJoint == null)
      {
        grabBug.Grab(grabObject);
      }
    }

    protected override Player.Controls GetControls()
    {
      Player.Controls c = base.GetControls();

      if (grabObject != null)
      {
        c.action2Key = true;
      }

      return c;
    }
  }
}
