using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace BugAcademy
{
	/// <summary>
	/// Controls options: groups the connected controllers (keyboard and mouse together, each
	/// joystick alone), gives the picked group to the player and points every rebind button below
	/// it at that group.
	/// </summary>
	public class ControlsMenu : MyMonoBehaviour
	{
		[HideInInspector]
		public List<List<ControllerWithMap>> controllers = new List<List<ControllerWithMap>>();
		[HideInInspector]
		public int controllerIndex;

		private ControlsSelection[] selections;

		private void Awake()
		{
			selections = GetComponentsInChildren<ControlsSelection>();
			LoadControllers();
		}

		private void Start()
		{
			SetControllerIndex(controllerIndex);
		}

		/// <summary>
		/// The first group holding the controller the player used last is picked.
		/// </summary>
		private void LoadControllers()
		{
			if (!ReInput.isReady)
			{
				return;
			}
			controllers.Add(new List<ControllerWithMap> { ReInput.controllers.Keyboard, ReInput.controllers.Mouse });
			foreach (Joystick joystick in ReInput.controllers.Joysticks)
			{
				controllers.Add(new List<ControllerWithMap> { joystick });
			}
			Controller last = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
			for (int i = 0; i < controllers.Count; i++)
			{
				if (last != null && controllers[i].Contains(last as ControllerWithMap))
				{
					controllerIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// A group the player does not hold yet is added to the player, and the player then resets
		/// its controls.
		/// </summary>
		public void SetControllerIndex(int index)
		{
			if (controllers.Count == 0)
			{
				return;
			}
			controllerIndex = Mathf.Clamp(index, 0, controllers.Count - 1);
			Rewired.Player player = ReInput.players.GetPlayer(0);
			bool changed = false;
			foreach (ControllerWithMap controller in controllers[controllerIndex])
			{
				if (!player.controllers.ContainsController(controller))
				{
					player.controllers.AddController(controller, true);
					changed = true;
				}
			}
			foreach (ControlsSelection selection in selections)
			{
				selection.Reload(controllers[controllerIndex], player);
			}
			if (changed)
			{
				EventManager.instance.TriggerEvent(EventManager.EventId.ResetControls);
			}
		}
	}
}
