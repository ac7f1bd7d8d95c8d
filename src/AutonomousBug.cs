/*
 * Drives a WingedBug with no player: each frame Update builds a controls object and hands it to
 * the bug. The move direction mixes a random wander vector with a pull back toward the home
 * position. The wander vector is redrawn after a random interval, and the pull grows with distance
 * from home.
 */
using UnityEngine;

namespace BugAcademy
{
  [RequireComponent(typeof(WingedBug))]
  public class AutonomousBug : MyMonoBehaviour
  {
    protected WingedBug bug;

    [Header("Autonomous Bug")]
    public float areaSize = 10f;

    public Vector3 position;
    private Vector3 moveVec;
    public float moveDurationMin = 0.1f;
    public float moveDurationMax = 0.3f;
    private float moveTime;
    private float moveDuration;
    public bool useBugPosition = true;

    protected virtual void Awake()
    {
      bug = GetComponent<WingedBug>();

      if (useBugPosition)
      {
        position = bug.mainRigidbody.transform.position;
      }

      moveDuration = Random.Range(moveDurationMin, moveDurationMax);
    }

    public virtual void Update()
    {
      bug.UpdateControls(GetControls());
    }

    protected virtual Player.Controls GetControls()
    {
      // The pull is the offset divided by areaSize. For example, 5 units away with areaSize 10
      // gives a pull of length 0.5. The 0.01 floor prevents division by zero.
      Vector3 homePull = (position - bug.mainRigidbody.transform.position) / Mathf.Max(areaSize, 0.01f);

      if (Time.time - moveTime > moveDuration)
      {
        moveVec = Helper.RandomVector() * Random.Range(0f, 1f);
        moveDuration = Random.Range(moveDurationMin, moveDurationMax);
        moveTime = Time.time;
      }

      Player.Controls controls = new Player.Controls();
      controls.moveVector = (moveVec + homePull).normalized;
      return controls;
    }
  }
}
