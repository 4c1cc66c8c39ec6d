// Stand-in for Rewired's ReInput (Rewired not rebuilt): the fixed players ("System" id 9999999, "Player0", "Player1"), the keyboard, mouse and the joysticks the host or a test connects (ConnectJoystick/DisconnectJoystick raise the connection events).
using System;
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		private const int systemPlayerId = 9999999;

		private static Player systemPlayer;
		private static List<Player> regularPlayers;
		private static List<Joystick> joysticks;
		private static Keyboard keyboard;
		private static Mouse mouse;
		private static int nextJoystickId;
		internal static Controller lastActiveController;

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get; private set; }
		public static ControllerHelper controllers { get; private set; }
		public static MappingHelper mapping { get; private set; }

		static ReInput()
		{
			players = new PlayerHelper();
			controllers = new ControllerHelper();
			mapping = new MappingHelper();
			Clear();
		}

		/// <summary>
		/// Host/test-facing: back to the start state (fresh players, keyboard and mouse, no
		/// joystick, no event handler). The system player holds the keyboard and mouse.
		/// </summary>
		public static void Clear()
		{
			systemPlayer = new Player(systemPlayerId, "System");
			systemPlayer.controllers.hasKeyboard = true;
			systemPlayer.controllers.hasMouse = true;
			regularPlayers = new List<Player> { new Player(0, "Player0"), new Player(1, "Player1") };
			joysticks = new List<Joystick>();
			keyboard = new Keyboard();
			mouse = new Mouse();
			nextJoystickId = 0;
			lastActiveController = null;
			ControllerConnectedEvent = null;
			ControllerPreDisconnectEvent = null;
			ControllerDisconnectedEvent = null;
		}

		/// <summary>
		/// Host/test-facing: plugs in a new joystick (ids count up from 0) and raises
		/// ControllerConnectedEvent once it is listed.
		/// </summary>
		public static Joystick ConnectJoystick(string aName)
		{
			Joystick joystick = new Joystick(nextJoystickId++, aName);
			joysticks.Add(joystick);
			if (ControllerConnectedEvent != null)
			{
				ControllerConnectedEvent(new ControllerStatusChangedEventArgs(joystick.name, joystick.id, ControllerType.Joystick));
			}
			return joystick;
		}

		/// <summary>
		/// Host/test-facing: unplugs a joystick. ControllerPreDisconnectEvent is raised while it is
		/// still listed and held; then it leaves every player and ControllerDisconnectedEvent is raised.
		/// </summary>
		public static void DisconnectJoystick(Joystick aJoystick)
		{
			if (aJoystick == null || !joysticks.Contains(aJoystick))
			{
				return;
			}
			ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(aJoystick.name, aJoystick.id, ControllerType.Joystick);
			if (ControllerPreDisconnectEvent != null)
			{
				ControllerPreDisconnectEvent(args);
			}
			aJoystick.StopVibration();
			joysticks.Remove(aJoystick);
			foreach (Player player in allPlayers)
			{
				player.controllers.joysticks.Remove(aJoystick);
			}
			aJoystick.isConnected = false;
			if (lastActiveController == aJoystick)
			{
				lastActiveController = null;
			}
			if (ControllerDisconnectedEvent != null)
			{
				ControllerDisconnectedEvent(args);
			}
		}

		internal static IEnumerable<Player> allPlayers
		{
			get
			{
				yield return systemPlayer;
				foreach (Player player in regularPlayers)
				{
					yield return player;
				}
			}
		}

		internal static Joystick FindJoystick(int anId)
		{
			return joysticks.Find(j => j.id == anId);
		}

		public sealed class PlayerHelper
		{
			internal PlayerHelper()
			{
			}

			public Player SystemPlayer { get { return systemPlayer; } }

			/// <summary>
			/// The regular players, without the system player.
			/// </summary>
			public IList<Player> Players { get { return regularPlayers.AsReadOnly(); } }
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper()
			{
			}

			public int joystickCount { get { return joysticks.Count; } }
			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }
			public Keyboard Keyboard { get { return keyboard; } }
			public Mouse Mouse { get { return mouse; } }

			/// <summary>
			/// The controller that last gave input to any player, or null before any.
			/// </summary>
			public Controller GetLastActiveController()
			{
				return lastActiveController;
			}
		}

		/// <summary>
		/// Hands out a fresh map for any category and layout name.
		/// </summary>
		public sealed class MappingHelper
		{
			internal MappingHelper()
			{
			}

			public KeyboardMap GetKeyboardMapInstance(string aCategoryName, string aLayoutName)
			{
				return new KeyboardMap(aCategoryName, aLayoutName);
			}

			public MouseMap GetMouseMapInstance(string aCategoryName, string aLayoutName)
			{
				return new MouseMap(aCategoryName, aLayoutName);
			}

			public JoystickMap GetJoystickMapInstance(Joystick aJoystick, string aCategoryName, string aLayoutName)
			{
				return new JoystickMap(aCategoryName, aLayoutName);
			}
		}
	}
}
