/*
 * Shows a Steam leaderboard for one level through a chain of asynchronous Steam calls. Start finds
 * or creates the board, with sort and display types chosen from the level's score mode. The find
 * result uploads the player's saved score when the level has progress, and then downloads entries.
 * Two separate downloads fetch the top rows and the player's own row. Each sets its own loaded
 * flag, and the rows are filled only once both have arrived, in whichever order they finish.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.EventSystems;
using TMPro;

namespace BugAcademy
{
	public class Leaderboard : MyMonoBehaviour
	{
		public LevelScene.LevelID levelId;
		
		public LeaderboardTextLine[] textLines;

		private SteamLeaderboard_t leaderboard;
		private LeaderboardEntry_t[] topEntries;
		private LeaderboardEntry_t userEntry;
		private string leaderboardName;
		private ELeaderboardSortMethod sortMethod;
		private ELeaderboardDisplayType displayType;

		private bool topEntriesLoaded;
		private bool userEntryLoaded;

		private void Start()
		{
			// A levelId of None falls back to the level currently in progress, so the board can be
			// fixed in the inspector or follow the current level.
			if (levelId == LevelScene.LevelID.None)
			{
				levelId = LevelProgress.currentLevelProgressID;
			}
			

			leaderboardName = LevelScene.SteamLeaderboardNameForLevelId(levelId);
			LevelProgress.ScoreMode scoreMode = LevelProgress.GetScoreMode(levelId);
			sortMethod = LeaderboardSortMethod(scoreMode);
			displayType = LeaderboardDisplayType(scoreMode);
			SteamAPICall_t handle = SteamUserStats.FindOrCreateLeaderboard(leaderboardName, sortMethod, displayType);
			CallResult<LeaderboardFindResult_t>.Create().Set(handle, OnFindLeaderboard);
		}

		private void OnFindLeaderboard(LeaderboardFindResult_t pCallback, bool failure)
		{
			Debug.Log("on find leaderboard: " + leaderboardName + ", " + CallbackToString(pCallback));
			leaderboard = pCallback.m_hSteamLeaderboard;

			LevelProgress levelProgress = GameProgress.Instance.GetLevelProgress(levelId);
			if (levelProgress != null)
			{
				// With no progress for the level there is nothing to upload, so entries are
				// downloaded directly.
				UploadLeaderboardScore(levelProgress.score);
			}
			else
			{
				DownloadLeaderboardEntries();
			}
		}

		public void UploadLeaderboardScore(int score)
		{
			// With KeepBest, Steam keeps the stored score unless the new one is better under the
			// board's sort order. The download follows in the upload callback, so it runs after
			// the upload has finished.
			SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
			CallResult<LeaderboardScoreUploaded_t>.Create().Set(handle, OnLeaderboardUploadScoreResult);
		}

		private void OnLeaderboardUploadScoreResult(LeaderboardScoreUploaded_t callback, bool failure)
		{
			Debug.Log("on leaderboard upload score: " + leaderboardName + ", " + CallbackToString(callback));
			DownloadLeaderboardEntries();
		}

		public void DownloadLeaderboardEntries()
		{
			// Requests as many top rows as there are text lines.
			SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, textLines.Length);
			CallResult<LeaderboardScoresDownloaded_t>.Create().Set(handle, OnLeaderboardTopDownloadScoresResult);

			// A range of 0 to 0 around the user asks for just the player's own entry.
			handle = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
			CallResult<LeaderboardScoresDownloaded_t>.Create().Set(handle, OnLeaderboardUserDownloadScoresResult);
		}

		private void OnLeaderboardTopDownloadScoresResult(LeaderboardScoresDownloaded_t callback, bool failure)
		{
			// With zero entries, topEntries keeps its earlier value and the log below loops over
			// nothing.
			if (callback.m_cEntryCount > 0)
			{
				topEntries = new LeaderboardEntry_t[callback.m_cEntryCount];
				for (int i = 0; i < callback.m_cEntryCount; i++)
				{
					SteamUserStats.GetDownloadedLeaderboardEntry(callback.m_hSteamLeaderboardEntries, i, out topEntries[i], null, 0);
				}
			}

			// Logged after the read: Steam frees the downloaded entries once each has been read.
			Debug.Log("on leaderboard top download: " + leaderboardName + ", " + CallbackToString(callback, topEntries));

			topEntriesLoaded = true;
			ShowEntries();
		}

		private void OnLeaderboardUserDownloadScoresResult(LeaderboardScoresDownloaded_t callback, bool failure)
		{
			SteamUserStats.GetDownloadedLeaderboardEntry(callback.m_hSteamLeaderboardEntries, 0, out userEntry, null, 0);

			Debug.Log("on leaderboard user download: " + leaderboardName + ", " + CallbackToString(callback, new[] { userEntry }));

			userEntryLoaded = true;
			ShowEntries();
		}

		private void ShowEntries()
		{
			if (topEntriesLoaded && userEntryLoaded)
			{
				if (topEntries != null)
				{
					// When there are fewer entries than rows, the remaining rows are left as they
					// were.
					for (int i = 0; i < topEntries.Length && i < textLines.Length; i++)
					{
						textLines[i].SetEntry(topEntries[i], displayType);
					}
				}

				// If the player ranks below the visible rows, the last row is overwritten with the
				// player's entry. With 10 rows and rank 57, row index 9 shows rank 57 in place of
				// rank 10.
				if (userEntry.m_nGlobalRank > textLines.Length)
				{
					textLines[textLines.Length - 1].SetEntry(userEntry, displayType);
				}
			}
		}

		/// <summary>
		/// Higher-is-better modes sort descending, so rank 1 holds the largest score. Every other
		/// mode, including lower-is-better times, sorts ascending.
		/// </summary>
		public static ELeaderboardSortMethod LeaderboardSortMethod(LevelProgress.ScoreMode scoreMode)
		{
			switch (scoreMode)
			{
				case LevelProgress.ScoreMode.TimeBackwardAndPoints:
				case LevelProgress.ScoreMode.TimeForwardHigherBetter:
				case LevelProgress.ScoreMode.Points:
					return ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending;

				default:
					return ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending;
			}
		}

		/// <summary>
		/// Only the two forward-time modes display as milliseconds; TimeBackwardAndPoints and the
		/// rest display as plain numbers.
		/// </summary>
		public static ELeaderboardDisplayType LeaderboardDisplayType(LevelProgress.ScoreMode scoreMode)
		{
			switch (scoreMode)
			{
				case LevelProgress.ScoreMode.TimeForwardHigherBetter:
				case LevelProgress.ScoreMode.TimeForwardLowerBetter:
					return ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds;

				default:
					return ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric;
			}
		}
	
		public static string CallbackToString(LeaderboardFindResult_t callback)
		{
			return "(" + callback.m_hSteamLeaderboard.ToString() + ")";
		}

		public static string CallbackToString(LeaderboardScoreUploaded_t callback)
		{
			return "(success: " + callback.m_bSuccess + ", changed: " + callback.m_bScoreChanged + ")";
		}

		/// <summary>
		/// Debug text listing each downloaded entry's persona name and score, from the entries
		/// already read out of the download.
		/// </summary>
		public static string CallbackToString(LeaderboardScoresDownloaded_t callback, LeaderboardEntry_t[] entries)
		{
			string result = "(count: " + callback.m_cEntryCount + ", entries: ";
			for (int i = 0; i < callback.m_cEntryCount; i++)
			{
				LeaderboardEntry_t leaderboardEntry = entries[i];

				result += SteamFriends.GetFriendPersonaName(leaderboardEntry.m_steamIDUser) + " " + leaderboardEntry.m_nScore + ", ";
			}

			return result + ")";
		}
	}
}
