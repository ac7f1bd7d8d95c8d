// Replacement for Rewired (input library, not available here): controller maps (which element drives which action) and
// their plain text form, used both for the default maps (Resources/RewiredDefaultMaps.txt) and for saving a player's maps.
// Text form: a header line "map <ControllerType> <categoryId> <layoutId> [enabled]" and one line per element map
// "<actionId> <Pole> <AxisRange> <element name>"; '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Rewired
{
	public class ActionElementMap
	{
		public int actionId { get; internal set; }
		public int elementIdentifierId { get; internal set; }
		public string elementIdentifierName { get; internal set; }
		public ControllerElementType elementType { get; internal set; }
		public Pole axisContribution { get; internal set; }
		public AxisRange axisRange { get; internal set; }
		public ControllerMap controllerMap { get; internal set; }

		internal ActionElementMap(int actionId, ControllerElementIdentifier element, Pole pole, AxisRange range)
		{
			this.actionId = actionId;
			SetElement(element, pole, range);
		}

		internal void SetElement(ControllerElementIdentifier element, Pole pole, AxisRange range)
		{
			elementIdentifierId = element.id;
			elementIdentifierName = element.name;
			elementType = element.elementType;
			axisContribution = pole;
			axisRange = element.elementType == ControllerElementType.Button ? AxisRange.Positive : range;
		}

		/// <summary>This mapping's contribution to its action, from the element's value (current or previous frame).</summary>
		internal float Evaluate(Controller controller, bool previousFrame)
		{
			float v = controller.GetElementValue(elementIdentifierId, previousFrame);
			if (elementType == ControllerElementType.Button)
				v = Controller.IsActive(v) ? 1f : 0f;
			else if (axisRange == AxisRange.Positive)
				v = Math.Max(v, 0f);
			else if (axisRange == AxisRange.Negative)
				v = -Math.Min(v, 0f);
			return axisContribution == Pole.Negative ? -v : v;
		}
	}

	public class ControllerMap
	{
		public ControllerType controllerType { get; }
		public int controllerId { get; internal set; }
		public int categoryId { get; }
		public int layoutId { get; }
		public bool enabled { get; set; } = true;
		internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

		public ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
		{
			this.controllerType = controllerType;
			this.controllerId = controllerId;
			this.categoryId = categoryId;
			this.layoutId = layoutId;
		}

		public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId)
		{
			return elementMaps.Where(m => m.actionId == actionId).ToList();
		}

		internal ActionElementMap Add(int actionId, ControllerElementIdentifier element, Pole pole, AxisRange range)
		{
			var map = new ActionElementMap(actionId, element, pole, range) { controllerMap = this };
			elementMaps.Add(map);
			return map;
		}

		/// <summary>The map in this replacement's plain text form (the name is Rewired's: it wrote XML).</summary>
		public string ToXmlString()
		{
			var sb = new StringBuilder();
			sb.Append("map ").Append(controllerType).Append(' ').Append(categoryId).Append(' ').Append(layoutId).Append(' ').Append(enabled).Append('\n');
			foreach (var m in elementMaps)
				sb.Append(m.actionId).Append(' ').Append(m.axisContribution).Append(' ').Append(m.axisRange).Append(' ').Append(m.elementIdentifierName).Append('\n');
			return sb.ToString();
		}

		internal ControllerMap Copy(int newControllerId)
		{
			var copy = new ControllerMap(controllerType, newControllerId, categoryId, layoutId) { enabled = enabled };
			foreach (var m in elementMaps)
				copy.Add(m.actionId, Controller.ElementsOf(controllerType).First(e => e.id == m.elementIdentifierId), m.axisContribution, m.axisRange);
			return copy;
		}

		/// <summary>Reads every map in a text; a map header names its controller type unless forcedType is given.</summary>
		internal static List<ControllerMap> Parse(string text, ControllerType? forcedType, int controllerId)
		{
			var result = new List<ControllerMap>();
			ControllerMap map = null;
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("map "))
				{
					string[] h = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					ControllerType type = forcedType ?? Enum.Parse<ControllerType>(h[1], true);
					map = new ControllerMap(type, controllerId, int.Parse(h[2], CultureInfo.InvariantCulture), int.Parse(h[3], CultureInfo.InvariantCulture));
					if (h.Length > 4) map.enabled = bool.Parse(h[4]);
					result.Add(map);
					continue;
				}
				string[] p = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
				if (map == null || p.Length < 4) throw new FormatException("Bad Rewired map line: " + line);
				var element = Controller.ElementsOf(map.controllerType).FirstOrDefault(e => string.Equals(e.name, p[3].Trim(), StringComparison.OrdinalIgnoreCase));
				if (element == null) throw new FormatException("Unknown " + map.controllerType + " element: " + p[3]);
				map.Add(int.Parse(p[0], CultureInfo.InvariantCulture), element, Enum.Parse<Pole>(p[1], true), Enum.Parse<AxisRange>(p[2], true));
			}
			return result;
		}
	}
}
