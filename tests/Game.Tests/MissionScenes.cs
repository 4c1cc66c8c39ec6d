using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects the Menu and Level scenes and the level's prefabs hold for the mission jobs (scenes
/// and art are not written): the interface with its panels and their named children, the
/// LevelScript, the world's dummies and ground, and the named children of the prefabs the level
/// loads. Objects an Inspector reference points to are named after the field.
/// </summary>
public static class MissionScenes
{
	/// <summary>
	/// The Menu scene: an interface whose main menu opens the settings, the achievements, the
	/// mission maps, which hold Mission1..Mission30 buttons, and the split-screen settings with their
	/// start button.
	/// </summary>
	public static InterfaceScript Menu()
	{
		InterfaceScript ui = Interface();
		foreach (string panel in new[] { "Settings", "Achievements", "ManMission", "MonsterMission", "SplitscreenSettings" })
		{
			Ui(ui.menuPanel, "Menu" + panel + "Button").AddComponent<UIButton>();
		}
		Ui(ui.splitscreenSettingsPanel, "SplitscreenSettingsStartButton").AddComponent<UIButton>();
		foreach (string side in new[] { "Man", "Monster" })
		{
			GameObject panel = side == "Man" ? ui.manMissionPanel : ui.monsterMissionPanel;
			MissionPanel missionPanel = panel.AddComponent<MissionPanel>();
			missionPanel.manOrMonster = side;
			missionPanel.map = Ui(panel, "Map");
			for (int i = 1; i <= 30; i++)
			{
				Ui(missionPanel.map, "Mission" + i + "/Locked", "Mission" + i + "/Completed").transform.parent.gameObject.AddComponent<UIButton>();
			}
		}
		return ui;
	}

