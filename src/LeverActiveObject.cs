/*
 * Enables rotationActivator while activated and sets the linked hinge's limits to -75..15 when
 * turned on or -15..15 when turned off. The work runs only when the enabled flag differs from the
 * new state.
 */
using UnityEngine;

namespace BugAcademy
{
    public class LeverActiveObject : ActiveObject
    {
        public RotationActivator rotationActivator;
        public HingeJointActiveObject hingeJointActiveObject;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            // Repeated calls with the same state do nothing, so the limits are rewritten only on a
            // real change.
            if (rotationActivator.enabled != IsActivated())
            {
                rotationActivator.enabled = IsActivated();

                if (hingeJointActiveObject != null && hingeJointActiveObject.hingeJoint != null)
                {
                    JointLimits limits = hingeJointActiveObject.hingeJoint.limits;
                    // Limits follow the activate argument, while rotationActivator follows
                    // IsActivated().
                    if (activate)
                    {
                        limits.min = -75.0f;
                        limits.max = 15.0f;
                    }
                    else
                    {
                        limits.min = -15.0f;
                        limits.max = 15.0f;
                    }
                    hingeJointActiveObject.hingeJoint.limits = limits;
                }
            }
        }
    }
}
