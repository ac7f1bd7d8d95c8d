/*
 * While applying, pushes the rigidbody every physics step with strength times localDirection, at
 * localPosition, both taken from this transform's local space. Activate starts or ends the push,
 * and Update ends it after duration seconds. A duration of zero or less keeps pushing until
 * deactivated.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ForceActiveObject : ActiveObject
    {
        public Rigidbody rigidbody;
        public Vector3 localDirection;
        public Vector3 localPosition;
        public float strength;
        public ForceMode forceMode;
        public float duration;
        private bool apply = false;
        private float time;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated())
            {
                apply = true;
                // The start time is reset on every activation, so repeated activations extend the
                // push.
                time = Time.time;
            }
            else
                apply = false;
        }

        protected override void Update()
        {
            base.Update();
            // The check runs per frame, so the push can outlast duration by up to one frame.
            if (apply && duration > 0.0f && Time.time - time > duration)
                apply = false;
        }

        private void FixedUpdate()
        {
            if (apply && rigidbody != null && !Scene.paused && Physics.autoSimulation) // Physics autoSimulation check for Physics.Simulate
                rigidbody.AddForceAtPosition(base.transform.TransformDirection(localDirection) * strength, base.transform.TransformPoint(localPosition), forceMode);
        }
    }
}
