/*
 * Plays or stops this GameObject's ParticleSystem whenever its ActiveObject state changes, after
 * the base Activate runs.
 */
using UnityEngine;

namespace BugAcademy
{
    public class ParticleSystemActiveObject : ActiveObject
    {
        protected ParticleSystem particleSystem;

        void Awake()
        {
            particleSystem = GetComponent<ParticleSystem>();
        }

        public override void Activate(bool activate)
        {
            base.Activate(activate);
            // Awake leaves this null when no ParticleSystem is attached, so only the base
            // activation happens.
            if (particleSystem != null)
            {
                if (activate)
                    particleSystem.Play();
                else
                    particleSystem.Stop();
            }
        }
    }
}
