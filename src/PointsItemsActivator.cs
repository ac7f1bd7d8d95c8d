/*
 * Sums the points of PointsItem objects whose non-trigger colliders are inside this trigger and
 * activates while the sum exceeds activationThreshold. Enter and exit rebuild the item list and
 * total. When the total changes, a sound plays whose pitch rises with the total. The same rebuild
 * can gather off-screen markers that Update keeps disabled every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	public class PointsItemsActivator : Activator
	{
		public float activationThreshold;
        public AudioActiveObject audioObject;
        public float audioPitchMaxMod;
        public float audioPitchMaxPoints;

        public bool disableOffScreenTargetsInside;

        private List<Collider> colliders = new List<Collider>();
        private List<PointsItem> items = new List<PointsItem>();

        private List<OffScreenTarget> offScreenTargetsInside = new List<OffScreenTarget>();

        public float points { get; private set; }

        void Update()
        {
            Activate(points > activationThreshold);

            if (disableOffScreenTargetsInside)
            {
                for (int i = 0; i < offScreenTargetsInside.Count; i++)
                { // disable target counter so message is not displayed
                    offScreenTargetsInside[i].disable = true;
                }	
            }
        }

        /// <summary>
        /// Forgets which colliders were inside, but points keeps its last value until the next
        /// rebuild.
        /// </summary>
        void OnDisable()
        {
            colliders.Clear();
            items.Clear();
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger && !colliders.Contains(other))
            {
                colliders.Add(other);
                ReloadItems();
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Unlike enter, exit has no isTrigger test. The Contains check already limits it to
            // tracked colliders.
            if (colliders.Contains(other))
            {
                colliders.Remove(other);
                ReloadItems();
            }
        }

        protected virtual void ReloadItems()
        {
            // The old total decides whether a sound plays and in which direction.
            float oldPoints = points;

            points = 0;
            items = new List<PointsItem>();

            offScreenTargetsInside = new List<OffScreenTarget>();

            for (int i = 0; i < colliders.Count; i++)
            {
                // A destroyed collider is removed here, and i-- keeps the loop from skipping the
                // shifted element.
                if (colliders[i] == null)
                {
                    colliders.RemoveAt(i);
                    i--;
                }
                else
                {
                    PointsItem item = colliders[i].GetComponentInParent<PointsItem>();
                    // An item with several colliders inside is added once, so its points count
                    // once.
                    if (item != null && !items.Contains(item))
                    {
                        items.Add(item);
                        points += item.points;

                        if (disableOffScreenTargetsInside)
                        {
                            OffScreenTarget target = item.GetComponentInChildren<OffScreenTarget>();
                            if (target != null) offScreenTargetsInside.Add(target);
                        }
                    }
                }
            }

            // Changes of 0.1 or less play nothing. With points 5, audioPitchMaxPoints 10 and
            // audioPitchMaxMod 0.5, the pitch is 1.25 on a rise and 1.125 on a fall.
            if (Mathf.Abs(oldPoints - points) > 0.1f && audioObject != null)
            {
                audioObject.Play(1, (1 + (points / audioPitchMaxPoints) * audioPitchMaxMod) * (oldPoints < points ? 1 : 0.9f));
            }
        }
    }
}
