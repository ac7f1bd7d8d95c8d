/*
 * Ties a held object that enters the trigger to two spring joints anchored at world points,
 * forming a slingshot. While it is held the springs use springGrab; once let go they use
 * springRelease, and when its main rigidbody comes within releaseDistance of this area the joints
 * are removed and the idle line shows again. A release sound plays once per let-go and is stopped
 * if the object is grabbed again.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SlingshotArea : Area
    {
        public Vector3[] anchorPoints;
        public float springGrab;
        public float springRelease;
        public SpringJointLineRenderer[] lineRenderers;
        public GameObject idleLineRenderer;
        public float releaseDistance;
        public AudioActiveObject grabAudio;
        public AudioActiveObject releaseAudio;
        public float releaseAudioDistance;

        private GrabObject grabObject = null;
        private DynamicObject dynamicObject = null;
        private bool releaseAudioPlayed = false;
        private float releaseDistanceSqr;

        private SpringJoint[] springJoints = null;

        /// <summary>
        /// Two joints match the two anchorPoints and lineRenderers used below; the squared distance
        /// lets FixedUpdate compare sqrMagnitude directly.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            springJoints = new SpringJoint[2];
            releaseDistanceSqr = releaseDistance * releaseDistance;
        }

        private void OnTriggerEnter(Collider other)
        {
            // One object at a time: a body entering while another is attached is ignored, and it
            // must already be held when it enters.
            if (!other.isTrigger && grabObject == null && dynamicObject == null)
            {
                GrabObject grabObject = other.GetComponentInParent<GrabObject>();

                if (grabObject != null && grabObject.isGrabbed)
                {
                    DynamicObject dynamicObject = other.GetComponentInParent<DynamicObject>();

                    if (dynamicObject != null)
                    {
                        this.grabObject = grabObject;
                        this.dynamicObject = dynamicObject;

                        for (int i = 0; i < 2; i++)
                        {
                            springJoints[i] = dynamicObject.mainRigidbody.gameObject.AddComponent<SpringJoint>();
                            springJoints[i].anchor = Vector3.zero;
                            springJoints[i].autoConfigureConnectedAnchor = false;
                            springJoints[i].connectedBody = null;
                            // With no connected body, connectedAnchor is a world position, so the
                            // anchor is converted from this area's local space once, at attach
                            // time; moving the area later does not move it.
                            springJoints[i].connectedAnchor = transform.TransformPoint(anchorPoints[i]);
                            springJoints[i].spring = springGrab;
                            
                            lineRenderers[i].springJoint = springJoints[i];
                            lineRenderers[i].gameObject.SetActive(true);
                        }

                        idleLineRenderer.SetActive(false);

                        if (grabAudio != null)
                        {
                            grabAudio.Play(1, 1, null);
                        }
                    }
                }
            }
        }

        private void FixedUpdate()
        {
            if (grabObject != null)
            {
                if (grabObject.isGrabbed)
                {
                    springJoints[0].spring = springJoints[1].spring = springGrab;

                    if (releaseAudio != null && releaseAudioPlayed)
                    {
                        releaseAudio.Stop();
                        releaseAudioPlayed = false;
                    }
                }
                else
                {
                    springJoints[0].spring = springJoints[1].spring = springRelease;

                    // The body is let go once its centre is within releaseDistance of the area's
                    // origin.
                    if (dynamicObject != null && (dynamicObject.mainRigidbody.transform.position - transform.position).sqrMagnitude < releaseDistanceSqr)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            Destroy(springJoints[i]);
                            springJoints[i] = null;
                            lineRenderers[i].springJoint = null;
                            lineRenderers[i].gameObject.SetActive(false);
                        }

                        idleLineRenderer.SetActive(true);

                        grabObject = null;
                        dynamicObject = null;
                    }

                    if (releaseAudio != null && !releaseAudioPlayed && dynamicObject != null)
                    {
                        // Volume grows from 0 at releaseDistance to 1 at releaseAudioDistance:
                        // with 1 and 3, an object 2 units away plays at (2-1)/(3-1) = 0.5; if
                        // releaseAudioDistance is not larger, it plays at full volume. After a
                        // detach above, dynamicObject is null, so no sound starts.
                        releaseAudio.Play(releaseAudioDistance > releaseDistance ? Mathf.Clamp01(((dynamicObject.mainRigidbody.transform.position - transform.position).magnitude - releaseDistance) / (releaseAudioDistance - releaseDistance)) : 1, 1, null);
                        releaseAudioPlayed = true;
                    }
                }
            }
        }
    }
}
