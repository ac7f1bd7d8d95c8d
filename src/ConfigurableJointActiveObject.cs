/*
 * When useTargetPosition is set, each call to Activate writes targetPositionOn or
 * targetPositionOff to the joint's targetPosition, chosen by the resulting state; without a joint
 * nothing happens.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ConfigurableJointActiveObject : ActiveObject
    {
        public ConfigurableJoint configurableJoint;
        public bool useTargetPosition;
        public Vector3 targetPositionOn, targetPositionOff = Vector3.zero;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (configurableJoint != null)
            {
                if (useTargetPosition)
                    configurableJoint.targetPosition = (IsActivated() ? targetPositionOn : targetPositionOff);
            }
        }
    }
}
