// Stand-in for UnityEngine.Video.VideoPlayer (engine placeholder): no video is decoded; the player keeps its values and, while
// playing, its time advances with game time (looping over length when that is known).
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		readonly Dictionary<ushort, float> trackVolumes = new Dictionary<ushort, float>();
		bool started, paused;
		double position;
		float since = Time.time;

		public bool playOnAwake { get; set; } = true;
		public bool isLooping { get; set; } = true;
		/// Length of the video in seconds (0 for the blank placeholder).
		public double length { get; set; }

		/// Playing until paused or stopped; a player left to playOnAwake counts as started.
		public bool isPlaying => (started || playOnAwake) && !paused;
		public bool isPaused => paused;

		public double time
		{
			get
			{
				double t = position + (isPlaying ? Time.time - since : 0f);
				return length > 0 ? (isLooping ? t % length : System.Math.Min(t, length)) : t;
			}
			set { position = value; since = Time.time; }
		}

		public void Play()
		{
			if (!isPlaying)
				since = Time.time;
			started = true;
			paused = false;
		}

		public void Pause()
		{
			position = time;
			paused = true;
			started = true;
		}

		public void SetDirectAudioVolume(ushort trackIndex, float volume) { trackVolumes[trackIndex] = volume; }
		public float GetDirectAudioVolume(ushort trackIndex) { return trackVolumes.TryGetValue(trackIndex, out float v) ? v : 1f; }
	}
}
