/*
 * Boots a mission level, drives the city's managers frame by frame and asserts on score, health,
 * pools and manager lists. Every test starts in Level, through ManLevel, MonsterLevel or directly.
 * Level writes the static GameData fields and registers prefab parts before MissionScenes.Level
 * builds the scene, waits for the side's character and an active mission, then empties the
 * exception log. Hits arrive through Shoot and ProjectileManager.ProjectileDamage, contacts
 * through Collide, and time through GameHost.Frames or RunUntil. Most tests end by asserting that
 * no Unity exception was logged during their own steps.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The city (destructibles, buildings, city health, score), civilians, crates and
/// pick-ups, run in the frame loop of a level built by MissionScenes.
/// </summary>
public class CityTests
{
	/// <summary>
	/// Static and shared by every test. The log handler fills it, and Level empties it, so
	/// Assert.Empty only sees exceptions raised after the level is up.
	/// </summary>
	private static List<string> exceptions = new List<string>();

	/// <summary>
	/// A static constructor runs once for the type, so the handler is added once however many tests
	/// run.
	/// </summary>
	static CityTests()
	{
		// Only LogType.Exception is kept; errors and warnings pass. The stack trace follows the
		// message after a newline, so a failing Assert.Empty shows where the exception came from.
		Application.logMessageReceived += (aMessage, aStackTrace, aType) => { if (aType == LogType.Exception) exceptions.Add(aMessage + "\n" + aStackTrace); };
	}

	/// <summary>
	/// A running Man mission (mission 1) without the AI monster, so it turns active at once.
	/// </summary>
	private static Man ManLevel()
	{
		Level("Man");
		// The first man is the one Level waited for. anAIMonster keeps its default of false here.
		return CharacterManager.men[0];
	}

	private static Monster MonsterLevel()
	{
		Level("Monster");
		return CharacterManager.monsters[0];
	}

	/// <summary>
	/// The level scene of mission 1 for a side, with the palette the scene holds and the prefabs the
	/// city's jobs load (gibs, the building's destruction emitter), run until the mission
	/// is on. A Man mission gets the AI monster only when asked; a church can stand in the city; the
	/// profile can have only an attack unlocked that the monster (the Browser) can't use.
	/// </summary>
	private static void Level(string aSide, bool anAIMonster = false, bool aChurch = false, bool aNoSpecialAttacks = false)
	{
		// The GameData fields below are set between Boot and MissionScenes.Level, the call that
		// builds the scene, so the level reads these values.
		GameHost.Boot();
		// The unlocked list holds only EnergyBall, so the monster starts with an empty inventory,
		// as the random-attack test asserts.
		if (aNoSpecialAttacks) GameData.unlockedSpecialAttacks = new List<string> { "EnergyBall" };
		GameData.mission = 1;
		GameData.manOrMonster = aSide;
		GameData.buildAI = anAIMonster;
		GameData.AIActive = false;
		// Registers the emitter prefab with a ParticleSystem and the gib prefab with a Rigidbody,
		// so the city's jobs find these components when they load them.
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/BuildingDestructionEmitter_PS"), "", typeof(ParticleSystem));
		MissionScenes.PrefabPart(MissionScenes.PrefabChildren("Effects/Misc/Gib_Prefab"), "", typeof(Rigidbody));
		// The object is created inactive and only activated once the palette is assigned. Unity
		// holds back Awake on a component of an inactive object, so the script first runs with its
		// palette already set.
		GameObject palette = new GameObject("Palette");
		palette.SetActive(false);
		palette.AddComponent<PaletteScript>().palette = new Palette();
		palette.SetActive(true);
		MissionScenes.Level();
		if (aChurch)
		{
			// A church, the city's landmark, far from the rest.
			GameObject church = new GameObject("BuildingChurch1_Prefab", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
			// Two opposite corners are enough for RecalculateBounds: centre (0, 0, 10), size 10 x
			// 10 x 20. The filter and the collider share this one mesh.
			Mesh box = new Mesh();
			box.vertices = new[] { new Vector3(-5, -5, 0), new Vector3(5, 5, 20) };
			box.RecalculateBounds();
			church.GetComponent<MeshFilter>().sharedMesh = church.GetComponent<MeshCollider>().sharedMesh = box;
			// The landmark test expects the church's loot at exactly this spot.
			church.transform.position = new Vector3(-150, 0, -150);
		}
		// Waits, up to a limit of 20, until the chosen side has a character and the mission is
		// active; a slow or broken load fails here.
		Assert.True(GameHost.RunUntil(() => (aSide == "Man" ? CharacterManager.men.Count : CharacterManager.monsters.Count) > 0 && MissionManager.missionActive, 20));
		// Loading may log exceptions of its own, and they are dropped here.
		exceptions.Clear();
	}

	/// <summary>
	/// The crate prefab as the asset holds it: a box renderer and the parachute as child 0.
	/// </summary>
	private static void CratePrefab()
	{
		// The crate gets its box renderer at the root, then a child named Parachute with its own
		// renderer. That child becomes child 0, which the crate tests shoot and check.
		GameObject crate = MissionScenes.PrefabPart(MissionScenes.PrefabChildren("PickUps/Crate_Prefab"), "", typeof(MeshRenderer));
		MissionScenes.PrefabPart(crate, "Parachute", typeof(MeshRenderer));
	}

	/// <summary>
	/// What the engine does when a physics contact begins: the OnCollisionEnter message.
	/// </summary>
	private static void Collide(MonoBehaviour aScript, Collider aWith)
	{
		// Private or public, the message is found by reflection and invoked with one contact at
		// the script's own position, normal up. A script without OnCollisionEnter makes GetMethod
		// return null, and Invoke then throws.
		aScript.GetType().GetMethod("OnCollisionEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(aScript, new object[] { new Collision(aWith, new[] { new ContactPoint(aScript.transform.position, Vector3.up) }) });
	}

	/// <summary>
	/// Frames of a tenth of a second until the condition holds, for long waits.
	/// </summary>
	private static bool RunUntil(Func<bool> aCondition, float aSeconds)
	{
		// The condition is checked before each frame, and the loop stops once the summed time
		// reaches aSeconds; for 100 s that is at most about 1000 frames.
		for (float time = 0; time < aSeconds && !aCondition(); time += 0.1f)
		{
			GameHost.Frames(1, 0.1f);
		}
		// The condition is checked once more after the last frame, so it can still hold right at
		// the limit.
		return aCondition();
	}

	/// <summary>
	/// A projectile's hit on aTarget, handed on as ProjectileManager does for every hit.
	/// </summary>
	private static void Shoot(GameObject aTarget, GameObject anOwner, float aDamage)
	{
		// Owner and sender are both the shooter, and the owner decides who scores: a man's shots
		// add nothing to manScore in the prop test.
		ProjectileData projectileData = new ProjectileData();
		projectileData.owner = anOwner;
		projectileData.sender = anOwner;
		projectileData.damage = aDamage;
		HitData hitData = new HitData();
		// result true marks the hit as landed; position is the target's own, so drops appear where
		// it stood.
		hitData.result = true;
		hitData.gameObject = aTarget;
		hitData.position = aTarget.transform.position;
		ProjectileManager.ProjectileDamage(projectileData, hitData);
	}

	[Fact]
	public void MonsterStompBreaksAHouseWhichSinksScoresReleasesCiviliansAndWinsTheCity()
	{
		Monster monster = MonsterLevel();
		MissionScoreData score = MissionManager.missionData.missionScore;
		GameObject house = GameObject.Find("BuildingHouse1_Prefab");
		DestructibleBuilding building = house.GetComponent<DestructibleBuilding>();
		// The house is the level's only building, so its 400 are the whole building health.
		Assert.Equal(400, score.buildingsHealth);
		float cityHealth = score.cityHealth;
		float startY = house.transform.position.y;

		// Area damage of 1000 against a house of 400. The city loses only 400, because damage is
		// capped at the health that remains.
		AreaDamageManager.AddAreaDamage("FootDamage", house.transform.position, monster.gameObject, null).ResetDamage(1000);
		GameHost.Frames(2);
		Assert.Equal(DestructibleBuilding.State.DESTROY, building.state);
		Assert.Equal(0, building.destructibleData.health);
		Assert.Equal(cityHealth - 400, score.cityHealth);
		// 0 of 400 building health left gives 0, and with no building standing the monster wins at
		// once.
		Assert.Equal(0, score.buildingsHealthAsPercentage);
		Assert.Equal(400, GameData.monsterScore);
		Assert.Equal(400, MissionManager.missionData.missionScore.monsterScoreData["BuildingHouse1"]);
		Assert.Equal("VictoryMonster", MissionManager.missionResult);

		// It sinks by its height (20) in shakes and falls, then goes, and counts for the medal.
		GameHost.Frames(60);
		Assert.Equal(1, CivilianManager.civilianCounter);
		Assert.InRange(house.transform.position.y, startY - 19, startY - 0.5f);
		// Unity's == on a destroyed object returns true against null, which is how removal is
		// seen.
		Assert.True(GameHost.RunUntil(() => house == null, 10));
		Assert.DoesNotContain(building, DestructibleManager.buildings);
		Assert.Equal(1, GameData.medalProgression["Medal18"]);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void PropDamageIsCappedAtItsHealthAndBreaksItIntoDebris()
	{
		Man man = ManLevel();
		MissionScoreData score = MissionManager.missionData.missionScore;
		GameObject car = GameObject.Find("MiscCar_Prefab");
		float miscHealth = score.miscHealth;
		float cityHealth = score.cityHealth;
		// The debris pool may not exist before anything breaks, so the baseline is 0 then.
		int debris = PoolManager.pools.ContainsKey("Destruction_PS") ? PoolManager.pools["Destruction_PS"].used.Count : 0;

		Shoot(car, man.gameObject, 30);
		// The car starts at 50: 50 − 30 = 20 left.
		Assert.Equal(20, car.GetComponent<Destructible>().destructibleData.health);
		Assert.Equal(miscHealth - 30, score.miscHealth);
		Shoot(car, man.gameObject, 100);
		// A second shot in the same frame finds it already broken.
		Shoot(car, man.gameObject, 100);
		// 30 + 20 = 50. The first 100 counts only the 20 left, and the second counts nothing.
		Assert.Equal(miscHealth - 50, score.miscHealth);
		Assert.Equal(cityHealth - 50, score.cityHealth);
		Assert.Equal(debris + 1, PoolManager.pools["Destruction_PS"].used.Count);
		// The broken car stays until the next frame ends, then both the object and its entry are
		// gone.
		GameHost.Frames(1);
		Assert.True(car == null);
		Assert.DoesNotContain(car, DestructibleManager.destructibles);
		// Only a monster scores for the city.
		Assert.Equal(0, GameData.manScore);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void BuildingShakesOnlyOnHitsOverFiveAndSettlesBack()
	{
		Man man = ManLevel();
		MissionScoreData score = MissionManager.missionData.missionScore;
		GameObject house = GameObject.Find("BuildingHouse1_Prefab");
		DestructibleBuilding building = house.GetComponent<DestructibleBuilding>();
		Vector3 rest = house.transform.position;

		// A 5 hit is counted (400 → 395) but leaves the house INACTIVE; the shake needs more than
		// 5.
		Shoot(house, man.gameObject, 5);
		GameHost.Frames(1);
		Assert.Equal(DestructibleBuilding.State.INACTIVE, building.state);
		Assert.Equal(395, score.buildingsHealth);
		// 6 is over 5, so it shakes: 395 − 6 = 389.
		Shoot(house, man.gameObject, 6);
		GameHost.Frames(3);
		Assert.Equal(DestructibleBuilding.State.SHAKE, building.state);
		Assert.NotEqual(rest, house.transform.position);
		// After the shake the house returns to exactly its rest position, not just near it.
		GameHost.Frames(30);
		Assert.Equal(DestructibleBuilding.State.INACTIVE, building.state);
		Assert.Equal(rest, house.transform.position);
		Assert.Equal(389, building.destructibleData.health);
		// 389 / 400 = 0.9725, compared to four decimal places.
		Assert.Equal(389f / 400f, score.buildingsHealthAsPercentage, 4);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void InAManMissionAWreckedLandmarkLeavesTheMonsterARandomAttack()
	{
		// Man side, AI monster on, church built far off at (-150, 0, -150).
		Level("Man", true, true);
		Man man = CharacterManager.men[0];
		GameObject church = GameObject.Find("BuildingChurch1_Prefab");
		// 2400 in all. 400 stay after the church falls, so the church holds 2000 and the house
		// 400.
		Assert.Equal(2400, MissionManager.missionData.missionScore.buildingsHealth);

		Shoot(church, man.gameObject, 5000);
		GameHost.Frames(2);
		Assert.Equal(DestructibleBuilding.State.DESTROY, church.GetComponent<DestructibleBuilding>().state);
		// The loot is the newest pick-up, the last one in the list.
		PickUp loot = PickUpManager.pickUps[PickUpManager.pickUps.Count - 1].GetComponent<PickUp>();
		Assert.Equal("PickUpMonsterRandomAttack", loot.pickUpData.type);
		Assert.Equal(new Vector3(-150, 0, -150), loot.transform.position);
		// 400 / 2400 ≈ 0.1667 remains, and the mission goes on.
		Assert.Equal(400f / 2400f, MissionManager.missionData.missionScore.buildingsHealthAsPercentage, 4);
		Assert.True(MissionManager.missionActive);
		// A second hit on the sinking church counts nothing more.
		Shoot(church, man.gameObject, 5000);
		// The total stays 400, so a destroyed building takes no further damage.
		Assert.Equal(400, MissionManager.missionData.missionScore.buildingsHealth);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ACivilianPanicsRunsAndIsRescuedByTheManForHisScore()
	{
		Man man = ManLevel();
		// Placed one unit right of the man, heading right (+x), the way it runs.
		GameObject proxy = CivilianManager.AddCivilian("Civilian1", man.transform.position + Vector3.right, Vector3.right);
		Civilian civilian = proxy.GetComponent<Civilian>();
		Vector3 start = proxy.transform.position;
		GameHost.Frames(1);
		// One frame next to the man is enough to turn it to PANIC.
		Assert.Equal(Civilian.State.PANIC, civilian.state);

		// The rescue comes within 0.2 s, GameHost's own wait.
		Assert.True(GameHost.RunUntil(() => !CivilianManager.civilians.Contains(proxy), 0.2f));
		Assert.True(proxy.transform.position.x > start.x);
		Assert.False(proxy.activeSelf);
		// 250 for the civilian, both in the total and under the Civilian key.
		Assert.Equal(250, GameData.manScore);
		Assert.Equal(250, MissionManager.missionData.missionScore.manScoreData["Civilian"]);
		// The proxy and its model wait in their pools for the next civilian.
		Assert.Equal(proxy, CivilianManager.AddCivilian("Civilian2", Vector3.zero, Vector3.forward));
		Assert.Empty(exceptions);
	}

	[Fact]
	public void CivilianIsGrabbedAndEatenOrShotDeadOrFloatsOrFallsOut()
	{
		Monster monster = MonsterLevel();
		// Far corner (100, 0, 100), away from the other civilians placed below.
		GameObject grabbed = CivilianManager.AddCivilian("Civilian3", new Vector3(100, 0, 100), Vector3.forward);
		GameHost.Frames(1);
		// As the monster's grab and eat do.
		Assert.Equal(grabbed, CivilianManager.GetCivilianByRadius(new Vector3(101, 0, 101), 2));
		grabbed.GetComponent<Civilian>().CivilianCaptured(monster.gameObject);
		GameHost.Frames(2);
		Assert.Equal(Civilian.State.CAPTURED, grabbed.GetComponent<Civilian>().state);
		// Held near (-5, -1.5, 0) in local space, within 2, with its box collider off so it can't
		// be hit or collide while held.
		Assert.InRange((grabbed.transform.localPosition - new Vector3(-5, -1.5f, 0)).magnitude, 0, 2);
		Assert.False(grabbed.GetComponentInChildren<BoxCollider>().enabled);
		// The destroy call takes it out of the list at once, leaving none.
		grabbed.GetComponent<Civilian>().DestroyCivilian(true, monster.gameObject, true);
		Assert.Empty(CivilianManager.civilians);

		// Health 10: a 5 damage shot hurts, a second kills.
		GameObject shot = CivilianManager.AddCivilian("Civilian4", new Vector3(-100, 0, 100), Vector3.forward);
		// 10 − 5 = 5 left; still in the list.
		Shoot(shot, monster.gameObject, 5);
		Assert.Contains(shot, CivilianManager.civilians);
		Shoot(shot, monster.gameObject, 5);
		Assert.DoesNotContain(shot, CivilianManager.civilians);

		// Y of -0.8 gives FLOATING with gravity off; -11 below is removed within one frame.
		GameObject swimmer = CivilianManager.AddCivilian("Civilian5", new Vector3(-100, -0.8f, -100), Vector3.forward);
		GameHost.Frames(2);
		Assert.Equal(Civilian.State.FLOATING, swimmer.GetComponent<Civilian>().state);
		Assert.False(swimmer.GetComponent<Rigidbody>().useGravity);
		GameObject faller = CivilianManager.AddCivilian("Civilian6", new Vector3(100, -11, -100), Vector3.forward);
		GameHost.Frames(1);
		Assert.DoesNotContain(faller, CivilianManager.civilians);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void CiviliansLeaveBuildingsBesideTheirWallsAndTheHundredAndFirstRetiresTheOldest()
	{
		ManLevel();
		// Only the size counts: extents 5, 5, 10. The spawn point given below sets the centre.
		Bounds bounds = new Bounds(Vector3.zero, new Vector3(10, 10, 20));
		for (int i = 0; i < 100; i++)
		{
			CivilianManager.SpawnCivilianFromBuilding(new Vector3(200, 0, 0), bounds);
		}
		foreach (GameObject civilian in CivilianManager.civilians)
		{
			Vector3 offset = civilian.transform.position - new Vector3(200, 0.2f, 0);
			// Beside an x wall: 5 + 1.5 = 6.5 from the centre, with z within the wall's 10; a z
			// wall sits at 10 + 1.5 = 11.5 with x within 5. Y is 0.2 above the ground.
			bool besideX = Mathf.Abs(Mathf.Abs(offset.x) - 6.5f) < 0.01f && Mathf.Abs(offset.z) <= 10;
			bool besideZ = Mathf.Abs(Mathf.Abs(offset.z) - 11.5f) < 0.01f && Mathf.Abs(offset.x) <= 5;
			Assert.True(besideX || besideZ, offset.ToString());
		}
		GameObject oldest = CivilianManager.civilians[0];
		// The 101st civilian: the list is at 100, so the oldest at index 0 is retired first.
		CivilianManager.AddCivilian("Civilian1", Vector3.zero, Vector3.forward);
		// The oldest goes back to the pool, which hands it out again as the newest.
		Assert.Equal(100, CivilianManager.civilians.Count);
		Assert.NotEqual(oldest, CivilianManager.civilians[0]);
		// The pool hands back the same object, now at the end, index 99.
		Assert.Equal(oldest, CivilianManager.civilians[99]);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void TimedCrateDropsAtItsDummyDeploysAndGivesAPickUpWhenShot()
	{
		Man man = ManLevel();
		CratePrefab();
		// The dummy's name and spot choose where timed crates drop.
		new GameObject("Crate1_Dummy").transform.position = new Vector3(5, 0, 5);

		// Default: 12 s delay, then one crate every 15 s at the next dummy.
		Assert.True(GameHost.RunUntil(() => CrateManager.crates.Count == 1, 30));
		Crate crate = CrateManager.crates[0].GetComponent<Crate>();
		// Dropped straight above the dummy, 175 up.
		Assert.Equal(new Vector3(5, 175, 5), crate.transform.position);
		GameHost.Frames(100);
		Assert.Equal(Crate.State.FLOAT, crate.state);
		// Child 0, the parachute, shows while the crate floats.
		Assert.True(crate.transform.GetChild(0).GetComponent<MeshRenderer>().enabled);

		Shoot(crate.gameObject, man.gameObject, 10);
		GameHost.Frames(1);
		Assert.Empty(CrateManager.crates);
		Assert.True(crate == null);
		// The hidden coin and the crate's loot, a man pick-up, where the crate was.
		Assert.Equal(2, PickUpManager.pickUps.Count);
		PickUp loot = PickUpManager.pickUps[1].GetComponent<PickUp>();
		Assert.Equal(TargetManager.Targets.Man, loot.pickUpData.target);
		// Y compared to one decimal place: it appears where the crate broke.
		Assert.Equal(175, loot.transform.position.y, 1);
		Assert.Equal(1, GameData.medalProgression["Medal8"]);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ShotParachuteDropsTheCrateWhichLandsWithoutLoot()
	{
		Man man = ManLevel();
		CratePrefab();
		GameObject crateObject = CrateManager.AddCrate(new Vector3(5, 0, 5));
		Crate crate = crateObject.GetComponent<Crate>();
		GameHost.Frames(100);
		Assert.Equal(Crate.State.FLOAT, crate.state);

		// Shooting child 0 hits the parachute, not the crate.
		Shoot(crateObject.transform.GetChild(0).gameObject, man.gameObject, 10);
		GameHost.Frames(1);
		Assert.Equal(Crate.State.FALL, crate.state);
		// The parachute is no longer a child once shot.
		Assert.Equal(0, crateObject.transform.childCount);
		GameHost.Frames(100);
		// Falling alone never lands it; the state changes only on a contact, which Collide
		// delivers.
		Assert.Equal(Crate.State.FALL, crate.state);

		Collide(crate, GameObject.Find("WorldGround1").GetComponent<Collider>());
		GameHost.Frames(2);
		Assert.Equal(Crate.State.IDLE, crate.state);
		Assert.Single(CrateManager.crates);
		// One pick-up, against two after a crate is shot open in the timed-crate test.
		Assert.Single(PickUpManager.pickUps);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void GridDropAndFrenzyComeOnceEachOnTheirMissionTimers()
	{
		ManLevel();
		CratePrefab();
		// All ten dummies lie on z = 0, at x = 1 to 10.
		for (int i = 1; i <= 10; i++) new GameObject("Crate" + i + "_Dummy").transform.position = new Vector3(i, 0, 0);
		CrateSpawnerData spawnData = CrateManager.crateSpawner.spawnData;

		// After the 12 s start delay, the grid drop comes at 90 s of mission: 100 crates, one every
		// second frame, over the central half of the 400 x 400 ground.
		Assert.True(RunUntil(() => spawnData.gridDropActive, 100));
		int before = CrateManager.crates.Count;
		Assert.True(RunUntil(() => !spawnData.gridDropActive, 25));
		List<GameObject> grid = CrateManager.crates.GetRange(before, CrateManager.crates.Count - before);
		// Timed crates at the dummies have z = 0, and no grid row does: rows fall at -100 +
		// k·200/9, never 0. So this keeps only the grid crates.
		grid.RemoveAll(c => c.transform.position.z == 0);
		Assert.Equal(100, grid.Count);
		Assert.All(grid, c => Assert.InRange(c.transform.position.x, -100.01f, 100.01f));
		// Ten rows over 200 units are 200/9 ≈ 22.2 apart; 100/9·5 ≈ 55.56 is row k = 7 (-100 +
		// 7·22.2), holding ten crates.
		Assert.Equal(10, grid.FindAll(c => Mathf.Abs(c.transform.position.z - 100f / 9f * 5f) < 0.01f).Count);

		// The frenzy at 120 s: crates at the dummies for 10 s.
		Assert.True(RunUntil(() => spawnData.crazyCrateActive, 15));
		before = CrateManager.crates.Count;
		Assert.True(RunUntil(() => !spawnData.crazyCrateActive, 11));
		// Ten seconds of frenzy over ten dummies give 25 to 51 crates.
		Assert.InRange(CrateManager.crates.Count - before, 25, 51);

		// One of each was set: their timers stand still from now on.
		Assert.Equal(0, spawnData.amountOfGridDrops);
		Assert.Equal(0, spawnData.amountOfCrazyCrates);
		RunUntil(() => false, 10);
		Assert.Equal(90, spawnData.gridDropInterval);
		Assert.Equal(120, spawnData.crazyCrateInterval);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void ManWalkingOntoAHealthPickUpIsHealedAndThePickUpGoes()
	{
		Man man = ManLevel();
		float maxHealth = man.manData.maxHealth;
		// Health 10 leaves room to heal; the pick-up lies 2 ahead on z.
		man.manData.health = 10;
		GameObject pickUp = PickUpManager.AddPickUp("PickUpHealthSmall", man.transform.position + new Vector3(0, 0, 2));
		// The helper counts small heals lying about: one now, zero after pick-up.
		Assert.Equal(1, PickUpManager.helperData.PickUpHealthSmall);

		GameHost.Frames(2);
		// The heal is capped at maxHealth.
		Assert.Equal(Mathf.Min(maxHealth, 10 + GameData.manHealthPerUpgrade), man.manData.health);
		Assert.Equal(man.manData.health / maxHealth, man.manData.healthAsPercentage);
		Assert.True(pickUp == null);
		Assert.DoesNotContain(pickUp, PickUpManager.pickUps);
		Assert.Equal(0, PickUpManager.helperData.PickUpHealthSmall);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void RewardsGiveLivesMaxWeaponAndCashToTheManButMonsterPickUpsStay()
	{
		Man man = ManLevel();
		int lives = man.manData.lives;
		int globalLives = GameData.manLives;
		Vector3 feet = man.transform.position;
		// Each is dropped at the man's feet and gets two frames to be taken before the next.
		foreach (string type in new[] { "PickUpOneUp", "PickUpManWeaponMax", "PickUpManCashBig", "PickUpMonsterRestoreHealth" })
		{
			PickUpManager.AddPickUp(type, feet);
			GameHost.Frames(2);
		}
		Assert.Equal(lives + 1, man.manData.lives);
		Assert.Equal(globalLives + 1, GameData.manLives);
		Assert.True(man.manData.weaponMax);
		Assert.Equal(GameData.manMaxWeaponUpgrades, man.manData.weaponUpgrades);
		// The big-cash value is read from shared data rather than written here, so it follows the
		// data.
		int cash = Data.Shared["PickUps"].d["PickUpManCashBig"].d["value"].i;
		Assert.Equal(cash, GameData.manScore);
		Assert.Equal(cash, MissionManager.missionData.missionScore.manScoreData["PickUpManCashBig"]);
		// A monster pick-up is left for the monster.
		Assert.Equal("PickUpMonsterRestoreHealth", PickUpManager.pickUps[PickUpManager.pickUps.Count - 1].GetComponent<PickUp>().pickUpData.type);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AManLowOnHealthIsSentAHeartWhereHeSeesItUnlessOneLiesNear()
	{
		Man man = ManLevel();
		Transform view = man.manData.camera.transform;
		Vector3 seen = view.position + view.forward * 20;
		Vector3 behind = view.position - view.forward * 20;

		// Two hearts of three: a small heal; one heart: a big one.
		man.manData.health = 20;
		man.manData.healthAsPercentage = 0.5f;
		Assert.Equal("PickUpHealthSmall", PickUpManager.GetEvaluatedManPickup(man.gameObject, seen).type);
		man.manData.health = 15;
		man.manData.healthAsPercentage = 0.5f;
		Assert.Equal("PickUpHealthBig", PickUpManager.GetEvaluatedManPickup(man.gameObject, seen).type);

		// Out of view, or with a health pick-up lying within 75, the heal is left to chance.
		UnityEngine.Random.InitState(3);
		Assert.NotEqual("health", PickUpManager.GetEvaluatedManPickup(man.gameObject, behind).category);
		// 70 is within the 75 range, so a heart lies near.
		PickUpManager.AddPickUp("PickUpHealthSmall", man.transform.position + new Vector3(70, 0, 0));
		UnityEngine.Random.InitState(3);
		Assert.NotEqual("health", PickUpManager.GetEvaluatedManPickup(man.gameObject, seen).category);
		// An object with no man or monster gets null.
		Assert.Null(PickUpManager.GetEvaluatedManPickup(new GameObject("NoCharacter"), seen));
	}

	[Fact]
	public void TheMonsterLowInAStandingCityIsSentHealthAndItsTreasureScores()
	{
		Monster monster = MonsterLevel();
		float maxHealth = monster.monsterData.maxHealth;
		// 30% health triggers the health pick-up.
		monster.monsterData.health = maxHealth * 0.3f;
		monster.monsterData.healthAsPercentage = 0.3f;
		Assert.Equal("PickUpMonsterRestoreHealth", PickUpManager.GetEvaluatedMonsterPickup(monster.gameObject).type);

		PickUpManager.AddPickUp("PickUpMonsterRestoreHealth", monster.transform.position);
		// One lying about is enough.
		for (int seed = 0; seed < 20; seed++)
		{
			UnityEngine.Random.InitState(seed);
			PickUpData pickUpData = PickUpManager.GetEvaluatedMonsterPickup(monster.gameObject);
			Assert.NotEqual("PickUpMonsterRestoreHealth", pickUpData == null ? null : pickUpData.type);
		}
		// The placed pick-up lies at the monster's feet and heals it to full within two frames.
		GameHost.Frames(2);
		Assert.Equal(maxHealth, monster.monsterData.health);
		Assert.Equal(1, monster.monsterData.healthAsPercentage);

		int score = GameData.monsterScore;
		PickUpManager.AddPickUp("PickUpMonsterSilver", monster.transform.position);
		GameHost.Frames(2);
		Assert.Equal(score + 100, GameData.monsterScore);
		Assert.Equal(100, MissionManager.missionData.missionScore.monsterScoreData["PickUpMonsterSilver"]);
		Assert.Empty(exceptions);
	}

	[Fact]
	public void AMonsterWithoutSpecialAttacksTakesARandomOneFromItsPickUpOnce()
	{
		Level("Monster", aNoSpecialAttacks: true);
		Monster monster = CharacterManager.monsters[0];
		Assert.Empty(monster.monsterInventory.items);

		PickUpManager.AddPickUp("PickUpMonsterRandomAttack", monster.transform.position);
		GameHost.Frames(10);
		string attack = Assert.Single(monster.monsterInventory.items);
		// A name ending in Ball gives 3 uses; any other attack gives 1.
		Assert.Equal(attack.EndsWith("Ball") ? 3 : 1, monster.monsterInventory.GetAmount(attack));
		Assert.DoesNotContain(PickUpManager.pickUps, p => p.GetComponent<PickUp>().pickUpData.type == "PickUpMonsterRandomAttack");
		Assert.Empty(exceptions);
	}

	[Fact]
	public void APickUpListWithRandomDropsOneOfTheRestElseAllScattered()
	{
		ManLevel();
		int before = PickUpManager.pickUps.Count;
		// With Random in the list, exactly one of the others is dropped, at the exact spot; radius
		// 10 is unused for it.
		PickUpManager.AddPickUps(new Vector3(50, 0, 50), new List<string> { "Random", "PickUpManCashSmall", "PickUpArmor" }, 10);
		Assert.Equal(before + 1, PickUpManager.pickUps.Count);
		GameObject one = PickUpManager.pickUps[before];
		Assert.Contains(one.GetComponent<PickUp>().pickUpData.type, new[] { "PickUpManCashSmall", "PickUpArmor" });
		Assert.Equal(new Vector3(50, 0, 50), one.transform.position);

		PickUpManager.AddPickUps(new Vector3(50, 0, 50), new List<string> { "PickUpManCashSmall", "PickUpArmor" }, 10);
		// Without Random, every type is dropped, scattered within radius 10 at ground height.
		Assert.Equal(before + 3, PickUpManager.pickUps.Count);
		for (int i = before + 1; i < before + 3; i++)
		{
			Vector3 offset = PickUpManager.pickUps[i].transform.position - new Vector3(50, 0, 50);
			Assert.Equal(0, offset.y);
			Assert.InRange(offset.magnitude, 0, 10);
		}
		// An unknown type gives null, and nothing is added.
		Assert.Null(PickUpManager.AddPickUp("None", Vector3.zero));
	}
}
