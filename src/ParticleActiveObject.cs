/*
 * Starts the particle system on activation and stops it on deactivation. With a positive duration
 * it also stops it that many seconds after the latest activation.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ParticleActiveObject : ActiveObject
    {
        public ParticleSystem particles;
        public float duration = -1.0f;
        private float time;

        public override void Activate(bool activate)
        {
            base.Activate(activate);

            if (particles != null)
            {
                if (IsActivated())
                {
                    if (!particles.isPlaying)
                        particles.Play();
                    // The timer restarts on every activation, even when already playing, so
                    // repeated activations extend the run.
                    time = Time.time;
                }
                else if (particles.isPlaying)
                    particles.Stop();
            }
        }

        protected override void Update()
        {
            base.Update();
            // Stopping here leaves the activation state unchanged.
            if (particles != null && particles.isPlaying && duration > 0.0f && Time.time - time > duration)
                particles.Stop();
        }
    }
}
