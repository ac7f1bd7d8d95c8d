/*
 * Moves its object back and forth around its starting position along a sine wave with the given
 * amplitude and period in seconds.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SelectLevelCameraSlide : MyMonoBehaviour 
    {
        public Vector3 amplitude;
        public float period;

        private Vector3 originalPosition; 
        private float startTime;

        protected void Awake()
        {
            originalPosition = transform.position;
            // Used as a phase offset: the Awake time plus a random part of one period, so
            // instances start at different points of the wave.
            startTime = Time.time + Random.Range(0f, period);
        }

        protected void Start()
        {
            SetPosition();
        }

        protected void Update()
        {
            SetPosition();
        }

        private void SetPosition()
        {
            float wave = Mathf.Sin((Time.time + startTime) * Mathf.PI * 2 / period);
            transform.position = originalPosition + amplitude * wave;
        }
    }
}
