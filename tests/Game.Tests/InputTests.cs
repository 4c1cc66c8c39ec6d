/*
 * Tests the game's input layer on a booted menu or level, with joysticks connected and
 * disconnected during a test. Controllers are handed to the system player and to player1 and
 * player2, and buttons are pressed through the players. Each test then checks the input manager's
 * state, the menu's cursor and event-handler settings, and the joysticks' vibration motors.
 * Changes to profile settings are checked right after they are set, with no frame run in between.
 */
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Controllers assigned to players, menu input and cursor, and rumble.
/// </summary>
public class InputTests
{
	/// <summary>
	/// A shorthand for the system player, which drives the menus.
	/// </summary>
	private static Player System { get { return ReInput.players.SystemPlayer; } }

	/// <summary>
	/// Boots into the menu scene, whose interface runs the input manager every frame, with the
	/// keyboard as the last used controller.
	/// </summary>
	private static InterfaceScript BootMenu()
	{
		GameHost.Boot();
		InterfaceScript ui = MenuTests.BuildMenuScene();
		ui.StartMenu();
		// One frame with UISubmit held on the keyboard makes the keyboard the last used
		// controller, and the release frame that follows clears the press.
		System.SetButton("UISubmit", true, ReInput.controllers.Keyboard);
		GameHost.Frames(1);
		System.SetButton("UISubmit", false);
		GameHost.Frames(1);
		return ui;
	}

	[Fact]
	public void AConnectedJoystickDrivesTheMenuAndHidesTheCursor()
	{
		InterfaceScript ui = BootMenu();
		GameObject selected = MenuTests.Button(ui.menuPanel, "PlayButton");
		UICamera.selectedObject = selected;
		Assert.Equal("Mouse", Data.inputSuffix);

		Joystick pad = ReInput.ConnectJoystick("Pad");
		// A newly connected joystick goes straight to the system player.
		Assert.Contains(pad, System.controllers.Joysticks);

		System.SetButton("UISubmit", true, pad);
		GameHost.Frames(1);
		Assert.True(Scripts.inputManager.UISubmitButtonDown);
		Assert.True(Scripts.inputManager.controllerTypeIsJoystick);
		Assert.Equal("Controller", Data.inputSuffix);
		Assert.Equal("Pad", Scripts.inputManager.systemPlayerController);
		// Using the pad turns off mouse events and hides the cursor, while the menu's selected
		// button stays as the hovered object.
		Assert.False(UICamera.eventHandler.useMouse);
		Assert.True(UICamera.eventHandler.useController);
		Assert.False(Cursor.visible);
		Assert.Equal(selected, ui.uiHoverObject);
		GameHost.Frames(1);
		// UISubmitButtonDown holds only for the frame of the press.
		Assert.False(Scripts.inputManager.UISubmitButtonDown);
	}

	[Fact]
	public void TheMouseShowsTheCursorOnlyOutsideTheGameAndCinematics()
	{
		InterfaceScript ui = BootMenu();
		System.SetButton("UISubmit", true, ReInput.controllers.Mouse);
		GameHost.Frames(1);
		Assert.True(Cursor.visible);
		Assert.True(UICamera.eventHandler.useMouse);
		Assert.Equal("Mouse", Data.inputSuffix);

		ui.menuPanel.SetActive(false);
		ui.gamePanel.SetActive(true);
		GameHost.Frames(1);
		// With the game panel showing, mouse use still leaves the cursor hidden.
		Assert.False(Cursor.visible);
		Assert.False(UICamera.eventHandler.useController);

		ui.gamePanel.SetActive(false);
		ui.cinematicInProgress = true;
		GameHost.Frames(1);
		Assert.False(Cursor.visible);
	}

