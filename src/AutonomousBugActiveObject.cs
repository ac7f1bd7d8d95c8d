using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    /// <summary>
    /// With movePosition set, moves every listed bug's target position to a point given in this
    /// object's local space.
    /// </summary>
    public class AutonomousBugActiveObject : ActiveObject
    {
        public List<AutonomousBug> bugs;
        public bool movePosition;
        public Vector3 movePositionOn, movePositionOff;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            // The on or off point is local to this transform, so it follows the element if it
            // moves.
            Vector3 point = this.transform.TransformPoint(IsActivated() ? movePositionOn : movePositionOff);
            if (movePosition)
            {
                foreach (AutonomousBug bug in bugs)
                {
                    bug.position = point;
                }
            }
        }
    }
}
