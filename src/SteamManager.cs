using UnityEngine;
using Steamworks;

namespace BugAcademy
{
	/// <summary>
	/// Steam helpers. The first use creates a hidden object kept across scenes whose Update runs
	/// SteamAPI.RunCallbacks once a frame, so call results (the leaderboards') arrive.
	/// </summary>
	public class SteamManager : MyMonoBehaviour
	{
		/// <summary>
		/// Setting: Steam app id of the full game, whose store page the demo opens.
		/// </summary>
		public static uint fullVersionAppId = 1000000;

		public static SteamManager instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject gameObject = new GameObject("SteamManager");
					DontDestroyOnLoad(gameObject);
					_instance = gameObject.AddComponent<SteamManager>();
				}
				return _instance;
			}
		}
		private static SteamManager _instance;

		private void Awake()
		{
			SteamAPI.Init();
		}

		private void Update()
		{
			SteamAPI.RunCallbacks();
		}

		/// <summary>
		/// A null id (a level without an achievement) is ignored; an achievement already unlocked
		/// is not stored again.
		/// </summary>
		public static void SetAchievement(string achievementId)
		{
			if (instance != null && achievementId != null)
			{
				bool achieved;
				if (!SteamUserStats.GetAchievement(achievementId, out achieved) || !achieved)
				{
					SteamUserStats.SetAchievement(achievementId);
					SteamUserStats.StoreStats();
				}
			}
		}

		public static string GetUserName()
		{
			return instance != null ? SteamFriends.GetPersonaName() : string.Empty;
		}

		public static void OpenFullVersionStorePage()
		{
			if (instance != null)
			{
				SteamFriends.ActivateGameOverlayToStore(new AppId_t(fullVersionAppId), EOverlayToStoreFlag.k_EOverlayToStoreFlag_None);
			}
		}
	}
}
