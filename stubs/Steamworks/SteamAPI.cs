// Stand-in for Steamworks.NET's SteamAPI: no Steam client; the in-memory Steam calls queue their answers here
// and RunCallbacks hands them to the CallResult waiting for each.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		private class Completed
		{
			public ulong call;
			public object result;
		}

		private static ulong lastCall;
		private static readonly List<Completed> completed = new List<Completed>();
		private static readonly Dictionary<ulong, Action<object>> waiting = new Dictionary<ulong, Action<object>>();

		static SteamAPI()
		{
			EngineLoop.resetting += () =>
			{
				lastCall = 0;
				completed.Clear();
				waiting.Clear();
			};
		}

		public static bool Init()
		{
			return true;
		}

		/// <summary>
		/// Delivers the answers of calls made before this run to their CallResults (calls made from a handler
		/// answer on the next run). An answer nobody waits for yet is kept until a CallResult is set for it.
		/// </summary>
		public static void RunCallbacks()
		{
			foreach (Completed done in completed.ToArray())
			{
				Action<object> dispatch;
				if (waiting.TryGetValue(done.call, out dispatch))
				{
					waiting.Remove(done.call);
					completed.Remove(done);
					try
					{
						dispatch(done.result);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		internal static SteamAPICall_t QueueResult(object result)
		{
			lastCall++;
			completed.Add(new Completed { call = lastCall, result = result });
			return new SteamAPICall_t(lastCall);
		}

		internal static void RegisterCallResult(SteamAPICall_t call, Action<object> dispatch)
		{
			waiting[call.m_SteamAPICall] = dispatch;
		}

		internal static void UnregisterCallResult(SteamAPICall_t call)
		{
			waiting.Remove(call.m_SteamAPICall);
		}
	}
}