	/// <summary>
	/// The Level scene: the interface with the game, pause, results, game over and unlock panels,
	/// the world's ground and dummies, and the LevelScript, which starts on the next frame.
	/// </summary>
	public static LevelScript Level()
	{
		string city = MissionManager.GetMissionData(GameData.mission).prefab;
		PrefabChildren("World/" + city + "Misc_Prefab", "Effects");
		// The city: a house, a car and a tree to wreck.
		GameObject world = xResources.Load<GameObject>("Prefabs/World/" + city + "_Prefab");
		Mesh box = Box(10, 20);
		foreach (string destructible in new[] { "BuildingHouse1_Prefab", "MiscCar_Prefab", "FoliageTree1_Prefab" })
		{
			PrefabPart(world, destructible, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider)).GetComponent<MeshFilter>().sharedMesh = box;
			world.transform.Find(destructible).GetComponent<MeshCollider>().sharedMesh = box;
		}
		world.transform.Find("BuildingHouse1_Prefab").localPosition = new Vector3(30, 0, 30);
		world.transform.Find("MiscCar_Prefab").localPosition = new Vector3(-30, 0, 30);
		// The defence spots of the AI units: four for turrets, two for tanks.
		PrefabChildren("World/" + city + "Dummies_Prefab", "Turrets_Dummy/Turret1", "Turrets_Dummy/Turret2", "Turrets_Dummy/Turret3", "Turrets_Dummy/Turret4", "Tanks_Dummy/Tank1", "Tanks_Dummy/Tank2");
		PrefabChildren("ManSpawnBase/ManSpawnBase_Prefab", "BaseFlag_Dummy", "ManSpawnLocation_Dummy");
		GameObject flagPole = PrefabChildren("ManSpawnBase/VictoryFlagPole_Prefab", "Flag");
		PrefabPart(flagPole, "", typeof(MeshRenderer));
		PrefabPart(PrefabChildren("ManSpawnBase/FlagMan_Prefab"), "", typeof(MeshRenderer));
		GameObject man = PrefabChildren("Man/Man_Prefab", "Body/ManBipBone", "Body/ManHeadBone", "Body/ManBodyBone", "Body/ManRightArmBone", "Body/Jetpack1_Dummy", "Body/Jetpack2_Dummy", "Body/ManWeaponBone", "Body/Man_Weapon");
		PrefabPart(man, "Body", typeof(Animation));
		PrefabPart(man, "Body/Man_Head", typeof(MeshRenderer));
		PrefabChildren("Man/Weapons/ManGun_Prefab", "MuzzleFlash_Dummy");
		MonsterPrefabs("Zilla");
		// The civilians that leave the buildings.
		PrefabPart(PrefabChildren("Civilians/CivilianProxy"), "", typeof(Default), typeof(Rigidbody));
		for (int i = 1; i <= 9; i++)
		{
			GameObject civilian = PrefabPart(PrefabChildren("Civilians/Civilian" + i + "_Prefab"), "", typeof(Animation));
			PrefabPart(civilian, "Civilian" + i, typeof(BoxCollider), typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		}
		// The pop-ups of the viewport's pick-ups.
		foreach (GameObject pickUp in new[] { Resources.Load<GameObject>("Prefabs/2D/PickUpBig"), xResources.Load<GameObject>("Prefabs/2D/PickUp") })
		{
			PrefabPart(pickUp, "", typeof(AutoDestruct), typeof(TweenPosition));
			PrefabPart(pickUp, "Header", typeof(UILabel));
			PrefabPart(pickUp, "Description", typeof(UILabel));
			PrefabPart(pickUp, "Icon", typeof(UISprite));
		}
		foreach (string unit in new[] { "GunTurret", "Tank" })
		{
			GameObject prefab = PrefabChildren("Units/" + unit + "_Prefab", unit + "_Base/" + unit + "_Turret/" + unit + "_Barrel/" + unit + "MuzzleFlash1_Dummy");
			PrefabPart(prefab, unit + "_Base", typeof(MeshRenderer), typeof(BoxCollider), typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = Box(2, 2);
		}

		InterfaceScript ui = Interface();
		GamePanel gamePanel = ui.gamePanel.AddComponent<GamePanel>();
		ui.gamePanelScript = gamePanel;
		Wire(gamePanel, ui.gamePanel, "viewportPanelPrefab", "viewportPanelGameObject", "viewportPanel");
		Ui(ui.gamePanel, "Background", "ScreenButton");
		gamePanel.viewportPanelPrefab = ViewportPrefab();
		ui.helpPanel.AddComponent<HelpPanel>();
		Ui(ui.fadePanel, "FadeCircleIn");

		Wire(ui.pausePanel.AddComponent<PausePanel>(), ui.pausePanel);
		Ui(ui.pausePanel.GetComponent<PausePanel>().centerAnchor, "PauseResumeButton", "PauseRetryButton", "PauseRetryButtonShadow", "PauseQuitButton");

		ui.resultsPanel.AddComponent<UIPanel>();
		Results results = ui.resultsPanel.AddComponent<Results>();
		Wire(results, ui.resultsPanel);
		foreach (GameObject challenge in new[] { results.perfectScore, results.coinFound, results.timeBeaten })
		{
			Ui(challenge, "Header", "Label", "Icon", "Locked");
		}
		Ui(results.resultsComment, "Label");
		Ui(results.resultsTopDescription, "Shadow");
		Ui(results.resultsWindow, "Edge");
		Ui(results.resultsSplitscreenWindow, "Edge");
		Ui(results.scoreHeader, "ScoreDescription", "ScoreValue");
		Ui(results.bonusHeader, "BonusDescription", "BonusValue");
		Ui(results.rewardHeader, "RewardDescription", "RewardValue");
		Ui(results.totalHeader, "TotalBackground", "TotalManValue", "TotalMonsterValue");
		results.totalHeader.transform.Find("TotalManValue").gameObject.AddComponent<Blink>();
		results.totalHeader.transform.Find("TotalMonsterValue").gameObject.AddComponent<Blink>();
		Ui(results.bottomLeftAnchor, "ResultsQuitButtonShadow");
		Ui(results.bottomCenterAnchor, "ResultsRetryMatchButtonShadow", "ResultsContinueButtonShadow");
		Ui(results.bottomRightAnchor, "ResultsNextMatchButtonShadow");
		results.resultsContinueButton.name = "ResultsContinueButton";
		results.resultsQuitButton.name = "ResultsQuitButton";
		results.resultsRetryMatchButton.name = "ResultsRetryMatchButton";
		results.resultsNextMatchButton.name = "ResultsNextMatchButton";

		GameOver gameOver = ui.gameOverPanel.AddComponent<GameOver>();
		Wire(gameOver, ui.gameOverPanel);
		Ui(gameOver.gameOverComment, "Label");

		UnlockPanel unlockPanel = ui.unlockPanel.AddComponent<UnlockPanel>();
		foreach (string dialog in new[] { "Dialog", "DialogUnit", "DialogMonster", "DialogSpecialAttack" })
		{
			Ui(ui.unlockPanel, dialog + "/Header", dialog + "/Name", dialog + "/NameStroke", dialog + "/Icon", dialog + "/Description", dialog + "/DialogBackground", dialog + "/DialogStroke", dialog + "/HeaderBackground", dialog + "/IconBackground", dialog + "/DescriptionBackground");
		}
		unlockPanel.UnlockOKButton = Ui(ui.unlockPanel, "UnlockOKButton");
		unlockPanel.buttonShadow = Ui(ui.unlockPanel, "UnlockOKButtonShadow");

		// The world: the ground every character measures the city by, the spawn points and the
		// hidden coins.
		GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
		ground.name = "WorldGround1";
		ground.transform.localScale = new Vector3(400, 1, 400);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		for (int i = 1; i <= 4; i++)
		{
			new GameObject("MonsterSpawn" + i + "_Dummy").transform.position = new Vector3(60 * i, 0, 60);
			new GameObject("ManSpawn" + i + "_Dummy").transform.position = new Vector3(-20 * i, 0, -40);
		}
		new GameObject("ManCoin_Dummy").transform.position = new Vector3(10, 0, 10);
		new GameObject("MonsterCoin_Dummy").transform.position = new Vector3(-10, 0, 10);

		return new GameObject("LevelScript").AddComponent<LevelScript>();
	}

	/// <summary>
	/// The interface root with one inactive child per panel field; the rest is filled by Menu or
	/// Level.
	/// </summary>
	private static InterfaceScript Interface()
	{
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		root.AddComponent<PaletteScript>().palette = new Palette { lightblue = Color.blue, pink = Color.red, white = Color.white };
		InterfaceScript ui = root.AddComponent<InterfaceScript>();
		Wire(ui, root);
		ui.interfaceCamera = root.AddComponent<Camera>();
		foreach (FieldInfo field in typeof(InterfaceScript).GetFields())
		{
			if (field.FieldType == typeof(GameObject) && field.Name != "uiHoverObject") ((GameObject)field.GetValue(ui)).SetActive(false);
		}
		ui.background.SetActive(true);
		root.SetActive(true);
		return ui;
	}

	/// <summary>
	/// The viewport prefab of the game panel with the children its panel looks up by name.
	/// </summary>
	private static GameObject ViewportPrefab()
	{
		GameObject prefab = new GameObject("ViewportPanel");
		prefab.SetActive(false);
		ViewportPanel viewport = prefab.AddComponent<ViewportPanel>();
		prefab.AddComponent<UIPanel>();
		viewport.uiPanel = prefab.GetComponent<UIPanel>();
		// The serialized data of the prefab: a placeholder monster until one is spawned.
		viewport.manData = new ManData();
		viewport.monsterData = new MonsterData { name = "None" };
		Wire(viewport, prefab, "gamePanel", "pickUpPrefab");
		viewport.pickUpPrefab = PrefabChildren("2D/PickUp", "Background", "ManBackgroundStroke", "MonsterBackgroundStroke");
		viewport.hitScript = viewport.hitOverlay.AddComponent<Hit>();
		viewport.levelAttacks.AddComponent<UIGrid>();
		Ui(viewport.score, "ManScoreValue", "MonsterScoreValue");
		Ui(viewport.inventory, "Left", "Right");
		Ui(viewport.manCountdown, "Label", "Controls");
		viewport.tutorial.SetActive(false);
		viewport.tutorial.AddComponent<Blink>();
		viewport.tutorial.AddComponent<Tutorial>().tutorialInProgress = Ui(viewport.tutorial, "TutorialInProgress/Label", "TutorialInProgress/Controls").transform.parent.gameObject;
		for (int i = 0; i < 8; i++) Ui(viewport.inventoryItems, "Item0" + i + "Button/Label");
		for (int i = 1; i <= 20; i++) Ui(viewport.manHealth, "Icon" + i);
		for (int i = 1; i <= 10; i++) Ui(viewport.manJetpackFuel, "Icon" + i);
		for (int i = 1; i <= 10; i++) Ui(viewport.manLives, "Icon" + i);
		for (int i = 1; i <= 10; i++) Ui(viewport.manWeapon, "Icon" + i);
		foreach (string attack in new[] { "Airstrike", "Artillery", "IonCannon", "Nuke", "CrateStorm" })
		{
			Ui(viewport.levelAttacks, attack + "/IconFill", attack + "/Stroke", attack + "/Label");
		}
		return prefab;
	}

	/// <summary>
	/// The rig of a skeleton ("Monster/Zilla0_Prefab": a bone per body part, and the hidden pelvis
	/// and upper body bones) and its part set 1 ("Monster/Zilla1_Prefab": "Zilla_Head_1"...), the
	/// parts tagged with their body part.
	/// </summary>
	private static void MonsterPrefabs(string aSkeleton)
	{
		GameObject rig = xResources.Load<GameObject>("Prefabs/Monster/" + aSkeleton + "0_Prefab");
		GameObject set = xResources.Load<GameObject>("Prefabs/Monster/" + aSkeleton + "1_Prefab");
		PrefabPart(rig, "", typeof(Animation));
		PrefabPart(rig, aSkeleton + "/" + aSkeleton + "UpperBody", typeof(MeshRenderer));
		PrefabPart(rig, aSkeleton + "/" + aSkeleton + "PelvisBone", typeof(MeshRenderer));
		foreach (var bodyPart in Data.Shared["MonsterBodyParts"].d)
		{
			if (!bodyPart.Key.StartsWith(aSkeleton)) continue;
			foreach (DicEntry part in bodyPart.Value.l)
			{
				PrefabPart(rig, aSkeleton + "/" + aSkeleton + part.s.Split('_')[1]);
				PrefabPart(set, part.s + "1", typeof(MeshRenderer)).tag = bodyPart.Key.Substring(aSkeleton.Length);
			}
		}
	}

	/// <summary>
	/// A box mesh aWidth wide, standing aHeight up its z axis (the models' up axis).
	/// </summary>
	private static Mesh Box(float aWidth, float aHeight)
	{
		Mesh box = new Mesh();
		float w = aWidth / 2;
		box.vertices = new[] { new Vector3(-w, -w, 0), new Vector3(w, -w, 0), new Vector3(-w, w, 0), new Vector3(w, w, 0), new Vector3(-w, -w, aHeight), new Vector3(w, -w, aHeight), new Vector3(-w, w, aHeight), new Vector3(w, w, aHeight) };
		box.RecalculateBounds();
		return box;
	}

	/// <summary>
	/// Gives every unset Inspector reference of aScript (objects, widgets, tweens) an object named
	/// after the field under aParent, except the fields named in aSkip; lists are serialized empty.
	/// </summary>
	public static void Wire(MonoBehaviour aScript, GameObject aParent, params string[] aSkip)
	{
		foreach (FieldInfo field in aScript.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && field.GetValue(aScript) == null)
			{
				field.SetValue(aScript, Activator.CreateInstance(field.FieldType));
			}
			bool widget = typeof(UIRect).IsAssignableFrom(field.FieldType) || typeof(UITweener).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(TypewriterEffect);
			if ((field.FieldType != typeof(GameObject) && !widget) || Array.IndexOf(aSkip, field.Name) >= 0 || field.GetValue(aScript) as UnityEngine.Object) continue;
			GameObject child = Ui(aParent, field.Name);
			field.SetValue(aScript, field.FieldType == typeof(GameObject) ? (object)child : child.GetComponent(field.FieldType) ?? child.AddComponent(field.FieldType));
		}
	}

