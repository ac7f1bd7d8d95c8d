/*
 * Moves any dynamic object whose solid collider enters the trigger to teleportTo's position; the
 * handler is virtual, so subclasses may override it.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(Collider))]
    public class TeleportArea : Area
    {
        public Transform teleportTo;

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger)
            {
                DynamicObject dynamicObject = other.GetComponentInParent<DynamicObject>();
                if (dynamicObject != null)
                {
                    dynamicObject.Move(teleportTo.position);
                }
            }
        }
    }
}
