/*
 * Play-mode tests of vehicles. Each test starts a Man through ManTests, adds a unit near him and
 * drives him through a Rewired Player by setting buttons and axes and running frames. The checks
 * cover which controller the unit holds, the camera setting, the projectiles listed by
 * ProjectileManager, and that ManTests recorded no exceptions. The controller's type name is the
 * unit type plus "UserController" while the man drives and plus "AIController" otherwise.
 */
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The Man enters, drives, fires and leaves each kind of unit (user controllers), and the
/// units run on their AI controllers.
/// </summary>
public class VehicleTests
{
	/// <summary>
	/// The action is held for one frame and released, then two frames run, so it counts as one
	/// press and its effect has settled before the checks.
	/// </summary>
	static void Press(Player aPlayer, string anAction)
	{
		aPlayer.SetButton(anAction, true);
		GameHost.Frames(1);
		aPlayer.SetButton(anAction, false);
		GameHost.Frames(2);
	}

	[Theory]
	[InlineData("Tank")]
	[InlineData("GunTurret")]
	[InlineData("Boat")]
	[InlineData("JetFighter")]
	[InlineData("Zeppelin")]
	public void TheManEntersDrivesFiresAndLeavesEachVehicle(string aType)
	{
		Man man = ManTests.StartMan();
		Player player = ManTests.Input(man);
		// The unit is given the man as its owner; after two frames he must be able to enter it.
		Unit unit = ManTests.AddUnit(man, aType, man.gameObject, 4f);
		GameHost.Frames(2);
		Assert.True(man.manUnitData.canEnterVehicle);

		Press(player, "Use");
		Assert.True(man.manUnitData.isInVehicle);
		Assert.False(man.gameObject.activeSelf);
		// Entering hands the unit a user controller, for example TankUserController, and gives the
		// man's camera the unit's camera setting.
		Assert.Equal(unit.unitData.type + "UserController", unit.controller.GetType().Name);
		Assert.Equal(unit.unitData.cameraSetting, man.manData.cameraScript.cameraData.settings);

		Rigidbody body = unit.GetComponent<Rigidbody>();
		player.SetAxis("Move Unit Vertical", 1f);
		player.SetAxis("View Unit Horizontal", 1f);
		// The turret's rotation is kept only where the unit has a turret child; otherwise identity
		// is stored and never compared.
		Quaternion turn = unit.transform.Find(aType + "/" + aType + "_Turret") != null ? unit.transform.Find(aType + "/" + aType + "_Turret").rotation : Quaternion.identity;
		player.SetButton("Fire Primary", true);
		Projectile shot = null;
		// The shot's sender is the unit, while its owner is the man.
		Assert.True(GameHost.RunUntil(() => (shot = ProjectileManager.projectiles.Find(p => p.projectileData.sender == unit.gameObject)) != null, 0.3f));
		Assert.Same(man.gameObject, shot.projectileData.owner);
		GameHost.Frames(20);
		player.SetButton("Fire Primary", false);
		player.SetAxis("Move Unit Vertical", 0f);
		player.SetAxis("View Unit Horizontal", 0f);
		// Twenty frames of held input must turn the GunTurret's turret, or move any other unit
		// forward faster than 1.
		if (aType == "GunTurret") Assert.NotEqual(turn, unit.transform.Find("GunTurret/GunTurret_Turret").rotation);
		else Assert.True(Vector3.Dot(body.velocity, unit.transform.forward) > 1f);

		Press(player, "Exit Unit");
		Assert.True(man.gameObject.activeSelf);
		Assert.False(man.manUnitData.isInVehicle);
		// On exit the man is placed more than 2 above the unit, and the unit goes back to its AI
		// controller.
		Assert.True(man.transform.position.y > unit.transform.position.y + 2f);
		Assert.Equal(unit.unitData.type + "AIController", unit.controller.GetType().Name);
		Assert.Equal("ThirdPersonMan", man.manData.cameraScript.cameraData.settings);
		Assert.Empty(ManTests.exceptions);
	}

