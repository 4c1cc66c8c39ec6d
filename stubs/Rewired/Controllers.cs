// Stand-in for Rewired's controllers (Controller, Joystick, Keyboard, Mouse, ControllerType; Rewired not rebuilt): devices the host or a test connects; joysticks keep the vibration set on them.
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick
	}

	public class Controller
	{
		public int id { get; private set; }
		public string name { get; private set; }
		public ControllerType type { get; private set; }
		public bool isConnected { get; internal set; }

		internal Controller(int anId, string aName, ControllerType aType)
		{
			id = anId;
			name = aName;
			type = aType;
			isConnected = true;
		}
	}

	public class ControllerWithAxes : Controller
	{
		internal ControllerWithAxes(int anId, string aName, ControllerType aType) : base(anId, aName, aType)
		{
		}
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard)
		{
		}
	}

	public sealed class Mouse : ControllerWithAxes
	{
		internal Mouse() : base(0, "Mouse", ControllerType.Mouse)
		{
		}
	}

	/// <summary>
	/// Motor 0 is the left motor, 1 the right one. A level holds for its duration in seconds
	/// (unscaled, Time.realtimeSinceStartup); a duration of 0 or less holds until stopped.
	/// </summary>
	public sealed class Joystick : ControllerWithAxes
	{
		private float[] motorLevels = new float[2];
		private float[] motorEndTimes = new float[2];

		internal Joystick(int anId, string aName) : base(anId, aName, ControllerType.Joystick)
		{
		}

		public float vibrationLeftMotor { get { return GetMotorLevel(0); } }
		public float vibrationRightMotor { get { return GetMotorLevel(1); } }

		public void SetVibration(int aMotorIndex, float aMotorLevel, float aDuration)
		{
			if (aMotorIndex < 0 || aMotorIndex >= motorLevels.Length)
			{
				return;
			}
			motorLevels[aMotorIndex] = System.Math.Clamp(aMotorLevel, 0f, 1f);
			motorEndTimes[aMotorIndex] = aDuration > 0f ? Time.realtimeSinceStartup + aDuration : float.PositiveInfinity;
		}

		public void StopVibration()
		{
			motorLevels[0] = 0f;
			motorLevels[1] = 0f;
		}

		private float GetMotorLevel(int aMotorIndex)
		{
			return Time.realtimeSinceStartup < motorEndTimes[aMotorIndex] ? motorLevels[aMotorIndex] : 0f;
		}
	}

	public class ControllerStatusChangedEventArgs : System.EventArgs
	{
		public string name { get; private set; }
		public int controllerId { get; private set; }
		public ControllerType controllerType { get; private set; }

		public ControllerStatusChangedEventArgs(string aName, int aControllerId, ControllerType aControllerType)
		{
			name = aName;
			controllerId = aControllerId;
			controllerType = aControllerType;
		}
	}
}

// A namespace with no type does not reach a referencing assembly, so it holds one empty marker type.
namespace Rewired.Integration.UnityUI
{
	public static class NamespaceMarker { }
}
