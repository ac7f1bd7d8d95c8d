/*
 * Plays an AudioObject through MultiAudioManager: at Awake when playOnStart is set, whenever
 * Activate leaves the object activated, or on direct calls to Play. Play shares a channel with
 * other sources. It starts its own sound only if the channel's current source is missing, stopped
 * or clearly quieter, and it stops that source first. The last source started is kept in
 * audioSource. Volume, Pitch and IsPlaying read through it and report 0 or false once Stop,
 * FadeOut or a yielded Play has cleared it.
 */
using UnityEngine;
using AlmenaraGames;

namespace BugAcademy
{
    public class AudioActiveObject : ActiveObject
    {
        /// <summary>
        /// Each value is cast to int and handed to MultiAudioManager as the channel number;
        /// unnumbered members count on from the one before, so HitGeneric is 101 and FXMagnetPull
        /// is 312.
        /// </summary>
        public enum Channel
        {
            None = -1,          // Do not use channels
            HitBug = 100,       // Bugs hitting the floor and objects
            HitGeneric,         // Generic hits for all objects that are not a bug
            // Bug animations
            BugAwake = 200,
            BugGrab,
            BugBuzzing,
            BugSprint,
            BugTalk,
            BugMosquitoFluidFill,
            BugMosquitoFluidRelease,
            BugSleep,
            // FX
            FXDoor = 300,
            FXAnimal,
            FXGeneric,
            FXExitActivation,
            FXExplosion,
            FXFireExtinguisher,
            FXSplash,
            FXAlarm,
            FXShot,
            FXPoints,
            FXInflate,
            FXPipeEntry,
            FXMagnetPull
        }
        [HideInInspector] public MultiAudioSource audioSource;
        public AudioObject audioObject;
        public bool playOnStart;
        public bool pauseOnDisable;
        public bool dontStartAgainWhilePlaying;
        public Channel channel = Channel.None;

        private void Awake()
        {
            if (playOnStart)
                Play();
        }

        /// <summary>
        /// Deactivation does not stop the sound; each call that ends activated runs Play, which may
        /// start it again.
        /// </summary>
        public override void Activate(bool activate)
        {
            base.Activate(activate);
            if (IsActivated())
                Play();
        }

        public void Play(float volume = 1.0f, float pitch = 1.0f, Transform followTransform = null)
        {
            if (audioObject != null && base.enabled && base.gameObject.activeInHierarchy)
            {
                // Only this object's own last source is checked, so another object's sound on the
                // same channel does not block here.
                if (audioSource != null && audioSource.IsPlaying && dontStartAgainWhilePlaying)
                    return;
                if (followTransform == null)
                    followTransform = this.transform;
                MultiAudioSource channelSource = MultiAudioManager.GetAudioSourceAtChannel((int)channel);
                if (channelSource == null)
                {
                    this.audioSource = MultiAudioManager.PlayAudioObject(audioObject, (int)channel, followTransform);
                    this.audioSource.VolumeOverride = volume * this.audioObject.volume;
                    this.audioSource.PitchOverride = pitch * this.audioObject.pitch;
                }
                else
                {
                    float blend = MultiAudioManager.GetNearestListenerBlendAt(audioObject, followTransform.position);
                    // The channel's sound is replaced when it has stopped, or when twice its
                    // override times its listener blend is still below the new one's. Example:
                    // override 0.3 at blend 0.5 gives 0.3, against volume 1.0 × asset volume 0.8 ×
                    // blend 0.5 = 0.4, so it is replaced. Otherwise the old sound keeps the
                    // channel and audioSource is cleared.
                    if (!channelSource.IsPlaying || channelSource.VolumeOverride * channelSource.NearestListenerBlend * 2.0f < volume * audioObject.volume * blend)
                    {
                        channelSource.Stop();
                        this.audioSource = MultiAudioManager.PlayAudioObject(audioObject, (int)channel, followTransform);
                        this.audioSource.VolumeOverride = volume * this.audioObject.volume;
                        this.audioSource.PitchOverride = pitch * this.audioObject.pitch;
                    }
                    else
                        this.audioSource = null;
                }
            }
        }

        public void Stop()
        {
            if (audioSource != null)
                audioSource.Stop();
            this.audioSource = null;
        }

        public void FadeOut(float time = 0.25f)
        {
            if (audioSource != null)
                audioSource.FadeOut(time);
            this.audioSource = null;
        }

        public float Volume
        {
            // Reports the multiplier given to Play, not the raw override: an override of 0.4 on an
            // asset of volume 0.8 reads as 0.5, matching the setter's scaling.
            get { return (audioSource != null ? audioSource.VolumeOverride / Helper.No0(audioSource.AudioObject.volume) : 0.0f); }
            set { if (audioSource != null) audioSource.VolumeOverride = value * audioSource.AudioObject.volume; }
        }

        public float Pitch
        {
            get { return (audioSource != null ? audioSource.PitchOverride / Helper.No0(audioSource.AudioObject.pitch) : 0.0f); }
            set { if (audioSource != null) audioSource.PitchOverride = value * audioSource.AudioObject.pitch; }
        }

        public bool IsPlaying { get { return (audioSource != null ? audioSource.IsPlaying : false); } }

        private void OnEnable()
        {
            // A sound that OnDisable stopped is started again; Stop drops the source reference, so
            // IsPlaying is asked instead of the source.
            if (pauseOnDisable && playOnStart && !IsPlaying)
                Play();
        }
        /// <summary>
        /// The sound is stopped, not paused, and OnEnable starts it over only when playOnStart is
        /// also set.
        /// </summary>
        private void OnDisable()
        {
            if (pauseOnDisable && audioSource != null && audioSource.IsPlaying)
                Stop();
        }
    }
}
