// Stand-in for Steamworks.NET's SteamFriends and SteamUser: one local user (persona name from the environment
// variable STEAM_PERSONA_NAME, default "Player"); store overlay requests are recorded, nothing is bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUser
	{
		private static readonly CSteamID localUser = new CSteamID(76561197960265729UL);

		public static CSteamID GetSteamID()
		{
			return localUser;
		}
	}

	public static class SteamFriends
	{
		/// <summary>Stand-in record (not in Steamworks.NET): every ActivateGameOverlayToStore request of the run, in order.</summary>
		public static readonly List<KeyValuePair<AppId_t, EOverlayToStoreFlag>> overlayToStoreRequests = new List<KeyValuePair<AppId_t, EOverlayToStoreFlag>>();

		static SteamFriends()
		{
			EngineLoop.resetting += () => overlayToStoreRequests.Clear();
		}

		public static string GetPersonaName()
		{
			string name = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return steamIDFriend == SteamUser.GetSteamID() ? GetPersonaName() : "[unknown]";
		}

		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
		{
			overlayToStoreRequests.Add(new KeyValuePair<AppId_t, EOverlayToStoreFlag>(nAppID, eFlag));
		}
	}
}
