using UnityEngine;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Player options; each property setter copies the new value into the running game's static state,
/// so assigning the property (not the backing field) is what applies it.
/// </summary>
[Serializable]
public class GameSettings {
    
    /// <summary>
    /// Names of properties the options screen leaves out; UpdateIgnoreList adds or removes the
    /// debug-only entries, but cameraMode and resetSaveGame always stay listed.
    /// </summary>
    public List<string> ignoreItems = new List<string>{"cameraMode", "resetSaveGame", "logging", "cheats", "debugMode", "testMode", "buildAIOverride"};
	
	/// <summary>Types of camera mode</summary>
	public enum CameraModes { Thirdperson, Firstperson }
	/// <summary>Types of difficulty</summary>
	public enum Difficulties { Easy, Medium, Hard }
    /// <summary>Ways to order mode sequence in splitscreen</summary>
    public enum SplitScreenOrder { Random, Sequential }
	
	[SerializeField][ReadOnly] private Difficulties DifficultyMan = Difficulties.Medium;
	[SerializeField][ReadOnly] private Difficulties DifficultyMonster = Difficulties.Medium;
	[SerializeField][ReadOnly] private bool Tutorials = true; //use for both game modes
    [SerializeField][ReadOnly] private bool Logging = false;
    [SerializeField][ReadOnly] private CameraModes CameraMode;
    [SerializeField][ReadOnly] private bool DebugMode;
    [SerializeField][ReadOnly] private bool Cheats;
	[SerializeField][ReadOnly] private TestManager.Modes TestMode;
	[SerializeField][ReadOnly] private bool BuildAIOverride;
	[SerializeField][ReadOnly] private bool ResetSaveGame = true;
    
    public enum SplitScreenViews { Horizontal, Vertical }

    public GameSettings()
    {
    }

	/// <summary>Set the man difficulty, default Medium</summary>
	public Difficulties difficultyMan
	{
		get {return DifficultyMan;}
		set {DifficultyMan = value; GameData.manDifficulty = DifficultyMan.ToString();}
    }

	/// <summary>Set the monster difficulty, default Medium</summary>
	public Difficulties difficultyMonster
	{
		get {return DifficultyMonster;}
		set {DifficultyMonster = value; GameData.monsterDifficulty = DifficultyMonster.ToString();}
	}
	
	/// <summary>Set whether tutorials are enabled</summary>
	public bool tutorials
	{
		get {return Tutorials;}
		set {Tutorials = value; GameData.showTutorial = Tutorials;}
	}

    /// <summary>Set if logging is enabled</summary>
    public bool logging
    {
        get { return Logging; }
        set { Logging = value; Data.enableLogging = Logging;}
    }
	
	/// <summary>Set the camera mode, default third perspective</summary>
	public CameraModes cameraMode
	{
		get {return CameraMode;}
        // Compares the enum name as text, so renaming Thirdperson would silently make every mode
        // count as first person.
        set { CameraMode = value; GameData.thirdPersonCamera = (CameraMode.ToString() == "Thirdperson" ? true : false); }
	}
	
	/// <summary>Set if debugmode is enabled</summary>
    public bool debugMode
    {
        get { return DebugMode; }
        set { DebugMode = value; Data.debug = DebugMode; }
    }
	
	/// <summary>Set if cheats are enabled. Note: most will not work without debug mode enabled too</summary>
    public bool cheats
    {
        get { return Cheats; }
        set { Cheats = value; Data.cheats = Cheats; }
    }
	
	/// <summary>Set the test mode for the editor to use</summary>
	public TestManager.Modes testMode
	{
		get {return TestMode;}
        // Stored only; unlike the other setters this pushes nothing to the game.
        set { TestMode = value; }
    }
	
	/// <summary>Set if AI builds can be overriden using config files. Will not have an effect on builds from website.</summary>
	public bool buildAIOverride
	{
		get {return BuildAIOverride;}
		set {BuildAIOverride = value; GameData.buildAIOverride = BuildAIOverride;}
	}
	
	/// <summary>Set if game should be reset to fresh game data on the next start. Default: true</summary>
	public bool resetSaveGame
	{
		get {return ResetSaveGame;}
		// Stored only; nothing here acts on it, so whatever reads the profile at start-up decides
		// its effect.
		set {ResetSaveGame = value;}
	}
    
    /// <summary>
    /// Shows the developer options only when cheats are allowed; otherwise re-adds each one once,
    /// so repeated calls never create duplicates.
    /// </summary>
    public void UpdateIgnoreList() {
		
		if (GameData.allowCheats)
		{
			ignoreItems.Remove("logging");
			ignoreItems.Remove("cheats");
			ignoreItems.Remove("debugMode");
			ignoreItems.Remove("testMode");
			ignoreItems.Remove("buildAIOverride");
		}
		else
		{
			if (!ignoreItems.Contains("logging"))
			{
				ignoreItems.Add("logging");
			}
			if (!ignoreItems.Contains("cheats"))
			{
				ignoreItems.Add("cheats");
			}
			if (!ignoreItems.Contains("debugMode"))
			{
				ignoreItems.Add("debugMode");
			}
			if (!ignoreItems.Contains("testMode"))
			{
				ignoreItems.Add("testMode");
			}
			if (!ignoreItems.Contains("buildAIOverride"))
			{
				ignoreItems.Add("buildAIOverride");
			}
		}
    }
	
}
