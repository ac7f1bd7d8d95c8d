/*
 * A basic flying grab bug. It lowers its centre of mass, and on the frame the sprint key goes down
 * it pushes every wing along the move vector scaled by sprintStrength and plays the sprint sound.
 */
using UnityEngine;

namespace BugAcademy
{
  public class Fly : GrabBug
  {
    [Header("Fly")]
    public float sprintStrength;
    public AudioActiveObject sprintAudio;

    public override BugType bugType
    {
      get { return BugType.Fly; }
    }

    protected override void Awake()
    {
      base.Awake();

      mainRigidbody.centerOfMass = new Vector3(0f, -0.4f, 0f);
    }

    protected override void Update()
    {
      base.Update();
    }

    public override void UpdateControls(Player.Controls controls)
    {
      base.UpdateControls(controls);

      if (controls != null && controls.action1KeyDown)
      {
        foreach (Wing wing in wings)
        {
          wing.Move(controls.moveVector * sprintStrength);
        }

        if (sprintAudio != null)
        {
          sprintAudio.Play(1f, 1f, null);
        }
      }
    }

    public void Test(int i)
    {
    }
  }
}
