// Stand-in for UnityEngine.Events (engine core): UnityAction delegates and UnityEvent / UnityEvent<T0> with runtime
// listeners (AddListener, Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Listeners are only ever added in this stub; Unity also has RemoveListener and
		/// RemoveAllListeners.
		/// </summary>
		internal readonly List<Delegate> m_listeners = new List<Delegate>();

		protected void Add(Delegate call)
		{
			if (call != null)
				m_listeners.Add(call);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void Invoke()
		{
			foreach (Delegate d in m_listeners.ToArray())
				((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in m_listeners.ToArray())
				((UnityAction<T0>)d)(arg0);
		}
	}
}
