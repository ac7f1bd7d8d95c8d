/*
 * Keeps one on/off state that callers set through Activate and read through IsActivated. Inspector
 * flags can pin the state on, latch it once it turns on, or invert what is read. The static
 * overload applies one value to every non-null entry of a list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
    public class ActiveObject : MyMonoBehaviour
    {
        [Header("Active Object")]

        public bool alwaysActivated;
        public bool dontDeactivate;
        public bool invert;

        private bool _isActivated;

        protected virtual void Update()
        {
            // Re-asserts the pinned state on any frame where the reading is off.
            if (alwaysActivated && !IsActivated())
            {
                Activate(true);
            }
        }

        public virtual void Activate(bool activate)
        {
            // With dontDeactivate set, a true state latches and later false calls leave it true.
            // Otherwise the state is the argument, forced true by alwaysActivated.
            _isActivated = _isActivated && dontDeactivate ? true : activate || alwaysActivated;
        }

        public bool IsActivated()
        {
            // invert flips only the value that is read. The stored state stays as it is.
            return invert ? !_isActivated : _isActivated;
        }

        public static void Activate(bool activate, List<ActiveObject> activeObjects)
        {
            if (activeObjects != null)
            {
                foreach (ActiveObject ao in activeObjects)
                {
                    if (ao != null)
                    {
                        ao.Activate(activate);
                    }
                }
            }
        }
    }
}
