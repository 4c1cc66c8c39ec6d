/*
 * Hands Rewired controllers to a system player and two game players, and copies their button
 * states into public flags for the menus and game to read. Initialize subscribes to controller
 * connect events, caches the system player and the first two players, creates currentPlayers and
 * gives the system player a joystick, so it must run before any static method here that reads
 * those fields. GetPlayer claims a free Rewired player, assigns keyboard, mouse or joystick maps
 * from that player's saved control scheme and records its type in currentPlayers.
 * AssignControllers replays currentPlayers to rebuild every assignment, for example when a new
 * joystick connects. Update refreshes the last-used controller, the cursor and the UI controller
 * flag, toggles pause, and then polls the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

[System.Serializable]
public class InputManager {
	/// <summary>
	/// Counts every joystick Rewired knows about, including ones already owned by a player, so a
	/// value of 1 does not mean a free joystick exists.
	/// </summary>
	public static int joystickCount { get { return ReInput.controllers.joystickCount; } }
	public bool UISelectButtonUp;
	public bool UISelectButtonDown; 
	public bool UIStartButtonUp;
	public bool UIStartButtonDown; 
	public bool UISubmitButtonDown; 
	public bool UISubmitButtonUp; 
	public bool UICancelButtonDown; 
	/// <summary>
	/// Held state, true on every poll while UICancel is down; the Down and Up fields are true only
	/// on the press or release edge.
	/// </summary>
	public bool UICancelButton; 
	public bool UICancelButtonUp; //Need both for different menu situations
	public bool UICustomizeButtonDown; 
	public bool UICustomizeButtonUp;
	public bool UIBuyButtonDown;
	public bool UIBuyButtonUp;
	public bool UISelectLeftButtonDown;
	public bool UISelectLeftButtonUp;
	public bool UISelectRightButtonDown;
	public bool UISelectRightButtonUp;
	public bool UINavigateLeftButtonDown;
	public bool UINavigateLeftButtonUp;
	public bool UINavigateRightButtonDown;
	public bool UINavigateRightButtonUp;
	public bool UISkipButtonDown ;
	public bool UISkipButtonUp;
	public bool UIAnyButtonDown; 
	public bool UIAnyButtonUp;
	public bool player1UISubmitButtonDown;
	public bool player1UISubmitButtonUp;
	public bool player1UICancelButtonDown;
	public bool player1UICancelButtonUp;
	public bool player1UIBuyButtonDown;
	public bool player1UIBuyButtonUp;
	public bool player1UICustomizeButtonDown;
	public bool player1UICustomizeButtonUp;
	public bool player1UISelectLeftButtonDown;
	public bool player1UISelectLeftButtonUp;
	public bool player1UISelectRightButtonDown;
	public bool player1UISelectRightButtonUp;
	public bool player2UISubmitButtonDown;
	public bool player2UISubmitButtonUp;
	public bool player2UICancelButtonDown;
	public bool player2UICancelButtonUp;
	public bool player2UIBuyButtonDown;
	public bool player2UIBuyButtonUp;
	public bool player2UICustomizeButtonDown;
	public bool player2UICustomizeButtonUp;
	public bool player2UISelectLeftButtonDown;
	public bool player2UISelectLeftButtonUp;
	public bool player2UISelectRightButtonDown;
	public bool player2UISelectRightButtonUp;

	/// <summary>
	/// Maps each claimed player to its type string ("Man" or "Monster"), and that string selects
	/// the map category. It stays null until Initialize runs. AssignControllers numbers the entries
	/// in enumeration order to choose which controlsPlayerN setting applies to each one.
	/// </summary>
	public static Dictionary<Player, string> currentPlayers = null;

	//Joysticks
	public string systemPlayerController;
	/// <summary>
	/// Refreshed by GetLastUsedControllers to the name of the player's first joystick, or to
	/// "Keyboard" when the player owns no joystick.
	/// </summary>
	public string player1Controller; 
	public string player2Controller;

	public static Player systemPlayer;
	public static Player player1;
	public static Player player2;

	public static ControllerType lastUsedController;
	public string lastUsedRewiredController = string.Empty;
	public bool controllerTypeIsJoystick ;

	/// <summary>
	/// Set to true when a connect event leaves exactly one joystick attached.
	/// </summary>
	public static bool skipDisconnectDialogOnce;

	/// <summary>
	/// Order matters here: systemPlayer must be cached before AssignSystemJoystick reads it, and
	/// Players[0] and Players[1] require at least two players to be configured in Rewired.
	/// </summary>
	public void Initialize () {
		Debug.Log("[InputManager] available");
		ReInput.ControllerConnectedEvent += OnControllerConnected;
		ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
		ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		systemPlayer = ReInput.players.SystemPlayer;
		player1 = ReInput.players.Players[0];
		player2 = ReInput.players.Players[1];
		currentPlayers = new Dictionary<Player, string>();
		AssignSystemJoystick();		
	}

	/// <summary>
	/// Removes every map and controller from each player in Players and sets isPlaying to false, so
	/// GetPlayer can claim those players again. The null check lets Reset run before Initialize has
	/// created currentPlayers.
	/// </summary>
	public static void Reset(){
		Debug.Log("<color=red>[InputManager] Reset(). Resetting Rewired input.</color>");
		foreach (Player player in Rewired.ReInput.players.Players) {
			player.controllers.maps.ClearAllMaps(false);
			player.controllers.ClearAllControllers();
			player.controllers.hasMouse = player.controllers.hasKeyboard = false;
			player.isPlaying = false;
		}

		if (currentPlayers != null) {
			currentPlayers.Clear();
		}
	}

	private void OnControllerConnected(ControllerStatusChangedEventArgs args) {
		Debug.Log("[InputManager] OnControllerConnected(). A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType + " Name = " + args.name);
		// True only when the joystick just connected is the sole one attached.
		skipDisconnectDialogOnce = Rewired.ReInput.controllers.Joysticks.Count == 1;
		
		//DEBUG
		foreach (Player player in ReInput.players.Players) {
			foreach(Joystick joystick in player.controllers.Joysticks){
				Debug.Log(joystick.id + " - " + joystick.name);
			}
		}

		switch(args.controllerType) {
		//Only add joysticks (no need to add mouse/keyboard)
		case ControllerType.Joystick:
			// A joystick that a player already owns is left to Rewired's own reconnection. Any
			// other joystick makes AssignConnectedJoystick rebuild the assignments so a player can
			// pick it up.
			if(!IsJoystickInUse(args.controllerId, args.name)){
				AssignConnectedJoystick(args.controllerId);
			}
			break;
		}
	}

	private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args) {
	}	

	private void OnControllerDisconnected (ControllerStatusChangedEventArgs args) {
		Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType + " Name = " + args.name);	  
	}

	/// <summary>
	/// Claims the first player in Players whose isPlaying flag is false, and playerIndex holds that
	/// player's 1-based position. For example, if the first player is already playing, the second
	/// is claimed and the controlsPlayer2 setting is read. The method returns null and assigns
	/// nothing when every player is playing. ControlsSettings must expose a controlsPlayerN
	/// property for any index that gets reached.
	/// </summary>
	public static Player GetPlayer(string aType){		
		Player player = null;
		int playerIndex = 1;
		foreach(Player aPlayer in ReInput.players.Players){
			if(!aPlayer.isPlaying){
				player = aPlayer;
				player.isPlaying = true;
				break;
			}
			playerIndex ++;
		}

		if (player == null){
			return null;
		}

		ControlsSettings.ControlSchemes controlScheme = (ControlsSettings.ControlSchemes) typeof (ControlsSettings).GetProperty("controlsPlayer" + playerIndex).GetValue(ProfileManager.settingsData.controlsSettings, null);
	
		Debug.Log ("[InputManager] GetPlayer(). Type was " + aType + ". ControlScheme was " + controlScheme.ToString());

		switch(controlScheme){
		case ControlsSettings.ControlSchemes.Auto: AssignAuto (player, aType); break;
		case ControlsSettings.ControlSchemes.Keyboard: AssignKeyBoard(player, aType); break;
		case ControlsSettings.ControlSchemes.Joystick: AssignJoystick(player, aType); break;
		}
		
		// The indexer overwrites an earlier type for the same player instead of throwing, and
		// currentPlayers must already exist.
		currentPlayers[player] = aType;
		return player;
	}

	/// <summary>
	/// Outside local multiplayer, player1 takes keyboard and mouse, plus a free joystick whenever
	/// any joystick exists, and returns early. The rest of the method splits the devices between
	/// two players according to both saved schemes.
	/// </summary>
	private static void AssignAuto(Player aPlayer, string aType){
		Debug.Log ("[InputManager] AssignAuto(). Type was " + aType);
		if (!GameData.localMultiplayer && aPlayer == player1) {
			AssignKeyBoard (aPlayer, aType);
			if (joystickCount > 0) {
				AssignJoystick (aPlayer, aType);
			}
			return;
		}
		
		List<string> p1SchemeList;
		List<string> p2SchemeList;

		ControlsSettings.ControlSchemes p1ControlScheme = ProfileManager.settingsData.controlsSettings.controlsPlayer1;
		ControlsSettings.ControlSchemes p2ControlScheme = ProfileManager.settingsData.controlsSettings.controlsPlayer2;

		if(p1ControlScheme == ControlsSettings.ControlSchemes.Auto){
			// "Keyboard" and "Joystick" match the enum names, so the ToString values used for
			// fixed schemes hit the same switch cases below.
			p1SchemeList = new List<string>(){"Keyboard", "Joystick"};
		}else{
			p1SchemeList = new List<string>(){p1ControlScheme.ToString()};
		}
		
		if(p2ControlScheme == ControlsSettings.ControlSchemes.Auto){
			p2SchemeList = new List<string>(){"Keyboard", "Joystick"};
		}else{
			p2SchemeList = new List<string>(){p2ControlScheme.ToString()};
		}

		// When both schemes are Auto, player1 gets the keyboard and takes a joystick only if at
		// least two exist, which leaves one for player2. Player2 gets only a joystick.
		if((p1ControlScheme == ControlsSettings.ControlSchemes.Auto) && (p2ControlScheme == ControlsSettings.ControlSchemes.Auto)){
			if(aPlayer == player1){
				AssignKeyBoard(aPlayer, aType);
				if(joystickCount > 1){
					AssignJoystick(aPlayer, aType);
				}
			}else{
				AssignJoystick(aPlayer, aType);
				//no joystick to add? that's ok, because if the user wanted to use both keyboards he would set it that way nevertheless.
			}
		}else{
			// These removals apply only with exactly one joystick. For example, with p1 on Auto,
			// p2 on Keyboard and one pad, p1's list shrinks to ["Joystick"], so player1 takes the
			// pad and player2 keeps the keyboard.
			if((p1ControlScheme == ControlsSettings.ControlSchemes.Auto) && (p2ControlScheme == ControlsSettings.ControlSchemes.Keyboard) && joystickCount == 1){
				//Remove Keyboard, because the users keyboard has already been assigned to another player
				p1SchemeList.Remove("Keyboard");
			}
			if((p1ControlScheme == ControlsSettings.ControlSchemes.Auto) && (p2ControlScheme == ControlsSettings.ControlSchemes.Joystick) && joystickCount == 1){
				//Remove Joystick, because the users joystick has already been assigned to another player
				p1SchemeList.Remove("Joystick");
			}
			if((p2ControlScheme == ControlsSettings.ControlSchemes.Auto) && (p1ControlScheme == ControlsSettings.ControlSchemes.Keyboard) && joystickCount == 1){
				p2SchemeList.Remove("Keyboard");
			}
			if((p2ControlScheme == ControlsSettings.ControlSchemes.Auto) && (p1ControlScheme == ControlsSettings.ControlSchemes.Joystick) && joystickCount == 1){
				p2SchemeList.Remove("Joystick");
			}
			
			List<string> schemeList;
			string playerString;
			if(aPlayer == player1){
				schemeList = new List<string>(p1SchemeList);
				playerString = "Player 1 ";
			}else{
				schemeList = new List<string>(p2SchemeList);
				playerString = "Player 2 ";
			}

			// Each remaining scheme is applied in list order, so an Auto player can end up with
			// both the keyboard and a joystick.
			foreach(string scheme in schemeList){
				Debug.Log (playerString + scheme);
				switch(scheme){
				case "Keyboard":
					AssignKeyBoard(aPlayer, aType);
					break;
				case "Joystick":
					AssignJoystick(aPlayer, aType);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Both types get enabled keyboard and mouse maps from the layout named after their type. Types
	/// other than "Monster" also get disabled "Units" layouts, which SetManUnitMapping enables
	/// later.
	/// </summary>
	private static void AssignKeyBoard(Player aPlayer, string aType){
		Debug.Log ("[InputManager] AssignKeyBoard(). Type was " + aType);

		int keyBoardID = ReInput.controllers.Keyboard.id;
		int mouseID = ReInput.controllers.Mouse.id;

		Controller keyBoard = aPlayer.controllers.GetController(ControllerType.Keyboard, keyBoardID);
		Controller mouse = aPlayer.controllers.GetController(ControllerType.Mouse, mouseID);

		if(aType == "Monster"){
			aPlayer.controllers.maps.AddMap(keyBoard, ReInput.mapping.GetKeyboardMapInstance(aType, aType), true);
			aPlayer.controllers.hasKeyboard = true;
			aPlayer.controllers.maps.AddMap(mouse, ReInput.mapping.GetMouseMapInstance(aType, aType), true);
			aPlayer.controllers.hasMouse = true;
		}else{
			aPlayer.controllers.maps.AddMap(keyBoard, ReInput.mapping.GetKeyboardMapInstance(aType, aType), true);
			aPlayer.controllers.hasKeyboard = true;
			aPlayer.controllers.maps.AddMap(mouse, ReInput.mapping.GetMouseMapInstance(aType, aType), true);
			aPlayer.controllers.hasMouse = true;
			aPlayer.controllers.maps.AddMap(keyBoard, ReInput.mapping.GetKeyboardMapInstance(aType, "Units"), false);
			aPlayer.controllers.maps.AddMap(mouse, ReInput.mapping.GetMouseMapInstance(aType, "Units"), false);
		}	
	}

	static void RemoveKeyboard(Player aPlayer){
	}

	private static void AssignJoystick(Player aPlayer, string aType){
		// GetFreeJoystick may return null, and the overload then only logs the miss.
		AssignJoystick(GetFreeJoystick(), aPlayer, aType);
	}

	private static void AssignJoystick(Joystick aJoystick, Player aPlayer, string aType){
		if (aJoystick == null){
			Debug.Log ("[InputManager] AssignJoystick(). No joystick");
			return;
		}
		
		// Adds the joystick to this player. The same joystick object is then looked up through the
		// player so the maps attach to it.
		aPlayer.controllers.AddController<Joystick>(aJoystick.id, false );				
		Controller controller = aPlayer.controllers.GetController(ControllerType.Joystick, aJoystick.id);
		Debug.Log ("[InputManager] AssignJoystick(). Joystick assigned. Joystick id was " + aJoystick.id + ". Type was " + aType);
		// The Menu map and the type's own map are both enabled, so menu actions stay available
		// during play.
		aPlayer.controllers.maps.AddMap(controller, ReInput.mapping.GetJoystickMapInstance(aJoystick, "Menu", "Menu"), true);
		aPlayer.controllers.maps.AddMap(controller, ReInput.mapping.GetJoystickMapInstance(aJoystick, aType, aType), true);
		
		// The "Man" type gets one map per unit layout, all added disabled. SetManUnitMapping then
		// enables the layout of the current unit only, and CharacterManager is told about the new
		// input.
		if(aType == "Man"){
			string[] unitTypes = {"Tanks", "Turrets", "Boats", "Explosives", "Planes", "Helicopters"};
			JoystickMap joyMap = null;
			foreach(string unitType in unitTypes){
				joyMap = ReInput.mapping.GetJoystickMapInstance(aJoystick, "Man", unitType);
				aPlayer.controllers.maps.AddMap(controller, joyMap, false);
			}
			CharacterManager.UpdatePlayerInput(aPlayer);
		}					
	}
	
	public static void RemoveJoystick(Player aPlayer){
	}

	/// <summary>
	/// Checks that the id still belongs to a connected joystick. It then calls
	/// AssignControllers(false), which keeps joystick maps and rebuilds keyboard and mouse, so
	/// players on Auto or Joystick pull the new joystick through GetFreeJoystick.
	/// </summary>
	private static void AssignConnectedJoystick(int aJoystickID){
		Debug.Log ("[InputManager] AssignConnectedJoystick(). aJoystickID was " + aJoystickID);
		Joystick joystick = null;
		
		//Search joystick
		foreach (Joystick aJoystick in ReInput.controllers.Joysticks){
			if(aJoystick.id == aJoystickID){
				joystick = aJoystick;
				break;	
			}
		}
		
		if (joystick == null){
			Debug.Log ("[InputManager] AssignConnectedJoystick(). Couldn't find joystick with id: " + aJoystickID);
			return;
		}
		AssignControllers(false);
	}

	/// <summary>
	/// Works on a copy so that removing owned joysticks leaves Rewired's own list untouched. For
	/// example, with joysticks 0, 1 and 2 and player1 owning 0, the copy becomes [1, 2] and
	/// joystick 1 is returned. It returns null when every joystick is owned.
	/// </summary>
	private static Joystick GetFreeJoystick(){
		//Create a copy of the current joysticks.
		IList<Joystick> iJoysticks = ReInput.controllers.Joysticks;
		List<Joystick> joysticks = new List<Joystick>(iJoysticks);
		
		Debug.Log ("[InputManager] GetFreeJoystick(). Joystick count is " + joysticks.Count);

		//Search in what players joysticks are used and remove them from our copy. Perhaps we find a free joystick in our copy...
		foreach (Player aPlayer in Rewired.ReInput.players.Players) {
			foreach(Joystick joystick in aPlayer.controllers.Joysticks){
				joysticks.Remove(joystick);	
			}	
		}
		
		//If the copy contains a free joystick, lets return it
		if(joysticks.Count > 0) {
			return joysticks[0];	
		}else{
			return null;
		}
	}

	private static bool IsJoystickInUse(int aJoystickID, string aJoystickName){
		bool joystickIsInUse = false;
		foreach (Player aPlayer in ReInput.players.Players) {
			foreach(Joystick joystick in aPlayer.controllers.Joysticks){
				if(joystick.id == aJoystickID){
					joystickIsInUse = true;
					// This break leaves only the inner loop; the outer loop still finishes, but
					// the result stays true.
					break;
				}
			}
		}

		if(joystickIsInUse){
			Debug.Log("[InputManager] IsJoystickInUse(). The joystick with id: " + aJoystickID + " and name: " + aJoystickName + " was already in use. Rewired will take care of reconnecting.");
		}else{
			Debug.Log("[InputManager] IsJoystickInUse(). The joystick with id: " + aJoystickID + " and name: " + aJoystickName + " was NOT in use and can be assigned to a player.");
		}

		return joystickIsInUse;
	}

	/// <summary>
	/// Reset empties currentPlayers first, so the two Add calls cannot hit duplicate keys. Each
	/// entry is recorded before AssignAuto runs, giving player1 the "Man" type and player2 the
	/// "Monster" type.
	/// </summary>
	public static void AssignDefaultPlayers(){
		Reset ();
		AssignSystemJoystick();
		currentPlayers.Add(player1, "Man");
		AssignAuto(player1, "Man");
		currentPlayers.Add(player2, "Monster");
		AssignAuto(player2, "Monster");
		Debug.Log("[<color=red>InputManager] AssignDefaultPlayers(). Default players set.</color>");
	}	

	public static void AssignControllers(){
		AssignControllers (true);
	}	

	/// <summary>
	/// With clearJoysticks set to true, every map and controller is dropped. With false, only
	/// keyboard and mouse maps and controllers go, so owned joysticks and their maps survive and
	/// AssignJoystick can add only still-free joysticks.
	/// </summary>
	public static void AssignControllers(bool clearJoysticks){
		Debug.Log ("<color=red>[InputManager] AssignControllers(). Reassigning controllers.</color>");
		
		AssignSystemJoystick ();

		foreach (Player player in ReInput.players.Players) {
			if(clearJoysticks){
				player.controllers.maps.ClearAllMaps(false);
				player.controllers.ClearAllControllers();
			}else{
				player.controllers.maps.ClearMaps<KeyboardMap>(false);
				player.controllers.maps.ClearMaps<MouseMap>(false);
				player.controllers.ClearControllersOfType<Keyboard>();
				player.controllers.ClearControllersOfType<Mouse>();
			}
			player.controllers.hasMouse = player.controllers.hasKeyboard = false;
		}
		
		int playerCount = 0;
		foreach(KeyValuePair<Player, string> kvp in currentPlayers){
			playerCount ++;
			// Entries are numbered in enumeration order. After AssignDefaultPlayers, for example,
			// player1 ("Man") reads controlsPlayer1 and player2 ("Monster") reads controlsPlayer2.
			ControlsSettings.ControlSchemes controlScheme = (ControlsSettings.ControlSchemes) typeof (ControlsSettings).GetProperty("controlsPlayer" + playerCount).GetValue(ProfileManager.settingsData.controlsSettings, null);
			switch(controlScheme){
			case ControlsSettings.ControlSchemes.Auto: AssignAuto (kvp.Key, kvp.Value); break;
			case ControlsSettings.ControlSchemes.Keyboard: AssignKeyBoard(kvp.Key, kvp.Value); break;
			case ControlsSettings.ControlSchemes.Joystick: AssignJoystick(kvp.Key, kvp.Value); break;
			}
			Debug.Log("[InputManager] AssignControllers(). Reassigned controller for player " + playerCount + ". New controllerScheme is " + controlScheme);
		}
	}

	/// <summary>
	/// Gives the system player the first joystick that no player in Players owns, but only when the
	/// system player has no joystick yet, so repeated calls keep the same pad.
	/// </summary>
	private static void AssignSystemJoystick(){
		Debug.Log ("[InputManager] AssignSystemJoystick().");
	
		if (systemPlayer.controllers.joystickCount == 0) {
			Joystick joystick = GetFreeJoystick ();
			if (joystick != null) {
				systemPlayer.controllers.AddController<Joystick> (joystick.id, false);
				Debug.Log ("[InputManager] AssignSystemJoystick(). Adding system joystick: " + joystick);
			} else {
				Debug.Log ("[InputManager] AssignSystemJoystick(). System joystick not found.");
			}
		} else {
			Debug.Log ("[InputManager] AssignSystemJoystick(). System already had a joystick:" + systemPlayer.controllers.Joysticks[0]);
		}
	}

	/// <summary>
	/// With aState true, the Man on-foot maps are disabled and the keyboard and mouse "Units" maps
	/// are enabled. A player with a joystick also gets the layout named by anUnit enabled, for
	/// example "Tanks". With false, the maps are switched back, and anUnit should be one of the six
	/// layouts AssignJoystick adds.
	/// </summary>
	public static void SetManUnitMapping(Player aPlayer, string anUnit, bool aState){
		aPlayer.controllers.maps.SetMapsEnabled(!aState, "Man", "Man");
		aPlayer.controllers.maps.SetMapsEnabled(aState, "Man", "Units");
		
		if(aPlayer.controllers.joystickCount > 0){
			aPlayer.controllers.maps.SetMapsEnabled(aState, "Man", anUnit);
		}
	}
	
	public void Update () {
		// The last-used controller is read first because UpdateCursor depends on it.
		GetLastUsedControllers ();
		UpdateCursor ();
		UpdateController();
		
		if (Data.pausingAllowed) {
			// Pause toggles when the system player or any game player presses Pause, and only
			// while Data.pausingAllowed is set.
			if(systemPlayer.GetButtonDown("Pause") || GetPlayerPause()){
				if (Data.pause){
					Scripts.levelScript.UnPauseGame ();
				}else{
					Scripts.levelScript.PauseGame ();
				}
			}
		}
		
		// Runs after the pause toggle, so the flags reflect this poll even on the frame that
		// paused the game.
		UpdateInput ();
	}

	void GetLastUsedControllers(){
		// Skipped until Rewired is ready and some controller has been used, so the previous values
		// stay in place.
		if (!ReInput.isReady || ReInput.controllers.GetLastActiveController () == null) {
			return;
		}

		lastUsedController = ReInput.controllers.GetLastActiveController ().type;
		lastUsedRewiredController = lastUsedController.ToString ();
		controllerTypeIsJoystick = lastUsedController == ControllerType.Joystick ? true : false;

		// Any controller type other than a joystick, keyboard included, sets both Data fields to
		// "Mouse".
		if (controllerTypeIsJoystick) {
			Data.lastUsedInput = Data.inputSuffix = "Controller";
		} else {
			Data.lastUsedInput = Data.inputSuffix = "Mouse";
		}

		systemPlayerController = systemPlayer.controllers.joystickCount > 0 ? systemPlayer.controllers.Joysticks [0].name : ControllerType.Keyboard.ToString ();
		player1Controller = player1.controllers.joystickCount > 0 ? player1.controllers.Joysticks [0].name : ControllerType.Keyboard.ToString ();
		player2Controller = player2.controllers.joystickCount > 0 ? player2.controllers.Joysticks [0].name : ControllerType.Keyboard.ToString ();
	}

	static bool GetPlayerPause(){
		foreach(Player player in ReInput.players.Players){
			if(player.GetButtonDown("Pause")){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shared UI flags come from the system player, while the player1 and player2 flags come from
	/// each game player's own maps.
	/// </summary>
	public void UpdateInput () {
		UISelectButtonDown = systemPlayer.GetButtonDown("UISelect");
		UISelectButtonUp = systemPlayer.GetButtonUp("UISelect");
		UIStartButtonDown = systemPlayer.GetButtonDown("UIStart");
		UIStartButtonUp = systemPlayer.GetButtonUp("UIStart");
		UISubmitButtonDown = systemPlayer.GetButtonDown("UISubmit");
		UISubmitButtonUp = systemPlayer.GetButtonUp("UISubmit");
		UICancelButton = systemPlayer.GetButton("UICancel");
		UICancelButtonDown = systemPlayer.GetButtonDown("UICancel");
		UICancelButtonUp = systemPlayer.GetButtonUp("UICancel");
		UICustomizeButtonDown = systemPlayer.GetButtonDown("UICustomize");
		UICustomizeButtonUp = systemPlayer.GetButtonUp("UICustomize");
		UIBuyButtonDown = systemPlayer.GetButtonDown("UIBuy");
		UIBuyButtonUp = systemPlayer.GetButtonUp("UIBuy");
		// Skip fires on Submit, Cancel or Select, so any one of the three skips.
		UISkipButtonDown = systemPlayer.GetButtonDown("UISubmit") || systemPlayer.GetButtonDown("UICancel") || systemPlayer.GetButtonDown("UISelect");
		UISkipButtonUp = systemPlayer.GetButtonUp("UISubmit") || systemPlayer.GetButtonUp("UICancel") ||  systemPlayer.GetButtonUp("UISelect");
		UIAnyButtonDown = systemPlayer.GetAnyButtonDown();
		// Input.anyKey is the held state of Unity's legacy input, so this flag stays true for as
		// long as any key or mouse button is down.
		UIAnyButtonUp = systemPlayer.GetAnyButtonUp() || Input.anyKey;
		UISelectLeftButtonDown = systemPlayer.GetButtonDown("UISelectLeft");
		UISelectLeftButtonUp = systemPlayer.GetButtonUp("UISelectLeft");
		UISelectRightButtonDown = systemPlayer.GetButtonDown("UISelectRight");
		UISelectRightButtonUp = systemPlayer.GetButtonUp("UISelectRight");		
		// Left reads the negative side of the horizontal actions and right reads the positive
		// side, which is what GetButtonDown reports for an axis.
		UINavigateLeftButtonDown = systemPlayer.GetNegativeButtonDown("Horizontal") || systemPlayer.GetNegativeButtonDown("UIHorizontal");
		UINavigateLeftButtonUp = systemPlayer.GetNegativeButtonUp("Horizontal") || systemPlayer.GetNegativeButtonUp("UIHorizontal");
		UINavigateRightButtonDown = systemPlayer.GetButtonDown("Horizontal") || systemPlayer.GetButtonDown("UIHorizontal");
		UINavigateRightButtonUp = systemPlayer.GetButtonUp("Horizontal") || systemPlayer.GetButtonUp("UIHorizontal");
		player1UISubmitButtonDown = player1.GetButtonDown("UISubmit");
		player1UISubmitButtonUp = player1.GetButtonUp("UISubmit");
		player1UICancelButtonDown = player1.GetButtonDown("UICancel");
		player1UICancelButtonUp = player1.GetButtonUp("UICancel");
		player1UIBuyButtonDown = player1.GetButtonDown("UIBuy");
		player1UIBuyButtonUp = player1.GetButtonUp("UIBuy");
		player1UICustomizeButtonDown = player1.GetButtonDown("UICustomize");
		player1UICustomizeButtonUp = player1.GetButtonUp("UICustomize");
		player1UISelectLeftButtonDown = player1.GetButtonDown("UISelectLeft");
		player1UISelectLeftButtonUp = player1.GetButtonUp("UISelectLeft");
		player1UISelectRightButtonDown = player1.GetButtonDown("UISelectRight");
		player1UISelectRightButtonUp = player1.GetButtonUp("UISelectRight");			
		player2UISubmitButtonDown = player2.GetButtonDown("UISubmit");
		player2UISubmitButtonUp = player2.GetButtonUp("UISubmit");
		player2UICancelButtonDown = player2.GetButtonDown("UICancel");
		player2UICancelButtonUp = player2.GetButtonUp("UICancel");
		player2UIBuyButtonDown = player2.GetButtonDown("UIBuy");
		player2UIBuyButtonUp = player2.GetButtonUp("UIBuy");
		player2UICustomizeButtonDown = player2.GetButtonDown("UICustomize");
		player2UICustomizeButtonUp = player2.GetButtonUp("UICustomize");
		player2UISelectLeftButtonDown = player2.GetButtonDown("UISelectLeft");
		player2UISelectLeftButtonUp = player2.GetButtonUp("UISelectLeft");
		player2UISelectRightButtonDown = player2.GetButtonDown("UISelectRight");
		player2UISelectRightButtonUp = player2.GetButtonUp("UISelectRight");
	}

	/// <summary>
	/// With the mouse last used, the cursor shows only while the game panel is inactive and no
	/// mission cinematic runs. The interface cinematic check comes afterwards, so it hides the
	/// cursor even when the first test showed it. Any other controller turns mouse events off and
	/// hides the cursor.
	/// </summary>
	public void UpdateCursor(){
		if (lastUsedController == ControllerType.Mouse) {
			UICamera.eventHandler.useMouse = true;
			if (!Scripts.interfaceScript.gamePanel.activeSelf && !MissionManager.cinematicActive) {
				CursorManager.SetCursor (true);
			} else {
				CursorManager.SetCursor (false);
			}
			if (Scripts.interfaceScript.cinematicInProgress) {
				CursorManager.SetCursor (false);
			}
		} else {
			UICamera.eventHandler.useMouse = false;
			CursorManager.SetCursor (false);
		}
	}

	public void UpdateController(){
		// Reset to false on every call and set to true if any listed panel is active. Because the
		// checks only ever set true, their order does not change the result.
		UICamera.eventHandler.useController = false;
		if (Scripts.interfaceScript.settingsPanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.manUpgradePanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.menuPanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.manUpgradePanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.monsterCustomizePanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.pausePanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.splitscreenSettingsPanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
		if (Scripts.interfaceScript.dialogPanel.activeSelf) {
			UICamera.eventHandler.useController = true;
		}
	}
}
