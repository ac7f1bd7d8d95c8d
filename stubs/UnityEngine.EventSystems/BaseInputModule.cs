// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity UI package): base of the input module that its
// EventSystem (on the same GameObject) runs every frame.
namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		private AxisEventData m_AxisEventData;
		private BaseEventData m_BaseEventData;

		protected EventSystem eventSystem
		{
			get { return GetComponent<EventSystem>(); }
		}

		public abstract void Process();

		public virtual bool IsModuleSupported()
		{
			return true;
		}

		public virtual bool ShouldActivateModule()
		{
			return enabled && gameObject.activeInHierarchy;
		}

		public virtual void ActivateModule() { }

		public virtual void DeactivateModule() { }

		public virtual void UpdateModule() { }

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null)
				m_BaseEventData = new BaseEventData(eventSystem);
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}

		/// <summary>Axis data whose moveDir is the dominant direction of (x, y), None inside the dead zone.</summary>
		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			if (m_AxisEventData == null)
				m_AxisEventData = new AxisEventData(eventSystem);
			m_AxisEventData.Reset();
			m_AxisEventData.moveVector = new Vector2(x, y);
			m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
			return m_AxisEventData;
		}

		protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
		{
			if (x * x + y * y < deadZone * deadZone)
				return MoveDirection.None;
			if (Mathf.Abs(x) > Mathf.Abs(y))
				return x > 0 ? MoveDirection.Right : MoveDirection.Left;
			return y > 0 ? MoveDirection.Up : MoveDirection.Down;
		}
	}
}
