/*
 * Swings rotation around the Awake angles by amplitude times a sine over period seconds; with no
 * phase offset, instances with the same period move in step.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SinRotation : MyMonoBehaviour
    {
        public Vector3 amplitude;
        public float period;

        private Vector3 startAngles;

        private void Awake()
        {
            startAngles = transform.eulerAngles;
        }

        private void Update()
        {
            transform.eulerAngles = startAngles + amplitude * Mathf.Sin((Time.time / period) * Mathf.PI * 2f);
        }
    }
}
