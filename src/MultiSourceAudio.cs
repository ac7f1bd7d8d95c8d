/*
 * Merges several positional sound requests into one sound on the required AudioActiveObject.
 * Callers register or refresh a source by transform with Play and drop it with Stop. Each Update
 * places this object at the volume-weighted centre of the sources, sets a weighted pitch and the
 * loudest volume, and stops the sound when no source remains, the scene is paused or physics
 * auto-simulation is off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(AudioActiveObject))]
    public class MultiSourceAudio : MyMonoBehaviour
    {
        [HideInInspector]
        public AudioActiveObject audioActiveObject;

        private class SourceData
        {
            public float volume;
            public float pitch;
            public Transform transform;

            public SourceData(float volume, float pitch, Transform transform)
            {
                this.volume = volume;
                this.pitch = pitch;
                this.transform = transform;
            }
        }

        private List<SourceData> sources = new List<SourceData>();

        private void Awake()
        {
            audioActiveObject = GetComponent<AudioActiveObject>();
        }

        /// <summary>
        /// A zero volume acts as a stop, so no source stays registered without weight; a second
        /// call with the same transform updates that source rather than adding a duplicate.
        /// </summary>
        public void Play(float volume, float pitch, Transform transform)
        {
            if (volume == 0)
            {
                Stop(transform);
                return;
            }

            SourceData source = sources.FirstOrDefault(x => x.transform == transform);
            if (source != null)
            {
                source.volume = volume;
                source.pitch = pitch;
            }
            else
            {
                sources.Add(new SourceData(volume, pitch, transform));
            }
        }

        public void Stop(Transform transform)
        {
            sources.RemoveAll(x => x.transform == transform);
        }

        private void Update()
        {
            if (sources.Count > 0 && !Scene.paused && Physics.autoSimulation)
            {
                float maxVolume = 0;
                float totalVolume = 0;
                float averagePitch = 0;
                Vector3 averagePosition = Vector3.zero;
                foreach (SourceData sourceData in sources)
                {
                    // Sources whose transform was destroyed are skipped here but stay in the list
                    // until Stop removes them.
                    if (sourceData.transform != null)
                    {
                        maxVolume = Mathf.Max(maxVolume, sourceData.volume);
                        totalVolume += sourceData.volume;
                        averagePitch += sourceData.pitch * sourceData.volume;
                        averagePosition += sourceData.transform.position * sourceData.volume;
                    }
                }
                // Volume-weighted means: sources at volume 0.2 and 0.6 with pitches 1 and 2 give a
                // pitch of (0.2·1 + 0.6·2) / 0.8 = 1.75, closer to the louder one.
                averagePitch /= Helper.No0(totalVolume, 1);
                averagePosition /= Helper.No0(totalVolume, 1);

                transform.position = averagePosition;
                // Play is called only when the sound is idle; while it runs, volume and pitch are
                // changed in place so it is not restarted every frame.
                if (!audioActiveObject.IsPlaying)
                {
                    audioActiveObject.Play(maxVolume, averagePitch, transform);
                }
                else
                {
                    audioActiveObject.Volume = maxVolume;
                    audioActiveObject.Pitch = averagePitch;
                }
            }
            else
            {
                audioActiveObject.Stop();
            }
        }
    }
}
