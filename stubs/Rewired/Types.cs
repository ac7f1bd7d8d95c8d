// Replacement for Rewired (input library, not available here): enums, element identifiers and small types used by src.
namespace Rewired
{
	public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2 }
	public enum ControllerElementType { Axis = 0, Button = 1 }
	public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }
	public enum Pole { Positive = 0, Negative = 1 }

	public interface IControllerTemplate { }
	public interface IControllerTemplateAxis { }

	/// <summary>One element (key, button or axis) of a controller: id and the name shown to the player.</summary>
	public sealed class ControllerElementIdentifier
	{
		public int id { get; }
		public string name { get; }
		public ControllerElementType elementType { get; }
		public ControllerElementIdentifier(int id, string name, ControllerElementType elementType) { this.id = id; this.name = name; this.elementType = elementType; }
	}

	/// <summary>What the input mapper found pressed (given to isElementAllowedCallback).</summary>
	public struct ControllerPollingInfo
	{
		public bool success { get; internal set; }
		public ControllerType controllerType { get; internal set; }
		public int controllerId { get; internal set; }
		public ControllerElementType elementType { get; internal set; }
		public int elementIdentifierId { get; internal set; }
		public string elementIdentifierName { get; internal set; }
		public UnityEngine.KeyCode keyboardKey { get; internal set; }
		public Pole axisPole { get; internal set; }
	}
}

namespace Rewired.UI.ControlMapper
{
	// Namespace named by a using directive in src (HatSelector.cs); nothing of it is used.
	internal static class NamespaceMarker { }
}
