// Stand-in for Steamworks.NET's CallResult<T>: receives the answer of one asynchronous Steam call when
// SteamAPI.RunCallbacks() runs.
using System;

namespace Steamworks
{
	public sealed class CallResult<T> where T : struct
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate m_Func;
		private SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T>(func);
		}

		public CallResult(APIDispatchDelegate func = null)
		{
			m_Func = func;
		}

		/// <summary>Waits for hAPICall (replacing any call waited for before); func replaces the handler when given.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				m_Func = func;
			if (m_Func == null)
				throw new Exception("CallResult function was null, you must either set it in the CallResult Constructor or via Set()");
			Cancel();
			m_hAPICall = hAPICall;
			if (hAPICall.m_SteamAPICall != SteamAPICall_t.Invalid.m_SteamAPICall)
				SteamAPI.RegisterCallResult(hAPICall, OnRunCallResult);
		}

		public bool IsActive()
		{
			return m_hAPICall.m_SteamAPICall != SteamAPICall_t.Invalid.m_SteamAPICall;
		}

		public void Cancel()
		{
			if (IsActive())
				SteamAPI.UnregisterCallResult(m_hAPICall);
			m_hAPICall = SteamAPICall_t.Invalid;
		}

		private void OnRunCallResult(object result)
		{
			m_hAPICall = SteamAPICall_t.Invalid;
			m_Func((T)result, false);
		}
	}
}
