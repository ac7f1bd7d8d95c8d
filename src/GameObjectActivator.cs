/*
 * Copies activeSelf of the chosen object, which defaults to this component's own object, into the
 * activation state every frame.
 */
using UnityEngine;

namespace BugAcademy
{
	public class GameObjectActivator : Activator
	{
		public GameObject activatorGameObject;

		void Awake()
		{
			if (activatorGameObject == null)
			{
				activatorGameObject = gameObject;
			}
		}

		void Update()
		{
			Activate(activatorGameObject.activeSelf);
		}
	}
}
