/*
 * Each frame, turns the object toward the main camera's position and then clears its local roll
 * (z) angle.
 */
using UnityEngine;

namespace BugAcademy
{
    public class BilboardSprite : MonoBehaviour
    {
        private void Update()
        {
            transform.LookAt(Camera.main.transform.position, -Vector3.up);

            Vector3 angles = transform.localEulerAngles;
            angles.z = 0;
            transform.localEulerAngles = angles;
        }
    }
}
