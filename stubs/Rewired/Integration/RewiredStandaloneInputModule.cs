// Replacement for Rewired (input library, not available here): the input module Rewired brings for the engine's EventSystem.
// It drives the selected UI object from a Rewired player's UI actions: OnUpdateSelected every frame, horizontal and vertical
// moves (OnMove: along the Selectables' navigation, a Slider's steps), submit (a Button's onClick) and cancel.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : BaseInputModule
	{
		public int rewiredPlayerId = 0;
		public int submitActionId = 11;
		public int cancelActionId = 12;
		public int horizontalActionId = 13;
		public int verticalActionId = 14;

		public override void Process()
		{
			EventSystem system = eventSystem;
			GameObject selected = system != null ? system.currentSelectedGameObject : null;
			if (selected == null) return;
			ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.updateSelectedHandler);
			Player player = ReInput.players.GetPlayer(rewiredPlayerId);
			if (player == null) return;
			float x = player.GetButtonDown(horizontalActionId) ? 1f : player.GetNegativeButtonDown(horizontalActionId) ? -1f : 0f;
			float y = player.GetButtonDown(verticalActionId) ? 1f : player.GetNegativeButtonDown(verticalActionId) ? -1f : 0f;
			if (x != 0f || y != 0f)
			{
				AxisEventData axisData = GetAxisEventData(x, y, 0.6f);
				ExecuteEvents.Execute(selected, axisData, ExecuteEvents.moveHandler);
				return;
			}
			if (player.GetButtonDown(submitActionId))
				ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
			else if (player.GetButtonDown(cancelActionId))
				ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
		}
	}
}
