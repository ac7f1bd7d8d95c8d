/*
 * Activates when the total stars in game progress reach starsCount. It checks once in Awake and
 * again on every progress-changed event, and it stops listening on destroy.
 */
using UnityEngine.Events;

namespace BugAcademy
{
	public class StarsActivator : Activator
	{
		public int starsCount;

		void Awake()
		{
			EventManager.instance.StartListening(EventManager.EventId.GameProgressChanged, new UnityAction(Check));
			Check();
		}

		void OnDestroy()
		{
			EventManager.instance.StopListening(EventManager.EventId.GameProgressChanged, new UnityAction(Check));
		}

		public void Check()
		{
			Activate(GameProgress.Instance.stars >= starsCount);
		}
	}
}
