/*
 * Base for timers; GetTime returns the current elapsed time value.
 */
using UnityEngine;

namespace BugAcademy
{
    public abstract class TimeCounter : MyMonoBehaviour
    {
        public abstract float GetTime();
    }
}
