/*
 * Destroys any TargetCow that touches the trigger with a solid collider and raises onCowDestroyed
 * once for each cow destroyed.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TargetCowArea : Area
    {
        public delegate void TargetCowAreaDelegate();
        public TargetCowAreaDelegate onCowDestroyed;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.isTrigger)
            {
                TargetCow targetCow = other.GetComponentInParent<TargetCow>();
                // The isDestroyed check keeps a cow with several colliders from being counted
                // twice.
                if (targetCow != null && !targetCow.dynamicObject.isDestroyed)
                {
                    targetCow.dynamicObject.Destroy();

                    if (onCowDestroyed != null)
                    {
                        onCowDestroyed();
                    }
                }
            }
        }
    }
}
