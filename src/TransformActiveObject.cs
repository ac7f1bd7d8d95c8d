/*
 * When the localPosition flag is set, each activation change jumps the target transform to
 * localPositionOn or localPositionOff, with no interpolation; the target defaults to this object's
 * own transform.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TransformActiveObject : ActiveObject
    {
        public Transform transformToManipulate;

        [Header("Local position")]
        public bool localPosition;
        public Vector3 localPositionOn;
        public Vector3 localPositionOff;

        private void Awake()
        {
            if (transformToManipulate == null)
                transformToManipulate = this.transform;
        }

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (localPosition)
                transformToManipulate.localPosition = (IsActivated() ? localPositionOn : localPositionOff);
        }
    }
}
