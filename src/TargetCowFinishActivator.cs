/*
 * Finishes once max cows have been destroyed in the target area: each destruction increments
 * current and plays a sound. After the goal is reached, Update waits one second of frame time and
 * then calls onFinish on every frame.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TargetCowFinishActivator : FinishActivator
    {
        public TargetCowArea targetCowArea;
        public float max;
        public float current { get; private set; }
        public AudioActiveObject auidoObject;
        /// <summary>
        /// One-second delay, counted down only after the goal is met.
        /// </summary>
        private float timer = 1f;

        private void Awake()
        {
            if (targetCowArea != null)
            {
                targetCowArea.onCowDestroyed += OnCowDestroyed;
            }
        }

        private void OnCowDestroyed()
        {
            current++;
            if (auidoObject != null)
            {
                auidoObject.Play(1f, 1f);
            }
        }

        private void Update()
        {
            if(current >= max)
            {
                timer -= Time.deltaTime;
            }

            if(timer <= 0)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            }
        }

        public override string GetLabelText()
        {
            return Mathf.Min(current, max).ToString() + "/" + max;
        }
    }
}
