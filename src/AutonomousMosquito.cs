/*
 * Adds mosquito setup on top of the autonomous grab behaviour. Start assigns the fluid materials,
 * Update can pin the fill level every frame, and the controls carry a release value taken from
 * releaseStrength.
 */
using UnityEngine;

namespace BugAcademy
{
  [RequireComponent(typeof(Mosquito))]
  public class AutonomousMosquito : AutonomousGrabBug
  {
    private Mosquito mosquito;

    [Header("Autonomous mosquito")]
    public bool setFill;
    public float fill;
    public float releaseStrength;
    public Material bodyMaterial;
    public Material particlesMaterial;

    protected override void Awake()
    {
      base.Awake();

      mosquito = GetComponent<Mosquito>();
    }

    public override void Update()
    {
      base.Update();
      
      if (setFill)
      {
        mosquito.fill = fill;
      }
    }
    
    void Start()
    {
      mosquito.fluidBodyMaterial = bodyMaterial;
      mosquito.fluidParticleMaterial = particlesMaterial;
    }

    protected override Player.Controls GetControls()
    {
      Player.Controls c = base.GetControls();

      // The value is inverted, so releaseStrength 0 sends 1 and releaseStrength 0.25 sends 0.75.
      c.action3KeyValue = 1f - releaseStrength;

      return c;
    }
  }
}
