/*
 * Defines a sound as a list of clips with a base volume, a duration and a Type tag; PlayAtPoint
 * plays one randomly chosen clip at a world position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class Sound : MyMonoBehaviour
    {
        public enum Type
        {
            None = 0,
            Hit = 1000,
            Wing = 2000,
            Grab = 3000,
            Moo = 4000,
        }

        public List<AudioClip> audioClips;
        public Type type;
        public float volume = 1;
        public float duration = 0.1f;

        public void PlayAtPoint(Vector3 position, float volume)
        {
            AudioClip audioClip = GetRandomAudioClip();
            if (audioClip != null)
            {
                // The base volume is multiplied by the caller's and clamped to 0..1: base 0.8 with
                // a request of 1.5 plays at 1.
                AudioSource.PlayClipAtPoint(audioClip, position, Mathf.Max(0f, Mathf.Min(1f, this.volume * volume)));
            }
        }

        private AudioClip GetRandomAudioClip()
        {
            if (audioClips != null && audioClips.Count > 0)
            {
                return audioClips[Random.Range(0, audioClips.Count)];
            }
            return null;
        }
    }
}
