/*
 * Lets a player occupy an explosive. Each unpaused frame it forwards the scaled view axes to the
 * seated man's camera. Fire detonates the explosive and the exit button leaves it. The Explosives
 * input mapping is enabled at initialization and disabled in Destroy.
 */
using Rewired;
using UnityEngine;

public class ExplosiveUserController : UnitInputController
{
private Explosive explosive;
private ExplosiveData explosiveData;

public override void InitializeSpecific()
{
    explosive = gameObject.GetComponent<Explosive>();
    explosiveData = explosive.explosiveData;

    InputManager.SetManUnitMapping(playerInput, "Explosives", true);
}

public override void Update()
{
    if (Data.pause) return;

    base.Update();

    primaryFire = playerInput.GetButton("Fire Primary");
    use         = playerInput.GetButtonDown("Exit Unit");

    horViewAxis = (playerInput.GetAxis("View Unit Horizontal") * GameData.manSensitivity);
    verViewAxis = (playerInput.GetAxis("View Unit Vertical") * GameData.manSensitivity);

    if (lastUsedControllerType == ControllerType.Joystick)
    {
        horViewAxis *= GameData.joystickMultiplier;
        verViewAxis *= GameData.joystickMultiplier;
    }

    unit.unitInUseData.man.manData.cameraScript.mouseSettings.xInput = horViewAxis;
    unit.unitInUseData.man.manData.cameraScript.mouseSettings.yInput = verViewAxis;

    // Holding fire detonates at once through Explosive.Destroy, with its explosion and area
    // damage.
    if (primaryFire) explosive.Destroy();
    if (use) explosive.ExitUnit();
}

public override void Destroy()
{
    InputManager.SetManUnitMapping(playerInput, "Explosives", false);

    Destroy(this);
}

}
