/*
 * Shows a star requirement and, every frame, activates its listed objects when the collected total
 * reaches it or deactivates them below it; for example, stars 10 with 9 collected passes false.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BugAcademy
{
    public class StarsSign : MyMonoBehaviour
    {
        public int stars;
        public TMP_Text text;
        public List<ActiveObject> activeObjects;

        private void Update()
        {
            text.text = stars.ToString();

            bool starsReached = GameProgress.Instance.stars >= stars;
            foreach (ActiveObject activeObject in activeObjects)
            {
                activeObject.Activate(starsReached);
            }
        }
    }
}
