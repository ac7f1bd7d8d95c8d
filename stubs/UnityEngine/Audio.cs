// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (engine placeholder): no sound is output; a source holds
// its values and counts as playing from Play() until Stop() or, unless looping, until the clip length / pitch has passed
// in game time (Time.time). Clips are blank placeholders carrying only their sizes.

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float clipTime, startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float spatialBlend { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Length => clip != null ? clip.length : 0f;

		/// Playback position in the clip, in seconds.
		public float time
		{
			get
			{
				if (!playing)
					return clipTime;
				float t = clipTime + (Time.time - startedAt) * Mathf.Abs(pitch);
				return Length <= 0f ? 0f : loop ? t % Length : Mathf.Min(t, Length);
			}
			set { clipTime = value; startedAt = Time.time; }
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
					return false;
				return loop || pitch == 0f || clipTime + (Time.time - startedAt) * Mathf.Abs(pitch) < Length;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			clipTime = 0f;
			startedAt = Time.time;
		}

		public void Stop()
		{
			playing = false;
			clipTime = 0f;
		}

		/// Plays the clip from a temporary object at position; the object is destroyed once the clip has ended.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip == null)
				return;
			GameObject gameObject = new GameObject("One shot audio");
			gameObject.transform.position = position;
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.spatialBlend = 1f;
			source.Play();
			Destroy(gameObject, clip.length);
		}
	}
}
