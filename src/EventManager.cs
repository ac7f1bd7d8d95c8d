using System.Collections.Generic;
using UnityEngine.Events;

namespace BugAcademy
{
	/// <summary>
	/// Global event bus. A plain class, so instance is ready from plain classes and from any Awake.
	/// Listeners are kept per id as one combined delegate, so removing a new UnityAction over the
	/// same method removes the listener that was added.
	/// </summary>
	public class EventManager
	{
		public enum EventId
		{
			ControlsChanged,
			GameProgressChanged,
			LanguageChanged,
			QualityChanged,
			ResetControls,
		}

		public static EventManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new EventManager();
				}
				return _instance;
			}
		}
		private static EventManager _instance;

		private Dictionary<EventId, UnityAction> events = new Dictionary<EventId, UnityAction>();

		public void StartListening(EventId eventId, UnityAction listener)
		{
			UnityAction listeners;
			events.TryGetValue(eventId, out listeners);
			events[eventId] = listeners + listener;
		}

		public void StopListening(EventId eventId, UnityAction listener)
		{
			UnityAction listeners;
			if (events.TryGetValue(eventId, out listeners))
			{
				events[eventId] = listeners - listener;
			}
		}

		/// <summary>
		/// Calls the listeners registered when the event starts; a listener that stops or starts
		/// listening during the call changes only later triggers.
		/// </summary>
		public void TriggerEvent(EventId eventId)
		{
			UnityAction listeners;
			if (events.TryGetValue(eventId, out listeners) && listeners != null)
			{
				listeners();
			}
		}
	}
}
