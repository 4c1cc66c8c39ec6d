// Stand-in for Rewired's Player (Rewired not rebuilt): answers action names from button/axis state the host or a test sets (SetButton/SetAxis), with per-frame edges; holds its controllers, maps and vibration.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		/// <summary>
		/// One action's value. The value seen on the previous observed frame gives the edges: the
		/// first read on a new Time.frameCount moves the value read last into prevValue.
		/// </summary>
		private class ActionState
		{
			public float value;
			public float frameValue;
			public float prevValue;
			public int seenFrame = -1;
			public bool fromButton;

			public void Observe()
			{
				int frame = Time.frameCount;
				if (frame != seenFrame)
				{
					prevValue = frameValue;
					seenFrame = frame;
				}
				frameValue = value;
			}
		}

		private Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();

		public int id { get; private set; }
		public string name { get; private set; }
		public bool isPlaying { get; set; }
		public ControllerHelper controllers { get; private set; }

		internal Player(int anId, string aName)
		{
			id = anId;
			name = aName;
			controllers = new ControllerHelper();
		}

		// Host/test-facing: the input state of this player's actions.

		public void SetButton(string anAction, bool aDown, Controller aSource = null)
		{
			SetValue(anAction, aDown ? 1f : 0f, true, aSource);
		}

		public void SetAxis(string anAction, float aValue, Controller aSource = null)
		{
			SetValue(anAction, System.Math.Clamp(aValue, -1f, 1f), false, aSource);
		}

		private void SetValue(string anAction, float aValue, bool aFromButton, Controller aSource)
		{
			ActionState state = GetState(anAction);
			state.value = aValue;
			state.fromButton = aFromButton;
			if (aValue != 0f)
			{
				Controller source = aSource ?? controllers.DefaultSource();
				if (source != null)
				{
					controllers.lastActive = source;
					ReInput.lastActiveController = source;
				}
			}
		}

		private ActionState GetState(string anAction)
		{
			ActionState state;
			if (!actions.TryGetValue(anAction, out state))
			{
				state = new ActionState();
				actions[anAction] = state;
			}
			return state;
		}

		private ActionState Read(string anAction)
		{
			ActionState state = GetState(anAction);
			state.Observe();
			return state;
		}

		// Rewired API. An axis action read as a button is pressed while positive; its negative
		// button while negative.

		public float GetAxis(string anActionName)
		{
			return Read(anActionName).frameValue;
		}

		public bool GetButton(string anActionName)
		{
			return Read(anActionName).frameValue > 0f;
		}

		public bool GetButtonDown(string anActionName)
		{
			ActionState state = Read(anActionName);
			return state.frameValue > 0f && state.prevValue <= 0f;
		}

		public bool GetButtonUp(string anActionName)
		{
			ActionState state = Read(anActionName);
			return state.frameValue <= 0f && state.prevValue > 0f;
		}

		public bool GetNegativeButtonDown(string anActionName)
		{
			ActionState state = Read(anActionName);
			return state.frameValue < 0f && state.prevValue >= 0f;
		}

		public bool GetNegativeButtonUp(string anActionName)
		{
			ActionState state = Read(anActionName);
			return state.frameValue >= 0f && state.prevValue < 0f;
		}

		/// <summary>
		/// Any action set through SetButton that went from released to pressed this frame.
		/// </summary>
		public bool GetAnyButtonDown()
		{
			bool any = false;
			foreach (ActionState state in actions.Values)
			{
				state.Observe();
				any |= state.fromButton && state.frameValue != 0f && state.prevValue == 0f;
			}
			return any;
		}

		public bool GetAnyButtonUp()
		{
			bool any = false;
			foreach (ActionState state in actions.Values)
			{
				state.Observe();
				any |= state.fromButton && state.frameValue == 0f && state.prevValue != 0f;
			}
			return any;
		}

		/// <summary>
		/// Vibrates every joystick this player holds.
		/// </summary>
		public void SetVibration(int aMotorIndex, float aMotorLevel, float aDuration)
		{
			foreach (Joystick joystick in controllers.joysticks)
			{
				joystick.SetVibration(aMotorIndex, aMotorLevel, aDuration);
			}
		}

		public void StopVibration()
		{
			foreach (Joystick joystick in controllers.joysticks)
			{
				joystick.StopVibration();
			}
		}

		public class ControllerHelper
		{
			internal List<Joystick> joysticks = new List<Joystick>();
			internal Controller lastActive;

			public bool hasKeyboard { get; set; }
			public bool hasMouse { get; set; }
			public MapHelper maps { get; private set; }
			public int joystickCount { get { return joysticks.Count; } }
			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			internal ControllerHelper()
			{
				maps = new MapHelper();
			}

			/// <summary>
			/// The controller of this player that last gave input, or null before any.
			/// </summary>
			public Controller GetLastActiveController()
			{
				return Holds(lastActive) ? lastActive : null;
			}

			/// <summary>
			/// The system keyboard and mouse are answered for any player; a joystick only if this
			/// player holds it.
			/// </summary>
			public Controller GetController(ControllerType aControllerType, int aControllerId)
			{
				switch (aControllerType)
				{
				case ControllerType.Keyboard:
					return ReInput.controllers.Keyboard.id == aControllerId ? ReInput.controllers.Keyboard : null;
				case ControllerType.Mouse:
					return ReInput.controllers.Mouse.id == aControllerId ? ReInput.controllers.Mouse : null;
				default:
					return joysticks.Find(j => j.id == aControllerId);
				}
			}

			public void AddController<T>(int aControllerId, bool aRemoveFromOtherPlayers) where T : Controller
			{
				if (typeof(T) == typeof(Keyboard))
				{
					hasKeyboard = true;
					return;
				}
				if (typeof(T) == typeof(Mouse))
				{
					hasMouse = true;
					return;
				}
				Joystick joystick = ReInput.FindJoystick(aControllerId);
				if (joystick == null)
				{
					return;
				}
				if (aRemoveFromOtherPlayers)
				{
					foreach (Player player in ReInput.allPlayers)
					{
						if (player.controllers != this)
						{
							player.controllers.joysticks.Remove(joystick);
						}
					}
				}
				if (!joysticks.Contains(joystick))
				{
					joysticks.Add(joystick);
				}
			}

			public void ClearAllControllers()
			{
				joysticks.Clear();
				hasKeyboard = false;
				hasMouse = false;
			}

			public void ClearControllersOfType<T>() where T : Controller
			{
				if (typeof(T) == typeof(Keyboard))
				{
					hasKeyboard = false;
				}
				else if (typeof(T) == typeof(Mouse))
				{
					hasMouse = false;
				}
				else
				{
					joysticks.Clear();
				}
			}

			internal bool Holds(Controller aController)
			{
				if (aController == null)
				{
					return false;
				}
				switch (aController.type)
				{
				case ControllerType.Keyboard: return hasKeyboard;
				case ControllerType.Mouse: return hasMouse;
				default: return joysticks.Contains((Joystick)aController);
				}
			}

			/// <summary>
			/// The controller credited with input set without a source: the last active one if still
			/// held, else the keyboard, the first joystick, the mouse, or null.
			/// </summary>
			internal Controller DefaultSource()
			{
				if (Holds(lastActive))
				{
					return lastActive;
				}
				if (hasKeyboard)
				{
					return ReInput.controllers.Keyboard;
				}
				if (joysticks.Count > 0)
				{
					return joysticks[0];
				}
				return hasMouse ? ReInput.controllers.Mouse : null;
			}

			/// <summary>
			/// Keeps the maps added to the player with their enabled flags.
			/// </summary>
			public class MapHelper
			{
				private List<ControllerMap> mapList = new List<ControllerMap>();

				internal MapHelper()
				{
				}

				public void AddMap(Controller aController, ControllerMap aMap, bool anEnabled)
				{
					if (aMap == null)
					{
						return;
					}
					aMap.enabled = anEnabled;
					mapList.Add(aMap);
				}

				public void ClearAllMaps(bool aUserAssignableOnly)
				{
					mapList.Clear();
				}

				public void ClearMaps<T>(bool aUserAssignableOnly) where T : ControllerMap
				{
					mapList.RemoveAll(m => m is T);
				}

				public void SetMapsEnabled(bool aState, string aCategoryName, string aLayoutName)
				{
					foreach (ControllerMap map in mapList)
					{
						if (map.categoryName == aCategoryName && map.layoutName == aLayoutName)
						{
							map.enabled = aState;
						}
					}
				}
			}
		}
	}
}
