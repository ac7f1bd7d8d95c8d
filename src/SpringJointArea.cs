/*
 * Attaches a spring joint to the main rigidbody of each matching dynamic object that enters the
 * trigger, linking it to a given rigidbody or to a fixed world point. Joints are kept in a list,
 * which gives one joint per body and lets maxJointsCount cap the total; leaving the trigger
 * removes the joint when destroyJointOnTriggerExit is set. Setting disable destroys every joint,
 * blocks new ones and hides the particles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class SpringJointArea : Area
    {
        public Rigidbody rigidbody;
        public Vector3 anchor;
        public DynamicObject.Type type;
        /// <summary>
        /// A negative value means no cap; 0 allows no joint.
        /// </summary>
        public int maxJointsCount = -1;
        public bool destroyJointOnTriggerExit = true;
        public float spring;
        public float damper;
        public float breakForce;
        public float distance;
        public AudioActiveObject auidoObject;
        public ParticleSystem particles;

        private bool _disable;
        public bool disable {
            get
            {
                return _disable;
            }

            set
            {
                _disable = value;

                // Joints broken by breakForce are already gone and show as null, so they are
                // skipped before the list is cleared.
                if (_disable)
                {
                    for (int i = 0; i < springJoints.Count; i++)
                    {
                        if (springJoints[i] != null)
                        {
                            Destroy(springJoints[i]);
                        }
                    }
                    springJoints.Clear();
                }

                if (particles != null)
                {
                    particles.gameObject.SetActive(!_disable);
                }
            }
        }

        private List<SpringJoint> springJoints = new List<SpringJoint>();

        private void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger && !_disable)
            {
                DynamicObject dynamicObject = other.GetComponentInParent<DynamicObject>();
                if (dynamicObject != null && dynamicObject.mainRigidbody != null)
                {
                    if (type == DynamicObject.Type.None || dynamicObject.type == type)
                    {
                        // This pass prunes joints that are gone and returns early if this body
                        // already has one, so a body with several colliders is not joined twice.
                        for (int i = 0; i < springJoints.Count; i++)
                        {
                            if (springJoints[i] == null)
                            {
                                springJoints.RemoveAt(i);
                                i--;
                            }
                            else if (springJoints[i].GetComponent<Rigidbody>() == dynamicObject.mainRigidbody)
                            {
                                return;
                            }
                        }

                        // Counted after pruning, so broken joints free their slots: with a cap of
                        // 2 and one of two joints broken, a new body is accepted.
                        if (maxJointsCount >= 0 && springJoints.Count >= maxJointsCount)
                        {
                            return;
                        }

                        SpringJoint springJoint = dynamicObject.mainRigidbody.gameObject.AddComponent<SpringJoint>();
                        springJoint.anchor = Vector3.zero;
                        springJoint.autoConfigureConnectedAnchor = false;
                        springJoint.connectedBody = rigidbody;
                        // With a connected body, connectedAnchor is in that body's local space and
                        // anchor is used as is; without one it is a world point, converted from
                        // this area's local space.
                        springJoint.connectedAnchor = rigidbody == null ? transform.TransformPoint(anchor) : anchor;
                        springJoint.spring = spring;
                        springJoint.damper = damper;
                        springJoint.breakForce = breakForce;
                        // Equal minimum and maximum distances make the spring hold the body at one
                        // set length from the anchor.
                        springJoint.minDistance = springJoint.maxDistance = distance;
                        springJoint.enableCollision = true;
                        springJoints.Add(springJoint);

                        if (auidoObject != null)
                        {
                            auidoObject.Play(1, 1, null);
                        }
                    }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.isTrigger && destroyJointOnTriggerExit)
            {
                DynamicObject dynamicObject = other.GetComponentInParent<DynamicObject>();
                if (dynamicObject != null && dynamicObject.mainRigidbody!= null)
                {
                    // Only the joint on this body is removed; null entries met before it are
                    // pruned on the way.
                    for (int i = 0; i < springJoints.Count; i++)
                    {
                        if (springJoints[i] == null)
                        {
                            springJoints.RemoveAt(i);
                            i--;
                        }
                        else if (springJoints[i].GetComponent<Rigidbody>() == dynamicObject.mainRigidbody)
                        {
                            Destroy(springJoints[i]);
                            springJoints.RemoveAt(i);
                            return;
                        }
                    }
                }
            }
        }
    }
}
