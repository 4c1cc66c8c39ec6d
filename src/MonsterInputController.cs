/*
 * Holds one monster's per-frame input state and sends controller vibration through a Rewired
 * player. That state covers move and view axes, attack, inventory and roar flags, and directions.
 * The base class only tracks the last active controller and whether vibration is allowed.
 * Subclasses can fill the input fields by overriding InitializeSpecific, Update, LateUpdate and
 * UpdateMonsterThreat. Initialize must run before Update, which reads monster data.
 */
using Rewired;
using UnityEngine;

public class MonsterInputController : MonoBehaviour {

    public Rewired.Player playerInput;

    [ReadOnly]
    public bool rumble;

    [ReadOnly]
    public Controller lastUsedController;
    [ReadOnly]
    public ControllerType lastUsedControllerType;

    internal Monster monster;
    internal MonsterStateMachine monsterStateMachine;

    public float horMoveAxis;
    public float verMoveAxis;
    public float horViewAxis;
    public float verViewAxis;

    public bool primaryAttack;
    public bool secondaryAttack;
    public bool specialAttack;

    public bool inventoryNext;
    public bool inventoryPrevious;

    public bool roar;

    internal bool zoom;

    internal Vector3 monsterDirection = Vector3.zero;
    internal Vector3 lookAtDirection = Vector3.zero;
    internal Vector3 targetDirection = Vector3.zero;

    // INFO: monster is initialized by Monster
    public void Initialize(Monster aMonster) {
        monster = aMonster;
        monsterStateMachine = monster.monsterStateMachine;

        InitializeSpecific();
    }

    protected virtual void InitializeSpecific() { }

    public virtual void Update() {
        lastUsedController = playerInput.controllers.GetLastActiveController();

        // When no controller is active this frame, the previous type is kept, so vibration
        // eligibility follows the most recently used device.
        if (lastUsedController != null) {
            lastUsedControllerType = lastUsedController.type;
        }

        // Vibration is allowed only if the monster vibration setting is on, the last used device
        // is a joystick and the monster is not AI-controlled. Rumble and StopRumble both check
        // this flag.
        rumble = ProfileManager.settingsData.controlsSettings.vibrationMonster && lastUsedControllerType == ControllerType.Joystick && !monster.monsterData.AI;
    }

    public virtual void LateUpdate() { }

    public virtual void UpdateMonsterThreat(ProjectileData aProjectileData) { }

    public virtual void RoarShortCut() {
        roar = true;
    }

    public virtual void Reset() {
        horMoveAxis = 0;
        verMoveAxis = 0;
        monsterDirection = Vector3.zero;
        lookAtDirection = Vector3.zero;

        primaryAttack = false;
        secondaryAttack = false;
        specialAttack = false;

        roar = false;
        zoom = false;
        
        StopRumble();
    }

    public virtual void Rumble(RumbleData aRumbleData) {
        if (!rumble)
            return;

        // Motor 0 takes the left pair and motor 1 takes the right pair, each given as an intensity
        // followed by a duration.
        playerInput.SetVibration(0, aRumbleData.rumbleLeft[0], aRumbleData.rumbleLeft[1]);
        playerInput.SetVibration(1, aRumbleData.rumbleRight[0], aRumbleData.rumbleRight[1]);
    }

    public virtual void ForceRumble(RumbleData aRumbleData) {
        // Unlike Rumble, this skips the last-used-joystick check and vibrates every joystick
        // assigned to the player.
        if (ProfileManager.settingsData.controlsSettings.vibrationMonster && !monster.monsterData.AI) {
            foreach(Joystick currentJoystick in playerInput.controllers.Joysticks) {
                currentJoystick.SetVibration(0, aRumbleData.rumbleLeft[0], aRumbleData.rumbleLeft[1]);
                currentJoystick.SetVibration(1, aRumbleData.rumbleRight[0], aRumbleData.rumbleRight[1]);
            }
        }
    }

    public virtual void StopRumble() {
        if (!rumble)
            return;

        if (playerInput != null) {
            playerInput.StopVibration();
        }
    }

	public virtual void Destroy() {
		// Removes only this component, not its GameObject.
		Destroy (this);
	}
}
