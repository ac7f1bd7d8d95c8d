using UnityEngine;
using UnityEngine.Audio;
using Rewired;

namespace BugAcademy
{
	/// <summary>
	/// User options kept with PlayerPrefs; every Save writes them to disk at once. A Load without
	/// a saved value gives the default.
	/// </summary>
	public static class Settings
	{
		const string vibrationsKey = "Vibrations";
		const string fullScreenKey = "FullScreen";
		const string vSyncKey = "VSync";
		const string qualityKey = "Quality";
		const string resolutionWidthKey = "ResolutionWidth";
		const string resolutionHeightKey = "ResolutionHeight";
		const string controlsCountKey = "ControlsCount";
		const string controlsKey = "Controls";
		const string volumeSoundKey = "volume_sound";
		const string volumeMusicKey = "volume_music";

		/// <summary>
		/// Controller vibration, on by default.
		/// </summary>
		public static bool vibrations
		{
			get { return PlayerPrefs.GetInt(vibrationsKey, 1) == 1; }
			set { SaveInt(vibrationsKey, value ? 1 : 0); }
		}

		public static void SaveFullScreen(bool fullScreen)
		{
			SaveInt(fullScreenKey, fullScreen ? 1 : 0);
		}

		public static bool LoadFullScreen()
		{
			return PlayerPrefs.GetInt(fullScreenKey, 1) == 1;
		}

		public static void SaveVSync(int vSyncCount)
		{
			SaveInt(vSyncKey, vSyncCount);
		}

		public static int LoadVSync()
		{
			return PlayerPrefs.GetInt(vSyncKey, 1);
		}

		public static void SaveQuality(int qualityLevel)
		{
			SaveInt(qualityKey, qualityLevel);
		}

		/// <summary>
		/// Without a saved level the current quality level is kept.
		/// </summary>
		public static int LoadQuality()
		{
			return PlayerPrefs.GetInt(qualityKey, QualitySettings.GetQualityLevel());
		}

		public static void SaveResolution(int width, int height)
		{
			PlayerPrefs.SetInt(resolutionWidthKey, width);
			SaveInt(resolutionHeightKey, height);
		}

		/// <summary>
		/// Without a saved size the current screen resolution is given.
		/// </summary>
		public static Resolution LoadResolution()
		{
			if (!PlayerPrefs.HasKey(resolutionWidthKey) || !PlayerPrefs.HasKey(resolutionHeightKey))
			{
				return Screen.currentResolution;
			}
			Resolution resolution = new Resolution();
			resolution.width = PlayerPrefs.GetInt(resolutionWidthKey);
			resolution.height = PlayerPrefs.GetInt(resolutionHeightKey);
			return resolution;
		}

		/// <summary>
		/// Stores every controller map of player 0 (each one a line: controller type, controller
		/// id and the map's XML, which names its category and layout), replacing the last save.
		/// </summary>
		public static void SaveControls()
		{
			Rewired.Player player = ReInput.players.GetPlayer(0);
			int count = 0;
			foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
			{
				PlayerPrefs.SetString(controlsKey + count, (int)map.controllerType + "\t" + map.controllerId + "\t" + map.ToXmlString());
				count++;
			}
			SaveInt(controlsCountKey, count);
		}

		/// <summary>
		/// Puts the saved maps back on player 0; each replaces the map of the same category and
		/// layout on its controller. Called once at game start.
		/// </summary>
		public static void LoadControls()
		{
			Rewired.Player player = ReInput.players.GetPlayer(0);
			int count = PlayerPrefs.GetInt(controlsCountKey, 0);
			for (int i = 0; i < count; i++)
			{
				string[] parts = PlayerPrefs.GetString(controlsKey + i, "").Split('\t', 3);
				int controllerType, controllerId;
				if (parts.Length == 3 && int.TryParse(parts[0], out controllerType) && int.TryParse(parts[1], out controllerId))
				{
					player.controllers.maps.AddMapFromXml((ControllerType)controllerType, controllerId, parts[2]);
				}
			}
		}

		/// <summary>
		/// Puts the saved sound and music volumes back on the mixer (each is kept under its exposed
		/// parameter's name); a volume never saved leaves the mixer's value. Called once at game start.
		/// </summary>
		public static void LoadVolumes(AudioMixer audioMixer)
		{
			foreach (string key in new[] { volumeSoundKey, volumeMusicKey })
			{
				if (PlayerPrefs.HasKey(key))
					audioMixer.SetFloat(key, PlayerPrefs.GetFloat(key));
			}
		}

		private static void SaveInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}
}
