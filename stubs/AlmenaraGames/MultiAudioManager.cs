// Stand-in for the Multi Audio Manager asset (namespace AlmenaraGames): AudioObject sound settings, MultiAudioSource (a
// GameObject with an AudioSource that follows a transform, with volume/pitch overrides and fade-out) and the static
// MultiAudioManager that starts sources, one per channel, and measures the blend at the nearest AudioListener.
using System.Collections.Generic;
using UnityEngine;

namespace AlmenaraGames
{
	public class AudioObject : ScriptableObject
	{
		public AudioClip[] clips = new AudioClip[0];
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		/// Full volume within minDistance of a listener, silent beyond maxDistance.
		public float minDistance = 1f;
		public float maxDistance = 20f;
		public float spatialBlend = 1f;

		/// One of the clips at random, or null when there are none.
		public AudioClip RandomClip()
		{
			return clips != null && clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
		}
	}

	public class MultiAudioSource : MonoBehaviour
	{
		AudioSource source;
		float fadeTime, fadeLeft;
		bool fading;

		public AudioObject AudioObject { get; private set; }
		public Transform TargetToFollow { get; set; }
		public int Channel { get; internal set; } = -1;
		public float VolumeOverride { get; set; } = 1f;
		public float PitchOverride { get; set; } = 1f;
		public bool IsPlaying => source != null && source.isPlaying;
		public float NearestListenerBlend => MultiAudioManager.GetNearestListenerBlendAt(AudioObject, transform.position);
		/// Volume the placeholder output is given: the override, faded, times the listener blend.
		public float OutputVolume => source != null ? source.volume : 0f;

		internal void Play(AudioObject audioObject, Transform targetToFollow)
		{
			AudioObject = audioObject;
			TargetToFollow = targetToFollow;
			VolumeOverride = audioObject.volume;
			PitchOverride = audioObject.pitch;
			source = gameObject.GetComponent<AudioSource>();
			if (source == null)
				source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = audioObject.RandomClip();
			source.loop = audioObject.loop;
			source.spatialBlend = audioObject.spatialBlend;
			Follow();
			Apply();
			source.Play();
		}

		void Follow()
		{
			if (TargetToFollow != null)
				transform.position = TargetToFollow.position;
		}

		void Apply()
		{
			float fade = fading && fadeTime > 0f ? Mathf.Clamp01(fadeLeft / fadeTime) : 1f;
			source.volume = VolumeOverride * fade * (AudioObject != null ? NearestListenerBlend : 0f);
			source.pitch = PitchOverride;
		}

		void Update()
		{
			if (source == null)
				return;
			Follow();
			if (fading)
			{
				fadeLeft -= Time.deltaTime;
				if (fadeLeft <= 0f)
				{
					Stop();
					return;
				}
			}
			Apply();
			if (!IsPlaying)
				Stop();
		}

		/// Stops the sound and frees the source (its object is destroyed).
		public void Stop()
		{
			fading = false;
			if (source == null)
				return;
			source.Stop();
			source = null;
			MultiAudioManager.Release(this);
			Destroy(gameObject);
		}

		/// Ramps the volume down to 0 over fadeOutTime seconds, then stops.
		public void FadeOut(float fadeOutTime)
		{
			if (fadeOutTime <= 0f)
			{
				Stop();
				return;
			}
			fading = true;
			fadeTime = fadeLeft = fadeOutTime;
		}
	}

	public class MultiAudioManager : MonoBehaviour
	{
		static readonly Dictionary<int, MultiAudioSource> channels = new Dictionary<int, MultiAudioSource>();

		static MultiAudioManager()
		{
			EngineLoop.resetting += channels.Clear;
		}

		/// Starts the audio object following targetToFollow; on a channel (not -1) it replaces the sound playing there.
		public static MultiAudioSource PlayAudioObject(AudioObject audioObject, int channel, Transform targetToFollow)
		{
			if (audioObject == null)
				return null;
			if (channel != -1)
			{
				MultiAudioSource current = GetAudioSourceAtChannel(channel);
				if (current != null)
					current.Stop();
			}
			GameObject gameObject = new GameObject("MultiAudioSource " + audioObject.name);
			MultiAudioSource source = gameObject.AddComponent<MultiAudioSource>();
			source.Channel = channel;
			source.Play(audioObject, targetToFollow);
			if (channel != -1)
				channels[channel] = source;
			return source;
		}

		/// The source playing on the channel, or null for -1 or none.
		public static MultiAudioSource GetAudioSourceAtChannel(int channel)
		{
			if (channel == -1 || !channels.TryGetValue(channel, out MultiAudioSource source))
				return null;
			if (source == null)
			{
				channels.Remove(channel);
				return null;
			}
			return source;
		}

		internal static void Release(MultiAudioSource source)
		{
			if (source.Channel != -1 && channels.TryGetValue(source.Channel, out MultiAudioSource current) && ReferenceEquals(current, source))
				channels.Remove(source.Channel);
		}

		/// 0..1 blend at position from the nearest enabled listener: 1 within minDistance, 0 beyond maxDistance, linear between.
		public static float GetNearestListenerBlendAt(AudioObject audioObject, Vector3 position)
		{
			float nearest = float.PositiveInfinity;
			foreach (AudioListener listener in Object.FindObjectsOfType<AudioListener>())
			{
				if (listener.enabled && listener.gameObject.activeInHierarchy)
					nearest = Mathf.Min(nearest, Vector3.Distance(listener.transform.position, position));
			}
			if (audioObject == null || float.IsPositiveInfinity(nearest))
				return 0f;
			if (nearest <= audioObject.minDistance)
				return 1f;
			if (nearest >= audioObject.maxDistance)
				return 0f;
			return 1f - (nearest - audioObject.minDistance) / (audioObject.maxDistance - audioObject.minDistance);
		}
	}
}
