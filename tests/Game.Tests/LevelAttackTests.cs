using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The level attacks on their timers and called by hand, and the AI units that
/// defend the city in a Monster mission, run in the frame loop of a level built by MissionScenes.
/// </summary>
public class LevelAttackTests
{
	private static List<string> exceptions = new List<string>();

	static LevelAttackTests()
	{
		Application.logMessageReceived += (aMessage, aStackTrace, aType) => { if (aType == LogType.Exception) exceptions.Add(aMessage + "\n" + aStackTrace); };
	}

	/// <summary>
	/// The level scene of mission 1 for a side (no AI monster in a Man mission), with the palette the
	/// scene holds and the prefabs the attacks reach: the crate (a box with its parachute as child 0),
	/// the strikes' explosions with the particles that carry their light flashes, the nuke and the ion
	/// cannon, and what a wrecked building releases (its emitter, civilians, gibs). Run until the
	/// mission is on.
	/// </summary>
	private static void Level(string aSide)
	{
		GameHost.Boot();
		GameData.mission = 1;
		GameData.manOrMonster = aSide;
		GameData.buildAI = false;
		GameObject palette = new GameObject("Palette");
		palette.SetActive(false);
		palette.AddComponent<PaletteScript>().palette = new Palette();
		palette.SetActive(true);
		GameObject crate = MissionScenes.PrefabPart(MissionScenes.PrefabChildren("PickUps/Crate_Prefab"), "", typeof(MeshRenderer));
		MissionScenes.PrefabPart(crate, "Parachute", typeof(MeshRenderer));
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/BuildingDestructionEmitter_PS"), "", typeof(ParticleSystem));
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/Misc/Gib_Prefab"), "", typeof(Rigidbody));
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Civilians/CivilianProxy"), "", typeof(Default), typeof(Rigidbody));
		for (int i = 1; i <= 9; i++)
		{
			GameObject civilian = MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Civilians/Civilian" + i + "_Prefab"), "", typeof(Animation));
			MissionScenes.PrefabPart(civilian, "Civilian" + i, typeof(BoxCollider), typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		}
		// The nuke and the ion cannon hold their component and their particle systems in order.
		GameObject nuke = MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/Special/Nuke_Prefab"), "", typeof(Nuke));
		foreach (string part in new[] { "Cloud", "Column", "Blast", "Foot" }) MissionScenes.PrefabPart(nuke, part, typeof(ParticleSystem));
		GameObject ionCannon = MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/Special/IonCannon_Prefab"), "", typeof(IonCannon));
		foreach (string part in new[] { "Blast", "Impact", "Core" }) MissionScenes.PrefabPart(ionCannon, part, typeof(ParticleSystem));
		MissionScenes.PrefabPart(ionCannon, "Impact", typeof(ParticleSystemRenderer)).transform.localScale = Vector3.one * 20;
		// The helicopter: its body first, with the rotors, the gun and its muzzle, and the launcher.
		GameObject helicopter = MissionScenes.PrefabChildren("Units/Helicopter_Prefab", "Helicopter_Body/Helicopter_MainRotor", "Helicopter_Body/Helicopter_TailRotor", "Helicopter_Body/Helicopter_Gun/HelicopterMuzzleFlash1_Dummy", "Helicopter_Body/Helicopter_Launcher");
		Mesh box = new Mesh();
		box.vertices = new[] { new Vector3(-2, -1, -4), new Vector3(2, 2, 4) };
		box.RecalculateBounds();
		GameObject body = MissionScenes.PrefabPart(helicopter, "Helicopter_Body", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		body.GetComponent<MeshFilter>().sharedMesh = body.GetComponent<MeshCollider>().sharedMesh = box;
		foreach (string effect in new[] { "AirstrikeExplosion_PS", "ArtilleryExplosion_PS" })
		{
			MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/Special/" + effect), "Smoke", typeof(ParticleSystem));
		}
		MissionScenes.Level();
		Assert.True(GameHost.RunUntil(() => (aSide == "Man" ? CharacterManager.men.Count : CharacterManager.monsters.Count) > 0 && MissionManager.missionActive, 20));
		GameHost.Frames(1);
		exceptions.Clear();
	}

	/// <summary>
	/// Frames of a tenth of a second until the condition holds, for the long countdowns.
	/// </summary>
	private static bool RunUntil(Func<bool> aCondition, float aSeconds)
	{
		for (float time = 0; time < aSeconds && !aCondition(); time += 0.1f)
		{
			GameHost.Frames(1, 0.1f);
		}
		return aCondition();
	}

	[Fact]
	public void ScriptedAirstrikeCountsDownWarnsAndDropsTenBombsInALine()
	{
		Level("Man");
		LevelAttackData airstrike = LevelAttackManager.availableAttacks[0];
		Assert.Equal("Airstrike", airstrike.type);
		Assert.Equal(LevelAttackData.States.CountDown, airstrike.state);
		Transform hud = Scripts.interfaceScript.gamePanelScript.viewportPanel.levelAttacks.transform.Find("Airstrike");

		Assert.True(RunUntil(() => airstrike.countDown <= 45, 50));
		Assert.Equal(0.5f, airstrike.countDownPercentage, 2);
		GameHost.Frames(1);
		Assert.Equal(airstrike.countDownPercentage, hud.Find("IconFill").GetComponent<UISprite>().fillAmount);

		// The target is fixed when the warning starts: with no monster, the line of bombs runs
		// through the origin along the man's camera.
		Assert.True(RunUntil(() => airstrike.state == LevelAttackData.States.Warning, 50));
		LevelAttackAirstrike strike = (LevelAttackAirstrike)airstrike;
		Assert.Equal(Vector3.zero, strike.targetPosition);
		Assert.Equal(CharacterManager.men[0].manData.camera.transform.right, strike.targetOffset);
		int areaDamages = AreaDamageManager.areaDamageCounter;
		Assert.True(RunUntil(() => airstrike.state == LevelAttackData.States.Deactivated, 5.2f));

		// One use: no cool-down, the bombs fall one every 0.1 s after the launch.
		Assert.Equal(0, airstrike.amount);
		GameHost.Frames(70);
		Assert.Equal(10, AreaDamageManager.areaDamageCounter - areaDamages);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ArtilleryFiresTwoBarragesAroundTheMonsterWithACoolDownBetween()
	{
		Level("Monster");
		Monster monster = CharacterManager.monsters[0];
		// Away from the house, so the shells leave the city standing.
		monster.transform.position = new Vector3(150, 0, 150);
		LevelAttackData artillery = LevelAttackManager.availableAttacks[0];
		Assert.Equal("Artillery", artillery.type);
		Assert.Equal(2, artillery.amount);
		int areaDamages = AreaDamageManager.areaDamageCounter;

		Assert.True(RunUntil(() => artillery.state == LevelAttackData.States.CoolDown, 126));
		Assert.Equal(1, artillery.amount);
		Assert.True(RunUntil(() => artillery.state == LevelAttackData.States.CountDown, 31));
		Assert.Equal(20, AreaDamageManager.areaDamageCounter - areaDamages);
		Assert.InRange(artillery.countDown, 119.8f, 120);
		Assert.Equal(5, artillery.delayUntilLaunch);
		Assert.Equal(0, artillery.coolDownPercentage);

		// The last use skips the cool-down.
		Assert.True(RunUntil(() => artillery.state == LevelAttackData.States.Deactivated, 126));
		Assert.Equal(0, artillery.amount);
		RunUntil(() => false, 10);
		Assert.Equal(40, AreaDamageManager.areaDamageCounter - areaDamages);
		Assert.True(MissionManager.missionActive);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AttackCountDownsStandStillWhilePausedAndStopWhenTheMissionEnds()
	{
		Level("Man");
		LevelAttackData airstrike = LevelAttackManager.availableAttacks[0];
		RunUntil(() => false, 10);
		float left = airstrike.countDown;
		Assert.InRange(left, 79, 81);
		Scripts.levelScript.PauseGame();
		GameHost.Frames(60);
		Assert.Equal(left, airstrike.countDown);
		Scripts.levelScript.UnPauseGame();
		GameHost.Frames(60);
		Assert.InRange(airstrike.countDown, left - 1.1f, left - 0.9f);

		MissionManager.EndMission("DefeatMan");
		GameHost.Frames(2);
		Assert.Equal(LevelAttackData.States.Deactivated, airstrike.state);
		Assert.False(LevelAttackManager.attackSpawner.active);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void BlastHitsWhatIsInItsRadiusOnceAndSparesTheRest()
	{
		Level("Man");
		Destructible car = GameObject.Find("MiscCar_Prefab").GetComponent<Destructible>();
		DestructibleBuilding house = GameObject.Find("BuildingHouse1_Prefab").GetComponent<DestructibleBuilding>();
		// Artillery: 30 damage within 12 for 0.3 s. The car's side is 5 from its centre.
		AreaDamageManager.AddAreaDamage("Artillery", car.transform.position + new Vector3(16, 0, 0), null, null);
		GameHost.Frames(30);
		Assert.Equal(20, car.destructibleData.health);
		Assert.Equal(400, house.destructibleData.health);
		AreaDamageManager.AddAreaDamage("Artillery", car.transform.position + new Vector3(18, 0, 0), null, null);
		GameHost.Frames(30);
		Assert.Equal(20, car.destructibleData.health);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void CheatCalledAirstrikeBombsWhereTheManAimsAndEndsItself()
	{
		Level("Man");
		Man man = CharacterManager.men[0];
		Player player = man.controller.playerInput;
		Data.cheats = true;
		int areaDamages = AreaDamageManager.areaDamageCounter;
		Input.SetKey(KeyCode.LeftAlt, true);
		Input.SetKey(KeyCode.Alpha1, true);
		player.SetButton("Fire", true);
		GameHost.Frames(1);
		player.SetButton("Fire", false);
		Input.SetKey(KeyCode.Alpha1, false);
		Input.SetKey(KeyCode.LeftAlt, false);

		Assert.Equal(2, LevelAttackManager.availableAttacks.Count);
		LevelAttackAirstrike called = (LevelAttackAirstrike)LevelAttackManager.availableAttacks[1];
		Assert.Equal(man.manData.camera.transform.right, called.targetOffset);
		GameHost.Frames(80);
		Assert.Equal(10, AreaDamageManager.areaDamageCounter - areaDamages);
		Assert.Equal(LevelAttackData.States.Deactivated, called.state);
		// The scripted strike goes on counting down.
		Assert.Equal(LevelAttackData.States.CountDown, LevelAttackManager.availableAttacks[0].state);

		LevelAttackManager.CallArtillery(new Vector3(-150, 0, -150));
		RunUntil(() => false, 10);
		Assert.Equal(30, AreaDamageManager.areaDamageCounter - areaDamages);
		Assert.Equal(LevelAttackData.States.Deactivated, LevelAttackManager.availableAttacks[2].state);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void NukeRisesAndItsBlastFlattensEverythingInReach()
	{
		Level("Monster");
		Monster monster = CharacterManager.monsters[0];
		float health = monster.monsterData.health;
		GameObject car = GameObject.Find("MiscCar_Prefab");
		LevelAttackManager.CallNuke(car.transform.position);
		Nuke nuke = UnityEngine.Object.FindObjectOfType<Nuke>();
		GameHost.Frames(20);
		Assert.Equal(car.transform.position.y, nuke.transform.position.y);
		GameHost.Frames(20);
		Assert.True(nuke.transform.position.y > car.transform.position.y);
		Assert.True(car == null);
		Assert.Equal(DestructibleBuilding.State.DESTROY, GameObject.Find("BuildingHouse1_Prefab").GetComponent<DestructibleBuilding>().state);
		Assert.Equal(health - 500, monster.monsterData.health);
		Assert.Equal("VictoryMonster", MissionManager.missionResult);
		Assert.True(RunUntil(() => nuke == null, 30));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void IonCannonBuildsUpFollowsTheMonsterBurnsItAndGoes()
	{
		Level("Monster");
		Monster monster = CharacterManager.monsters[0];
		float health = monster.monsterData.health;
		LevelAttackManager.CallIonCannon(monster.transform.position + new Vector3(20, 0, 0), monster.gameObject);
		IonCannon ionCannon = UnityEngine.Object.FindObjectOfType<IonCannon>();
		Assert.True(RunUntil(() => ionCannon.state == IonCannon.States.DoinIt, 60));
		// The first blast (100) and a burn of 250 a second, 25 every tenth of a second.
		GameHost.Frames(1, 0.1f);
		float burnt = monster.monsterData.health;
		Assert.InRange(burnt, health - 150, health - 100);
		Assert.InRange((ionCannon.transform.position - monster.transform.position).Flatten().magnitude, 0, 20);
		RunUntil(() => false, 1);
		Assert.InRange(monster.monsterData.health, burnt - 250, burnt - 200);
		Assert.True(RunUntil(() => ionCannon == null, 150));
		Assert.Empty(exceptions);
	}

	/// <summary>
	/// A defence unit put down as the level's AI units are: on the ground, without an owner. The
	/// city's streets lie above the water line (a unit at 0.05 or lower is lost).
	/// </summary>
	private static Unit AddAIUnit(string aType, Vector3 aPosition)
	{
		UnitSpawnData spawnData = new UnitSpawnData();
		spawnData.position = aPosition;
		spawnData.lookAtDirection = Vector3.forward;
		return UnitManager.AddUnit(aType, spawnData, null).GetComponent<Unit>();
	}

	[Fact]
	public void DefenceUnitsFindAimAtAndShootTheMonster()
	{
		Level("Monster");
		Monster monster = CharacterManager.monsters[0];
		float health = monster.monsterData.health;
		Unit turret = AddAIUnit("GunTurret", monster.transform.position + new Vector3(-60, 1, 0));
		Unit tank = AddAIUnit("Tank", monster.transform.position + new Vector3(0, 1, -80));
		Unit helicopter = AddAIUnit("Helicopter", monster.transform.position + new Vector3(80, 1, 0));
		TurretAIController turretAI = (TurretAIController)turret.controller;

		// Both wait their 1 s spawn delay, then lock onto a visible part of the monster.
		GameHost.Frames(30);
		Assert.False(turretAI.enabled);
		Assert.True(GameHost.RunUntil(() => turretAI.state == TurretAIController.State.AIM, 2));
		Assert.Same(monster, turretAI.actualTarget.GetComponentInParent<Monster>());
		Assert.True(turretAI.actualTarget.GetComponent<MeshRenderer>().enabled);
		Assert.True(GameHost.RunUntil(() => monster.monsterData.health < health, 5));
		Vector3 aim = ((Turret)turret).turretData.turret.transform.forward;
		Assert.InRange(Vector3.Angle(aim.Flatten(), (turretAI.actualTarget.transform.position - turret.transform.position).Flatten()), 0, 5);
		Assert.True(GameHost.RunUntil(() => ProjectileManager.projectiles.Exists(p => p.projectileData.sender == tank.gameObject), 5));
		// The helicopter climbs to its flying height, then circles the monster firing.
		Assert.True(GameHost.RunUntil(() => ProjectileManager.projectiles.Exists(p => p.projectileData.sender == helicopter.gameObject), 20));
		Assert.InRange(helicopter.transform.position.y, 29, 41);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void UnitsHoldFireOutOfRangeOrBehindABuildingAndAWreckedOneScoresForTheMonster()
	{
		Level("Monster");
		Monster monster = CharacterManager.monsters[0];
		// The house stands between this turret and the monster; the other is beyond its 120 range.
		Unit blocked = AddAIUnit("GunTurret", new Vector3(10, 1, 10));
		Unit far = AddAIUnit("GunTurret", monster.transform.position + new Vector3(0, 1, -150));
		Unit near = AddAIUnit("GunTurret", monster.transform.position + new Vector3(40, 1, 0));
		GameHost.Frames(180);
		Assert.Equal(TurretAIController.State.AIM, ((TurretAIController)blocked.controller).state);
		Assert.Equal(TurretAIController.State.IDLE, ((TurretAIController)far.controller).state);
		Assert.False(ProjectileManager.projectiles.Exists(p => p.projectileData.sender == blocked.gameObject || p.projectileData.sender == far.gameObject));
		Assert.True(ProjectileManager.projectiles.Exists(p => p.projectileData.sender == near.gameObject));

		int score = GameData.monsterScore;
		AreaDamageManager.AddAreaDamage("FootDamage", near.transform.position, monster.gameObject, null).ResetDamage(1000);
		GameHost.Frames(2);
		Assert.True(near == null);
		Assert.DoesNotContain(near.gameObject, UnitManager.units);
		Assert.Equal(score + 50, GameData.monsterScore);
		Assert.Empty(exceptions);
	}
}