	/// <summary>
	/// Makes the objects of the paths ("score/ManScoreValue") under aParent, each a label and sprite
	/// with the (stopped) tweens the panels play; returns the last one.
	/// </summary>
	public static GameObject Ui(GameObject aParent, params string[] aPaths)
	{
		GameObject last = null;
		foreach (string path in aPaths)
		{
			Transform parent = aParent.transform;
			foreach (string name in path.Split('/'))
			{
				Transform child = parent.Find(name);
				if (child == null)
				{
					GameObject widget = new GameObject(name);
					widget.transform.SetParent(parent, false);
					widget.AddComponent<UILabel>();
					widget.AddComponent<UISprite>();
					foreach (Type tween in new[] { typeof(TweenPosition), typeof(TweenAlpha), typeof(TweenWidth), typeof(TweenColor), typeof(TweenScale) })
					{
						((UITweener)widget.AddComponent(tween)).enabled = false;
					}
					child = widget.transform;
				}
				parent = child;
			}
			last = parent.gameObject;
		}
		return last;
	}

	/// <summary>
	/// Gives the prefab at aPath (under Resources/Prefabs) the named children its asset holds.
	/// </summary>
	public static GameObject PrefabChildren(string aPath, params string[] aChildren)
	{
		GameObject prefab = xResources.Load<GameObject>("Prefabs/" + aPath);
		foreach (string path in aChildren) PrefabPart(prefab, path);
		return prefab;
	}

	/// <summary>
	/// The object at aPath under a prefab asset, made (with aComponents) where missing.
	/// </summary>
	public static GameObject PrefabPart(GameObject aPrefab, string aPath, params Type[] aComponents)
	{
		FieldInfo creatingAsset = typeof(GameObject).GetField("sCreatingAsset", BindingFlags.NonPublic | BindingFlags.Static);
		creatingAsset.SetValue(null, true);
		try
		{
			Transform parent = aPrefab.transform;
			foreach (string name in aPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (parent.Find(name) == null) new GameObject(name).transform.SetParent(parent, false);
				parent = parent.Find(name);
			}
			foreach (Type component in aComponents)
			{
				if (parent.GetComponent(component) == null) parent.gameObject.AddComponent(component);
			}
			return parent.gameObject;
		}
		finally
		{
			creatingAsset.SetValue(null, false);
		}
	}
}
