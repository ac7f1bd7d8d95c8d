// Replacement for Rewired (input library, not available here): InputMapper, which listens for the next element pressed on
// one controller map's controller and binds it to an action (adding a mapping or replacing the given one).
using System;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public class InputMapper
	{
		public enum ConflictResponse { Cancel = 0, Replace = 1 }

		public class Options
		{
			/// <summary>Seconds of unscaled time before the mapper stops by itself; 0 waits forever.</summary>
			public float timeout { get; set; } = 5f;
			public bool ignoreMouseXAxis { get; set; }
			public bool ignoreMouseYAxis { get; set; }
			public bool allowKeyboardKeysWithModifiers { get; set; } = true;
			public bool allowKeyboardModifierKeyAsPrimary { get; set; }
			public Predicate<ControllerPollingInfo> isElementAllowedCallback { get; set; }
			public bool checkForConflicts { get; set; } = true;
			public ConflictResponse defaultActionWhenConflictFound { get; set; } = ConflictResponse.Replace;
		}

		public class Context
		{
			public int actionId { get; set; }
			public ControllerMap controllerMap { get; set; }
			public AxisRange actionRange { get; set; }
			public ActionElementMap actionElementMapToReplace { get; set; }
		}

		public class InputMappedEventData
		{
			public InputMapper inputMapper { get; }
			public ActionElementMap actionElementMap { get; }
			internal InputMappedEventData(InputMapper inputMapper, ActionElementMap actionElementMap) { this.inputMapper = inputMapper; this.actionElementMap = actionElementMap; }
		}

		public class StoppedEventData
		{
			public InputMapper inputMapper { get; }
			internal StoppedEventData(InputMapper inputMapper) { this.inputMapper = inputMapper; }
		}

		public Options options { get; } = new Options();
		public event Action<InputMappedEventData> InputMappedEvent;
		public event Action<StoppedEventData> StoppedEvent;
		private Context context;
		private float elapsed;

		public bool Start(Context context)
		{
			if (context == null || context.controllerMap == null) return false;
			Stop();
			this.context = context;
			elapsed = 0f;
			ReInput.runningMappers.Add(this);
			return true;
		}

		/// <summary>Stops listening; StoppedEvent is raised only if it was running.</summary>
		public void Stop()
		{
			if (context == null) return;
			context = null;
			ReInput.runningMappers.Remove(this);
			StoppedEvent?.Invoke(new StoppedEventData(this));
		}

		/// <summary>Called once a frame after the controllers advanced: maps the first allowed element pressed this frame.</summary>
		internal void Poll(float unscaledDeltaTime)
		{
			if (context == null) return;
			elapsed += unscaledDeltaTime;
			if (options.timeout > 0f && elapsed >= options.timeout)
			{
				Stop();
				return;
			}
			ControllerMap map = context.controllerMap;
			Controller c = ReInput.controllers.GetController(map.controllerType, map.controllerId);
			if (c == null) return;
			foreach (var e in c.ElementIdentifiers)
			{
				if (!c.GetElementDown(e.id)) continue;
				if (c.type == ControllerType.Mouse && ((e.id == 0 && options.ignoreMouseXAxis) || (e.id == 1 && options.ignoreMouseYAxis))) continue;
				if (c.type == ControllerType.Keyboard)
				{
					bool isModifier = Keyboard.modifierKeys.Contains(e.id);
					if (isModifier && !options.allowKeyboardModifierKeyAsPrimary) continue;
					if (!isModifier && !options.allowKeyboardKeysWithModifiers && Keyboard.modifierKeys.Any(k => Controller.IsActive(c.GetElementValue(k, false)))) continue;
				}
				var info = new ControllerPollingInfo
				{
					success = true, controllerType = c.type, controllerId = c.id, elementType = e.elementType, elementIdentifierId = e.id,
					elementIdentifierName = e.name, keyboardKey = c.type == ControllerType.Keyboard ? (KeyCode)e.id : (KeyCode)0,
					axisPole = c.GetElementValue(e.id, false) < 0f ? Pole.Negative : Pole.Positive,
				};
				if (options.isElementAllowedCallback != null && !options.isElementAllowedCallback(info)) continue;
				Map(map, e, info.axisPole);
				return;
			}
		}

		private void Map(ControllerMap map, ControllerElementIdentifier element, Pole elementPole)
		{
			Pole contribution = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
			AxisRange range = context.actionRange == AxisRange.Full ? AxisRange.Full : elementPole == Pole.Positive ? AxisRange.Positive : AxisRange.Negative;
			if (element.elementType == ControllerElementType.Button) range = AxisRange.Positive;
			ActionElementMap replace = context.actionElementMapToReplace;
			if (replace != null && !map.elementMaps.Contains(replace)) replace = null;
			// A conflict is settled here directly by defaultActionWhenConflictFound, with no event
			// raised first. Rewired's own InputMapper raises ConflictFoundEvent at this point and
			// lets the handler's response decide whether to cancel, replace or keep the mapping.
			if (options.checkForConflicts)
			{
				var conflicts = map.elementMaps.Where(a => a != replace && a.elementIdentifierId == element.id
					&& (a.axisRange == AxisRange.Full || range == AxisRange.Full || a.axisRange == range)).ToList();
				if (conflicts.Count > 0 && options.defaultActionWhenConflictFound == ConflictResponse.Cancel)
				{
					Stop();
					return;
				}
				if (options.defaultActionWhenConflictFound == ConflictResponse.Replace)
					foreach (var a in conflicts) map.elementMaps.Remove(a);
			}
			ActionElementMap result;
			if (replace != null)
			{
				replace.actionId = context.actionId;
				replace.SetElement(element, contribution, range);
				result = replace;
			}
			else
				result = map.Add(context.actionId, element, contribution, range);
			InputMappedEvent?.Invoke(new InputMappedEventData(this, result));
			Stop();
		}
	}
}
