/*
 * Switches on when every listed ActiveObject reports activated. It recounts them each frame, drops
 * destroyed entries and can show progress as count/total.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BugAcademy
{
    public class CombineActivator : Activator
    {
        public List<ActiveObject> activeObjects;
        public TMP_Text text;
        public int activeCount { get; private set; }

        bool activeOld = false;
        void Update()
        {
            activeCount = 0;
            for (int i = 0; i < activeObjects.Count; i++)
            {
                if (activeObjects[i] == null)
                {
                    activeObjects.RemoveAt(i);
                    i--;
                }
                else if (activeObjects[i].IsActivated())
                {
                    activeCount++;
                }
            }
            // An empty list gives 0 >= 0, so it counts as active.
            bool active = activeCount >= activeObjects.Count;

            if (active != activeOld)
            {
                // Fires only on a change of state.
                Activate(active);
                activeOld = active;
            }

            if (text != null)
            {
                // For example, two of three activated shows 2/3.
                text.text = "" + activeCount + '/' + activeObjects.Count;
            }
        }
    }
}
