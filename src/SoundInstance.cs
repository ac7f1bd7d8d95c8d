/*
 * Tracks one play of a Sound: the first Play starts it, later calls only advance a timer, and
 * HasEnded reports when that timer reaches the sound's duration. Update rearms the instance for
 * reuse.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SoundInstance
    {
        public Sound sound;
        public Vector3 position;
        public float volume;
        public bool played;
        public float time;

        public SoundInstance(Sound sound, Vector3 position, float volume)
        {
            Update(sound, position, volume);
        }

        public void Play()
        {
            if (!played && sound != null)
            {
                sound.PlayAtPoint(position, volume);
                played = true;
            }
            // Unscaled time, so the duration still runs out while the time scale is zero.
            time += Time.unscaledDeltaTime;
        }

        public void Update(Sound sound, Vector3 position, float volume)
        {
            this.sound = sound;
            this.position = position;
            this.volume = volume;
            this.played = false;
            this.time = 0;
        }

        public bool HasEnded()
        {
            return time >= sound.duration;
        }
    }
}
