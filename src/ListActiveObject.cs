/*
 * Forwards the activate argument unchanged to each non-null object in the list, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class ListActiveObject : ActiveObject
    {
        public List<ActiveObject> activeObjects;

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            foreach (ActiveObject obj in activeObjects)
            {
                if (obj != null)
                    obj.Activate(activate);
            }
        }
    }
}
