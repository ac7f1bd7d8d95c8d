/*
 * Each activation change writes the on or off motor target velocity and/or spring target position
 * to a hinge joint, falling back to a HingeJoint on this object. With a positive duration, Update
 * deactivates the object that many seconds after activation, which writes the off values; the
 * default of -1 never does.
 */
using UnityEngine;

namespace BugAcademy
{
    public class HingeJointActiveObject : ActiveObject
    {
        public HingeJoint hingeJoint;
        public bool useMotor;
        public float motorTargetVelocityOn, motorTargetVelocityOff;
        public bool useSpring;
        public float springTargetPositionOn, springTargetPositionOff;
        public float duration = -1.0f;
        private float time;

        private void Awake()
        {
            if (hingeJoint == null)
                hingeJoint = base.GetComponent<HingeJoint>();
        }

        public override void Activate(bool activate)
        {
            base.Activate(activate);

            if (hingeJoint != null)
            {
                if (useMotor)
                {
                    // JointMotor and JointSpring are structs, so a copy is edited and assigned
                    // back; changing hingeJoint.motor directly would alter only a temporary copy.
                    JointMotor motor = hingeJoint.motor;
                    motor.targetVelocity = IsActivated() ? motorTargetVelocityOn : motorTargetVelocityOff;
                    hingeJoint.motor = motor;
                    // useMotor is set true in both states, so deactivating changes the target but
                    // leaves the motor running.
                    hingeJoint.useMotor = true;
                }
                if (useSpring)
                {
                    JointSpring spring = hingeJoint.spring;
                    spring.targetPosition = IsActivated() ? springTargetPositionOn : springTargetPositionOff;
                    hingeJoint.spring = spring;
                    hingeJoint.useSpring = true;
                }
            }

            if (IsActivated())
                time = Time.time;
        }

        protected override void Update()
        {
            base.Update();
            // Activate(false) here runs the full override again, so the off targets are applied
            // and the timer stops because the object is no longer activated.
            if (IsActivated() && duration > 0.0f && Time.time - time > duration)
                Activate(false);
        }
    }
}
