/*
 * Base for level-finish conditions: subclasses call onFinish when their condition is met and
 * supply a progress label.
 */
using UnityEngine;

namespace BugAcademy
{
    public abstract class FinishActivator : MyMonoBehaviour
    {
        public delegate void FinishDelegate();
        public FinishDelegate onFinish;

        public abstract string GetLabelText();

    }
}
