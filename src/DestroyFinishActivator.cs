/*
 * Finishes a level once enough listed objects have been destroyed, detected by their list entries
 * comparing equal to null after Unity destroys them. While an onFinish handler is set, Update
 * recounts from zero each frame and calls it whenever the count reaches threshold.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class DestroyFinishActivator : FinishActivator
    {
        public List<GameObject> existingObjects;
        public int threshold;
        public int destroyedCount { get; private set; }

        private void Update()
        {
            if (onFinish != null)
            {
                destroyedCount = 0;
                if (existingObjects != null)
                {
                    for (int i = 0; i < existingObjects.Count; i++)
                    {
                        if (existingObjects[i] == null)
                        {
                            destroyedCount++;
                        }
                    }
                }
                if (destroyedCount >= threshold)
                {
                    onFinish();
                }
            }
        }

        public override string GetLabelText()
        {
            // Clamped so the label reads, for example, 5/5 rather than 6/5.
            return Mathf.Min(destroyedCount, threshold).ToString() + "/" + threshold;
        }
    }
}