	/// <summary>
	/// A unit with no owner (as the AI side's units are built) finds the man, aims and fires on him.
	/// </summary>
	[Theory]
	[InlineData("Tank")]
	[InlineData("GunTurret")]
	[InlineData("Boat")]
	[InlineData("Helicopter")]
	[InlineData("Zeppelin")]
	public void AnEnemyUnitOnItsAIControllerFiresOnTheMan(string aType)
	{
		Man man = ManTests.StartMan();
		// With no owner the unit starts on its AI controller and must fire within the limit of 30.
		Unit unit = ManTests.AddUnit(man, aType, null, 40f);
		Assert.Equal(unit.unitData.type + "AIController", unit.controller.GetType().Name);

		Assert.True(GameHost.RunUntil(() => ProjectileManager.projectiles.Exists(p => p.projectileData.sender == unit.gameObject), 30f));
		Assert.Empty(ManTests.exceptions);
	}

	/// <summary>
	/// The man boards a helicopter, climbs and flies forward on the unit inputs, fires (the gun, or
	/// the HeavyHelicopter's rockets) and leaves it to its AI.
	/// </summary>
	[Theory]
	[InlineData("Helicopter", "Fire Primary", "UnitBullet")]
	[InlineData("HeavyHelicopter", "Fire Secondary", "UnitMissile")]
	public void TheManEntersFliesFiresAndLeavesAHelicopter(string aType, string aFire, string aProjectile)
	{
		Man man = ManTests.StartMan();
		Player player = ManTests.Input(man);
		// The HeavyHelicopter prefab is prepared with body, rotor, gun and launcher parts before
		// either case adds its unit.
		ManTests.UnitPrefab("HeavyHelicopter", "{0}_Body", "{0}_MainRotor", "{0}_TailRotor", "{0}_Gun/{0}MuzzleFlash1_Dummy", "{0}_Launcher/{0}MuzzleFlash2_1_Dummy");
		Unit unit = ManTests.AddUnit(man, aType, man.gameObject, 4f);
		GameHost.Frames(2);
		Press(player, "Use");
		Assert.True(man.manUnitData.isInVehicle);
		Assert.IsType<HelicopterUserController>(unit.controller);

		Rigidbody body = unit.GetComponent<Rigidbody>();
		// Holding Up with forward input for 30 frames must give both climb and forward speed above
		// 1.
		player.SetButton("Move Unit Up", true);
		player.SetAxis("Move Unit Vertical", 1f);
		GameHost.Frames(30);
		player.SetButton("Move Unit Up", false);
		Assert.True(body.velocity.y > 1f);
		Assert.True(Vector3.Dot(body.velocity, unit.transform.forward) > 1f);
		player.SetAxis("Move Unit Vertical", 0f);

		player.SetButton(aFire, true);
		Projectile shot = null;
		Assert.True(GameHost.RunUntil(() => (shot = ProjectileManager.projectiles.Find(p => p.projectileData.sender == unit.gameObject)) != null, 0.3f));
		Assert.Same(man.gameObject, shot.projectileData.owner);
		// Each case fires its own weapon and checks the projectile prefab it names.
		Assert.Equal(aProjectile, shot.projectileData.prefab);
		player.SetButton(aFire, false);

		Press(player, "Exit Unit");
		Assert.True(man.gameObject.activeSelf);
		Assert.False(man.manUnitData.isInVehicle);
		Assert.IsType<HelicopterAIController>(unit.controller);
		Assert.Empty(ManTests.exceptions);
	}

	[Fact]
	public void AVehicleDestroyedUnderTheManPutsHimOutAlive()
	{
		Man man = ManTests.StartMan();
		Unit tank = ManTests.AddUnit(man, "Tank", man.gameObject, 4f);
		GameHost.Frames(2);
		Press(ManTests.Input(man), "Use");
		Assert.True(man.manUnitData.isInVehicle);

		GameObject enemy = new GameObject("Enemy");
		// Four missiles with an enemy as sender are fired back at the tank from 20 ahead, each
		// given 30 frames to land.
		for (int i = 0; i < 4; i++)
		{
			ProjectileManager.AddProjectile("UnitMissile", tank.transform.position + new Vector3(0f, 1f, 20f), Vector3.back, enemy, new HitData());
			GameHost.Frames(30);
		}

		// The destroyed tank compares equal to null, and the man is out, alive, and back on the
		// third-person camera.
		Assert.True(tank == null);
		Assert.True(man.gameObject.activeSelf);
		Assert.False(man.manUnitData.isInVehicle);
		Assert.False(man.manData.dead);
		Assert.Equal("ThirdPersonMan", man.manData.cameraScript.cameraData.settings);
		Assert.Empty(ManTests.exceptions);
	}
}
