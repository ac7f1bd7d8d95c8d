// Stand-in for Steamworks.NET's SteamUserStats: leaderboards kept in memory for the run (answered only from what
// was uploaded) and the local user's achievements. Answers arrive through CallResult<T> on SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private class Entry
		{
			public CSteamID user;
			public int score;
			public int[] details;
			public long uploadOrder;
		}

		private class Board
		{
			public SteamLeaderboard_t handle;
			public string name;
			public ELeaderboardSortMethod sortMethod;
			public readonly List<Entry> entries = new List<Entry>();

			public bool IsBetter(int score, int than)
			{
				return sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending ? score > than : score < than;
			}

			/// <summary>Best first by the sort method; equal scores keep the earlier upload first.</summary>
			public void Sort()
			{
				entries.Sort((a, b) => a.score != b.score ? (IsBetter(a.score, b.score) ? -1 : 1) : a.uploadOrder.CompareTo(b.uploadOrder));
			}

			public int RankOf(CSteamID user)
			{
				return entries.FindIndex(e => e.user == user) + 1;
			}
		}

		/// <summary>A downloaded range: its entries, their details and the indices read so far.</summary>
		private class Download
		{
			public LeaderboardEntry_t[] entries;
			public int[][] details;
			public readonly HashSet<int> read = new HashSet<int>();
		}

		private static readonly List<Board> boards = new List<Board>();
		private static readonly Dictionary<ulong, Download> downloads = new Dictionary<ulong, Download>();
		private static readonly HashSet<string> achievements = new HashSet<string>();
		private static ulong lastDownload;
		private static long lastUpload;

		static SteamUserStats()
		{
			EngineLoop.resetting += () =>
			{
				boards.Clear();
				downloads.Clear();
				achievements.Clear();
				lastDownload = 0;
				lastUpload = 0;
			};
		}

		private static Board Find(SteamLeaderboard_t hSteamLeaderboard)
		{
			return boards.Find(b => b.handle.m_SteamLeaderboard == hSteamLeaderboard.m_SteamLeaderboard);
		}

		/// <summary>Answers LeaderboardFindResult_t; a new board takes the given settings, an existing one keeps its own.</summary>
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
		{
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			if (!string.IsNullOrEmpty(pchLeaderboardName))
			{
				Board board = boards.Find(b => b.name == pchLeaderboardName);
				if (board == null)
				{
					board = new Board { handle = new SteamLeaderboard_t((ulong)boards.Count + 1), name = pchLeaderboardName, sortMethod = eLeaderboardSortMethod };
					boards.Add(board);
				}
				result.m_hSteamLeaderboard = board.handle;
				result.m_bLeaderboardFound = 1;
			}
			return SteamAPI.QueueResult(result);
		}

		/// <summary>
		/// Uploads the local user's score and answers LeaderboardScoreUploaded_t. KeepBest keeps the better of the
		/// stored and new score by the board's sort; ForceUpdate replaces it.
		/// </summary>
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			Board board = Find(hSteamLeaderboard);
			if (board != null)
			{
				CSteamID user = SteamUser.GetSteamID();
				result.m_nGlobalRankPrevious = board.RankOf(user);
				Entry entry = board.entries.Find(e => e.user == user);
				bool changed;
				if (entry == null)
				{
					entry = new Entry { user = user };
					board.entries.Add(entry);
					changed = true;
				}
				else if (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest)
					changed = board.IsBetter(nScore, entry.score);
				else
					changed = nScore != entry.score;
				if (changed || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate)
				{
					int count = pScoreDetails == null ? 0 : Math.Clamp(cScoreDetailsCount, 0, pScoreDetails.Length);
					entry.details = new int[count];
					Array.Copy(pScoreDetails ?? new int[0], entry.details, count);
				}
				if (changed)
				{
					entry.score = nScore;
					entry.uploadOrder = ++lastUpload;
					board.Sort();
				}
				result.m_bSuccess = 1;
				result.m_bScoreChanged = (byte)(changed ? 1 : 0);
				result.m_nGlobalRankNew = board.RankOf(user);
			}
			return SteamAPI.QueueResult(result);
		}

		/// <summary>
		/// Answers LeaderboardScoresDownloaded_t with the stored entries in the board's order: Global takes ranks
		/// nRangeStart..nRangeEnd (1-based, inclusive), GlobalAroundUser the ranks at those offsets from the local
		/// user's rank (none when the user has no entry).
		/// </summary>
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
			List<int[]> details = new List<int[]>();
			Board board = Find(hSteamLeaderboard);
			if (board != null)
			{
				int first = nRangeStart, last = nRangeEnd;
				if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
				{
					int rank = board.RankOf(SteamUser.GetSteamID());
					first = rank == 0 ? 1 : rank + nRangeStart;
					last = rank == 0 ? 0 : rank + nRangeEnd;
				}
				for (int rank = Math.Max(first, 1); rank <= Math.Min(last, board.entries.Count); rank++)
				{
					Entry entry = board.entries[rank - 1];
					entries.Add(new LeaderboardEntry_t { m_steamIDUser = entry.user, m_nGlobalRank = rank, m_nScore = entry.score, m_cDetails = entry.details.Length });
					details.Add((int[])entry.details.Clone());
				}
			}
			lastDownload++;
			downloads[lastDownload] = new Download { entries = entries.ToArray(), details = details.ToArray() };
			LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload), m_cEntryCount = entries.Count };
			return SteamAPI.QueueResult(result);
		}

		/// <summary>
		/// Reads entry index of a download (and up to cDetailsMax details); past the end the entry stays default and false is
		/// returned. As in Steam, the download is freed once each of its entries has been read, and reads then fail.
		/// </summary>
		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = default(LeaderboardEntry_t);
			Download download;
			if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out download) || index < 0 || index >= download.entries.Length)
				return false;
			pLeaderboardEntry = download.entries[index];
			if (pDetails != null)
			{
				int[] details = download.details[index];
				Array.Copy(details, pDetails, Math.Min(Math.Min(cDetailsMax, pDetails.Length), details.Length));
			}
			download.read.Add(index);
			if (download.read.Count == download.entries.Length)
				downloads.Remove(hSteamLeaderboardEntries.m_SteamLeaderboardEntries);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (string.IsNullOrEmpty(pchName))
				return false;
			achievements.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = pchName != null && achievements.Contains(pchName);
			return !string.IsNullOrEmpty(pchName);
		}

		/// <summary>Set achievements are kept for the run; there is no server to send them to.</summary>
		public static bool StoreStats()
		{
			return true;
		}
	}
}
