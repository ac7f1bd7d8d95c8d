/*
 * Shows one of three body models for the current state. It forwards the body's trigger and
 * collision messages to delegates that Bug assigns in Awake. A state can be set with no time limit
 * or for a duration, after which Update returns it to Normal. While sleeping, a particle system
 * plays and its size multiplier ramps between 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
  public class BugBody : MonoBehaviour
  {
    public delegate void ColliderDelegate(Collider collider);
    public delegate void CollisionDelegate(Collision collision);

    #region Types
    public enum State
    {
      Normal = 0,
      Happy = 1,
      Sleeping = 2
    }
    #endregion

    public GameObject bodyNormal;
    public GameObject bodyHappy;
    public GameObject bodySleeping;

    public List<ActiveObject> awakeActiveObjects;
    public ParticleSystem sleepParticleSystem;
    private float sleepValue = 0f;

    public State state = State.Normal;
    public bool randomState = false;
    private bool stateTimerEnabled = false;
    private float stateTimer = 0f;

    public ColliderDelegate onBodyTriggerEnter;
    public ColliderDelegate onBodyTriggerExit;
    public CollisionDelegate onBodyCollisionEnter;

    void Awake()
    {
      if (randomState)
      {
        // Integer Random.Range excludes the upper bound, so this picks Normal, Happy or Sleeping.
        state = (State) Random.Range(0, 3);
      }
    }

    void Start()
    {
      ShowState();
    }

    private void Update()
    {
      // This runs before ShowState, so the sleeping model is still active on the first frame after
      // the state leaves Sleeping. That lets this transition fire the awake objects once.
      if (bodySleeping != null && bodySleeping.activeSelf && state != State.Sleeping)
      {
        ActiveObject.Activate(true, awakeActiveObjects);
      }

      ShowState();

      if (stateTimerEnabled)
      {
        stateTimer -= Time.deltaTime;
        if (stateTimer < 0f)
        {
          state = State.Normal;
          stateTimerEnabled = false;
        }
      }

      if (sleepParticleSystem != null)
      {
        if (state == State.Sleeping && !sleepParticleSystem.isPlaying)
        {
          sleepParticleSystem.Play();
        }
        else if (state != State.Sleeping && sleepParticleSystem.isPlaying)
        {
          sleepParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        // The value ramps at 4 per second, so a full fade from 0 to 1, or back, takes a quarter
        // second.
        sleepValue = Mathf.Clamp01(sleepValue + Time.deltaTime * 4f * (state == State.Sleeping ? 1 : -1));
        ParticleSystem.SizeOverLifetimeModule sizeOverLifetime = sleepParticleSystem.sizeOverLifetime;
        sizeOverLifetime.sizeMultiplier = sleepValue;
      }
    }

    /// <summary>
    /// Sets a state with no time limit and cancels any pending timer, so an earlier timed state
    /// cannot reset it to Normal.
    /// </summary>
    public void SetState(State state)
    {
      this.state = state;
      stateTimerEnabled = false;
    }

    /// <summary>
    /// Sets a timed state: after duration seconds Update sets Normal. For example, Happy with 0.25
    /// lasts a quarter second.
    /// </summary>
    public void SetState(State state, float duration)
    {
      this.state = state;
      stateTimer = duration;
      stateTimerEnabled = true;
    }

    /// <summary>
    /// Calls SetActive only when the flag differs, so the models are not reactivated every frame.
    /// </summary>
    void ShowState()
    {
      bool showBodyNormal = state == State.Normal;
      if (bodyNormal != null && bodyNormal.activeSelf != showBodyNormal)
      {
        bodyNormal.SetActive(showBodyNormal);
      }

      bool showBodyHappy = state == State.Happy;
      if (bodyHappy != null && bodyHappy.activeSelf != showBodyHappy)
      {
        bodyHappy.SetActive(showBodyHappy);
      }

      bool showBodySleeping = state == State.Sleeping;
      if (bodySleeping != null && bodySleeping.activeSelf != showBodySleeping)
      {
        bodySleeping.SetActive(showBodySleeping);
      }
    }

    private void OnTriggerEnter(Collider collider)
    {
      onBodyTriggerEnter(collider);
    }

    private void OnTriggerExit(Collider collider)
    {
      onBodyTriggerExit(collider);
    }

    private void OnCollisionEnter(Collision collision)
    {
      onBodyCollisionEnter(collision);
    }
  }
}
