/*
 * Reads one player's monster input every frame into the base controller's fields. Move input is
 * turned into a world direction relative to the camera, and look input is scaled by sensitivity
 * and, for joysticks, by an extra multiplier. InitializeSpecific must run before Update, because
 * it caches the camera, its target and the player input.
 */
using UnityEngine;

public class MonsterUserInput : MonsterInputController
{
    private GameObject activeCamera;
    private GameObject cameraTarget;

    protected override void InitializeSpecific()
    {
        activeCamera = monster.monsterData.camera;
        cameraTarget = monster.monsterData.camera.GetComponent<CameraScript>().follow.cameraTarget;

        playerInput = InputManager.GetPlayer("Monster");
    }

    public override void Update()
    {
        // The base update runs first, and these assignments then overwrite the input fields for
        // this frame.
        base.Update();

        horMoveAxis = playerInput.GetAxis("Move Monster Horizontal");
        verMoveAxis = playerInput.GetAxis("Move Monster Vertical");
        horViewAxis = playerInput.GetAxis("View Monster Horizontal") * GameData.monsterSensitivity;
        verViewAxis = playerInput.GetAxis("View Monster Vertical") * GameData.monsterSensitivity;

        // The joystick multiplier applies only when a joystick is connected and was the last
        // controller used.
        if(playerInput.controllers.joystickCount > 0 && lastUsedControllerType == Rewired.ControllerType.Joystick)
        {
            horViewAxis *= GameData.joystickMultiplier;
            verViewAxis *= GameData.joystickMultiplier;
        }

        // Horizontal direction from the camera target toward the camera. Forward input
        // (verMoveAxis 1) gives its negative, so the monster moves away from the camera; sideways
        // input follows the camera's right vector.
        lookAtDirection = (activeCamera.transform.position - cameraTarget.transform.position).Flatten().normalized;
        monsterDirection = ((lookAtDirection * -verMoveAxis) + (activeCamera.transform.right * horMoveAxis)).normalized;

        primaryAttack = playerInput.GetButton("Primary");
        secondaryAttack = playerInput.GetButton("Secondary");
        // Special and roar fire once on press. Inventory scrolling fires on release. Primary,
        // secondary and zoom are true while held.
        specialAttack = playerInput.GetButtonDown("Special");
        zoom = playerInput.GetButton("Zoom Monster");
        roar = playerInput.GetButtonDown("Roar");
        inventoryNext = playerInput.GetButtonUp("Inventory Next Monster");
        inventoryPrevious = playerInput.GetButtonUp("Inventory Previous Monster");
    }
}
