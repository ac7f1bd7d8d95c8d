/*
 * Turns the number of bugs standing in a trigger volume into an on/off signal. Solid colliders
 * entering or leaving are tracked, and each change rebuilds the set of distinct Bug components
 * found on them or their parents. Each frame Update tests that count against targetCount with the
 * chosen Compare rule. It calls the shared Activate only when the result flips, which passes the
 * state to the linked ActiveObject and any onActivate subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BugAcademy
{
    /// <summary>
    /// Base for triggers that drive an ActiveObject; subclasses decide when to call Activate.
    /// </summary>
    public abstract class Activator : MyMonoBehaviour
    {
        public ActiveObject activeObject;

        public delegate void ActivatorDelegate(bool activate);
        public ActivatorDelegate onActivate;

        /// <summary>
        /// Passes the state to the linked object first, then to delegate subscribers; either may be
        /// unset and is then skipped.
        /// </summary>
        protected void Activate(bool activate)
        {
            if (activeObject != null)
            {
                activeObject.Activate(activate);
            }
            if (onActivate != null)
            {
                onActivate(activate);
            }
        }

        /// <summary>
        /// Gives the DynamicObject on the collider or a parent, or null for trigger colliders,
        /// objects without one, or ones flagged isDestroyed.
        /// </summary>
        protected DynamicObject GetDynamicObject(Collider collider)
        {
            if (!collider.isTrigger)
            {
                var dynamicObject = collider.GetComponentInParent<DynamicObject>();
                if (dynamicObject != null && !dynamicObject.isDestroyed)
                {
                    return dynamicObject;
                }
            }
            return null;
        }
    }

    public class BugCountActivator : Activator
    {
        public int targetCount = 1;

        public enum Compare
        {
            MoreThanOrEqual, MoreThan,
            LessThanOrEqual, LessThan,
            Equal
        }
        public Compare compare;
        public bool ignoreSleeping;

        List<Collider> collidersInside = new List<Collider>();
        public List<Bug> bugsInside = new List<Bug>();
        public int bugsCount
        {
            get
            {
                if (!ignoreSleeping)
                {
                    return bugsInside.Count;
                }
                // With ignoreSleeping set, bugs whose IsSleeping is true are left out.
                return bugsInside.Where(x => !x.IsSleeping).ToArray().Length;
            }
        }
        void OnTriggerEnter(Collider other)
        {
            // Trigger colliders are ignored and repeats skipped, so each solid collider is held
            // once.
            if (!other.isTrigger && !collidersInside.Contains(other))
            {
                collidersInside.Add(other);
                ReloadObjects();
            }
        }
        void OnTriggerExit(Collider other)
        {
            if (!other.isTrigger && collidersInside.Contains(other))
            {
                collidersInside.Remove(other);
                ReloadObjects();
            }
        }

        void ReloadObjects()
        {
            // Built from scratch each time; a bug with three colliders inside still counts as one
            // entry.
            bugsInside = new List<Bug>();
            for (int i = 0; i < collidersInside.Count; i++)
            {
                if (collidersInside[i] == null)
                {
                    collidersInside.RemoveAt(i);
                    // Steps the index back after a removal so the entry that moved into this slot
                    // is not skipped.
                    i--;
                    continue;
                }
                var bug = collidersInside[i].GetComponentInParent<Bug>();
                if (bug != null && !bugsInside.Contains(bug))
                {
                    bugsInside.Add(bug);
                }
            }
        }

        bool activeOld;
        void Update()
        {
            // A bug destroyed inside sends no exit, so the list is rebuilt without it.
            if (bugsInside.Exists(x => x == null))
            {
                ReloadObjects();
            }
            bool active = Check();
            if (activeOld != active)
            {
                Activate(active);
                activeOld = active;
            }
        }

        /// <summary>
        /// Example: MoreThanOrEqual with targetCount 1 is true once any bug is inside; LessThan
        /// with 1 is true only when none are.
        /// </summary>
        bool Check()
        {
            switch (compare)
            {
                case Compare.MoreThanOrEqual:
                    return bugsCount >= targetCount;
                case Compare.MoreThan:
                    return bugsCount > targetCount;
                case Compare.LessThanOrEqual:
                    return bugsCount <= targetCount;
                case Compare.LessThan:
                    return bugsCount < targetCount;
                case Compare.Equal:
                    return bugsCount == targetCount;
            }
            return false;
        }
    }
}
