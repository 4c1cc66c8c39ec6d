/*
 * Builds a small mission-1 level from prefabs and scene objects and starts the Man's mission in
 * the host's frame loop. It then drives him through his controller input to check movement,
 * damage, death and respawn, jetpack, parachute, camera, weapons, pick-ups and unit placement.
 * StartMan opens almost every test. It shares two things with the helpers: a reflected static
 * creation flag, which Asset and AddParts raise while they make objects, and the exceptions list,
 * which it clears. Time moves only through GameHost.Frames and RunUntil, and the frame counts in
 * the tests (42 frames for 0.7 s, 15 * 60 for 15 s) imply 60 frames a second.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The Man as MissionManager adds him (CharacterManager.AddCharacter) to a
/// level whose game panel starts the mission, run in the frame loop.
/// </summary>
public class ManTests
{
	#region Level
	/// <summary>
	/// Private static flag on GameObject. While it is true, new GameObjects become assets, so every
	/// setter here resets it to false in a finally.
	/// </summary>
	static readonly FieldInfo creatingAsset = typeof(GameObject).GetField("sCreatingAsset", BindingFlags.NonPublic | BindingFlags.Static);
	/// <summary>
	/// Per-object flag that AddParts reads, so that new children copy whether their root is an
	/// asset or a scene object.
	/// </summary>
	static readonly FieldInfo isAsset = typeof(GameObject).GetField("mIsAsset", BindingFlags.NonPublic | BindingFlags.Instance);
	/// <summary>
	/// Text and stack of each exception logged since the last StartMan. Tests end by asserting it
	/// is empty, so an exception that only reaches the log still fails them.
	/// </summary>
	internal static List<string> exceptions = new List<string>();

	static ManTests()
	{
		// A static constructor runs once for the class, so this handler is subscribed once. It
		// keeps only LogType.Exception entries, so errors and warnings never fail a test.
		Application.logMessageReceived += (aText, aStack, aType) => { if (aType == LogType.Exception) exceptions.Add(aText + "\n" + aStack); };
	}

	/// <summary>
	/// Boots, then builds the level scene of mission 1 (ground, spawn and coin dummies, interface,
	/// LevelScript) and the prefabs the Man's mission loads; LevelScript sets the mission up and opens
	/// the game panel, whose viewport starts it. Returns the Man once the mission is active.
	/// </summary>
	internal static Man StartMan(Action aSaved = null)
	{
		// Clearing after Boot drops whatever booting or an earlier test logged.
		GameHost.Boot();
		exceptions.Clear();
		// These are set before aSaved runs, so aSaved can override them, and before any level
		// object exists.
		GameData.mission = 1;
		GameData.manOrMonster = "Man";
		GameData.buildAI = false;
		GameData.skipGetReady = true;
		// What the profile holds (bought upgrades and units).
		if (aSaved != null) aSaved();

		// Every prefab is loaded and filled before LevelScript is added at the end, so they are
		// all in place when the level looks for them.
		Prefab("World/AmsterdamMisc_Prefab", "Effects");
		// The spawn location dummy sits 0.6 above its base.
		Part(Prefab("ManSpawnBase/ManSpawnBase_Prefab", "BaseFlag_Dummy", "ManSpawnLocation_Dummy"), "ManSpawnLocation_Dummy").transform.localPosition = new Vector3(0f, 0.6f, 0f);
		Part(Prefab("Effects/WaterWakesSmall_PS", "Wakes"), "Wakes").AddComponent<ParticleSystem>();
		Part(Prefab("PickUps/Crate_Prefab", "Parachute"), "Parachute").AddComponent<MeshRenderer>();
		ManPrefabs();
		UnitPrefabs();
		// The ground's top is 1 above the sea.
		GameObject ground = new GameObject("WorldGround1");
		ground.AddComponent<MeshFilter>();
		ground.AddComponent<MeshRenderer>();
		// The collider is centred half a unit down in local space, with scale y 1, at position y
		// 1, so it spans world y 0 to 1. In x and z it runs from -100 to 100.
		ground.AddComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
		ground.transform.position = new Vector3(0f, 1f, 0f);
		ground.transform.localScale = new Vector3(200f, 1f, 200f);
		new GameObject("ManSpawn1_Dummy");
		// The man spawns facing the monster's spawn, 56 degrees off the z axis, where his new camera
		// looks.
		new GameObject("MonsterSpawn1_Dummy").transform.position = new Vector3(90f, 0f, 60f);
		new GameObject("ManCoin1_Dummy").transform.position = new Vector3(90f, 0f, 90f);
		GameObject palette = new GameObject("Palette");
		// Unity defers Awake for a component added to an inactive object, so PaletteScript wakes
		// only at SetActive(true), after Serialized has filled its fields.
		palette.SetActive(false);
		Serialized(palette.AddComponent<PaletteScript>());
		palette.SetActive(true);
		Interface();
		new GameObject("Level").AddComponent<LevelScript>();

		// RunUntil returns false when the condition never holds, so a mission that does not start
		// fails here and not later.
		Assert.True(GameHost.RunUntil(() => CharacterManager.men.Count > 0 && MissionManager.missionActive));
		// The man's input, enabled with the mission, starts on the next frame.
		GameHost.Frames(1);
		// The level holds a single spawn, so the first man CharacterManager lists is the one it
		// added.
		return CharacterManager.men[0];
	}

	/// <summary>
	/// The interface as the level scene holds it: a panel object per GameObject field of
	/// InterfaceScript, all closed, the game panel with its layout and viewport prefab.
	/// </summary>
	static GameObject Interface()
	{
		GameObject root = new GameObject("UI Root");
		// Kept inactive so no script added below wakes before its fields are wired and filled at
		// the end.
		root.SetActive(false);
		InterfaceScript interfaceScript = root.AddComponent<InterfaceScript>();
		// GetFields() sees public fields only. Each GameObject field gets a child of the same
		// name, then the field is set to it and the panel is closed.
		foreach (FieldInfo field in typeof(InterfaceScript).GetFields())
		{
			// uiHoverObject gets no child and is left unset.
			if (field.FieldType != typeof(GameObject) || field.Name == "uiHoverObject") continue;
			AddParts(root, field.Name);
			field.SetValue(interfaceScript, Part(root, field.Name));
			Part(root, field.Name).SetActive(false);
		}
		// AddParts finds before it creates, so the gamePanel made in the loop gains these children
		// instead of getting a second copy.
		AddParts(root, "fadePanel/FadeCircleIn", "gamePanel/Background", "gamePanel/ScreenButton", "gamePanel/BrandingButton", "gamePanel/ViewportLayouts/Maximized");
		// This relies on the loop having set helpPanel and gamePanel, because both are GameObject
		// fields.
		interfaceScript.helpPanel.AddComponent<HelpPanel>();
		GamePanel gamePanel = interfaceScript.gamePanel.AddComponent<GamePanel>();
		interfaceScript.gamePanelScript = gamePanel;
		gamePanel.viewportLayouts = Part(root, "gamePanel/ViewportLayouts");
		gamePanel.viewportLayoutMaximized = Part(root, "gamePanel/ViewportLayouts/Maximized");
		gamePanel.brandingButton = Part(root, "gamePanel/BrandingButton");
		gamePanel.viewportPanelPrefab = ViewportPrefab();
		// Filled while the root is still inactive, so both scripts see the filled fields when they
		// wake.
		Serialized(interfaceScript);
		Serialized(gamePanel);
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// The viewport prefab: an object per GameObject field of ViewportPanel, named after it, with
	/// the NGUI widgets and tweens the panel reads, and the named children it finds.
	/// </summary>
	static GameObject ViewportPrefab()
	{
		// Made as an asset with no load path, held only by the game panel's reference.
		GameObject prefab = Asset("ViewportPanel");
		ViewportPanel panel = prefab.AddComponent<ViewportPanel>();
		panel.uiPanel = prefab.AddComponent<UIPanel>();
		List<string> parts = new List<string> { "score/ManScoreValue", "score/MonsterScoreValue", "inventory/Left", "inventory/Right", "manCountdown/Label", "manCountdown/Controls" };
		// Gives Item00Button to Item07Button, each with a Label.
		for (int i = 0; i < 8; i++) parts.Add("inventoryItems/Item0" + i + "Button/Label");
		for (int i = 1; i <= 20; i++) parts.Add("manHealth/Icon" + i);
		for (int i = 1; i <= 10; i++) parts.Add("manJetpackFuel/Icon" + i);
		for (int i = 1; i <= 6; i++) parts.Add("manLives/Icon" + i);
		// The count of weapon icons follows GameData.manMaxWeaponUpgrades, so it matches however
		// many upgrades the data allows.
		for (int i = 1; i <= GameData.manMaxWeaponUpgrades; i++) parts.Add("manWeapon/Icon" + i);
		foreach (FieldInfo field in typeof(ViewportPanel).GetFields())
		{
			// pickUpPrefab is a prefab reference, not a part. It is set from PopUp below.
			if (field.FieldType != typeof(GameObject) || field.Name == "pickUpPrefab") continue;
			AddParts(prefab, field.Name);
			GameObject part = Part(prefab, field.Name);
			// Each field part gets all five tween types, so whichever tween the panel reads is
			// there.
			part.AddComponent<TweenPosition>();
			part.AddComponent<TweenAlpha>();
			part.AddComponent<TweenColor>();
			part.AddComponent<TweenWidth>();
			part.AddComponent<TweenScale>();
			field.SetValue(panel, part);
		}
		AddParts(prefab, parts.ToArray());
		// The true argument includes inactive objects. Every descendant, field parts included,
		// gets both a UILabel and a UISprite. The root is skipped because it holds the UIPanel.
		foreach (Transform part in prefab.GetComponentsInChildren<Transform>(true))
		{
			if (part == prefab.transform) continue;
			part.gameObject.AddComponent<UILabel>();
			part.gameObject.AddComponent<UISprite>();
		}
		// hitOverlay and levelAttacks are field parts made in the loop above.
		panel.hitScript = panel.hitOverlay.AddComponent<Hit>();
		panel.levelAttacks.AddComponent<UIGrid>();
		panel.pickUpPrefab = PopUp(Asset("PickUp"));
		// The return value is unused. This only readies PickUpBig at its load path.
		PopUp(Prefab("2D/PickUpBig"));
		Serialized(panel);
		return prefab;
	}

	/// <summary>
	/// A pick-up pop-up of the viewport.
	/// </summary>
	static GameObject PopUp(GameObject aPrefab)
	{
		aPrefab.AddComponent<AutoDestruct>();
		aPrefab.AddComponent<TweenPosition>();
		AddParts(aPrefab, "Header", "Description", "Icon", "Background", "MonsterBackgroundStroke", "ManBackgroundStroke");
		// Enumerating a Transform visits direct children only, which covers all six parts made
		// above.
		foreach (Transform part in aPrefab.transform)
		{
			part.gameObject.AddComponent<UILabel>();
			part.gameObject.AddComponent<UISprite>();
		}
		return aPrefab;
	}

	/// <summary>
	/// The Man's rig as Man.Initialize and ManStateMachine find it, and the weapons' muzzles.
	/// </summary>
	static void ManPrefabs()
	{
		// Shared prefixes such as ManRig/ManBipBone/ManBodyBone are created once and reused by the
		// later paths.
		GameObject man = Prefab("Man/Man_Prefab", "ManRig/ManBipBone/ManBodyBone/ManHeadBone/Man_Head", "ManRig/ManBipBone/ManBodyBone/ManHeadBone/Man_Hat",
			"ManRig/ManBipBone/ManBodyBone/ManRightArmBone/ManWeaponBone", "ManRig/ManBipBone/ManBodyBone/ManRightArmBone/Man_Weapon",
			"ManRig/ManBipBone/ManBodyBone/Jetpack1_Dummy", "ManRig/ManBipBone/ManBodyBone/Jetpack2_Dummy");
		GameObject rig = Part(man, "ManRig");
		rig.transform.localPosition = new Vector3(0f, -0.5f, 0f);
		// Lowered half a unit and turned -90 degrees about x, as the rig stands in the Man prefab.
		rig.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		rig.AddComponent<Animation>();
		GameObject bip = Part(rig, "ManBipBone");
		bip.AddComponent<Rigidbody>();
		bip.AddComponent<BoxCollider>();
		foreach (string part in new string[] { "Man_Head", "Man_Hat", "Man_Weapon" })
		{
			// Paths are relative to the bip bone. For example, Man_Weapon gives
			// ManBodyBone/ManRightArmBone/Man_Weapon and Man_Hat gives
			// ManBodyBone/ManHeadBone/Man_Hat.
			Part(bip, "ManBodyBone/" + (part == "Man_Weapon" ? "ManRightArmBone/" : "ManHeadBone/") + part).AddComponent<MeshRenderer>();
		}
		foreach (string weapon in new string[] { "ManGun", "ManHeavyGun", "ManLaser", "ManRocketLauncher", "ManLightningGun", "ManShotgun", "ManMinigun" })
		{
			// Only the minigun's muzzle lies under a barrels child. The other six weapons have it
			// directly under the prefab.
			Prefab("Man/Weapons/" + weapon + "_Prefab", weapon == "ManMinigun" ? "ManMinigunBarrels/MuzzleFlash_Dummy" : "MuzzleFlash_Dummy");
		}
	}

	/// <summary>
	/// A script as a scene or prefab holds it: Unity's serializer leaves no serialized string, list
	/// or [Serializable] class field null.
	/// </summary>
	internal static void Serialized(MonoBehaviour aScript)
	{
		// GetFields() returns public instance and static fields, so non-public fields are left as
		// they are.
		foreach (FieldInfo field in aScript.GetType().GetFields())
		{
			Type type = field.FieldType;
			// Fields already set are kept, so values assigned before the call survive. Value types
			// box to non-null and are skipped here too, as are readonly and [NonSerialized]
			// fields.
			if (field.GetValue(aScript) != null || field.IsInitOnly || field.IsNotSerialized) continue;
			if (type == typeof(string)) field.SetValue(aScript, string.Empty);
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(aScript, Activator.CreateInstance(type));
			else if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type)) field.SetValue(aScript, Activator.CreateInstance(type));
		}
	}

	/// <summary>
	/// The units' rigs, with the parts each kind finds by name.
	/// </summary>
	static void UnitPrefabs()
	{
		// In each call "{0}" in the part paths is replaced by the unit's name. The parts hang
		// under the body, not the prefab root.
		UnitPrefab("Tank", "{0}_Turret/{0}_Barrel/{0}MuzzleFlash1_Dummy");
		UnitPrefab("GunTurret", "{0}_Base", "{0}_Turret/{0}_Barrel/{0}MuzzleFlash1_Dummy");
		UnitPrefab("Boat", "{0}_Body", "{0}_Turret/{0}_Barrel/{0}MuzzleFlash1_Dummy", "BoatWaterBurst_Dummy", "{0}MuzzleFlash2_1_Dummy");
		UnitPrefab("JetFighter", "{0}_Body", "JetFighterThruster_Dummy", "{0}WingSmoke1_Dummy", "{0}CannonMuzzleFlash1_Dummy", "{0}MuzzleFlash1_Dummy");
		UnitPrefab("Zeppelin", "{0}_Body", "{0}_Engines", "{0}_LeftRotor", "{0}_RightRotor", "{0}_Turret/{0}MuzzleFlash1_Dummy", "{0}_Launchers");
		UnitPrefab("Helicopter", "{0}_Body", "{0}_MainRotor", "{0}_TailRotor", "{0}_Gun/{0}MuzzleFlash1_Dummy", "{0}_Launcher/{0}MuzzleFlash2_1_Dummy");
		// Particle prefabs that the boat's and the jet fighter's parts look up by child name.
		Prefab("Effects/WaterWakesBoat_PS", "Rings", "Foam");
		Prefab("Effects/JetFighterThruster_PS", "Thruster", "PilotedThruster");
	}

	/// <summary>
	/// "Units/{aPrefab}_Prefab": its body (child 0, a 2 by 2 by 2 box on the ground, named after the
	/// prefab) and its parts, "{0}" standing for the prefab's name.
	/// </summary>
	internal static GameObject UnitPrefab(string aPrefab, params string[] aParts)
	{
		// The only part requested here is the body, named after the prefab, so it becomes child 0.
		GameObject prefab = Prefab("Units/" + aPrefab + "_Prefab", aPrefab);
		GameObject body = Part(prefab, aPrefab);
		Mesh mesh = new Mesh();
		// Centre (0, 1, 0) and size 2 put the box from y 0 to 2 and from -1 to 1 in x and z,
		// resting on the floor under its pivot.
		mesh.bounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f));
		body.AddComponent<MeshFilter>().sharedMesh = mesh;
		body.AddComponent<MeshRenderer>();
		body.AddComponent<MeshCollider>().sharedMesh = mesh;
		// For example, "Tank" with "{0}_Turret/{0}_Barrel/{0}MuzzleFlash1_Dummy" gives
		// "Tank_Turret/Tank_Barrel/TankMuzzleFlash1_Dummy" under the Tank body.
		foreach (string part in aParts) AddParts(body, string.Format(part, aPrefab));
		return prefab;
	}

	/// <summary>
	/// A prefab asset that no path loads (an Inspector reference).
	/// </summary>
	internal static GameObject Asset(string aName)
	{
		// Raised only around the constructor. The finally lowers it even if construction throws.
		creatingAsset.SetValue(null, true);
		try
		{
			return new GameObject(aName);
		}
		finally
		{
			creatingAsset.SetValue(null, false);
		}
	}

	/// <summary>
	/// The prefab asset that Loader gives for aPath (under Prefabs/), holding the named children of
	/// aParts.
	/// </summary>
	internal static GameObject Prefab(string aPath, params string[] aParts)
	{
		// Resources.Load hands back the asset for this path, so its parts are filled once for
		// every later load of the same path.
		GameObject prefab = Resources.Load<GameObject>("Prefabs/" + aPath);
		AddParts(prefab, aParts);
		return prefab;
	}

	/// <summary>
	/// Makes the objects of the paths ("A/B" makes B under A) under aRoot, in its asset or scene.
	/// </summary>
	internal static void AddParts(GameObject aRoot, params string[] aPaths)
	{
		// Children take the root's own flag: asset roots get asset children and scene roots get
		// scene children.
		creatingAsset.SetValue(null, isAsset.GetValue(aRoot));
		try
		{
			foreach (string path in aPaths)
			{
				Transform parent = aRoot.transform;
				// Each path segment is found or created in turn. Calling again with the same path,
				// or with a shared prefix, reuses the existing objects.
				foreach (string name in path.Split('/'))
				{
					Transform child = parent.Find(name);
					if (child == null)
					{
						child = new GameObject(name).transform;
						// False keeps the new child at identity local position, rotation and scale
						// instead of its world placement.
						child.SetParent(parent, false);
					}
					parent = child;
				}
			}
		}
		finally
		{
			// Always reset, so later objects made outside these helpers are scene objects.
			creatingAsset.SetValue(null, false);
		}
	}

	/// <summary>
	/// Finds the object at a slash path below aRoot. Transform.Find returns null when nothing
	/// matches, so a missing part throws NullReferenceException here.
	/// </summary>
	internal static GameObject Part(GameObject aRoot, string aPath)
	{
		return aRoot.transform.Find(aPath).gameObject;
	}

	/// <summary>
	/// The Rewired Player behind the man's controller. Tests set axes and buttons on it directly
	/// instead of reading real devices.
	/// </summary>
	internal static Player Input(Man aMan)
	{
		return aMan.controller.playerInput;
	}

	/// <summary>
	/// The point aFar units ahead of the man on the ground, where he walks and looks.
	/// </summary>
	internal static Vector3 Ahead(Man aMan, float aFar)
	{
		// Y is set to 1, the ground's top, so the point lies on the ground whatever his height.
		return aMan.transform.position.SetY(1f) + aMan.manData.camera.transform.forward.Flatten().normalized * aFar;
	}
	#endregion

	/// <summary>
	/// An enemy's projectile of aType fired at the man from 15 units in front of him.
	/// </summary>
	internal static void Shoot(Man aMan, string aType)
	{
		// A new object stands as the shooter, so the man is not the owner of the shot.
		GameObject enemy = new GameObject("Enemy");
		Vector3 target = aMan.transform.position + new Vector3(0f, 0.1f, 0f);
		// Fired from 15 units along world +z, flying back along -z toward a point 0.1 above his
		// position.
		ProjectileManager.AddProjectile(aType, target + new Vector3(0f, 0f, 15f), Vector3.back, enemy, new HitData());
		// Ten frames give the shot time to cover the 15 units and land.
		GameHost.Frames(10);
	}

	[Fact]
	public void TheManRunsWhereThePlayerSteers()
	{
		Man man = StartMan();
		Vector3 start = man.transform.position;

		Input(man).SetAxis("Move Man Vertical", 1f);
		GameHost.Frames(30);

		// 30 frames at 13 a second, where his camera looks.
		Assert.InRange(Vector3.Dot(man.transform.position - start, man.manData.camera.transform.forward.Flatten().normalized), 5.5f, 6.6f);
		Assert.Equal(ManStateMachine.State.RUN, man.manStateMachine.state);

		// After a turn his camera is behind him and he walks where it looks: zoomed or not, and in
		// first person (the debug key Keypad0 applies the Man's camera mode).
		TurnThenWalk(man);
		Input(man).SetButton("Zoom Man", true);
		TurnThenWalk(man);
		Input(man).SetButton("Zoom Man", false);
		// Debug mode lets the Keypad0 cheat key be handled. fpsCamera is set first so that the key
		// switches him to first person.
		ProfileManager.settingsData.gameSettings.debugMode = true;
		man.manData.fpsCamera = true;
		CheatTests.Tap(KeyCode.Keypad0);
		Assert.Equal("FirstPersonMan", man.manData.cameraScript.cameraData.settings);
		TurnThenWalk(man);
		Assert.Empty(exceptions);
	}

	static void TurnThenWalk(Man aMan)
	{
		// He stops first so that the turn moves only his view, not him.
		Input(aMan).SetAxis("Move Man Vertical", 0f);
		Input(aMan).SetAxis("View Man Horizontal", 0.5f);
		GameHost.Frames(60);
		Input(aMan).SetAxis("View Man Horizontal", 0f);
		Vector3 start = aMan.transform.position;
		Input(aMan).SetAxis("Move Man Vertical", 1f);
		GameHost.Frames(30);
		// Only the flat heading is compared, within 2 degrees of where the camera looks.
		Assert.InRange(Vector3.Angle((aMan.transform.position - start).Flatten(), aMan.manData.camera.transform.forward.Flatten()), 0f, 2f);
	}

	[Theory]
	[InlineData("UnitLaser", 30f)]
	[InlineData("UnitTesla", 20f)]
	public void AHitOfSixDamageOrMoreTakesOneHealthUpgradeAndBlinksTheManInvulnerable(string aProjectile, float aHealth)
	{
		Man man = StartMan();

		Shoot(man, aProjectile);

		Assert.Equal(aHealth, man.manData.health);
		// Invulnerability follows only a hit that cost health.
		Assert.Equal(aHealth < 30f, man.manData.godMode);
		Shoot(man, "UnitTesla");
		// Both cases end at 20. After the laser, 30 falls to 20. After a first Tesla he is already
		// at 20, and the second hit is absorbed while he is invulnerable.
		Assert.Equal(aHealth < 30f ? 20f : 30f - 10f, man.manData.health);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ThreeHitsKillTheManWhoRespawnsAtHisSpawnWithALifeLessAndFullHealth()
	{
		Man man = StartMan();
		Vector3 spawn = man.transform.position;
		// Walking while turning for 20 frames leaves him facing away from his spawn heading before
		// he dies.
		Input(man).SetAxis("Move Man Vertical", 1f);
		Input(man).SetAxis("View Man Horizontal", 1f);
		GameHost.Frames(20);
		Input(man).SetAxis("Move Man Vertical", 0f);
		Input(man).SetAxis("View Man Horizontal", 0f);

		// Each wait ends his invulnerability so the next hit counts: 30, 20, 10, then 0 and dead.
		for (int i = 0; i < 3; i++)
		{
			Shoot(man, "UnitTesla");
			GameHost.RunUntil(() => !man.manData.godMode || man.manData.dead);
		}
		Assert.True(man.manData.dead);
		Assert.False(man.viewportPanel.gameObject.activeSelf);
		Assert.Equal("ManDeath", man.manData.cameraScript.cameraData.settings);

		// A death costs one life, so 2 means one death since the mission began. Respawn is given
		// up to 3 s.
		Assert.True(GameHost.RunUntil(() => man.manData.lives == 2, 3f));
		GameHost.Frames(2);
		Assert.False(man.manData.dead);
		Assert.Equal(man.manData.maxHealth, man.manData.health);
		// An exact match: the respawn puts him on his spawn point, not merely near it.
		Assert.Equal(spawn, man.transform.position);
		Assert.True(man.viewportPanel.gameObject.activeSelf);
		Input(man).SetAxis("Move Man Vertical", 1f);
		GameHost.Frames(10);
		// He turned before he died; back on his spawn his camera is behind him again, and he runs
		// away from it.
		Assert.True((man.transform.position - spawn).magnitude > 1f);
		Assert.InRange(Vector3.Angle((man.transform.position - spawn).Flatten(), man.manData.camera.transform.forward.Flatten()), 0f, 1f);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void DyingOnTheLastLifeEndsTheMissionInDeath()
	{
		Man man = StartMan();

		// Three hits end a life. The loop allows 12 shots and stops as soon as the mission is
		// done.
		for (int i = 0; i < 12 && !MissionManager.missionDone; i++)
		{
			Shoot(man, "UnitTesla");
			GameHost.RunUntil(() => !man.manData.godMode || man.manData.dead);
			// Waits up to 3 s for each respawn before the next shot.
			GameHost.RunUntil(() => !man.manData.dead, 3f);
		}

		// The last death ends the mission instead of spending the final life, so lives stays at 1.
		Assert.Equal(1, man.manData.lives);
		Assert.Equal("DeathMan", MissionManager.missionResult);
		Assert.True(MissionManager.missionDone);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TheJetpackLiftsTheManWhileItsFuelLastsThenLocksUntilItRefills()
	{
		Man man = StartMan();
		Assert.Equal(30f, man.manData.maxFuel);

		Input(man).SetButton("Jetpack", true);
		GameHost.Frames(60);
		Assert.True(man.jetpackOn);
		Assert.Equal(ManStateMachine.State.JETPACK, man.manStateMachine.state);
		// 60 frames are 1 s, so fuel fell from 30 to about 20: roughly 10 a second.
		Assert.InRange(man.manData.fuel, 19.5f, 20.5f);
		Assert.True(man.transform.position.y > 3f);

		// The remaining fuel runs out within another 3 s.
		Assert.True(GameHost.RunUntil(() => !man.jetpackOn, 3f));
		Assert.True(man.manData.fuel <= 0f);
		// Held on, it stays locked while the fuel climbs back to 3 (7 a second).
		GameHost.Frames(20);
		Assert.False(man.jetpackOn);
		// 20 frames at 7 a second refill about 2.3, short of 3, so it stays locked. It reopens
		// within the next second.
		Assert.True(GameHost.RunUntil(() => man.jetpackOn, 1f));
		Assert.InRange(man.manData.fuel, 2.5f, 3.5f);

		Input(man).SetButton("Jetpack", false);
		// From 3, refilling 27 at 7 a second takes about 3.9 s, inside the 6 s allowed.
		Assert.True(GameHost.RunUntil(() => man.manData.fuel == 30f, 6f));
		Assert.Equal(ManStateMachine.State.IDLE, man.manStateMachine.state);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ADoubleTapOnTheJetpackSpendsAllFuelOnOneBurstUpward()
	{
		Man man = StartMan();

		// Down for 2 frames, up for 3, down again for 3: a double tap within 8 frames.
		Input(man).SetButton("Jetpack", true);
		GameHost.Frames(2);
		Input(man).SetButton("Jetpack", false);
		GameHost.Frames(3);
		Input(man).SetButton("Jetpack", true);
		GameHost.Frames(3);

		Assert.True(man.manData.fuel <= 0f);
		// Five times the fuel left (30), applied 0.07 s after the burst.
		Assert.True(GameHost.RunUntil(() => man.characterMotor.movement.velocity.y > 140f, 0.2f));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TheParachuteOpensInAFallSlowsItAndClosesOnLanding()
	{
		Man man = StartMan();
		Input(man).SetButton("Jetpack", true);
		// 1.5 s of lift, then the jetpack is released and the test waits up to 1 s for the fall
		// state.
		GameHost.Frames(90);
		Input(man).SetButton("Jetpack", false);
		Assert.True(GameHost.RunUntil(() => man.manStateMachine.state == ManStateMachine.State.FALL, 1f));

		Input(man).SetButton("Parachute", true);
		GameHost.Frames(2);
		Input(man).SetButton("Parachute", false);
		Assert.True(man.parachuteOn);
		Assert.Equal(ManStateMachine.State.PARACHUTE, man.manStateMachine.state);
		GameHost.Frames(120);
		// After 2 s under the parachute, he falls no faster than about 4 a second.
		Assert.InRange(man.characterMotor.movement.velocity.y, -4.01f, 0f);

		Assert.True(GameHost.RunUntil(() => man.characterMotor.grounded, 20f));
		GameHost.Frames(2);
		Assert.False(man.parachuteOn);
		// Gravity is back to 80, the same value it returns to after swimming.
		Assert.Equal(80f, man.characterMotor.movement.gravity);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TheCameraFollowsTheManInThirdPersonAndZoomNarrowsItsView()
	{
		Man man = StartMan();
		CameraScript camera = man.manData.cameraScript;
		Assert.Equal("ThirdPersonMan", camera.cameraData.settings);
		Assert.Same(man.gameObject, camera.targetRoot);

		Input(man).SetButton("Zoom Man", true);
		GameHost.Frames(20);
		// 20 frames let the zoom settle on a field of view of 20, and mouse sensitivity is set to
		// 1 on both axes.
		Assert.InRange(camera.follow.fov, 19.9f, 20.1f);
		Assert.Equal(new Vector2(1f, 1f), camera.mouseSettings.mouseSensitivity);

		Input(man).SetButton("Zoom Man", false);
		GameHost.Frames(20);
		// Un-zooming returns the view to its sourceFov within 0.1.
		Assert.InRange(camera.follow.fov, camera.follow.sourceFov - 0.1f, camera.follow.sourceFov + 0.1f);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void LeavingTheWorldRespawnsTheManAtHisSpawnForALife()
	{
		Man man = StartMan();
		Vector3 spawn = man.transform.position;

		// Flying on past the edge of the 200 wide ground.
		man.transform.position = new Vector3(99f, 1.6f, 0f);
		// Strafing along +x carries him past the ground's edge at x = 100.
		Input(man).SetAxis("Move Man Horizontal", 1f);
		Assert.True(GameHost.RunUntil(() => man.manData.lives == 2, 2f));

		Assert.Equal(spawn, man.transform.position);
		Assert.Equal(2, man.manData.lives);
		Assert.False(man.manData.dead);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AnArmorPickUpBlocksHitsAndSlowsTheManUntilItRunsOut()
	{
		Man man = StartMan();
		// Placed 3 ahead at his own height, on the line he walks.
		PickUpManager.AddPickUp("PickUpArmor", Ahead(man, 3f).SetY(man.transform.position.y));

		Input(man).SetAxis("Move Man Vertical", 1f);
		GameHost.Frames(20);
		// Armor scales his 13 running speed by 0.75, giving 9.75, checked to 3 decimal places.
		Assert.Equal(13f * 0.75f, man.characterMotor.movement.maxForwardSpeed, 3);
		Input(man).SetAxis("Move Man Vertical", 0f);
		Shoot(man, "UnitTesla");
		Assert.Equal(30f, man.manData.health);

		// 15 × 60 frames are 15 s, long enough for the armor to run out.
		GameHost.Frames(15 * 60);
		Assert.Equal(13f, man.characterMotor.movement.maxForwardSpeed, 3);
		Shoot(man, "UnitTesla");
		// Without armor the same Tesla hit costs 10 again.
		Assert.Equal(20f, man.manData.health);
		Assert.Empty(exceptions);
	}

	/// <summary>
	/// A unit of aType aFar units ahead of the man, facing where he looks, as UnitManager adds it.
	/// </summary>
	internal static Unit AddUnit(Man aMan, string aType, GameObject anOwner, float aFar)
	{
		UnitSpawnData spawn = new UnitSpawnData();
		spawn.position = Ahead(aMan, aFar);
		// Faces the unit where the camera looks, on the flat.
		spawn.lookAtDirection = aMan.manData.camera.transform.forward.Flatten();
		return UnitManager.AddUnit(aType, spawn, anOwner).GetComponent<Unit>();
	}

	static int Fire(Man aMan, int aFrames)
	{
		// projectileCounter counts projectiles, not trigger pulls, so a shotgun shot adds 7.
		int shots = ProjectileManager.projectileCounter;
		Input(aMan).SetButton("Fire", true);
		GameHost.Frames(aFrames);
		Input(aMan).SetButton("Fire", false);
		// One more frame after release lets the last shot register before the count is read.
		GameHost.Frames(1);
		return ProjectileManager.projectileCounter - shots;
	}

	[Fact]
	public void TheGunFiresAtItsRateWhileHeldAndItsBulletsDamageWhatTheManAimsAt()
	{
		Man man = StartMan();
		// A turret of his own, whose AI leaves him alone.
		Unit turret = AddUnit(man, "GunTurret", man.gameObject, 15f);

		// DefaultWeapon1: a ManBullet1 (2 damage) every 0.185 s, the first at once.
		Assert.Equal(5, Fire(man, 60));
		// 30 more frames let the bullets cross the 15 units to the turret.
		GameHost.Frames(30);

		// Five bullets of 2 damage each: 100 - 10 = 90.
		Assert.Equal(100f - 5 * 2f, turret.unitData.health);
		Assert.Equal("Default", man.weapon.name);
		Assert.Empty(exceptions);
	}

	[Theory]
	[InlineData("HeavyGun", 1)]
	[InlineData("Laser", 1)]
	[InlineData("RocketLauncher", 1)]
	[InlineData("LightningGun", 1)]
	[InlineData("Shotgun", 7)]
	[InlineData("Minigun", 1)]
	public void EachWeaponFiresItsProjectilesThroughTheProjectileManager(string aWeapon, int aProjectilesPerShot)
	{
		Man man = StartMan();
		man.SetWeapon(aWeapon, true);
		int ammo = man.weapon.ammo;

		// One held frame is one shot. The shotgun's single shot fires 7 projectiles.
		Assert.Equal(aProjectilesPerShot, Fire(man, 1));

		// Ammo drops by one a shot, whatever the number of projectiles.
		Assert.Equal(ammo - 1, man.weapon.ammo);
		string projectile = Data.Shared["ManWeapons"].d[aWeapon].d["projectile"].s;
		// The first projectile's prefab matches the one named for the weapon's projectile in the
		// shared data.
		Assert.Equal(Data.Shared["Projectiles"].d[projectile].d["prefab"].s, ProjectileManager.projectiles[0].projectileData.prefab);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AWeaponPickUpArmsTheManUntilItsAmmoRunsOutThenTheGunComesBack()
	{
		Man man = StartMan();
		PickUpManager.AddPickUp("PickUpManShotgun", Ahead(man, 5f).SetY(man.transform.position.y));

		Input(man).SetAxis("Move Man Vertical", 1f);
		// Walking 5 units at 13 a second reaches the pick-up well within the 2 s allowed.
		Assert.True(GameHost.RunUntil(() => man.weapon.name == "Shotgun", 2f));
		Input(man).SetAxis("Move Man Vertical", 0f);

		// 20 shells, one every 0.7 s (42 frames).
		Assert.Equal(19 * 7, Fire(man, 789));
		Assert.Equal("Shotgun", man.weapon.name);
		// The 20th shell empties the shotgun and the Default gun returns. Its ammo of -1 is what
		// the test expects of it.
		Assert.Equal(7, Fire(man, 1));
		Assert.Equal("Default", man.weapon.name);
		Assert.Equal(-1, man.weapon.ammo);
		Assert.Empty(exceptions);
	}

	static void Press(Man aMan, string anAction)
	{
		// Down for one frame, then two frames so the release is handled before the caller checks
		// anything.
		Input(aMan).SetButton(anAction, true);
		GameHost.Frames(1);
		Input(aMan).SetButton(anAction, false);
		GameHost.Frames(2);
	}

	/// <summary>
	/// Tilts the man's view down until he aims at the ground 8 to 16 units ahead.
	/// </summary>
	internal static void AimAtTheGround(Man aMan)
	{
		// A slow tilt, stopped at the first hit within 16 flat units.
		Input(aMan).SetAxis("View Man Vertical", -0.2f);
		Assert.True(GameHost.RunUntil(() => aMan.hitResult && (aMan.rayCastHit.point - aMan.transform.position).Flatten().magnitude < 16f, 3f));
		Input(aMan).SetAxis("View Man Vertical", 0f);
		GameHost.Frames(1);
		// After the one settling frame, the hit must still lie between 8 and 16 flat units out.
		Assert.InRange((aMan.rayCastHit.point - aMan.transform.position).Flatten().magnitude, 8f, 16f);
	}

	static string Status(Man aMan)
	{
		// Text of the viewport's status label, where refusals and unit names are shown.
		return aMan.viewportPanel.status.GetComponent<UILabel>().text;
	}

	[Fact]
	public void UnderTheSurfaceTheManSwimsSlowlyInScubaGearUntilHeRisesOut()
	{
		Man man = StartMan();
		GameObject scuba = GenericFunctionsScript.FindChild(man.gameObject, "ScubaGear_Prefab");
		// Rising with the jetpack from the sea off the coast (the stand-in's floor is y = 0).
		Input(man).SetButton("Jetpack", true);
		GameHost.Frames(10);
		man.transform.position = new Vector3(0f, -3f, 0f);
		GameHost.Frames(1);

		// Under water his speed is 5 and gravity 10, and the scuba gear shows.
		Assert.Equal(5f, man.manData.speed);
		Assert.Equal(10f, man.characterMotor.movement.gravity);
		Assert.True(scuba.activeSelf);
		Assert.True(GameHost.RunUntil(() => man.manObject.transform.position.y > 0f, 3f));
		GameHost.Frames(1);
		// Above the surface he is back to 13 speed and gravity 80, and the gear is hidden.
		Assert.Equal(13f, man.manData.speed);
		Assert.Equal(80f, man.characterMotor.movement.gravity);
		Assert.False(scuba.activeSelf);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void PlacingAUnitSpendsItFromTheInventoryAndBuildsItWhereTheManAims()
	{
		Man man = StartMan();
		AimAtTheGround(man);
		Vector3 aim = man.rayCastHit.point;
		// Tank is the first unlocked unit and starts selected. canBuild holds once the aim rests
		// on open ground.
		Assert.Equal("Tank", man.manInventory.currentItem);
		Assert.True(man.canBuild);

		Press(man, "Place Unit");

		// One placement spends one Tank, and the saved inventory and the live inventory agree at
		// 2.
		Assert.Equal(2, GameData.manInventory["Tank"]);
		Assert.Equal(2, man.manInventory.GetAmount("Tank"));
		// Single fails if placing built no unit or more than one.
		Unit tank = Assert.Single(UnitManager.units).GetComponent<Unit>();
		Assert.IsType<Tank>(tank);
		Assert.IsType<TankAIController>(tank.controller);
		Assert.Same(man.gameObject, tank.unitData.owner);
		Assert.True((aim - tank.transform.position).magnitude < 1f);
		// Item00 is the first slot, Tank's, and its label shows the new count.
		Assert.Equal("2", man.viewportPanel.inventoryItems.transform.Find("Item00Button/Label").GetComponent<UILabel>().text);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TheInventoryStepsThroughTheUnlockedUnitsAndStopsAtItsEnds()
	{
		Man man = StartMan();
		Assert.Equal(new List<string> { "Tank", "GunTurret" }, man.manInventory.items);

		// Next at the last item and Previous at the first both stay put, with no wrap.
		Press(man, "Inventory Next Man");
		Assert.Equal("GunTurret", man.manInventory.currentItem);
		Assert.Equal(Localization.Get("GunTurretName"), Status(man));
		Press(man, "Inventory Next Man");
		Assert.Equal("GunTurret", man.manInventory.currentItem);
		Press(man, "Inventory Previous Man");
		Press(man, "Inventory Previous Man");
		Assert.Equal("Tank", man.manInventory.currentItem);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AUnitTheManHasNoneOfIsNotPlaced()
	{
		// Set before the level is built, so the man starts with no Tanks.
		Man man = StartMan(() => GameData.manInventory["Tank"] = 0);
		AimAtTheGround(man);

		Press(man, "Place Unit");

		Assert.Equal(Localization.Get("YouDontHaveThisUnitText"), Status(man));
		Assert.Empty(UnitManager.units);
		// A refused placement leaves the count at 0, not below it.
		Assert.Equal(0, GameData.manInventory["Tank"]);
		Assert.Empty(exceptions);
	}

	/// <summary>
	/// Where a unit may be built, as the man's aim finds the spot: not by himself, not on another
	/// unit or too near one, boats and water mines only on water, the rest only on dry floor (layer 14,
	/// Misc, is none).
	/// </summary>
	[Theory]
	[InlineData("Tank", 2f, 0, "YouCannotBuildSoCloseToYourselfText")]
	[InlineData("Tank", 12f, 0, "SafeToPlaceUnitsText")]
	[InlineData("Tank", 12f, 14, "ThisUnitMustBeBuildOnAFloorText")]
	[InlineData("Tank", 12f, 4, "ThisUnitCannotBeBuildOnWaterText")]
	[InlineData("TNT", 12f, 4, "SafeToPlaceUnitsText")]
	[InlineData("Boat", 12f, 0, "ThisUnitMustBeBuildOnWaterText")]
	[InlineData("Boat", 12f, 4, "SafeToPlaceUnitsText")]
	[InlineData("GunTurret", 12f, 16, "YouCannotBuildOnAnotherUnitText")]
	[InlineData("RedBarrel", 12f, 16, "SafeToPlaceUnitsText")]
	public void UnitsAreBuiltOnlyWhereTheyFit(string aUnit, float aFar, int aLayer, string aStatus)
	{
		Man man = StartMan();
		// A unit cube with a BoxCollider. Its layer decides which rule applies.
		GameObject spot = GameObject.CreatePrimitive(PrimitiveType.Cube);
		spot.name = aLayer == 4 ? "Water" : "Spot";
		spot.layer = aLayer;
		// Centred at y 1.5 on ground whose top is 1, the cube spans y 1 to 2.
		spot.transform.position = Ahead(man, aFar) + new Vector3(0f, 0.5f, 0f);
		RaycastHit hit;
		// The ray starts at y 6.5 and reaches down to -3.5, so its first hit is the cube's top at
		// y 2.
		Assert.True(Physics.Raycast(new Ray(spot.transform.position + Vector3.up * 5f, Vector3.down), out hit, 10f));

		bool allowed = UnitManager.AddUnitAllowed(hit, aUnit, hit.normal, man.gameObject, true);

		Assert.Equal(aStatus == "SafeToPlaceUnitsText", allowed);
		// An allowed spot leaves the status empty. Each refusal shows its own text.
		Assert.Equal(allowed ? string.Empty : Localization.Get(aStatus), Status(man));
	}

	[Fact]
	public void AUnitDoesNotFitWithinTheRadiusOfAnother()
	{
		Man man = StartMan();
		AimAtTheGround(man);
		Press(man, "Place Unit");
		Vector3 first = UnitManager.units[0].transform.position;
		RaycastHit hit;
		// A tank's radius is 3.
		Physics.Raycast(new Ray(first + new Vector3(2.9f, 5f, 0f), Vector3.down), out hit, 10f, 1);

		Assert.False(UnitManager.AddUnitAllowed(hit, "Tank", hit.normal, man.gameObject, true));
		Assert.Equal(Localization.Get("ThisUnitWontFitText"), Status(man));
		// 2.9 from the first tank is inside its radius of 3, and 3.1 is outside it.
		Physics.Raycast(new Ray(first + new Vector3(3.1f, 5f, 0f), Vector3.down), out hit, 10f, 1);
		Assert.True(UnitManager.AddUnitAllowed(hit, "Tank", hit.normal, man.gameObject, true));
	}

	[Theory]
	[InlineData(2f, 0, true)]
	[InlineData(5f, 0, false)]
	[InlineData(2f, 4, false)]
	public void TheVictoryFlagIsPlantedOnlyOnDryGroundAtTheMansFeet(float aFar, int aLayer, bool aPlanted)
	{
		Man man = StartMan();
		GameObject spot = GameObject.CreatePrimitive(PrimitiveType.Cube);
		spot.layer = aLayer;
		spot.transform.position = Ahead(man, aFar) + new Vector3(0f, 0.5f, 0f);
		RaycastHit hit;
		Physics.Raycast(new Ray(spot.transform.position + Vector3.up * 5f, Vector3.down), out hit, 10f);

		// 2 units out on layer 0 is planted. 5 out is too far from his feet, and layer 4 is water.
		Assert.Equal(aPlanted, UnitManager.PlantFlag(hit, hit.normal, man.gameObject, true));
	}

	[Fact]
	public void BoughtUpgradesSetTheMansHealthFuelAndGun()
	{
		Man man = StartMan(() =>
		{
			// Set before the level is built, so the man starts with these upgrades.
			GameData.manHealthUpgrades = 5;
			GameData.manJetpackUpgrades = 4;
			GameData.manWeaponUpgrades = 3;
		});

		Assert.Equal(5 * GameData.manHealthPerUpgrade, man.manData.maxHealth);
		Assert.Equal(4 * GameData.manFuelPerUpgrade, man.manData.maxFuel);
		Assert.Equal(Data.Shared["ManWeapons"].d["DefaultWeapon3"].d["rof"].f, man.weapon.sourceRof);
		Assert.Equal("ManBullet3", man.weapon.projectile);
		// The viewport shows an icon per weapon upgrade.
		for (int i = 1; i <= GameData.manMaxWeaponUpgrades; i++)
		{
			// Icons 1 to 3 show for 3 upgrades, and the rest stay hidden.
			Assert.Equal(i <= 3, man.viewportPanel.manWeapon.transform.Find("Icon" + i).gameObject.activeSelf);
		}
	}

	[Theory]
	[InlineData("PickUpManHealthMax")]
	[InlineData("PickUpManJetpackMax")]
	[InlineData("PickUpManWeaponMax")]
	public void AMaxPickUpRaisesItsUpgradeToTheCap(string aPickUp)
	{
		Man man = StartMan();
		// 4 ahead at his height. 30 frames of running cover about 6.5 units, which passes it.
		PickUpManager.AddPickUp(aPickUp, Ahead(man, 4f).SetY(man.transform.position.y));

		Input(man).SetAxis("Move Man Vertical", 1f);
		GameHost.Frames(30);

		ManData data = man.manData;
		// Only the stat the pick-up names reaches its cap. The others keep their defaults of 30
		// and ManBullet1.
		Assert.Equal(aPickUp == "PickUpManHealthMax" ? GameData.manMaxHealthUpgrades * GameData.manHealthPerUpgrade : 30f, data.maxHealth);
		Assert.Equal(aPickUp == "PickUpManJetpackMax" ? GameData.manMaxJetpackUpgrades * GameData.manFuelPerUpgrade : 30f, data.maxFuel);
		Assert.Equal(aPickUp == "PickUpManWeaponMax" ? "ManBullet" + GameData.manMaxWeaponUpgrades : "ManBullet1", man.weapon.projectile);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TheShopListsOnlyTheUnlockedUnits()
	{
		// Boot only: no level is built, since only the inventory list is read.
		GameHost.Boot();
		GameData.unlockedUnits = new List<string> { "GunTurret", "Boat" };

		// The list keeps the order of unlockedUnits.
		Assert.Equal(new[] { "GunTurret", "Boat" }, MissionManager.BuildManInventory(GameData.manInventory));
	}
}
