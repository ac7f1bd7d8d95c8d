/*
 * Measures how high the bodies inside the trigger reach along the chosen axis and activates while
 * that height is at least targetHeight. Entering colliders are grouped by parent Rigidbody into
 * Data records. FixedUpdate prunes destroyed records and recomputes currentHeight and maxHeight,
 * and Update compares the height with the target. In steady mode, only bodies that have stayed
 * slow for timeLimit seconds count, and the height updates only when every counted body is steady.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class HeightActivator : Activator
    {
        /// <summary>
        /// A body counts as still while its speed is below this value.
        /// </summary>
        private const float velocityLimit = 1.0f;
        /// <summary>
        /// Seconds a body must stay below velocityLimit before its top is used in steady mode.
        /// </summary>
        private const float timeLimit = 1.0f;

        public bool hasToBeSteady;
        public List<DynamicObject.Type> includeTypes;
        public List<DynamicObject.Type> excludeTypes;

        public float currentHeight { get; private set; }
        public float maxHeight { get; private set; }

        public bool allSteady { get; private set; }
        /// <summary>
        /// Smallest still time among the counted bodies, divided by timeLimit and capped at 1. It
        /// reads 1 when no body is counted, because the infinite starting value is clamped.
        /// </summary>
        public float steadyValue { get; private set; }

        public Axis axis = Axis.YPositive;
        public float targetHeight;

        /// <summary>
        /// One record per Rigidbody, holding each of that body's colliders that are inside.
        /// </summary>
        List<Data> data = new List<Data>();

        void OnTriggerEnter(Collider collider)
        {
            if (!collider.isTrigger)
            {
                DynamicObject dynObject = collider.GetComponentInParent<DynamicObject>();
                if (DynamicObject.IsType(dynObject, includeTypes, excludeTypes))
                {
                    // A new collider of an already tracked body joins that body's record. The
                    // early return prevents a second record for the same body.
                    Rigidbody rbody = collider.GetComponentInParent<Rigidbody>();
                    
                    foreach (var d in data)
                    {
                        if (d.rigidbody == rbody)
                        {
                            if (!d.colliders.Contains(collider)) d.colliders.Add(collider);
                            return;
                        }
                    }

                    data.Add(new Data(rbody, collider));
                }
            }
        }

        void OnTriggerExit(Collider collider)
        {
            if (!collider.isTrigger)
            {
                Rigidbody rbody = collider.GetComponentInParent<Rigidbody>();
                for (int i = 0; i < data.Count; i++)
                {
                    // Only the record that owns this collider changes. The record is dropped once
                    // its last collider has left.
                    if (data[i].rigidbody == rbody && data[i].colliders.Contains(collider))
                    {
                        data[i].colliders.Remove(collider);
                        if (data[i].colliders.Count == 0)
                        {
                            data.RemoveAt(i);
                        }
                        return;
                    }
                }
            }
        }

        void FixedUpdate()
        {
            // The i-- after RemoveAt stops the next record from being skipped.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].IsDestroyed())
                {
                    data.RemoveAt(i);
                    i--;
                }
            }

            if (hasToBeSteady)
            {
                allSteady = true;
                steadyValue = float.PositiveInfinity;
                float maxSteadyHeight = float.NegativeInfinity;

                foreach (Data d in data)
                {
                    // Update returns false for a body that is grabbed or has balloons attached.
                    // Such a body is left out of steadyValue, the height and the allSteady test.
                    if (d.Update(Time.fixedDeltaTime))
                    {
                        steadyValue = Mathf.Min(steadyValue, d.time);
                        if (d.IsReady())
                        {
                            // Example: two bodies with tops at 2 and 3, both still for over 1 s,
                            // give 3. If either is not yet ready, allSteady turns false and
                            // currentHeight keeps its earlier value.
                            maxSteadyHeight = Mathf.Max(maxSteadyHeight, d.GetMaxBounds(axis));
                        }
                        else
                        {
                            allSteady = false;
                        }
                    }
                }

                steadyValue = Mathf.Min(1, steadyValue / timeLimit);

                if (allSteady)
                {
                    // With no counted body, maxSteadyHeight stays at negative infinity, so the
                    // height can never reach a finite target.
                    currentHeight = maxSteadyHeight;
                }

                // maxHeight starts at 0 and only rises, so it never reads below 0.
                maxHeight = Mathf.Max(maxHeight, currentHeight);
            }
            else
            {
                allSteady = true;
                steadyValue = 1;
                // Without steady mode, every record counts at once, whatever its speed or grab
                // state.
                currentHeight = float.NegativeInfinity;
                foreach (Data d in data)
                {
                    currentHeight = Mathf.Max(currentHeight, d.GetMaxBounds(axis));
                }

                maxHeight = Mathf.Max(maxHeight, currentHeight);
            }
        }

        void Update()
        {
            // Calls Activate every frame with the result of the latest height, not only when the
            // result changes.
            Activate(currentHeight >= targetHeight);
        }

        private class Data
        {
            public Rigidbody rigidbody;
            public List<Collider> colliders;

            /// <summary>
            /// Looked up once from the body's parents. It is used to leave out bodies that are held
            /// or carried by balloons.
            /// </summary>
            public GrabObject grabObject;

            public float time;

            public Data(Rigidbody rigidbody, Collider collider)
            {
                this.rigidbody = rigidbody;
                grabObject = this.rigidbody.GetComponentInParent<GrabObject>();
                colliders = new List<Collider>() { collider };
                time = 0;
            }

            public bool Update(float dt)
            {
                if (grabObject != null)
                {
                    if (grabObject.isGrabbed || grabObject.balloonsAttachedCount > 0)
                    {
                        return false;
                    }
                }

                // Still time grows while speed is below the limit and resets to 0 on any faster
                // step. With 0.02 s steps, IsReady turns true after roughly 50 slow steps in a
                // row.
                time = (rigidbody.velocity.magnitude < velocityLimit) ? time + dt : 0.0f;

                return true;
            }

            public bool IsReady()
            {
                return (time > timeLimit);
            }

            /// <summary>
            /// The record counts as gone if its body or any one of its colliders is destroyed, so
            /// the whole body leaves the measurement at once.
            /// </summary>
            public bool IsDestroyed()
            {
                if (rigidbody == null)
                {
                    return true;
                }
                foreach (Collider collider in colliders)
                {
                    if (collider == null)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Returns the highest top among the record's colliders on the axis, or 0 when the
            /// record has no colliders.
            /// </summary>
            public float GetMaxBounds(Axis axis)
            {
                float? maxBounds = null;

                foreach (Collider collider in colliders)
                {
                    float bounds;

                    switch (axis)
                    {
                        case Axis.XPositive: bounds = collider.bounds.max.x; break;
                        case Axis.YPositive: bounds = collider.bounds.max.y; break;
                        default: bounds = 0; break;
                    }

                    if (maxBounds == null || maxBounds.Value < bounds)
                    {
                        maxBounds = bounds;
                    }
                }

                return maxBounds != null ? maxBounds.Value : 0;
            }
        }

        public enum Axis
        {
            XPositive, YPositive
        }
    }
}
