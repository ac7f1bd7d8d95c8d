/*
 * Each frame moves a rope length toward lengthMax while activated and toward lengthMin otherwise,
 * at speed units per second, and writes it to every spring joint as maxDistance with minDistance
 * 0. The sound plays only while the length is strictly between the limits, so it stops once an end
 * is reached.
 */
using UnityEngine;

namespace BugAcademy
{
    public class CraneActiveObject : ActiveObject
    {
        public SpringJoint[] springJoints;
        public float lengthMin, lengthMax, speed;
        private float length;
        public AudioActiveObject audioObject;

        protected override void Update()
        {
            base.Update();
            // Example: speed 2 and a 0.02 s frame change the length by 0.04. The clamp also pulls
            // the starting value of 0 up to lengthMin on the first frame.
            length = Mathf.Clamp(length + speed * Time.deltaTime * (IsActivated() ? 1 : -1), lengthMin, lengthMax);
            for (int i = 0; i < springJoints.Length; i++)
            {
                springJoints[i].minDistance = 0.0f;
                springJoints[i].maxDistance = length;
            }
            if (audioObject != null)
            {
                if (length > lengthMin && length < lengthMax)
                {
                    if (!audioObject.IsPlaying)
                        audioObject.Play();
                }
                else if (audioObject.IsPlaying)
                    audioObject.Stop();
            }
        }
    }
}
