/*
 * A fly that can be fired once. Fire leaves the player, releases any grab, plays audio and moves
 * the whole hierarchy to another layer. After that, FixedUpdate pushes the drone every step along
 * the fire direction, until Update explodes it after lifeTimeAfterFired seconds. While the owning
 * queen is aiming, the drone's normal move force is zero, and a fired drone can never join a
 * player.
 */
using UnityEngine;

namespace BugAcademy
{
  public class DroneBee : Fly
  {
    [Header("Drone Bee")]
    public float fireStrength;
    public Vector3 firePullLocalPoint;
    public float lifeTimeAfterFired;
    public AudioActiveObject fireAudio;
    public AudioActiveObject explosionAudio;
    public ParticleSystem explosionParticles;

    [HideInInspector]
    public bool fired = false;
    private float firedTimeStamp;
    private Vector3 fireDirection;

    public override BugType bugType
    {
      get { return  BugType.Bee; }
    }

    public void Fire(float direction)
    {
      if (!fired)
      {
        fired = true;
        firedTimeStamp = Time.time;
        // direction is an angle in radians in the x-y plane. For example, 0 gives (1,0,0) and π/2
        // gives (0,1,0).
        fireDirection = new Vector3(Mathf.Cos(direction), Mathf.Sin(direction), 0f);

        //get free (not follow queen bee)
        if (player != null)
        {
          player.RemoveBug(this);
        }

        body.SetState(BugBody.State.Happy);
        Release();

        if (fireAudio != null)
        {
          fireAudio.Play(1f, 1f, null);
        }

        ChangeLayer(gameObject, 21); //ignore player bee collision
      }
    }

    /// <summary>
    /// Recurses through every child transform, so the whole hierarchy ends up on the same layer.
    /// </summary>
    void ChangeLayer(GameObject go, int layer)
    {
      go.layer = layer;

      foreach (Transform t in go.transform)
      {
        ChangeLayer(t.gameObject, layer);
      }
    }

    protected override void Update()
    {
      base.Update();

      if (fired)
      {
        if (Time.time - firedTimeStamp > lifeTimeAfterFired)
        {
          DestroyWithExplosion();
        }
      }
    }

    protected override void FixedUpdate()
    {
      base.FixedUpdate();

      if (fired)
      {
        // The force acts at firePullLocalPoint, converted to world space each step, so it can add
        // torque as well as push.
        mainRigidbody.AddForceAtPosition(fireDirection * fireStrength, mainRigidbody.transform.TransformPoint(firePullLocalPoint));
      }
    }

    public override bool CanJoin(Player joinPlayer)
    {
      //cant join if fired
      return base.CanJoin(joinPlayer) && !fired;
    }

    protected override float GetMoveForceStrength()
    {
      //is player and has queen and aim
      return player != null && player.mainBug != null && player.mainBug is QueenBee && (player.mainBug as QueenBee).aiming ? 0f : base.GetMoveForceStrength();
    }

    public void DestroyWithExplosion()
    {
      if (explosionParticles != null)
      {
        // The particles are moved under the parent and to the body's position before playing, so
        // they are no longer a child of this object when Destroy runs.
        explosionParticles.transform.SetParent(transform.parent);
        explosionParticles.transform.position = mainRigidbody.transform.position;
        explosionParticles.Play();
      }

      if (explosionAudio != null)
      {
        explosionAudio.Play(1f, 1f, mainRigidbody.transform);
      }

      Destroy();
    }
  }
}
