/*
 * Reads a human player's input for a man from the Rewired player "Man", fetched once at
 * initialization. Each Update then copies that player's axes and buttons into the controller
 * fields that ManInputController exposes.
 */
using UnityEngine;
using Rewired;

public class ManUserInput : ManInputController {

	public ManUserInput():base(){

	}

	protected override void InitializeSpecific(){

		playerInput=InputManager.GetPlayer("Man");
	}

	public override  void Update(){
		// The base update runs first, so the values read here are the ones left for the frame.
		base.Update();
		verMoveAxis=playerInput.GetAxis("Move Man Vertical");
		horMoveAxis=playerInput.GetAxis("Move Man Horizontal");
		
		// View axes are scaled by the sensitivity setting. If a joystick is attached and was the
		// last active controller, they are scaled again by the joystick multiplier.
		horViewAxis=playerInput.GetAxis("View Man Horizontal")*GameData.manSensitivity;
		verViewAxis=playerInput.GetAxis("View Man Vertical")*GameData.manSensitivity;
		if(playerInput.controllers.joystickCount>0){
			Rewired.Controller controller=playerInput.controllers.GetLastActiveController();
			
			if(controller!=null && controller.type==ControllerType.Joystick){
				horViewAxis*=GameData.joystickMultiplier;
				verViewAxis*=GameData.joystickMultiplier;
			}
		}

		// GetButton is true while the button is held, GetButtonDown only on the frame it is
		// pressed, and GetButtonUp only on the frame it is released.
		fire=playerInput.GetButton("Fire");
		jetpack=playerInput.GetButton("Jetpack");
		placeUnit=playerInput.GetButtonDown("Place Unit");
		parachute=playerInput.GetButtonDown("Parachute");
		use=playerInput.GetButtonDown("Use");
		zoom=playerInput.GetButton("Zoom Man");
		inventoryNext=playerInput.GetButtonUp("Inventory Next Man");
		inventoryPrevious=playerInput.GetButtonUp("Inventory Previous Man");
	}
}
