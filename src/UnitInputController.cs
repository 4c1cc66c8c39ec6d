/*
 * Base input state for a unit: subclasses fill the axis and button fields, and Reset zeroes them.
 * Initialize binds the Unit on the same object and a Rewired player, then calls
 * InitializeSpecific. The base Update records the last active controller. It turns rumble on only
 * when vibration is enabled in settings and that controller is a joystick; Rumble and StopRumble
 * do nothing while rumble is off.
 */
using UnityEngine;
using Rewired;

public class UnitInputController : MonoBehaviour
{
	public string type = UnitManager.CONTROLLER.Empty.ToString();
	public float horMoveAxis;
	public float verMoveAxis;
	public bool horMoveAxisAsBool;
	public bool verMoveAxisAsBool;
	public float horViewAxis;
	public float verViewAxis;
	public bool up;
	public bool down;
	public bool primaryFire;
	public bool secondaryFire;
	public bool use;
	internal Unit unit;
	internal Player playerInput;
	[Header("Helpers")]
	[ReadOnly]
	public bool rumble;
	[ReadOnly]
	public Rewired.Controller lastUsedController;
	[ReadOnly]
	public ControllerType lastUsedControllerType;

	public void Initialize(Player aPlayerInput)
	{
		this.unit = base.gameObject.GetComponent<Unit>();
		this.playerInput = aPlayerInput;
		this.InitializeSpecific();
	}

	public virtual void InitializeSpecific()
	{
	}

	public virtual void Update()
	{
		this.lastUsedController = playerInput.controllers.GetLastActiveController();
		// When no controller is active, the type keeps its previous value, so rumble follows the
		// last one seen.
		if(this.lastUsedController != null) {
			this.lastUsedControllerType = this.lastUsedController.type;
		}
		this.rumble = ProfileManager.settingsData.controlsSettings.vibrationMan && this.lastUsedControllerType == ControllerType.Joystick;
	}

	public virtual void Reset()
	{
		this.horMoveAxis = 0f;
		this.verMoveAxis = 0f;
		this.horMoveAxisAsBool = false;
		this.verMoveAxisAsBool = false;
		this.up = false;
		this.down = false;
		this.horViewAxis = 0f;
		this.verViewAxis = 0f;
		this.primaryFire = false;
		this.secondaryFire = false;
		this.use = false;
		this.StopRumble();
	}

	public virtual void Destroy()
	{
		UnityEngine.Object.Destroy(this);
	}

	public virtual void Rumble(RumbleData aRumbleData)
	{
		if(!this.rumble) {
			return;
		}
		// Motors 0 and 1 take the left and right data, and each array gives the motor level first
		// and the duration second.
		this.playerInput.SetVibration(0, aRumbleData.rumbleLeft[0], aRumbleData.rumbleLeft[1]);
		this.playerInput.SetVibration(1, aRumbleData.rumbleRight[0], aRumbleData.rumbleRight[1]);
	}

	public virtual void StopRumble()
	{
		if(!this.rumble) {
			return;
		}
		if(this.playerInput != null) {
			this.playerInput.StopVibration();
		}
	}
}
