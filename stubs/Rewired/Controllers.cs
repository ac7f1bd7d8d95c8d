// Replacement for Rewired (input library, not available here): the controllers (keyboard, mouse, joysticks). They stand for
// the devices: the caller sets their element states (keys, buttons, axes) as a player's hands would; the states are read
// once a frame (ReInput advances them when the engine loop starts a frame).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public abstract class Controller
	{
		public ControllerType type { get; }
		public int id { get; internal set; }
		public string name { get; }
		public IList<ControllerElementIdentifier> ElementIdentifiers { get; }
		private readonly ControllerElementIdentifier[] byId;
		private readonly float[] raw, cur, prev;
		internal int lastActiveFrame = -1;

		protected Controller(ControllerType type, int id, string name)
		{
			this.type = type;
			this.id = id;
			this.name = name;
			ElementIdentifiers = ElementsOf(type);
			int size = ElementIdentifiers.Max(e => e.id) + 1;
			byId = new ControllerElementIdentifier[size];
			foreach (var e in ElementIdentifiers) byId[e.id] = e;
			raw = new float[size]; cur = new float[size]; prev = new float[size];
		}

		public static IList<ControllerElementIdentifier> ElementsOf(ControllerType type)
		{
			return type == ControllerType.Keyboard ? Keyboard.elements : type == ControllerType.Mouse ? Mouse.elements : Joystick.elements;
		}

		public ControllerElementIdentifier GetElementIdentifierById(int elementId)
		{
			return elementId >= 0 && elementId < byId.Length ? byId[elementId] : null;
		}

		public ControllerElementIdentifier GetElementIdentifierByName(string elementName)
		{
			return ElementIdentifiers.FirstOrDefault(e => string.Equals(e.name, elementName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Holds a button or key down (or releases it); seen from the next frame on.</summary>
		public void SetButton(int elementId, bool down) { SetAxis(elementId, down ? 1f : 0f); }
		public void SetButton(string elementName, bool down) { SetButton(IdOf(elementName), down); }
		/// <summary>Sets an axis element's value (-1..1 for sticks, a delta for the mouse); kept until set again.</summary>
		public void SetAxis(int elementId, float value)
		{
			if (GetElementIdentifierById(elementId) == null) throw new ArgumentException("No element " + elementId + " on " + name);
			raw[elementId] = value;
		}
		public void SetAxis(string elementName, float value) { SetAxis(IdOf(elementName), value); }
		/// <summary>Releases every element.</summary>
		public void ReleaseAll() { Array.Clear(raw, 0, raw.Length); }

		private int IdOf(string elementName)
		{
			var e = GetElementIdentifierByName(elementName);
			if (e == null) throw new ArgumentException("No element '" + elementName + "' on " + name);
			return e.id;
		}

		public bool GetAnyButton() { return ElementIdentifiers.Any(e => e.elementType == ControllerElementType.Button && IsActive(cur[e.id])); }
		public bool GetAnyButtonDown() { return ElementIdentifiers.Any(e => e.elementType == ControllerElementType.Button && GetElementDown(e.id)); }

		internal static bool IsActive(float value) { return Math.Abs(value) > 0.5f; }
		internal float GetElementValue(int elementId, bool previousFrame) { return previousFrame ? prev[elementId] : cur[elementId]; }
		internal bool GetElementDown(int elementId) { return IsActive(cur[elementId]) && !IsActive(prev[elementId]); }

		internal virtual void Advance(int frame, float unscaledDeltaTime)
		{
			Array.Copy(cur, prev, cur.Length);
			Array.Copy(raw, cur, raw.Length);
			if (cur.Any(v => Math.Abs(v) > 0.1f)) lastActiveFrame = frame;
		}

		internal void Clear()
		{
			Array.Clear(raw, 0, raw.Length); Array.Clear(cur, 0, cur.Length); Array.Clear(prev, 0, prev.Length);
			lastActiveFrame = -1;
		}

		internal static ControllerElementIdentifier Button(int id, string name) { return new ControllerElementIdentifier(id, name, ControllerElementType.Button); }
		internal static ControllerElementIdentifier Axis(int id, string name) { return new ControllerElementIdentifier(id, name, ControllerElementType.Axis); }
	}

	public abstract class ControllerWithMap : Controller
	{
		protected ControllerWithMap(ControllerType type, int id, string name) : base(type, id, name) { }
	}

	/// <summary>Keyboard; element ids are the engine's KeyCode numbers, names as Rewired shows them.</summary>
	public sealed class Keyboard : ControllerWithMap
	{
		internal static readonly ControllerElementIdentifier[] elements = BuildKeys();
		internal static readonly int[] modifierKeys = { 303, 304, 305, 306, 307, 308 };

		internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard") { }

		public void SetKey(KeyCode key, bool down) { SetButton((int)key, down); }

		private static ControllerElementIdentifier[] BuildKeys()
		{
			var keys = new List<ControllerElementIdentifier>
			{
				Button(8, "Backspace"), Button(9, "Tab"), Button(13, "Return"), Button(27, "Escape"), Button(32, "Space"),
				Button(39, "Quote"), Button(44, "Comma"), Button(45, "Minus"), Button(46, "Period"), Button(47, "Slash"),
				Button(59, "Semicolon"), Button(61, "Equals"), Button(91, "Left Bracket"), Button(92, "Backslash"),
				Button(93, "Right Bracket"), Button(96, "Back Quote"), Button(127, "Delete"),
				Button(266, "Keypad Period"), Button(267, "Keypad Divide"), Button(268, "Keypad Multiply"), Button(269, "Keypad Minus"),
				Button(270, "Keypad Plus"), Button(271, "Keypad Enter"), Button(273, "Up Arrow"), Button(274, "Down Arrow"),
				Button(275, "Right Arrow"), Button(276, "Left Arrow"), Button(277, "Insert"), Button(278, "Home"), Button(279, "End"),
				Button(280, "Page Up"), Button(281, "Page Down"), Button(301, "Caps Lock"), Button(303, "Right Shift"),
				Button(304, "Left Shift"), Button(305, "Right Control"), Button(306, "Left Control"), Button(307, "Right Alt"), Button(308, "Left Alt"),
			};
			for (int i = 0; i < 10; i++) keys.Add(Button(48 + i, i.ToString()));
			for (int i = 0; i < 26; i++) keys.Add(Button(97 + i, ((char)('A' + i)).ToString()));
			for (int i = 0; i < 10; i++) keys.Add(Button(256 + i, "Keypad " + i));
			for (int i = 0; i < 12; i++) keys.Add(Button(282 + i, "F" + (i + 1)));
			return keys.ToArray();
		}
	}

	public sealed class Mouse : ControllerWithMap
	{
		internal static readonly ControllerElementIdentifier[] elements =
		{
			Axis(0, "Mouse Horizontal"), Axis(1, "Mouse Vertical"), Axis(2, "Mouse Wheel"),
			Button(3, "Left Mouse Button"), Button(4, "Right Mouse Button"), Button(5, "Mouse Button 3"),
		};

		internal Mouse() : base(ControllerType.Mouse, 0, "Mouse") { }
	}

	/// <summary>A gamepad (Rewired's gamepad element names); two vibration motors whose levels stay readable.</summary>
	public sealed class Joystick : ControllerWithMap
	{
		internal static readonly ControllerElementIdentifier[] elements =
		{
			Axis(0, "Left Stick X"), Axis(1, "Left Stick Y"), Axis(2, "Right Stick X"), Axis(3, "Right Stick Y"),
			Axis(4, "Left Trigger"), Axis(5, "Right Trigger"),
			Button(6, "Button A"), Button(7, "Button B"), Button(8, "Button X"), Button(9, "Button Y"),
			Button(10, "Left Shoulder"), Button(11, "Right Shoulder"), Button(12, "Back"), Button(13, "Start"),
			Button(14, "Left Stick Button"), Button(15, "Right Stick Button"),
			Button(16, "D-Pad Up"), Button(17, "D-Pad Right"), Button(18, "D-Pad Down"), Button(19, "D-Pad Left"),
		};
		/// <summary>
		/// This stub gives every joystick exactly two motors, and SetVibration ignores any other
		/// index, whereas in Rewired the number of motors depends on the device and
		/// Joystick.vibrationMotorCount reports it.
		/// </summary>
		private readonly float[] motorLevel = new float[2];
		private readonly float[] motorTimeLeft = new float[2];

		internal Joystick(int id, string name) : base(ControllerType.Joystick, id, name) { }

		public float GetVibration(int motorIndex) { return motorLevel[motorIndex]; }

		/// <summary>Runs a motor at motorLevel (0..1) for duration seconds of unscaled time (0 or less: until stopped).</summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			if (motorIndex < 0 || motorIndex >= this.motorLevel.Length) return;
			this.motorLevel[motorIndex] = Mathf.Clamp01(motorLevel);
			motorTimeLeft[motorIndex] = duration > 0f ? duration : float.PositiveInfinity;
		}

		public void StopVibration()
		{
			Array.Clear(motorLevel, 0, motorLevel.Length);
			Array.Clear(motorTimeLeft, 0, motorTimeLeft.Length);
		}

		internal override void Advance(int frame, float unscaledDeltaTime)
		{
			base.Advance(frame, unscaledDeltaTime);
			for (int i = 0; i < motorLevel.Length; i++)
			{
				motorTimeLeft[i] -= unscaledDeltaTime;
				if (motorTimeLeft[i] <= 0f) motorLevel[i] = 0f;
			}
		}
	}
}