	[Fact]
	public void AnUnpluggedJoystickLeavesThePlayerAndAPluggedOneJoinsHim()
	{
		BootMenu();
		Joystick first = ReInput.ConnectJoystick("First");
		Player man = InputManager.GetPlayer("Man");
		Assert.Equal(InputManager.player1, man);
		Assert.True(man.controllers.hasKeyboard);
		Assert.Contains(first, man.controllers.Joysticks);

		// Unplugging takes the joystick from both the man's player and the system player.
		ReInput.DisconnectJoystick(first);
		Assert.Equal(0, man.controllers.joystickCount);
		Assert.Equal(0, System.controllers.joystickCount);

		Joystick second = ReInput.ConnectJoystick("Second");
		Assert.Contains(second, man.controllers.Joysticks);
		Assert.Contains(second, System.controllers.Joysticks);
		Assert.True(man.controllers.hasKeyboard);
		// The new pad goes to the man's player and the system player but not to player2, and the
		// man keeps his keyboard.
		Assert.Null(InputManager.player2.controllers.GetController(ControllerType.Joystick, second.id));
	}

	[Fact]
	public void PlayersAreHandedOutOnceUntilTheReset()
	{
		BootMenu();
		Assert.Equal(InputManager.player1, InputManager.GetPlayer("Man"));
		Assert.Equal(InputManager.player2, InputManager.GetPlayer("Monster"));
		// Once Monster holds player2, a second request for Monster returns null.
		Assert.Null(InputManager.GetPlayer("Monster"));
		Assert.Equal("Monster", InputManager.currentPlayers[InputManager.player2]);

		InputManager.Reset();
		// Reset empties the assignments and takes the keyboard from player1, so the next request
		// gets player1 whatever name it asks for.
		Assert.Empty(InputManager.currentPlayers);
		Assert.False(InputManager.player1.controllers.hasKeyboard);
		Assert.Equal(InputManager.player1, InputManager.GetPlayer("Monster"));
	}

	[Fact]
	public void AChangedControlSchemeReassignsBothPlayersControllers()
	{
		GameHost.Boot();
		Joystick pad = ReInput.ConnectJoystick("Pad");
		// Both players start with player 1 on Auto and player 2 on the keyboard.
		MissionTests.StartSplitscreen();
		// The level hands out the players, the Man's first, then the Monster's.
		MissionScenes.Level();
		GameHost.Frames(2);
		Player man = InputManager.player1;
		Player monster = InputManager.player2;
		// Player 1 on Auto and player 2 on the keyboard: the one pad goes to player 1.
		Assert.False(man.controllers.hasKeyboard);
		Assert.Contains(pad, man.controllers.Joysticks);
		Assert.True(monster.controllers.hasKeyboard);

		// The reassignment happens as soon as the setting changes: the man takes the keyboard and
		// the monster takes the pad.
		ProfileManager.settingsData.controlsSettings.controlsPlayer2 = ControlsSettings.ControlSchemes.Joystick;
		Assert.True(man.controllers.hasKeyboard);
		Assert.Equal(0, man.controllers.joystickCount);
		Assert.Contains(pad, monster.controllers.Joysticks);
		Assert.False(monster.controllers.hasKeyboard);

		// Both on Auto: player 1 takes a pad only when there is one left for player 2.
		Joystick secondPad = ReInput.ConnectJoystick("Second");
		ProfileManager.settingsData.splitscreenSettings.controlsPlayer2 = ControlsSettings.ControlSchemes.Auto;
		Assert.True(man.controllers.hasKeyboard);
		Assert.Equal(1, man.controllers.joystickCount);
		Assert.Equal(1, monster.controllers.joystickCount);
		Assert.NotEqual(man.controllers.Joysticks[0], monster.controllers.Joysticks[0]);
	}

	[Fact]
	public void SensitivityAndInvertReachTheGame()
	{
		GameHost.Boot();
		ControlsSettings controls = ProfileManager.settingsData.controlsSettings;
		controls.manSensitivity = 0.8f;
		controls.invertYAxisMonster = true;
		// The settings reach GameData at once, and only the monster's invert is set.
		Assert.Equal(0.8f, GameData.manSensitivity);
		Assert.True(GameData.invertMouseMonster);
		Assert.False(GameData.invertMouseMan);
	}

