/*
 * Tests for the settings screen and the settings classes behind it. Each test boots the game host
 * and then does one of two things: it opens the Settings screen and drives it by clicks or
 * UIHorizontal axis input, or it writes straight to ProfileManager.settingsData. It then checks
 * that the values reach game state (GameData, Data, CameraManager, QualitySettings, Screen, the
 * audio manager), the on-screen labels and the saved Settings.json. BuildSettingsScene has to run
 * after GameHost.Boot and before OpenSettings, since it prepares the prefabs the panel builds from
 * and adds the panel's children. Several tests boot again with aKeepSave to check that a setting
 * survives a save and reload.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>
/// The settings screen and what each settings class applies.
/// </summary>
public class SettingsTests
{
	/// <summary>
	/// The menu scene with the settings panel as the scene holds it (Navigation, Window and the back
	/// button), and the two prefabs it builds from: a row with Header/Label and Value/Label, and a
	/// category tab with its Label.
	/// </summary>
	private static InterfaceScript BuildSettingsScene()
	{
		// Components go onto the loaded prefab itself, so rows built from it carry the UIButton
		// and the Header and Value labels that the helpers below look up by path.
		GameObject item = Resources.Load("Prefabs/2D/SettingsItem_Prefab") as GameObject;
		item.AddComponent<UIButton>();
		// Each part becomes a button child holding a Label child with a UILabel; ValueText reads
		// "Value/Label" and the tests read "Header/Label".
		foreach (string part in new string[] { "Header", "Value" })
		{
			GameObject partObject = MenuTests.Button(item, part);
			MenuTests.Child(partObject, "Label", true).AddComponent<UILabel>();
		}
		GameObject category = Resources.Load("Prefabs/2D/SettingsCategory_Prefab") as GameObject;
		category.AddComponent<UIButton>();
		category.AddComponent<UISprite>();
		MenuTests.Child(category, "Label", true).AddComponent<UILabel>();

		// The menu scene comes from MenuTests, and the SettingsPanel and its named children are
		// added to its settingsPanel object, the names that Press, Window and the tests find.
		InterfaceScript ui = MenuTests.BuildMenuScene();
		ui.settingsPanel.AddComponent<SettingsPanel>();
		MenuTests.Child(ui.settingsPanel, "Navigation", true);
		MenuTests.Child(ui.settingsPanel, "Window", true);
		MenuTests.Button(ui.settingsPanel, "SettingsCategoryPreviousButton");
		MenuTests.Button(ui.settingsPanel, "SettingsCategoryNextButton");
		// One frame is run so the components added above have been through a frame before a test
		// opens the screen.
		GameHost.Frames(1);
		return ui;
	}

	/// <summary>
	/// After opening the Settings entry, two frames are run before any test reads the tabs, rows or
	/// selection.
	/// </summary>
	private static void OpenSettings(InterfaceScript aUI)
	{
		aUI.StartMenu();
		MenuTests.Open(aUI, "Settings");
		GameHost.Frames(2);
	}

	private static Transform Window(InterfaceScript aUI)
	{
		// Rows live as direct children of Window, so Row and ValueText find them by name under it.
		return aUI.settingsPanel.transform.Find("Window");
	}

	private static GameObject Row(InterfaceScript aUI, string aName)
	{
		return Window(aUI).Find(aName).gameObject;
	}

	private static string ValueText(InterfaceScript aUI, string aRow)
	{
		return Window(aUI).Find(aRow + "/Value/Label").GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Reads one float from Settings.json in the save folder, so a test checks what was written to
	/// disk and not only what is held in memory; a missing category or field makes GetProperty
	/// throw.
	/// </summary>
	private static float SavedSetting(string aCategory, string aField)
	{
		using (JsonDocument saved = JsonDocument.Parse(File.ReadAllText(Path.Combine(GameHost.saveFolder, "Settings.json"))))
		{
			return saved.RootElement.GetProperty(aCategory).GetProperty(aField).GetSingle();
		}
	}

	/// <summary>
	/// The path is relative to the panel, for example "Window/Tutorials/Value" or
	/// "Navigation/Audio", and one frame runs after the click so the panel has reacted before the
	/// assertion.
	/// </summary>
	private static void Press(InterfaceScript aUI, string aName)
	{
		MenuTests.Click(aUI.settingsPanel.transform.Find(aName).gameObject);
		GameHost.Frames(1);
	}

	private static string[] Rows(InterfaceScript aUI)
	{
		// Cast<Transform> walks the children in hierarchy order, so comparing the array also
		// checks row order.
		return Window(aUI).Cast<Transform>().Select(t => t.name).ToArray();
	}

	[Fact]
	public void SettingsScreenBuildsItsCategoriesAndAChangedValueIsAppliedAndSaved()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);

		Transform navigation = ui.settingsPanel.transform.Find("Navigation");
		// With cheats not allowed, the first tab's category shows three rows and its first row
		// takes the UI selection.
		Assert.Equal(new[] { "Game", "Controls", "Audio", "Video", "Graphics" }, navigation.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { "DifficultyMan", "DifficultyMonster", "Tutorials" }, Rows(ui));
		Assert.Equal(Row(ui, "DifficultyMan"), UICamera.selectedObject);

		// One click on the Tutorials value turns it off in GameData, in the settings object and on
		// the label.
		Press(ui, "Window/Tutorials/Value");
		Assert.False(GameData.showTutorial);
		Assert.False(ProfileManager.settingsData.gameSettings.tutorials);
		Assert.Equal("OFF", ValueText(ui, "Tutorials"));
		Assert.Equal("Tutorials", Window(ui).Find("Tutorials/Header/Label").GetComponent<UILabel>().text);

		// Booting again with the save kept still gives tutorials off, so the change was saved and
		// applied again on load.
		GameHost.Boot(aKeepSave: true);
		Assert.False(ProfileManager.settingsData.gameSettings.tutorials);
		Assert.False(GameData.showTutorial);
	}

	[Fact]
	public void CategoryStepsStopAtTheEndsAndATabShowsItsCategory()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);

		// Previous on the first category changes nothing: the Game rows stay.
		Press(ui, "SettingsCategoryPreviousButton");
		Assert.Equal("DifficultyMan", Rows(ui)[0]);
		Press(ui, "Navigation/Audio");
		Assert.Equal(new[] { "Mute", "Music", "MusicVolume", "SoundEffects", "SoundEffectsVolume", "Voices", "Language" }, Rows(ui));
		// From Audio, the third tab, three Next presses go to Video, then Graphics, then stay on
		// Graphics, the last tab, whose eleven rows start with Quality.
		Press(ui, "SettingsCategoryNextButton");
		Press(ui, "SettingsCategoryNextButton");
		Press(ui, "SettingsCategoryNextButton");
		Assert.Equal("Quality", Rows(ui)[0]);
		Assert.Equal(11, Rows(ui).Length);
	}

	[Fact]
	public void SideInputCyclesTheHoveredRowWithWrapAndFloatsStepTenPercent()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);
		// The system player's UIHorizontal axis changes the value of whichever row is hovered.
		Rewired.Player system = Rewired.ReInput.players.SystemPlayer;

		ProfileManager.settingsData.gameSettings.difficultyMan = GameSettings.Difficulties.Easy;
		UICamera.hoveredObject = Row(ui, "DifficultyMan");
		// Stepping left from Easy gives Hard, so the step wraps past the end of the difficulty
		// list.
		system.SetAxis("UIHorizontal", -1f);
		GameHost.Frames(2);
		system.SetAxis("UIHorizontal", 0f);
		GameHost.Frames(1);
		Assert.Equal("Hard", GameData.manDifficulty);

		Press(ui, "Navigation/Audio");
		UICamera.hoveredObject = Row(ui, "MusicVolume");
		// The expected 0.6 is one 0.1 step up from the volume left by boot; the label shows it as
		// 60% and Settings.json already holds it.
		system.SetAxis("UIHorizontal", 1f);
		GameHost.Frames(2);
		Assert.Equal(0.6f, Data.musicVolume, 3);
		Assert.Equal("60%", ValueText(ui, "MusicVolume"));
		Assert.Equal(0.6f, SavedSetting("audioSettings", "MusicVolume"), 3);
	}

	[Fact]
	public void LanguageRowSwitchesTheLanguageAndRelabelsTheScreen()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);
		Press(ui, "Navigation/Audio");
		// The selected Audio tab's sprite color is kept to compare with the tab rebuilt after the
		// language change.
		Color selected = ui.settingsPanel.transform.Find("Navigation/Audio").GetComponent<UISprite>().color;

		// One click on the Language value switches to Dutch in Localization and the settings; tab
		// labels, row headers and the uppercase value label are rewritten, and the selection stays
		// on the Language row.
		Press(ui, "Window/Language/Value");
		// The rebuilt tabs show the category, not the old ones going that frame.
		Assert.Equal(selected, ui.settingsPanel.transform.Find("Navigation/Audio").GetComponent<UISprite>().color);
		Assert.Equal("Dutch", Localization.language);
		Assert.Equal("Dutch", ProfileManager.settingsData.audioSettings.language);
		Assert.Equal("NEDERLANDS", ValueText(ui, "Language"));
		Assert.Equal("Geluid", ui.settingsPanel.transform.Find("Navigation/Audio/Label").GetComponent<UILabel>().text);
		Assert.Equal("Taal", Window(ui).Find("Language/Header/Label").GetComponent<UILabel>().text);
		Assert.Equal(Row(ui, "Language"), UICamera.selectedObject);

		// The language is still Dutch after booting with the save kept.
		GameHost.Boot(aKeepSave: true);
		Assert.Equal("Dutch", Localization.language);
	}

	[Fact]
	public void WaterQualityOffersUltraOnlyWithCheatsAndQualityAppliesItsPreset()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);
		Press(ui, "Navigation/Graphics");

		// Two clicks on the value leave water quality at Low.
		Press(ui, "Window/WaterQuality/Value");
		Press(ui, "Window/WaterQuality/Value");
		Assert.Equal(GraphicsSettings.WaterQualities.Low, ProfileManager.settingsData.graphicsSettings.waterQuality);
		// With Data.cheats set, three presses on the row's Header step water quality to Ultra, and
		// the quality preset becomes Custom.
		Data.cheats = true;
		Press(ui, "Window/WaterQuality/Header");
		Press(ui, "Window/WaterQuality/Header");
		Press(ui, "Window/WaterQuality/Header");
		Assert.Equal(GraphicsSettings.WaterQualities.Ultra, ProfileManager.settingsData.graphicsSettings.waterQuality);
		Assert.Equal(GraphicsSettings.Qualities.Custom, ProfileManager.settingsData.graphicsSettings.quality);

		// One click on Quality steps it from Custom to Low and applies Low's preset: near draw
		// distance, fog off and Low water.
		Press(ui, "Window/Quality/Value");
		GraphicsSettings graphics = ProfileManager.settingsData.graphicsSettings;
		Assert.Equal(GraphicsSettings.Qualities.Low, graphics.quality);
		Assert.Equal(GraphicsSettings.DrawDistances.Near, CameraManager.drawDistance);
		Assert.False(RenderSettings.fog);
		Assert.Equal(GraphicsSettings.WaterQualities.Low, graphics.waterQuality);
		Assert.Equal("LOW", ValueText(ui, "Quality"));
	}

	[Fact]
	public void GraphicsEffectsReachEveryCameraAndANewCameraStartsWithThem()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		// One camera exists before the settings change and one is added after, so the checks below
		// cover both a camera that was updated and one created later.
		CameraManager.AddCamera();
		OpenSettings(ui);
		Press(ui, "Navigation/Graphics");

		// Custom, Low, Medium, then High: ambient occlusion High, bloom, depth of field and motion
		// blur on, the retro mode Default; then anti-aliasing from Off to Low.
		for (int i = 0; i < 3; i++) Press(ui, "Window/Quality/Value");
		// The Low anti-aliasing level shows on each camera's post-processing profile as FXAA with
		// its Performance preset.
		Press(ui, "Window/Antialiasing/Value");
		CameraManager.AddCamera();

		Assert.Equal(2, CameraManager.cameras.Count);
		foreach (GameObject camera in CameraManager.cameras)
		{
			PostProcessingProfile profile = camera.GetComponent<PostProcessingBehaviour>().profile;
			Assert.True(profile.antialiasing.enabled);
			Assert.Equal(AntialiasingModel.FxaaPreset.Performance, profile.antialiasing.settings.fxaaSettings.preset);
			Assert.True(profile.ambientOcclusion.enabled);
			Assert.Equal(AmbientOcclusionModel.SampleCount.High, profile.ambientOcclusion.settings.sampleCount);
			Assert.True(profile.bloom.enabled && profile.depthOfField.enabled && profile.motionBlur.enabled);
			Assert.Equal(GraphicsSettings.RetroModes.Default, camera.GetComponent<CameraScript>().retroMode);
		}
	}

	[Fact]
	public void VSyncHidesTheFramerateRowAndVideoValuesReachTheScreen()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		OpenSettings(ui);
		Press(ui, "Navigation/Video");
		// The Framerate row is left out while VSync is on.
		Assert.DoesNotContain("Framerate", Rows(ui));

		// One click turns VSync off (vSyncCount 0) and the Framerate row is added; one click on
		// Framerate sets a 30 fps target.
		Press(ui, "Window/VSync/Value");
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Contains("Framerate", Rows(ui));
		Press(ui, "Window/Framerate/Value");
		Assert.Equal(30, Application.targetFrameRate);

		// The display's modes (the stand-in's 1280x720, 1600x900 and 1920x1080) after its own wrap
		// to the first.
		Press(ui, "Window/Resolution/Value");
		// The chosen mode reaches Screen.width, and its height is kept in Data.fullScreenHeight.
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Data.fullScreenHeight);
		Press(ui, "Window/Fullscreen/Value");
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void DeveloperRowsShowOnlyWhileCheatsAreAllowed()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildSettingsScene();
		// allowCheats is set before opening, so the Game category adds its five developer rows
		// after the three regular ones; the finally block clears this static flag for later tests.
		GameData.allowCheats = true;
		try
		{
			OpenSettings(ui);
			Assert.Equal(new[] { "DifficultyMan", "DifficultyMonster", "Tutorials", "Logging", "DebugMode", "Cheats", "TestMode", "BuildAIOverride" }, Rows(ui));
			Press(ui, "Window/DebugMode/Value");
			Assert.True(Data.debug);

			GameData.allowCheats = false;
			// Building twice with cheats not allowed still counts seven ignored items, so a
			// repeated build does not add the hidden rows again.
			ui.settingsPanel.GetComponent<SettingsPanel>().BuildSettingsItems("Game");
			ui.settingsPanel.GetComponent<SettingsPanel>().BuildSettingsItems("Game");
			GameHost.Frames(1);
			Assert.Equal(3, Rows(ui).Length);
			Assert.Equal(7, ProfileManager.settingsData.gameSettings.ignoreItems.Count);
		}
		finally
		{
			GameData.allowCheats = false;
		}
	}

	[Fact]
	public void GameSettingsReachTheGameAndASavedResetStartsOneFreshProfile()
	{
		GameHost.Boot();
		// The setters of the settings object push values to GameData and Data at once, with no
		// screen involved.
		GameSettings game = ProfileManager.settingsData.gameSettings;
		game.difficultyMonster = GameSettings.Difficulties.Hard;
		game.cameraMode = GameSettings.CameraModes.Firstperson;
		game.cheats = true;
		Assert.Equal("Hard", GameData.monsterDifficulty);
		Assert.False(GameData.thirdPersonCamera);
		Assert.True(Data.cheats);

		// A save with resetSaveGame set, followed by a boot, gives money 0 and clears the flag,
		// while the other settings in the file are kept.
		GameData.manMoney = 999;
		game.resetSaveGame = true;
		ProfileManager.SaveAll();
		GameHost.Boot(aKeepSave: true);
		Assert.Equal(0, GameData.manMoney);
		Assert.False(ProfileManager.settingsData.gameSettings.resetSaveGame);
		Assert.Equal("Hard", GameData.monsterDifficulty);
		Assert.True(Data.cheats);

		// Money saved after the reset is kept on the next boot, so the reset runs only once.
		GameData.manMoney = 555;
		ProfileManager.SaveAll();
		GameHost.Boot(aKeepSave: true);
		Assert.Equal(555, GameData.manMoney);
	}

	[Fact]
	public void VolumesAndMutesReachTheAudioManager()
	{
		GameHost.Boot();
		AudioGameSettings audio = ProfileManager.settingsData.audioSettings;
		AudioManager audioManager = Scripts.audioManager;
		// Music is played at 0.8 and the effect at 0.5.
		audioManager.PlayMusic("MenuTheme", 0.8f);
		AudioSource sound = audioManager.PlaySFX("Interface/Select", 0.5f, -1);

		// The source volume is the play volume times the setting: 0.8 × 0.5 = 0.4 for music and
		// 0.5 × 0.2 = 0.1 for the effect.
		audio.musicVolume = 0.5f;
		audio.soundEffectsVolume = 0.2f;
		Assert.Equal(0.4f, audioManager.musicSource.volume, 4);
		Assert.Equal(0.1f, sound.volume, 4);

		// Mute silences every source even where its own switch is on.
		audio.music = false;
		audio.mute = true;
		Assert.True(audioManager.musicSource.mute);
		Assert.True(sound.mute);
		// Unmuting brings back only what is switched on.
		audio.mute = false;
		Assert.True(audioManager.musicSource.mute);
		Assert.False(sound.mute);
		Assert.True(Data.sfx);
		Assert.False(Data.music);
	}

	[Fact]
	public void RandomRoundsNeverRepeatAndASingleChoiceFillsTheSeries()
	{
		GameHost.Boot();
		SplitscreenSettings splitscreen = ProfileManager.settingsData.splitscreenSettings;
		// Best-of is held as the string "7" and gives seven rounds.
		splitscreen.splitScreenBestOutOf = "7";
		splitscreen.splitScreenMissionOrder = SplitscreenSettings.SplitScreenOrder.Random;
		splitscreen.splitScreenUnitOrder = SplitscreenSettings.SplitScreenOrder.Random;
		// Four units are available but only three are unlocked, and the check below accepts only
		// unlocked ones.
		GameData.availableSplitScreenUnits = new List<string> { "Tank", "GunTurret", "Boat", "Helicopter" };
		GameData.unlockedUnits = new List<string> { "Tank", "GunTurret", "Boat" };

		// The missions come out as seven copies of the same mission.
		Assert.Equal(Enumerable.Repeat("Amsterdam", 7), splitscreen.GetSplitScreenMissions());
		// The unit order is random, so it is drawn twenty times to exercise its rules.
		for (int run = 0; run < 20; run++)
		{
			List<string> units = splitscreen.GetSplitScreenUnits();
			Assert.Equal(7, units.Count);
			Assert.All(units, unit => Assert.Contains(unit, GameData.unlockedUnits));
			// No unit appears twice in a row.
			for (int i = 1; i < units.Count; i++)
			{
				Assert.NotEqual(units[i - 1], units[i]);
			}
			// Each unit is used once before the pool refills.
			Assert.Equal(3, units.Take(3).Distinct().Count());
		}
	}

	[Fact]
	public void SequentialCyclesTheUnlockedAndFixedRepeatsTheChoice()
	{
		GameHost.Boot();
		SplitscreenSettings splitscreen = ProfileManager.settingsData.splitscreenSettings;
		// With best-of five, Sequential order follows the available list (Browser, Kong, Mutant)
		// filtered to unlocked ones, so Browser comes before Mutant even though the unlocked list
		// names Mutant first, and the pair repeats until five rounds are filled.
		splitscreen.splitScreenBestOutOf = "5";
		splitscreen.splitScreenMonsterOrder = SplitscreenSettings.SplitScreenOrder.Sequential;
		GameData.availableSplitScreenMonsters = new List<string> { "Browser", "Kong", "Mutant" };
		GameData.unlockedMonsters = new List<string> { "Mutant", "Browser" };
		Assert.Equal(new[] { "Browser", "Mutant", "Browser", "Mutant", "Browser" }, splitscreen.GetSplitScreenMonsters());

		// A single named unit fills all five rounds.
		splitscreen.splitScreenUnit = "Helicopter";
		Assert.Equal(Enumerable.Repeat("Helicopter", 5), splitscreen.GetSplitScreenUnits());
	}

	[Fact]
	public void SplitScreenViewLaysOutThePlayersCameras()
	{
		GameHost.Boot();
		MissionTests.StartSplitscreen();
		MissionScenes.Level();
		// The mission has to be active within the given limit before the cameras are read.
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 20));
		Camera man = CharacterManager.characters[0].camera.GetComponent<Camera>();
		Camera monster = CharacterManager.characters[1].camera.GetComponent<Camera>();
		// The man's camera starts on the top half of the screen.
		Assert.Equal(new Rect(0f, 0.5f, 1f, 0.5f), man.rect);

		// Setting Vertical updates GameData.splitscreenMode and reshapes the running cameras into
		// a left half for the man and a right half for the monster.
		ProfileManager.settingsData.splitscreenSettings.splitScreenView = SplitscreenSettings.SplitScreenViews.Vertical;
		Assert.Equal("Vertical", GameData.splitscreenMode);
		Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), man.rect);
		Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), monster.rect);
	}

	[Fact]
	public void QualityPresetsAndASingleChangeMakesItCustom()
	{
		GameHost.Boot();
		GraphicsSettings graphics = ProfileManager.settingsData.graphicsSettings;
		// The High preset sets far draw distance, high ambient occlusion, motion blur and a 300
		// shadow distance.
		graphics.quality = GraphicsSettings.Qualities.High;
		Assert.Equal(GraphicsSettings.Qualities.High, graphics.quality);
		Assert.Equal(GraphicsSettings.DrawDistances.Far, CameraManager.drawDistance);
		Assert.Equal(GraphicsSettings.AOSettings.High, CameraManager.ambientOcclusion);
		Assert.True(CameraManager.motionBlur);
		Assert.Equal(300f, QualitySettings.shadowDistance);

		// Quality is matched against the current values: fog off matches no preset (Custom), and
		// fog on matches High again.
		graphics.fog = false;
		Assert.Equal(GraphicsSettings.Qualities.Custom, graphics.quality);
		graphics.fog = true;
		Assert.Equal(GraphicsSettings.Qualities.High, graphics.quality);
		// Depth of field is not part of a preset's match.
		graphics.depthOfField = false;
		Assert.Equal(GraphicsSettings.Qualities.High, graphics.quality);

		// Low shadows give a 100 shadow distance and no longer match High.
		graphics.shadows = GraphicsSettings.ShadowSettings.Low;
		Assert.Equal(100f, QualitySettings.shadowDistance);
		Assert.Equal(GraphicsSettings.Qualities.Custom, graphics.quality);
	}

	[Fact]
	public void WaterQualityBuildsTheEffectWaterOverTheSceneWater()
	{
		GameHost.Boot();
		// A blue cube named "Water", a ground plane and a shimmer particle object are set up under
		// the names the water code looks up in the scene.
		GameObject water = GameObject.CreatePrimitive(PrimitiveType.Cube);
		water.name = "Water";
		water.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.blue };
		GameObject.CreatePrimitive(PrimitiveType.Plane).name = "WorldGround1";
		GameObject shimmer = new GameObject("WaterShimmering_PS");
		shimmer.AddComponent<ParticleSystem>();
		shimmer.AddComponent<ParticleSystemRenderer>();
		CameraManager.AddCamera();
		// The effect water prefab as the asset holds it.
		GameObject prefab = xResources.Load<GameObject>("Prefabs/Effects/Water/WaterFX_Prefab");
		if (prefab.GetComponent<WaterFX>() == null)
		{
			prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			prefab.AddComponent<WaterFX>();
		}
		GraphicsSettings graphics = ProfileManager.settingsData.graphicsSettings;

		// High water builds an object named WaterFX_Prefab with a 512 texture size and the scene
		// water's color, and switches off the scene water's renderer and collider.
		graphics.waterQuality = GraphicsSettings.WaterQualities.High;
		WaterFX effect = GameObject.Find("WaterFX_Prefab").GetComponent<WaterFX>();
		Assert.Equal(512, effect.textureSize);
		Assert.Equal(Color.blue, effect.waterColor);
		Assert.False(water.GetComponent<MeshRenderer>().enabled);
		Assert.False(water.GetComponent<BoxCollider>().enabled);

		// After Low and one frame the effect object is gone and the scene water renders again.
		graphics.waterQuality = GraphicsSettings.WaterQualities.Low;
		GameHost.Frames(1);
		Assert.Null(GameObject.Find("WaterFX_Prefab"));
		Assert.True(water.GetComponent<MeshRenderer>().enabled);
	}
}
