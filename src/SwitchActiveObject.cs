/*
 * Activation shows objectsOn and hides objectsOff; deactivation does the reverse. With a
 * non-negative onDuration, the object turns itself off that many seconds after activation; the
 * default of -1 never does.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
    public class SwitchActiveObject : ActiveObject
    {
        public List<GameObject> objectsOff, objectsOn;
        public float onDuration = -1.0f;
        private float onTime;

        public override void Activate(bool activate)
        {
            base.Activate(activate);

            // While disabled or inactive the lists are left unchanged and the timer is not
            // restarted, though the base state still changes.
            if (base.enabled && base.gameObject.activeInHierarchy)
            {
                foreach (GameObject obj in objectsOff)
                {
                    if (obj != null && obj.activeSelf != !IsActivated())
                        obj.SetActive(!IsActivated());
                }
                foreach (GameObject obj in objectsOn)
                {
                    if (obj != null && obj.activeSelf != IsActivated())
                        obj.SetActive(IsActivated());
                }

                if (IsActivated())
                    onTime = Time.time;
            }
        }

        protected override void Update()
        {
            base.Update();
            // An onDuration of 0 turns off on the first later frame.
            if (IsActivated() && onDuration >= 0.0f && onTime + onDuration < Time.time)
                Activate(false);
        }
    }
}
