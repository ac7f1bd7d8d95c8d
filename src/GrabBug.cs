/*
 * Lets a winged bug hold GrabObjects with a spring joint. Body trigger events fill grabList, which
 * groups the solid colliders the bug touches by their GrabObject. Update prunes destroyed entries
 * and releases the grab when the key is let go or the target disappears. On a held key, the main
 * bug picks a target from its own list, while other bugs of the same player go for what their main
 * bug holds. The grabJoint setter mirrors the joint onto every leg.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
  public abstract class GrabBug : WingedBug
  {
    /// <summary>
    /// Holds the colliders of one GrabObject that are currently touching the body trigger.
    /// </summary>
    private class GrabData
    {
      public GrabObject grabObject;
      public List<Collider> colliders;

      public GrabData(GrabObject grabObject, Collider collider)
      {
        this.grabObject = grabObject;
        this.colliders = new List<Collider>() { collider };
      }

      /// <summary>
      /// Returns the closest non-trigger collider that has a rigidbody, its closest point and the
      /// squared distance. Destroyed colliders are removed during the scan. If no collider
      /// qualifies, it returns null with an infinite distance.
      /// </summary>
      public Collider NearestCollider(Vector3 position, out Vector3 nearestAnchor, out float nearestDistance)
      {
        Collider nearestCollider = null;
        nearestDistance = Mathf.Infinity;
        nearestAnchor = Vector3.zero;

        for (int i = 0; i < colliders.Count; i++)
        {
          // remove null colliders
          if (colliders[i] == null)
          {
            colliders.RemoveAt(i);
            i--;
          }
          else if (!colliders[i].isTrigger && colliders[i].attachedRigidbody != null)
          {
            Vector3 anchor = colliders[i].ClosestPoint(position);
            float distance = (position - anchor).sqrMagnitude;

            if (nearestCollider == null || nearestDistance > distance)
            {
              nearestCollider = colliders[i];
              nearestAnchor = anchor;
              nearestDistance = distance;
            }
          }
        }

        return nearestCollider;
      }

      /// <summary>
      /// Drops destroyed, inactive or colliderless entries. An entry is measured only if its
      /// priority is at least the current best's. It takes over when it is nearer and its anchor is
      /// within 3 units in z. For example, with A (priority 1, squared distance 4) chosen, B
      /// (priority 2, squared distance 1) replaces it, while C (priority 0) is never measured.
      /// </summary>
      public static GrabObject NearestGrabObject(List<GrabData> grabList, Vector3 position, out Collider nearestCollider, out Vector3 nearestAnchor)
      {
        GrabObject nearestGrabObject = null;
        nearestCollider = null;
        nearestAnchor = Vector3.zero;

        float nearestDistance = Mathf.Infinity;

        for (int i = 0; i < grabList.Count; i++)
        {
          //remove null grab object
          if (grabList[i].grabObject == null || !grabList[i].grabObject.gameObject.activeInHierarchy)
          {
            grabList.RemoveAt(i);
            i--;
          }
          else if (nearestGrabObject == null || nearestGrabObject.priority <= grabList[i].grabObject.priority)
          {
            Vector3 anchor;
            float distance;
            Collider collider = grabList[i].NearestCollider(position, out anchor, out distance);

            if (collider == null)
            {
              //all GrabObject collider has null, remove grabObject
              grabList.RemoveAt(i);
              i--;
            }
            else if (nearestCollider == null || nearestDistance > distance)
            {
              if (Mathf.Abs(position.z - anchor.z) < 3f)//limit only in x and y plane
              {
                nearestGrabObject = grabList[i].grabObject;
                nearestCollider = collider;
                nearestAnchor = anchor;
                nearestDistance = distance;
              }
            }
          }
        }

        return nearestGrabObject;
      }

      /// <summary>
      /// Returns null when the given object is not in this bug's own grabList, so a follower bug
      /// can grab only what it touches itself.
      /// </summary>
      public static Collider NearestCollider(List<GrabData> grabList, GrabObject grabObject, Vector3 position, out Vector3 nearestAnchor)
      {
        nearestAnchor = Vector3.zero;
        float nearestDistance = Mathf.Infinity;

        for (int i = 0; i < grabList.Count; i++)
        {
          if (grabList[i].grabObject == grabObject)
          {
            return grabList[i].NearestCollider(position, out nearestAnchor, out nearestDistance);
          }
        }

        return null;
      }
    }

    [Header("Grab Bug")]
    public AudioActiveObject grabAudio;
    public List<BugLeg> legs;
    public float grabJointMinDistance = 0f;
    private bool grabReady = true;
    public float grabJointMaxDistance = 0.1f;

    private SpringJoint _grabJoint;
    public SpringJoint grabJoint
    {
      get { return _grabJoint; }
      set
      {
        _grabJoint = value;
        if (legs != null)
        {
          foreach (BugLeg leg in legs)
          {
            leg.grabJoint = grabJoint;
          }
        }
      }
    }

    [HideInInspector]
    public GrabObject grabObject;
    private List<GrabData> grabList = new List<GrabData>();

    protected override bool PullForceEnabled
    {
      get { return grabJoint == null; }
    }

    protected GrabBug()
    {
    }

    protected override void Update()
    {
      base.Update();

      // No grab logic runs while the scene is paused or while physics is stepped manually.
      if (!Scene.paused && Physics.autoSimulation)
      {
        //remove null colliders and GrabObjects without colliders
        for (int i = grabList.Count - 1; i >= 0; i--)
        {
          //remove null colliders
          for (int j = grabList[i].colliders.Count - 1; j >= 0; j--)
          {
            if (grabList[i].colliders[j] == null)
            {
              grabList[i].colliders.RemoveAt(j);
            }
          }

          if (grabList[i].colliders.Count == 0)
          {
            grabList.RemoveAt(i);
          }
        }

        if (grabJoint != null)
        {
          // Any of these ends the grab: no controls, key released, object gone or inactive, or the
          // joint's body gone or inactive. Returning here prevents a regrab in the same frame.
          if (controls == null || !controls.action2Key || grabObject == null || !grabObject.gameObject.activeSelf || grabJoint.connectedBody == null || !grabJoint.connectedBody.gameObject.activeSelf)
          {
            Release();
            return;
          }
        }

        // Any attempt that finds an object and a collider clears grabReady, even if no joint
        // results. It is set again only after the key is released, so one press gives one such
        // attempt.
        if (grabJoint == null && controls != null && controls.action2Key && grabReady)
        {
          // The probe point is 0.4 units back along local z, the same local point Grab passes for
          // the joint.
          Vector3 position = mainRigidbody.transform.TransformPoint(new Vector3(0f, 0f, -0.4f));

          GrabObject gObj = null;
          Collider collider = null;
          Vector3 anchor = Vector3.zero;

          if (IsMainBug())
          {
            gObj = GrabData.NearestGrabObject(grabList, position, out collider, out anchor);
          }
          else if (player != null && player.mainBug != null && (player.mainBug as GrabBug).grabObject != null)
          {
            gObj = (player.mainBug as GrabBug).grabObject;
            collider = GrabData.NearestCollider(grabList, gObj, position, out anchor);
          }

          Grab(gObj, collider, anchor);
        }
        else if (controls == null || !controls.action2Key)
        {
          grabReady = true;
        }
      }
    }

    protected override void OnBodyTriggerEnter(Collider collider)
    {
      base.OnBodyTriggerEnter(collider);

      // Only enabled GrabObjects reached through a solid collider with a rigidbody are recorded.
      // Another collider of an object already in the list joins its existing entry.
      GrabObject gObj = collider.GetComponentInParent<GrabObject>();

      if (gObj != null && gObj.enabled && !collider.isTrigger && collider.attachedRigidbody != null)
      {
        for (int i = 0; i < grabList.Count; i++)
        {
          if (grabList[i].grabObject == gObj)
          {
            grabList[i].colliders.Add(collider);
            return;
          }
        }

        grabList.Add(new GrabData(gObj, collider));
      }
    }

    /// <summary>
    /// Removes the collider from the entries that hold it and drops an entry once it is empty. The
    /// loop ends after the first entry it drops.
    /// </summary>
    protected override void OnBodyTriggerExit(Collider collider)
    {
      for (int i = 0; i < grabList.Count; i++)
      {
        if (grabList[i].colliders.Contains(collider))
        {
          grabList[i].colliders.Remove(collider);

          if (grabList[i].colliders.Count == 0)
          {
            grabList.RemoveAt(i);
            return;
          }
        }
      }
    }

    public void Grab(GrabObject gObj)
    {
      Grab(gObj, gObj.GetComponentInChildren<Collider>(), null);
    }

    public void Grab(Collider collider)
    {
      Grab(collider.GetComponentInParent<GrabObject>(), collider, null);
    }

    /// <summary>
    /// Does nothing when the object or the collider is null. grabObject is set and the sound plays
    /// only when GrabObject.Grab returns a joint.
    /// </summary>
    public void Grab(GrabObject gObj, Collider collider, Vector3? anchor)
    {
      if (gObj != null && collider != null)
      {
        grabJoint = gObj.Grab(mainRigidbody, new Vector3(0f, 0f, -0.4f), collider, anchor, grabJointMinDistance, true);
        if (grabJoint != null)
        {
          grabObject = gObj;
          if (grabAudio != null)
          {
            grabAudio.Play(1f, 1f, null);
          }
        }

        grabReady = false;
      }
    }

    /// <summary>
    /// Hands the joint to the held GrabObject when there is one; otherwise it destroys the joint
    /// directly. Setting grabJoint to null through its setter also clears it on every leg.
    /// </summary>
    public void Release()
    {
      if (grabObject != null)
      {
        grabObject.Release(grabJoint);
      }
      else if (grabJoint != null)
      {
        Destroy(grabJoint);
      }

      grabJoint = null;
      grabObject = null;
    }
  }
}
