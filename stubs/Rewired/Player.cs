// Replacement for Rewired (input library, not available here): a Rewired player. Its action values are computed each call
// from the element states of the controllers assigned to it, through its enabled controller maps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public class Player
	{
		public int id { get; }
		public string name { get; }
		public ControllerHelper controllers { get; }

		internal Player(int id, string name)
		{
			this.id = id;
			this.name = name;
			controllers = new ControllerHelper(this);
		}

		/// <summary>Action value: key/button contributions give +1/-1 by pole, axes their value; buttons and sticks are clamped to -1..1, mouse axes are not.</summary>
		private float Value(int actionId, bool previousFrame)
		{
			float clamped = 0f, free = 0f;
			foreach (var c in controllers.list)
				foreach (var map in controllers.maps.MapsFor(c))
				{
					if (!map.enabled) continue;
					foreach (var aem in map.elementMaps)
					{
						if (aem.actionId != actionId) continue;
						float v = aem.Evaluate(c, previousFrame);
						if (c.type == ControllerType.Mouse && aem.elementType == ControllerElementType.Axis) free += v; else clamped += v;
					}
				}
			return Math.Clamp(clamped, -1f, 1f) + free;
		}

		public float GetAxis(int actionId) { return Value(actionId, false); }
		public bool GetButton(int actionId) { return Value(actionId, false) > 0.5f; }
		public bool GetButtonDown(int actionId) { return GetButton(actionId) && !(Value(actionId, true) > 0.5f); }
		public bool GetNegativeButton(int actionId) { return Value(actionId, false) < -0.5f; }
		public bool GetNegativeButtonDown(int actionId) { return GetNegativeButton(actionId) && !(Value(actionId, true) < -0.5f); }
		public bool GetAnyButton() { return controllers.list.Any(c => c.GetAnyButton()); }

		/// <summary>Vibrates every joystick of this player (levels readable with Joystick.GetVibration).</summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			foreach (var j in controllers.Joysticks) j.SetVibration(motorIndex, motorLevel, duration);
		}

		public void StopVibration()
		{
			foreach (var j in controllers.Joysticks) j.StopVibration();
		}

		public sealed class ControllerHelper
		{
			private readonly Player player;
			internal readonly List<Controller> list = new List<Controller>();
			public MapHelper maps { get; }

			internal ControllerHelper(Player player)
			{
				this.player = player;
				maps = new MapHelper();
			}

			public bool hasKeyboard { get { return list.Any(c => c.type == ControllerType.Keyboard); } }
			public bool hasMouse { get { return list.Any(c => c.type == ControllerType.Mouse); } }
			public int joystickCount { get { return list.Count(c => c.type == ControllerType.Joystick); } }
			public IList<Joystick> Joysticks { get { return list.OfType<Joystick>().ToList(); } }

			/// <summary>Assigns a controller; it gets the default maps when this player has none for it yet.</summary>
			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (controller == null) return;
				if (removeFromOtherPlayers)
					foreach (var other in ReInput.players.AllPlayers)
						if (other != player) other.controllers.RemoveController(controller);
				if (!list.Contains(controller)) list.Add(controller);
				if (!maps.MapsFor(controller).Any()) maps.AddDefaultMaps(controller.type, controller.id);
			}

			/// <summary>Unassigns a controller; a joystick's maps go with it.</summary>
			public bool RemoveController(Controller controller)
			{
				bool removed = list.Remove(controller);
				if (removed && controller.type == ControllerType.Joystick) maps.list.RemoveAll(m => m.controllerType == ControllerType.Joystick && m.controllerId == controller.id);
				return removed;
			}

			public bool ContainsController(Controller controller) { return list.Contains(controller); }

			/// <summary>The assigned controller used last (the first assigned one before any input); null without controllers.</summary>
			public Controller GetLastActiveController()
			{
				Controller best = null;
				foreach (var c in list)
					if (best == null || c.lastActiveFrame > best.lastActiveFrame) best = c;
				return best;
			}

			public sealed class MapHelper
			{
				internal readonly List<ControllerMap> list = new List<ControllerMap>();

				internal MapHelper() { }

				internal IEnumerable<ControllerMap> MapsFor(Controller c)
				{
					return list.Where(m => m.controllerType == c.type && m.controllerId == c.id);
				}

				public IEnumerable<ControllerMap> GetAllMaps() { return list.ToList(); }

				public ControllerMap GetMap(Controller controller, int categoryId, int layoutId)
				{
					return controller == null ? null : GetMap(controller.type, controller.id, categoryId, layoutId);
				}

				public ControllerMap GetMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
				{
					return list.FirstOrDefault(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);
				}

				public void AddEmptyMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
				{
					AddMap(new ControllerMap(controllerType, controllerId, categoryId, layoutId));
				}

				/// <summary>Adds the maps of a text made by ControllerMap.ToXmlString, each replacing the map of the same category/layout on that controller.</summary>
				public bool AddMapFromXml(ControllerType controllerType, int controllerId, string xml)
				{
					// This stub reads the plain text form that its own ControllerMap.ToXmlString
					// writes, through ControllerMap.Parse. Rewired's ToXmlString and AddMapFromXml
					// use XML, so a map saved by Rewired itself will not parse here.
					if (string.IsNullOrEmpty(xml)) return false;
					var parsed = ControllerMap.Parse(xml, controllerType, controllerId);
					foreach (var m in parsed) AddMap(m);
					return parsed.Count > 0;
				}

				internal void AddDefaultMaps(ControllerType controllerType, int controllerId)
				{
					foreach (var m in ReInput.defaultMaps.Where(d => d.controllerType == controllerType)) AddMap(m.Copy(controllerId));
				}

				private void AddMap(ControllerMap map)
				{
					list.RemoveAll(m => m.controllerType == map.controllerType && m.controllerId == map.controllerId && m.categoryId == map.categoryId && m.layoutId == map.layoutId);
					list.Add(map);
				}

				public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId, bool skipDisabledMaps)
				{
					return With(list, actionId, skipDisabledMaps);
				}

				public IEnumerable<ActionElementMap> ElementMapsWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
				{
					return With(list.Where(m => m.controllerType == controllerType), actionId, skipDisabledMaps);
				}

				public IEnumerable<ActionElementMap> ElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps)
				{
					return With(MapsFor(controller), actionId, skipDisabledMaps);
				}

				private static IEnumerable<ActionElementMap> With(IEnumerable<ControllerMap> maps, int actionId, bool skipDisabledMaps)
				{
					return maps.Where(m => m.enabled || !skipDisabledMaps).SelectMany(m => m.elementMaps).Where(a => a.actionId == actionId).ToList();
				}
			}
		}
	}
}
