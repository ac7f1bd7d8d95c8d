/*
 * Formats one leaderboard row into rank, player name and score texts, either from plain strings or
 * from a Steam entry using the board's display type.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace BugAcademy
{
	public class LeaderboardTextLine : MyMonoBehaviour
	{
		public TMP_Text textNo;
		public TMP_Text textName;
		public TMP_Text textScore;

		public void SetEntry(string number, string name, string score)
		{
			textNo.text = number;
			textName.text = name;
			textScore.text = score;
		}

		public void SetEntry(Steamworks.LeaderboardEntry_t entry, Steamworks.ELeaderboardDisplayType displayType)
		{
			// Ranks from 10000 up get digit grouping with spaces, so 12345 shows as "12 345." when
			// the culture's group separator is a comma.
			textNo.text = (entry.m_nGlobalRank >= 10000) ? entry.m_nGlobalRank.ToString("0,0").Replace(",", " ") : entry.m_nGlobalRank.ToString();
			textNo.text += ".";

			textName.text = Steamworks.SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);

			if (displayType == Steamworks.ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeSeconds)
			{
				int seconds = Mathf.Max(entry.m_nScore, 0);
				textScore.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("D2");
			}
			else if (displayType == Steamworks.ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds)
			{
				// Negative scores clamp to 0. For example, 83456 ms gives 83 s and reads 1:23.456.
				int milliseconds = Mathf.Max(entry.m_nScore, 0);
				int seconds = milliseconds / 1000;
				textScore.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("D2") + "." + (milliseconds % 1000).ToString("D3");
			}
			else
			{
				textScore.text = entry.m_nScore.ToString();
			}
		}
	}
}
