using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Background music: one looping source, created on first use and kept across scenes. The
	/// clips are blank placeholders named after their MusicId.
	/// </summary>
	public class MusicManager : MyMonoBehaviour
	{
		public enum MusicId
		{
			None,
			Lobby,
			Muchy,
			Tutorial,
			Forest,
			City,
			Tower,
			Medieval,
			Night,
			Mines,
			Heist,
			Rocket,
			Fire,
			Race,
			Spring,
			Space,
		}

		private static MusicManager instance;

		private AudioSource audioSource;
		private MusicId musicId = MusicId.None;

		/// <summary>
		/// The same id keeps playing without a restart, another id switches the clip, None stops
		/// the music.
		/// </summary>
		public static void Play(MusicId musicId)
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject("MusicManager");
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<MusicManager>();
				instance.audioSource = gameObject.AddComponent<AudioSource>();
				instance.audioSource.playOnAwake = false;
				instance.audioSource.loop = true;
			}
			instance.PlayMusic(musicId);
		}

		private void PlayMusic(MusicId newMusicId)
		{
			if (newMusicId == MusicId.None)
			{
				audioSource.Stop();
			}
			else if (newMusicId != musicId || !audioSource.isPlaying)
			{
				if (newMusicId != musicId || audioSource.clip == null)
				{
					audioSource.clip = AudioClip.Create(newMusicId.ToString(), 44100 * 60, 2, 44100, false);
				}
				audioSource.Play();
			}
			musicId = newMusicId;
		}
	}
}
