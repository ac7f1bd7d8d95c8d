// Replacement for Rewired (input library, not available here): ReInput, the entry point. Its static initialisation loads the
// default maps (Resources/RewiredDefaultMaps.txt), makes the players (0-3 and the system player), gives player 0 the keyboard
// and mouse, and hooks the engine loop: each frame start advances every controller's state and polls running input
// mappers; an engine reset restores this initial state.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public const int SystemPlayerId = 9999999;
		private const int PlayerCount = 4;
		internal static readonly List<ControllerMap> defaultMaps;
		private static readonly Keyboard keyboard = new Keyboard();
		private static readonly Mouse mouse = new Mouse();
		private static readonly List<Joystick> joysticks = new List<Joystick>();
		private static readonly List<Player> allPlayers = new List<Player>();
		internal static readonly List<InputMapper> runningMappers = new List<InputMapper>();
		private static int frame;

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();

		static ReInput()
		{
			TextAsset asset = Resources.Load<TextAsset>("RewiredDefaultMaps");
			defaultMaps = asset != null ? ControllerMap.Parse(asset.text, null, 0) : new List<ControllerMap>();
			for (int i = 0; i < PlayerCount; i++) allPlayers.Add(new Player(i, "Player" + i));
			allPlayers.Add(new Player(SystemPlayerId, "System"));
			Restore();
			EngineLoop.frameStarted += Tick;
			EngineLoop.resetting += Restore;
		}

		/// <summary>Initial state: every element released, no joysticks, player 0 with keyboard and mouse on the default maps.</summary>
		private static void Restore()
		{
			runningMappers.Clear();
			joysticks.Clear();
			keyboard.Clear();
			mouse.Clear();
			frame = 0;
			foreach (var p in allPlayers)
			{
				p.controllers.list.Clear();
				p.controllers.maps.list.Clear();
			}
			allPlayers[0].controllers.AddController(keyboard, false);
			allPlayers[0].controllers.AddController(mouse, false);
		}

		private static void Tick()
		{
			frame++;
			float dt = Time.unscaledDeltaTime;
			foreach (var c in controllers.All()) c.Advance(frame, dt);
			foreach (var mapper in runningMappers.ToList()) mapper.Poll(dt);
		}

		public sealed class PlayerHelper
		{
			public Player GetPlayer(int playerId) { return allPlayers.FirstOrDefault(p => p.id == playerId); }
			public IList<Player> AllPlayers { get { return allPlayers.AsReadOnly(); } }
			public Player SystemPlayer { get { return GetPlayer(SystemPlayerId); } }
		}

		public sealed class ControllerHelper
		{
			public Keyboard Keyboard { get { return keyboard; } }
			public Mouse Mouse { get { return mouse; } }
			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			internal IEnumerable<Controller> All() { return new Controller[] { keyboard, mouse }.Concat(joysticks).ToList(); }

			public Controller GetController(ControllerType controllerType, int controllerId) { return All().FirstOrDefault(c => c.type == controllerType && c.id == controllerId); }
			public bool GetAnyButtonDown() { return All().Any(c => c.GetAnyButtonDown()); }

			/// <summary>Connects a gamepad (lowest free id); like Rewired's auto-assign it goes to the first player without a joystick.</summary>
			public Joystick AddJoystick(string name = "Gamepad")
			{
				int id = 0;
				while (joysticks.Any(j => j.id == id)) id++;
				var joystick = new Joystick(id, name);
				joysticks.Add(joystick);
				var player = allPlayers.FirstOrDefault(p => p.id != SystemPlayerId && p.controllers.joystickCount == 0);
				if (player != null) player.controllers.AddController(joystick, false);
				return joystick;
			}
		}
	}
}
