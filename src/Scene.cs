using UnityEngine;
using UnityEngine.Audio;

namespace BugAcademy
{
	/// <summary>
	/// Base of every scene controller: the global pause flag, the transition panels and the scene
	/// name of a level.
	/// </summary>
	public class Scene : MyMonoBehaviour
	{
		/// <summary>
		/// Set while a menu panel is open in a playable scene; every scene starts unpaused.
		/// </summary>
		public static bool paused = false;

		private static bool settingsLoaded = false;

		public AnimatedPanels animatedPanels;
		public AudioMixer audioMixer;

		protected virtual void Awake()
		{
			// The saved settings are applied once, when the first scene of the game wakes up.
			if (!settingsLoaded)
			{
				settingsLoaded = true;
				Settings.LoadControls();
				Screen.fullScreen = Settings.LoadFullScreen();
				QualitySettings.SetQualityLevel(Settings.LoadQuality());
				QualitySettings.vSyncCount = Settings.LoadVSync();
				Resolution resolution = Settings.LoadResolution();
				Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
				if (audioMixer != null)
					Settings.LoadVolumes(audioMixer);
			}
			// Steam's call results (the leaderboards') arrive through the SteamManager's frames.
			SteamManager steamManager = SteamManager.instance;
			// The menu that paused the previous scene went with it.
			paused = false;
			if (animatedPanels == null)
				animatedPanels = FindObjectOfType<AnimatedPanels>();
			if (animatedPanels == null)
				animatedPanels = gameObject.AddComponent<AnimatedPanels>();
		}

		protected virtual void Start()
		{
			// A scene is activated behind a closed iris, so it opens the iris first.
			animatedPanels.PlayIrisOut();
		}

		/// <summary>
		/// The scene of a level is named after its id, e.g. "Hub_Main" or "Fly_Tutorial".
		/// </summary>
		public static string GetLevelSceneName(LevelScene.LevelID levelId)
		{
			return levelId.ToString();
		}
	}
}
