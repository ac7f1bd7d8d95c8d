/*
 * Spins its object about the local Y axis at rotationSpeed degrees per second; the default 18
 * gives one full turn every 20 seconds.
 */
using UnityEngine;

namespace BugAcademy
{
    public class RotateObject : MonoBehaviour
    {
        public float rotationSpeed = 18.0f;

        private void Update()
        {
            transform.localEulerAngles += new Vector3(0.0f, rotationSpeed * Time.deltaTime, 0.0f);
        }
    }
}
