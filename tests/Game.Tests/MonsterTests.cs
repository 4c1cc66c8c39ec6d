/*
 * Plays mission 1 as a monster through GameHost's frame loop. Play sets GameData, runs the
 * optional settings action, loads the level and prepares the skeleton's assets. It then runs
 * frames until the first monster has its controller enabled and is IDLE, recording every state it
 * passes in seen. Tests drive the monster through its player input's buttons and axes, spawn
 * civilians in front of it, deliver hits through ProjectileManager, and then check the state
 * machine, health, inventory, GameData and the managers. Anything the level reads when it adds the
 * monster must be set in the settings action, before MissionScenes.Level runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = MonsterStateMachine.State;

/// <summary>
/// The monster as MissionManager adds it to a monster mission (CharacterManager.AddCharacter),
/// played through its Rewired player in the frame loop.
/// </summary>
public class MonsterTests
{
	/// <summary>
	/// Static and shared across tests; Play clears it and fills it while waiting, so it holds only
	/// the states of the latest Play.
	/// </summary>
	static readonly HashSet<State> seen = new HashSet<State>();

	/// <summary>
	/// Mission 1 played as aMonster in the level of MissionScenes, with the rig of its skeleton and the named
	/// children of the effects as the assets hold them; returns the monster once it has landed and takes input.
	/// </summary>
	internal static Monster Play(string aMonster = "Browser", Action aSettings = null)
	{
		GameHost.Boot();
		GameData.mission = 1;
		GameData.manOrMonster = "Monster";
		GameData.monsterUser = aMonster;
		// Settings run after the mission fields are set and before the level loads, so they can
		// overwrite those fields or add unlocks and charges.
		if (aSettings != null) aSettings();
		MissionScenes.Level();
		// The skeleton comes from the shared Monster data, so Ape and Blob get their own rig
		// rather than Zilla's.
		Assets(Data.Shared["Monster"].d[aMonster].d["skeleton"].s);
		seen.Clear();
		Monster monster = null;
		// Waits up to 20 seconds of game time, taking the first monster in
		// CharacterManager.monsters once one exists.
		Assert.True(GameHost.RunUntil(() =>
		{
			if (CharacterManager.monsters.Count == 0) return false;
			monster = CharacterManager.monsters[0];
			seen.Add(monster.monsterStateMachine.state);
			return monster.controller.enabled && monster.monsterStateMachine.state == State.IDLE;
		}, 20));
		// The city's defence units hold their fire, as while the monster is invisible, and their shots in flight
		// are cleared, so no hit of theirs mixes into the monster's rules.
		UnitManager.SetUnitsActive(false);
		ProjectileManager.Reset();
		return monster;
	}

	/// <summary>
	/// The rig "Monster/{skeleton}0_Prefab" (an Animation, a bone per part, hidden helper meshes) and part sets 1 and 2, the
	/// effects with the children the monster code takes by index or name, the locust and the civilian prefabs.
	/// </summary>
	internal static void Assets(string aSkeleton)
	{
		// Every component added here is guarded by a check, so repeated calls from each Play or
		// Boot never add a second copy.
		GameObject rig = xResources.Load<GameObject>("Prefabs/Monster/" + aSkeleton + "0_Prefab");
		if (rig.GetComponent<Animation>() == null) rig.AddComponent<Animation>();
		// The hidden helper meshes get a Standard-shader material named
		// "{skeleton}0Skin1_Material" only when they have none.
		foreach (string helper in new[] { "UpperBody", "PelvisBone" })
		{
			MeshRenderer mesh = MissionScenes.PrefabPart(rig, aSkeleton + "/" + aSkeleton + helper, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			if (mesh.sharedMaterial == null) mesh.sharedMaterial = new Material(Shader.Find("Standard")) { name = aSkeleton + "0Skin1_Material" };
		}
		foreach (KeyValuePair<string, DicEntry> bodyPart in Data.Shared["MonsterBodyParts"].d)
		{
			if (!bodyPart.Key.StartsWith(aSkeleton)) continue;
			// For "Zilla_Pelvis_", this creates the bone "Zilla/ZillaPelvis" on the rig,
			// "Zilla_Pelvis_1" in Zilla1_Prefab and "Zilla_Pelvis_2" in Zilla2_Prefab.
			foreach (DicEntry part in bodyPart.Value.l)
			{
				MissionScenes.PrefabPart(rig, aSkeleton + "/" + aSkeleton + part.s.Split('_')[1]);
				for (int set = 1; set <= 2; set++)
				{
					MissionScenes.PrefabPart(xResources.Load<GameObject>("Prefabs/Monster/" + aSkeleton + set + "_Prefab"), part.s + set, typeof(MeshRenderer));
				}
			}
		}
		MissionScenes.PrefabChildren("Effects/MonsterSmallShockwave_PS", "Ring0", "Ring1");
		foreach (string effect in new[] { "MonsterLargeShockwave_PS", "SpinAttack_PS", "FlameBurst_PS", "ShockwaveBurst_PS", "ElectricityBurst_PS" })
		{
			MissionScenes.PrefabChildren("Effects/" + effect, "Ring0", "Ring1", "Ring2", "Ring3");
		}
		MissionScenes.PrefabChildren("Effects/SlamAttackBurst_PS", "ShockwaveRing1_PS", "ShockwaveRing2_PS", "ShockwaveRing3_PS");
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/MonsterFart_PS"), "Cloud", typeof(ParticleSystem));
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/MonsterFart_PS"), "Gas", typeof(ParticleSystem));
		MissionScenes.PrefabChildren("Effects/DeathRayImpact_PS", "LaserCore_PS", "LaserDecal_PS", "LaserBurn_PS");
		// The locust prefab serves the minion tests, and Civilian1 serves the Civilian helper.
		GameObject locust = xResources.Load<GameObject>("Prefabs/Monster/Locust_Prefab");
		if (locust.GetComponent<Animation>() == null) locust.AddComponent<Animation>();
		MissionScenes.PrefabPart(locust, "Locust_Body", typeof(MeshRenderer));
		GameObject civilian = xResources.Load<GameObject>("Prefabs/Civilians/Civilian1_Prefab");
		if (civilian.GetComponent<Animation>() == null) civilian.AddComponent<Animation>();
		MissionScenes.PrefabPart(civilian, "Civilian1_Body", typeof(MeshRenderer), typeof(BoxCollider));
		// Each gib prefab gets a Rigidbody if it lacks one.
		foreach (string gib in new[] { "Gib_Prefab", "MinionGib_Prefab" })
		{
			GameObject prefab = xResources.Load<GameObject>("Prefabs/Effects/Misc/" + gib);
			if (prefab.GetComponent<Rigidbody>() == null) prefab.AddComponent<Rigidbody>();
		}
		GameObject proxy = xResources.Load<GameObject>("Prefabs/Civilians/CivilianProxy");
		// The Rigidbody and Default are added together, and only when Default is missing.
		if (proxy.GetComponent<Default>() == null)
		{
			proxy.AddComponent<Rigidbody>();
			proxy.AddComponent<Default>();
		}
	}

	/// <summary>
	/// A civilian standing at aPosition (spawned without a direction to run in).
	/// </summary>
	static GameObject Civilian(Vector3 aPosition)
	{
		return CivilianManager.AddCivilian("Civilian1", aPosition, Vector3.zero);
	}

	/// <summary>
	/// The player presses and lets go of anAction's button; the monster acts on the frame after its input reads it.
	/// </summary>
	static void Press(Monster aMonster, string anAction)
	{
		// The button is held for one frame and then released, and two more frames run so that the
		// monster's reaction can be checked right after.
		aMonster.controller.playerInput.SetButton(anAction, true);
		GameHost.Frames(1);
		aMonster.controller.playerInput.SetButton(anAction, false);
		GameHost.Frames(2);
	}

	/// <summary>
	/// The limit is in seconds of game time and defaults to 5; the result tells whether the state
	/// was reached in time.
	/// </summary>
	static bool Until(Monster aMonster, State aState, float aSeconds = 5)
	{
		return GameHost.RunUntil(() => aMonster.monsterStateMachine.state == aState, aSeconds);
	}

	/// <summary>
	/// Pitches the player's camera down until its aim ray meets the ground about 25 units ahead of the monster.
	/// </summary>
	static void AimDown(Monster aMonster)
	{
		// Full downward input pitches the camera until the aim ray hits within 85 units, for at
		// most 2 seconds. The input is then cleared and two frames let the view settle.
		aMonster.controller.playerInput.SetAxis("View Monster Vertical", -1);
		GameHost.RunUntil(() => aMonster.hitResult && aMonster.hitData.distance < 85, 2);
		aMonster.controller.playerInput.SetAxis("View Monster Vertical", 0);
		GameHost.Frames(2);
	}

	static Vector3 Ahead(Monster aMonster, float aDistance)
	{
		// The camera's forward is flattened and normalised, so aDistance is measured along the
		// ground in the direction the player looks.
		return aMonster.transform.position + aMonster.monsterData.camera.transform.forward.Flatten().normalized * aDistance;
	}

	/// <summary>
	/// A shot of aDamage on the monster's head, as ProjectileManager hands on a projectile's hit.
	/// </summary>
	static void Hit(Monster aMonster, float aDamage)
	{
		// Calls ProjectileManager's damage handler directly with a hit on the head, with no
		// projectile flying.
		ProjectileManager.ProjectileDamage(new ProjectileData { damage = aDamage }, new HitData { gameObject = aMonster.head });
	}

	static bool Alive(GameObject aCivilian)
	{
		// A civilian counts as alive only while CivilianManager still lists it.
		return CivilianManager.civilians.Contains(aCivilian);
	}

	[Fact]
	public void PlayedMonsterLandsRoaringWalksPunchesAndStompsCiviliansAndDiesIntoGameOver()
	{
		Monster monster = Play();
		Assert.Contains(State.FALL, seen);
		Assert.Contains(State.ROAR, seen);

		Vector3 start = monster.transform.position;
		monster.controller.playerInput.SetAxis("Move Monster Vertical", 1);
		// Forward input held for 31 frames must put the monster in WALK.
		GameHost.Frames(31);
		Assert.Equal(State.WALK, monster.monsterStateMachine.state);
		monster.controller.playerInput.SetAxis("Move Monster Vertical", 0);
		Assert.True(Until(monster, State.IDLE));
		// 20 units a second, the way the camera looks.
		Assert.InRange(Vector3.Dot(monster.transform.position - start, Ahead(monster, 1) - monster.transform.position), 9, 11);

		// The civilian stands at the right hand, within the punch's reach.
		GameObject punched = Civilian(monster.rightHand.transform.position);
		Press(monster, "Primary");
		Assert.Equal(State.PUNCH, monster.monsterStateMachine.state);
		Assert.True(Until(monster, State.IDLE));
		Assert.False(Alive(punched));

		GameObject stomped = Civilian(Ahead(monster, 10));
		Press(monster, "Secondary");
		Assert.Equal(State.STOMP, monster.monsterStateMachine.state);
		Assert.True(Until(monster, State.IDLE));
		Assert.False(Alive(stomped));

		// 50 damage takes the 1000 health to 950, and the next frame shows PAIN. The 5000 hit then
		// kills the monster and ends the mission with "DeathMonster".
		Hit(monster, 50);
		Assert.Equal(950, monster.monsterData.health);
		GameHost.Frames(1);
		Assert.Equal(State.PAIN, monster.monsterStateMachine.state);
		Hit(monster, 5000);
		Assert.True(GameHost.RunUntil(() => MissionManager.missionDone, 5));
		Assert.Equal(State.DEATH, monster.monsterStateMachine.state);
		Assert.Equal("DeathMonster", MissionManager.missionResult);
		Assert.True(Scripts.interfaceScript.gameOverPanel.activeSelf);
	}

	/// <summary>
	/// Steps through the inventory with the player's next and previous buttons until anAttack is the current item.
	/// </summary>
	static void Select(Monster aMonster, string anAttack)
	{
		MonsterInventory inventory = aMonster.monsterInventory;
		// At most 20 presses are made. The direction comes from comparing the wanted item's index
		// with the current itemIndex, and an attack not in the list (index -1) only presses
		// Previous.
		for (int i = 0; i < 20 && inventory.currentItem != anAttack; i++)
		{
			Press(aMonster, inventory.items.IndexOf(anAttack) > inventory.itemIndex ? "Inventory Next Monster" : "Inventory Previous Monster");
		}
	}

	/// <summary>
	/// The settings of a player who has unlocked anAttack and holds aCharges of it.
	/// </summary>
	static Action Holding(string anAttack, int aCharges)
	{
		// Returned as a settings action for Play, so the unlock and charges are in GameData before
		// the level builds the inventory.
		return () =>
		{
			GameData.unlockedSpecialAttacks.Add(anAttack);
			GameData.monsterInventory[anAttack] = aCharges;
		};
	}

	[Fact]
	public void SmallHitsDoNotStaggerAShieldTakesHitsUntilItRunsOutAndHealthStopsAtZero()
	{
		Monster monster = Play();
		// A 9 damage hit lowers health to 991 without leaving IDLE, whereas the 50 in the first
		// test caused PAIN.
		Hit(monster, 9);
		GameHost.Frames(1);
		Assert.Equal(991, monster.monsterData.health);
		Assert.Equal(State.IDLE, monster.monsterStateMachine.state);

		// While the shield is active a 40 hit costs nothing, and after 601 frames the same hit
		// takes 40.
		Assert.True(monster.ActivatePowerUp("Shield"));
		Hit(monster, 40);
		Assert.Equal(991, monster.monsterData.health);
		GameHost.Frames(601);
		Hit(monster, 40);
		Assert.Equal(951, monster.monsterData.health);

		// The overkill leaves health at 0, not below it, and puts the monster in HIT_DIE.
		Hit(monster, 5000);
		Assert.Equal(0, monster.monsterData.health);
		Assert.Equal(0, monster.monsterData.healthAsPercentage);
		Assert.Equal(State.HIT_DIE, monster.monsterStateMachine.state);
	}

	[Fact]
	public void HeldPunchesChainIntoASmashAndTheThirdStompHitsTwiceAsHard()
	{
		Monster monster = Play();
		List<string> clips = new List<string>();
		// Primary is held, and each new animation name is recorded in order until the smash plays.
		monster.controller.playerInput.SetButton("Primary", true);
		GameHost.RunUntil(() =>
		{
			if (!clips.Contains(monster.currentAnimation)) clips.Add(monster.currentAnimation);
			return monster.currentAnimation == "ZillaSmash_Animation";
		});
		monster.controller.playerInput.SetButton("Primary", false);
		Assert.Equal(new[] { "ZillaIdle_Animation", "ZillaPunch1_Animation", "ZillaPunch2_Animation", "ZillaPunch3_Animation", "ZillaSmash_Animation" }, clips);
		Assert.True(Until(monster, State.IDLE));

		// The damage of each area a stomp makes: 15 a foot, and the third stomp's 30 split over both feet's three rings.
		Dictionary<AreaDamage, float> areas = new Dictionary<AreaDamage, float>();
		// Keyed by AreaDamage instance, so an area read over many frames counts once and keeps its
		// last rounded damage, until the third stomp ends in RESET_IDLE.
		monster.controller.playerInput.SetButton("Secondary", true);
		GameHost.RunUntil(() =>
		{
			foreach (AreaDamage area in AreaDamageManager.areaDamageHolder.GetComponentsInChildren<AreaDamage>()) areas[area] = Mathf.Round(area.areaDamageData.damage);
			return monster.stompCounter == 3 && monster.monsterStateMachine.state == State.RESET_IDLE;
		});
		monster.controller.playerInput.SetButton("Secondary", false);
		Assert.Equal(new float[] { 15, 15, 5, 5, 15, 5, 5, 15 }, areas.Values);
	}

	[Fact]
	public void GrabbingCiviliansInReachEatsThemAllAndHealsFivePercentOfMaxHealth()
	{
		Monster monster = Play();
		// The 100 damage leaves 900 health, and eating heals 5% of the 1000 maximum, giving the
		// 950 checked below.
		Hit(monster, 100);
		Assert.True(Until(monster, State.IDLE));
		// Aiming down before spawning places both civilians, at 6 and 8 units ahead, where a grab
		// can reach, and a frame runs so grabPossible is updated.
		AimDown(monster);
		GameObject first = Civilian(Ahead(monster, 6));
		GameObject second = Civilian(Ahead(monster, 8));
		GameHost.Frames(1);
		Assert.True(monster.civilianData.grabPossible);

		Press(monster, "Primary");
		Assert.Equal(State.GRAB, monster.monsterStateMachine.state);
		Assert.True(Until(monster, State.EAT));
		// During EAT both civilians hang from the right hand, so one grab takes them all.
		Assert.Same(monster.rightHand.transform, first.transform.parent);
		Assert.Same(monster.rightHand.transform, second.transform.parent);
		Assert.True(Until(monster, State.IDLE));
		Assert.False(Alive(first));
		Assert.False(Alive(second));
		Assert.Equal(950, monster.monsterData.health);
	}

	[Fact]
	public void AfterTheCityFallsTheMonstersVictoryRoarEndsTheMissionWithTheResults()
	{
		Monster monster = Play();
		// As the city's last building falling ends it.
		MissionManager.EndMission("VictoryMonster");
		// Ending the mission starts the monster's end game but does not finish the mission; that
		// waits for the victory roar.
		Assert.True(monster.monsterEndGameActive);
		Assert.False(MissionManager.missionDone);

		// The Special button starts the roar, which hides the game panel and then shows the
		// results.
		Press(monster, "Special");
		Assert.Equal(State.VICTORY_ROAR, monster.monsterStateMachine.state);
		Assert.False(Scripts.interfaceScript.gamePanel.activeSelf);
		Assert.True(GameHost.RunUntil(() => MissionManager.missionDone, 5));
		Assert.Equal("VictoryMonster", MissionManager.missionResult);
		Assert.True(Scripts.interfaceScript.resultsPanel.activeSelf);
	}

	[Fact]
	public void AMonsterFallenOutOfTheWorldIsPutBackOnItsSpawnPoint()
	{
		Monster monster = Play();
		Vector3 spawn = monster.spawnData.position;
		// At y = -301 the monster is below the world, and within two frames it is back over its
		// spawn point. Only x and z are compared, to 3 decimal places.
		monster.transform.position = new Vector3(0, -301, 0);
		GameHost.Frames(2);
		Assert.Equal(spawn.x, monster.transform.position.x, 3);
		Assert.Equal(spawn.z, monster.transform.position.z, 3);
		Assert.Equal(State.IDLE, monster.monsterStateMachine.state);
	}

	[Theory]
	[InlineData("Browser", "FireBall", State.SPIT, 0)]
	[InlineData("Browser", "DeathRay", State.DEATHRAY, 0)]
	[InlineData("Browser", "FlameBurst", State.BURST, 10)]
	[InlineData("Ape", "ShockwaveBurst", State.BURST, 10)]
	[InlineData("Browser", "SpinAttack", State.ATTACK, 10)]
	[InlineData("Ape", "SlamAttack", State.ATTACK, 10)]
	[InlineData("Blob", "DashAttack", State.ATTACK, 17)]
	public void EachSpecialAttackFromTheInventoryKillsACivilianInReachForOneCharge(string aMonster, string anAttack, State aState, float aVictimAhead)
	{
		// aVictimAhead of 0 marks an aimed attack, and other values place the victim that far
		// ahead. Two charges are held so that one use must leave 1, both in the inventory and in
		// GameData.
		Monster monster = Play(aMonster, Holding(anAttack, 2));
		Select(monster, anAttack);
		GameObject victim;
		if (aVictimAhead == 0)
		{
			// Aimed: the civilian stands where the crosshair meets the ground.
			AimDown(monster);
			victim = Civilian(monster.hitData.position);
		}
		else
		{
			victim = Civilian(Ahead(monster, aVictimAhead));
		}
		Press(monster, "Special");
		Assert.Equal(aState, monster.monsterStateMachine.state);
		Assert.True(Until(monster, State.IDLE));
		// Thirty more frames run after IDLE before the civilian is checked.
		GameHost.Frames(30);
		Assert.False(Alive(victim));
		Assert.Equal(1, monster.monsterInventory.GetAmount(anAttack));
		Assert.Equal(1, GameData.monsterInventory[anAttack]);
	}

	[Fact]
	public void AToxicBallIsSpatWithSixMoreSpreadAround()
	{
		Monster monster = Play("Browser", Holding("ToxicBall", 1));
		Select(monster, "ToxicBall");
		Press(monster, "Special");
		// Waits up to a second for the first projectile, then requires all seven at once, each
		// named ToxicBall_Prefab.
		Assert.True(GameHost.RunUntil(() => ProjectileManager.projectiles.Count > 0, 1));
		Assert.Equal(7, ProjectileManager.projectiles.Count);
		Assert.All(ProjectileManager.projectiles, projectile => Assert.Equal("ToxicBall_Prefab", projectile.name));
	}

	[Fact]
	public void WhatTheDeathRayBreaksScoresForTheMonster()
	{
		Monster monster = Play("Browser", Holding("DeathRay", 1));
		Select(monster, "DeathRay");
		AimDown(monster);
		// The level's car is moved to the aim point. Unity's == null is true once the object is
		// destroyed, and destroying it scores 50.
		GameObject car = GameObject.Find("MiscCar_Prefab");
		car.transform.position = monster.hitData.position;
		Press(monster, "Special");
		Assert.True(Until(monster, State.IDLE));
		Assert.True(car == null);
		Assert.Equal(50, GameData.monsterScore);
	}

	[Fact]
	public void AFartLeavesAPoisonCloudAtThePelvisThatIsLetGoWhenItEnds()
	{
		Monster monster = Play("Browser", Holding("Fart", 1));
		Select(monster, "Fart");
		Press(monster, "Special");
		// The cloud is parented to the pelvis during FART and moved to the explosion holder
		// afterwards, so it stays after the attack ends.
		Assert.True(Until(monster, State.FART, 1));
		GameObject cloud = monster.fartData.effect;
		Assert.Same(monster.pelvis.transform, cloud.transform.parent);
		Assert.NotNull(cloud.transform.GetChild(1).GetComponent<MonsterFartAttack>());
		Assert.True(Until(monster, State.IDLE));
		Assert.Same(ExplosionManager.explosionHolder.transform, cloud.transform.parent);
		Assert.Equal(0, monster.monsterInventory.Fart);
	}

	[Fact]
	public void InvisibilityHidesEveryVisiblePartUntilItRunsOut()
	{
		// The Blob's parts all switch to the invisible material, and after 600 frames the power-up
		// ends and Mutant1Skin1 returns.
		Monster monster = Play("Blob", Holding("Invisible", 1));
		Select(monster, "Invisible");
		Press(monster, "Special");
		Assert.All(monster.bodyParts, part => Assert.Equal("MonsterInvisible_Material", part.GetComponent<MeshRenderer>().sharedMaterial.name));
		GameHost.Frames(600);
		Assert.Equal(MonsterPowerUpData.PowerUp.None, monster.powerUpData.powerUp);
		Assert.All(monster.bodyParts, part => Assert.Equal("Mutant1Skin1_Material", part.GetComponent<MeshRenderer>().sharedMaterial.name));
	}

	[Fact]
	public void RageSpeedsUpAndDoublesTheMonstersBlowsUntilItRunsOutAndAnActivePowerUpIsNotUsedTwice()
	{
		Monster monster = Play("Browser", Holding("Rage", 2));
		Select(monster, "Rage");
		Press(monster, "Special");
		Assert.Equal(MonsterPowerUpData.PowerUp.Rage, monster.powerUpData.powerUp);
		Assert.True(CivilianManager.bloodRain);
		// A second press while Rage is active spends no charge, leaving 1 of 2.
		Press(monster, "Special");
		Assert.Equal(1, monster.monsterInventory.Rage);

		// A stomp clip of a second runs out in two thirds of a second, and its foot hits twice as hard.
		Press(monster, "Secondary");
		float damage = 0;
		// Reads each live area's damage every frame. The stomp must end within 0.7 seconds, and
		// its last area must carry 30, which is 15 doubled.
		Assert.True(GameHost.RunUntil(() =>
		{
			foreach (AreaDamage area in AreaDamageManager.areaDamageHolder.GetComponentsInChildren<AreaDamage>()) damage = area.areaDamageData.damage;
			return monster.monsterStateMachine.state == State.IDLE;
		}, 0.7f));
		Assert.Equal(30, damage);

		// After 600 frames Rage has ended, blood rain is off and the animation speed is back to 1.
		GameHost.Frames(600);
		Assert.Equal(MonsterPowerUpData.PowerUp.None, monster.powerUpData.powerUp);
		Assert.False(CivilianManager.bloodRain);
		Assert.Equal(1f, monster.monsterStateMachine.currentAnimationSpeed);
	}

	[Fact]
	public void TheInventoryHoldsTheMonstersUnlockedAttacksAndAnUsedUpAttackDoesNothing()
	{
		Monster monster = Play("Browser", () =>
		{
			GameData.unlockedSpecialAttacks = new List<string> { "FireBall", "SpinAttack", "DashAttack", "EnergyBall" };
			GameData.monsterInventory["FireBall"] = 1;
			GameData.monsterInventory["DashAttack"] = 3;
			GameData.monsterInventory["EnergyBall"] = 3;
		});
		// Dash is another skeleton's attack; Browser's list has no EnergyBall.
		Assert.Equal(new[] { "FireBall", "SpinAttack" }, monster.monsterInventory.items);

		// FireBall is the first item, so Special spits it. Its one charge is then spent, and the
		// second press leaves the monster IDLE.
		Press(monster, "Special");
		Assert.Equal(State.SPIT, monster.monsterStateMachine.state);
		Assert.True(Until(monster, State.IDLE));
		Press(monster, "Special");
		Assert.Equal(State.IDLE, monster.monsterStateMachine.state);
		Assert.Equal(0, monster.monsterInventory.FireBall);
		Assert.Equal(0, GameData.monsterInventory["FireBall"]);

		// The selection stops at both ends of the list.
		Press(monster, "Inventory Previous Monster");
		Assert.Equal("FireBall", monster.monsterInventory.currentItem);
		Press(monster, "Inventory Next Monster");
		Press(monster, "Inventory Next Monster");
		Assert.Equal("SpinAttack", monster.monsterInventory.currentItem);
	}

	[Fact]
	public void MinionsAreSpatOneAtATimeHuntTheNearestCivilianAndGoWhenTheMissionEnds()
	{
		Monster monster = Play("Browser", Holding("Minions", 1));
		Select(monster, "Minions");
		GameObject victim = Civilian(Ahead(monster, 30));
		Press(monster, "Special");
		Assert.Equal(State.MINIONS, monster.monsterStateMachine.state);
		// After 30 frames exactly one minion exists, and by IDLE there are five locusts.
		GameHost.Frames(30);
		Assert.Single(MinionManager.minions);
		Assert.True(Until(monster, State.IDLE));
		Assert.Equal(5, MinionManager.minions.Count);
		Assert.IsType<Locust>(MinionManager.minions[0]);

		// A minion kills the civilian 30 units ahead within 10 seconds, and ending the mission
		// removes every minion within a frame.
		Assert.True(GameHost.RunUntil(() => !Alive(victim), 10));
		// As the city's last building falling ends it.
		MissionManager.EndMission("VictoryMonster");
		GameHost.Frames(1);
		Assert.Empty(MinionManager.minions);
		Assert.Empty(MinionManager.minionHolder.GetComponentsInChildren<Locust>());
	}

	[Fact]
	public void AtMostThirtyMinionsLiveAndTheOldestMakesWayForANewOne()
	{
		Monster monster = Play();
		List<GameObject> minions = new List<GameObject>();
		// Adds 31 minions directly. The cap of 30 destroys the first one, while the second and the
		// newest remain.
		for (int i = 0; i < 31; i++)
		{
			minions.Add(MinionManager.AddMinion("Locust", Ahead(monster, 20), Vector3.forward, monster.gameObject));
		}
		GameHost.Frames(1);
		Assert.Equal(30, MinionManager.minions.Count);
		Assert.True(minions[0] == null);
		Assert.True(minions[1] != null && minions[30] != null);
	}
}
