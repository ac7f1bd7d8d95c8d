// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package): keeps the selected GameObject, sends
// select/deselect on changes and runs its input module every frame. No raycasting or pointer handling.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

		static EventSystem()
		{
			EngineLoop.resetting += () => m_EventSystems.Clear();
		}

		/// <summary>The first enabled event system.</summary>
		public static EventSystem current
		{
			get
			{
				m_EventSystems.RemoveAll(s => s == null);
				return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
			}
			set
			{
				int index = m_EventSystems.IndexOf(value);
				if (index > 0)
				{
					m_EventSystems.RemoveAt(index);
					m_EventSystems.Insert(0, value);
				}
			}
		}

		private GameObject m_CurrentSelected;
		private BaseInputModule m_CurrentInputModule;
		private BaseEventData m_DummyData;

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public bool alreadySelecting { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = null;
			}
			m_EventSystems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, baseEventDataCache);
		}

		/// <summary>
		/// Sends OnDeselect to the old selection's handlers and OnSelect to the new one's. Selecting during a
		/// selection change is refused.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.Log("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			alreadySelecting = true;
			if (selected != m_CurrentSelected)
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			alreadySelecting = false;
		}

		private BaseEventData baseEventDataCache
		{
			get
			{
				if (m_DummyData == null)
					m_DummyData = new BaseEventData(this);
				return m_DummyData;
			}
		}

		/// <summary>
		/// Only the current event system runs: every module on this object updates, the first supported one that
		/// wants to be active becomes the current module, and it processes.
		/// </summary>
		protected virtual void Update()
		{
			if (current != this)
				return;
			BaseInputModule[] modules = GetComponents<BaseInputModule>();
			foreach (BaseInputModule module in modules)
			{
				if (module.IsActive())
					module.UpdateModule();
			}
			BaseInputModule active = null;
			foreach (BaseInputModule module in modules)
			{
				if (module.IsActive() && module.IsModuleSupported() && module.ShouldActivateModule())
				{
					active = module;
					break;
				}
			}
			if (active != m_CurrentInputModule)
			{
				if (m_CurrentInputModule != null)
					m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = active;
				if (active != null)
					active.ActivateModule();
			}
			if (m_CurrentInputModule != null)
				m_CurrentInputModule.Process();
		}
	}
}
