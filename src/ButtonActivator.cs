/*
 * Makes a physically pushed part act as a switch. Each frame it measures how far pressGameObject
 * has moved from its starting local position. It reports on while that travel passes
 * pressActivationVector on every nonzero axis, and calls Activate only when the state changes.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ButtonActivator : Activator
    {
        public GameObject pressGameObject;

        public Vector3 pressActivationVector = new Vector3(0, -0.3f, 0);
        Vector3 pressStartPosition;

        Rigidbody pressRigidBody;

        void Awake()
        {
            pressStartPosition = pressGameObject.transform.localPosition;
            pressRigidBody = pressGameObject.GetComponent<Rigidbody>();
        }

        bool prevActive = false;
        void Update()
        {
            Vector3 displacement = pressGameObject.transform.localPosition - pressStartPosition;

            // A zero axis is ignored; otherwise travel must go beyond the value in that value's
            // direction. With the default (0, -0.3, 0), the press must sink more than 0.3 units.
            bool active = (pressActivationVector.x == 0
                                || (pressActivationVector.x > 0 && displacement.x > pressActivationVector.x)
                                || (pressActivationVector.x < 0 && displacement.x < pressActivationVector.x)) &&
                                (pressActivationVector.y == 0
                                || (pressActivationVector.y > 0 && displacement.y > pressActivationVector.y)
                                || (pressActivationVector.y < 0 && displacement.y < pressActivationVector.y)) &&
                                (pressActivationVector.z == 0
                                || (pressActivationVector.z > 0 && displacement.z > pressActivationVector.z)
                                || (pressActivationVector.z < 0 && displacement.z < pressActivationVector.z));

            if (active != prevActive)
            {
                Activate(active);
            }

            prevActive = active;
        }

        void FixedUpdate()
        {
            // Wakes the press body whenever physics lets it sleep, so it keeps being simulated.
            if (pressRigidBody.IsSleeping())
            {
                pressRigidBody.WakeUp();
            }
        }
    }
}