	/// <summary>
	/// A man's user input over player 1, who holds the keyboard and a pad, with the pad used last.
	/// </summary>
	private static ManUserInput ManOnPad(Joystick aPad)
	{
		ManUserInput input = new GameObject("Man").AddComponent<ManUserInput>();
		// The Fire press on the pad, with a frame run after it, makes the pad the last used
		// controller.
		input.Initialize();
		input.playerInput.SetButton("Fire", true, aPad);
		GameHost.Frames(1);
		return input;
	}

	[Fact]
	public void RumbleSendsTheWeaponsStrengthToThePlayersJoystick()
	{
		BootMenu();
		Joystick pad = ReInput.ConnectJoystick("Pad");
		ManUserInput input = ManOnPad(pad);

		input.Rumble(Rumble.GetData("ManShotgun"));
		Assert.Equal(0.7f, pad.vibrationLeftMotor);
		Assert.Equal(0.3f, pad.vibrationRightMotor);
		// Each motor runs for its own duration: 0.2 s left, 0.15 s right.
		GameHost.Frames(10);
		Assert.Equal(0.7f, pad.vibrationLeftMotor);
		Assert.Equal(0f, pad.vibrationRightMotor);
		GameHost.Frames(3);
		Assert.Equal(0f, pad.vibrationLeftMotor);
	}

	[Fact]
	public void NoRumbleWithVibrationOffOrTheKeyboardUsedLast()
	{
		BootMenu();
		Joystick pad = ReInput.ConnectJoystick("Pad");
		ManUserInput input = ManOnPad(pad);
		ProfileManager.settingsData.controlsSettings.vibrationMan = false;
		// With vibration off for the man, the rumble sends nothing to the pad.
		GameHost.Frames(1);
		input.Rumble(Rumble.GetData("ManRocketLauncher"));
		Assert.Equal(0f, pad.vibrationLeftMotor);

		ProfileManager.settingsData.controlsSettings.vibrationMan = true;
		// Pressing a button on the keyboard makes it the last used controller, so the pad gets no
		// rumble even with vibration on.
		input.playerInput.SetButton("Jetpack", true, ReInput.controllers.Keyboard);
		GameHost.Frames(1);
		input.Rumble(Rumble.GetData("ManRocketLauncher"));
		Assert.Equal(0f, pad.vibrationLeftMotor);
	}

	[Fact]
	public void AnExplosionRumblesEachManByHisOwnDistance()
	{
		BootMenu();
		CharacterManager.Initialize();
		Joystick[] pads = { ReInput.ConnectJoystick("Near"), ReInput.ConnectJoystick("Far") };
		Player[] players = { InputManager.player1, InputManager.player2 };
		for (int i = 0; i < 2; i++)
		{
			GameObject holder = new GameObject("Man" + i);
			holder.SetActive(false);
			// The men stand at 5 and 10 from the explosion. With a radius of 20, those distances
			// leave shares of 1 − 5/20 = 0.75 and 1 − 10/20 = 0.5, which the asserts multiply by
			// 0.9.
			holder.transform.position = new Vector3(5f * (i + 1), 0f, 0f);
			Man man = holder.AddComponent<Man>();
			man.controller = new GameObject("ManInput" + i).AddComponent<ManInputController>();
			man.controller.playerInput = players[i];
			players[i].controllers.AddController<Joystick>(pads[i].id, true);
			// Each man's Fire press on his own pad makes that pad his last used controller.
			players[i].SetButton("Fire", true, pads[i]);
			CharacterManager.characters.Add(new CharacterData { type = CharacterManager.Types.Man, man = man });
		}
		GameHost.Frames(1);

		Rumble.Explosion(Vector3.zero, 20f, 1f);
		Assert.Equal(0.9f * 0.75f, pads[0].vibrationLeftMotor, 4);
		Assert.Equal(0.9f * 0.5f, pads[1].vibrationLeftMotor, 4);
		// The character list is initialized again so that the two men added here go.
		CharacterManager.Initialize();
	}
}
