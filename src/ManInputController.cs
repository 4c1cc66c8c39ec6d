/*
 * Holds a man's movement, view and action input in public fields and drives controller vibration
 * through a Rewired player. Each Update records the last active controller and allows rumble only
 * while the vibration setting is on and that controller is a joystick. Rumble and StopRumble do
 * nothing when rumble is false. ForceRumble skips the joystick test and shakes every joystick of
 * the player. Virtual hooks let a subclass add its own setup and per-frame work.
 */
using UnityEngine;
using Rewired;

public class ManInputController : MonoBehaviour
{
	public Player playerInput;

	[ReadOnly]
	public bool rumble = false;
	[ReadOnly]
	public Controller lastUsedController;
	[ReadOnly]
	public ControllerType lastUsedControllerType;

	public float horMoveAxis;
	public float verMoveAxis;

	public float horViewAxis;
	public float verViewAxis;

	public bool fire;
	public bool jetpack;
	public bool placeUnit;
	public bool parachute;
	public bool use;
	public bool zoom;
	public bool inventoryNext;
	public bool inventoryPrevious;

	public void Initialize()
	{
		InitializeSpecific();
	}

	protected virtual void InitializeSpecific()
	{
	}

	public virtual void Update()
	{
		// GetLastActiveController can return null, for example before any input, and then the
		// previously recorded type is kept.
		lastUsedController = playerInput.controllers.GetLastActiveController();

		if (lastUsedController != null)
		{
			lastUsedControllerType = lastUsedController.type;
		}

		rumble = (ProfileManager.settingsData.controlsSettings.vibrationMan && lastUsedControllerType == ControllerType.Joystick);
	}

	public void Reset()
	{
		horMoveAxis = 0f;
		verMoveAxis = 0f;

		horViewAxis = 0f;

		fire = false;
		jetpack = false;
		placeUnit = false;
		parachute = false;
		use = false;
		zoom = false;
		inventoryNext = false;
		inventoryPrevious = false;

		// Because StopRumble returns early while rumble is false, vibration started by ForceRumble
		// is not stopped here when the last controller was not a joystick.
		StopRumble();
	}

	public virtual void Rumble(RumbleData aRumbleData)
	{
		if (!rumble)
		{
			return;
		}

		// Each array is read as level then duration, so rumbleLeft and rumbleRight need at least
		// two entries; motor 0 takes the left pair and motor 1 the right.
		playerInput.SetVibration(0, aRumbleData.rumbleLeft[0], aRumbleData.rumbleLeft[1]);
		playerInput.SetVibration(1, aRumbleData.rumbleRight[0], aRumbleData.rumbleRight[1]);
	}
		
	public virtual void ForceRumble(RumbleData aRumbleData)
	{
		if (ProfileManager.settingsData.controlsSettings.vibrationMan)
		{
			foreach (Joystick joystick in playerInput.controllers.Joysticks)
			{
				joystick.SetVibration(0, aRumbleData.rumbleLeft[0], aRumbleData.rumbleLeft[1]);
				joystick.SetVibration(1, aRumbleData.rumbleRight[0], aRumbleData.rumbleRight[1]);
			}
		}
	}

	public virtual void StopRumble()
	{
		if (!rumble)
		{
			return;
		}

		if (playerInput != null)
		{
			playerInput.StopVibration();
		}
	}

	public virtual void Destroy()
	{
		// Removes only this component, not its game object.
		Destroy(this);
	}
}
