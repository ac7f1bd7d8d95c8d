/*
 * Base for all bugs: it wires the body's trigger and collision callbacks, keeps the latest
 * controls and tracks which player owns it. A player-owned bug that is awake absorbs any touched
 * bug with no player and no AutonomousBug that passes CanJoin. After leaving a player, the bug
 * remembers that player and will not rejoin it while the player's main bug stays within 4 units.
 */
using UnityEngine;

namespace BugAcademy
{
  public abstract class Bug : DynamicObject
  {
    #region Types
    public enum BugType
    {
      None = 0,
      Fly = 1,
      Firefly = 2,
      Mosquito = 3,
      Bee = 4
    }
    #endregion

    [Header("Bug")]
    public BugBody body;

    /// <summary>
    /// This is compared against sqrMagnitude, so 16 means a distance of 4 world units.
    /// </summary>
    private const float releaseSqrDistance = 16f;

    private Player _player = null;
    /// <summary>
    /// Setting a non-null player also records it as lastPlayer. Setting null leaves lastPlayer in
    /// place for CanJoin to check.
    /// </summary>
    public Player player
    {
      get { return _player; }
      set
      {
        _player = value;
        if (_player != null)
        {
          lastPlayer = _player;
        }
      }
    }
    private Player lastPlayer;
    public bool IsSleeping
    {
      get { return body.state == BugBody.State.Sleeping; }
    }
    [HideInInspector]
    public Bug bugToFollow;

    protected Player.Controls controls;

    #region Abstract
    public abstract BugType bugType
    {
      get;
    }

    protected abstract void OnBodyTriggerExit(Collider collider);
    #endregion

    protected override void Awake()
    {
      base.Awake();

      body.onBodyTriggerEnter = OnBodyTriggerEnter;
      body.onBodyTriggerExit = OnBodyTriggerExit;
      body.onBodyCollisionEnter = OnBodyCollisionEnter;
    }

    protected override void Update()
    {
      base.Update();

      if (controls != null)
      {
        // Either action key shows the happy body for a quarter second, after which BugBody returns
        // it to Normal.
        if (controls.action1Key || controls.action2Key)
        {
          body.SetState(BugBody.State.Happy, 0.25f);
        }
      }

      if (player == null && lastPlayer != null && lastPlayer.mainBug != null)
      {
        if ((lastPlayer.mainBug.mainRigidbody.transform.position - mainRigidbody.transform.position).sqrMagnitude > releaseSqrDistance)
        {
          lastPlayer = null;
        }
      }
    }

    /// <summary>
    /// Call this for AI input controls
    /// </summary>
    public virtual void UpdateControls(Player.Controls controls)
    {
      this.controls = controls;
    }

    protected virtual void OnBodyTriggerEnter(Collider collider)
    {
      if (!IsSleeping && !collider.isTrigger && player != null)
      {
        Bug bug = collider.gameObject.GetComponentInParent<Bug>();

        if (bug != null && bug != this && bug.player == null && bug.CanJoin(player))
        {
          AutonomousBug autonomousBug = bug.GetComponent<AutonomousBug>();

          // Bugs with an AutonomousBug component are never recruited. Other bugs are switched to
          // Normal before they are added.
          if (autonomousBug == null)
          {
            bug.body.state = BugBody.State.Normal;
            player.AddBug(bug);
          }
        }
      }
    }

    protected virtual void OnBodyCollisionEnter(Collision collision)
    {
      if (player != null && player.mainBug == this)
      {
        // Only the player's main bug vibrates. Impulse is compared squared: above 10 (100 squared)
        // the vibration is sqrMagnitude/10000, so an impulse of 50 gives 0.25.
        if (!Settings.vibrations)
        {
          player.SetVibration(0f);
        }
        else if (collision.impulse.sqrMagnitude > 100f)
        {
          player.SetVibration(collision.impulse.sqrMagnitude / 10000f);
        }
      }
    }

    public bool IsMainBug()
    {
      return player != null && player.mainBug == this;
    }

    public Bug mainBug
    {
      get { return player != null ? player.mainBug : null; }
    }

    public virtual bool CanJoin(Player joinPlayer)
    {
      return lastPlayer != joinPlayer;
    }

    public override void Destroy()
    {
      base.Destroy();

      if (player != null)
      {
        player.RemoveBug(this);
      }
    }

    public virtual void Sleep()
    {
      body.SetState(BugBody.State.Sleeping);
      // Clearing controls stops Update from switching the body to Happy through the action keys.
      controls = null;
    }
  }
}
