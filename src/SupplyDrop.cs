/*
 * Defines a serializable bundle of helicopter parts, weapon settings and firing state, a settings
 * holder for the supply-drop delay, and the supply-drop unit itself. The unit is thrown on a
 * ballistic arc when it is initialized. Each update it watches for the body to almost stop, then
 * counts down, spawns one crate and later destroys itself. Before destruction, the flare particle
 * effect is handed to the effect holder so its particles can finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HelicopterData
{
	//Objects
	public GameObject body;
	public GameObject mainRotor;
	public GameObject tailRotor;
	public GameObject gun;
	public List<GameObject> muzzleFlashes;
	public GameObject launcher;
	public List<GameObject> muzzleFlashes2;

	//Barrel (Primary)
	public string projectile = "None";
	public string muzzleFlash = "None";
	public string lightFlash = "None";
	public string sound = "None";
	//Barrel (Secondary)
	public string projectile2 = "None";
	public string lightFlash2 = "None";
	public string muzzleFlash2 = "None";
	public string sound2 = "None";

	//Not-so-variables
	public float moveSpeed;
	public float rotateSpeed;
	public float rotorSpeed;
	public float idleToAimRange;
	public float aimSpeed;
	public float aimToFireAngle;
	public float rof; //Rate of Fire
	public float currentRof;
	public float currentAngle;
	public int currentBarrel = 1;
	public float shake;
	public float rof2; //Rate of Fire
	public float currentRof2;
	public float currentAngle2;
	public int currentBarrel2 = 1;
	public float shake2;
	//Rigidbody
	public Rigidbody rigidBody;
	//Collider
	public MeshCollider collider;
	public SFX3DData rotorSound;
	public RumbleData rumbleData1;
	public RumbleData rumbleData2;

	public HelicopterData()
	{

	}
}

[System.Serializable]
public class MiscData
{
	//How long it takes for supply crate to drop
	public float timeToDrop = 0.3f;
}

public class SupplyDrop : Unit
{
	//Data
	public MiscData miscData;

	//Certain components of the supply drop
	private Rigidbody rigidBody;
	private BoxCollider boxCollider;

	//Effects
	private GameObject flare;
	private GameObject flareEffect;

	//Pathing
	private bool startCountDown = false;
	private bool crateAdded		= false;

	protected override void InitializeSpecific()
	{
		//Loading the misc data
		miscData	= new MiscData();
		// The fresh MiscData is passed in as the object to fill, with the settings looked up by
		// unitData.typeSetting.
		miscData	= GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MiscSettings"].d[unitData.typeSetting].d, unitData.typeSetting, miscData) as MiscData;

		// This needs at least one child; the box collider is also read from this child.
		flare		= gameObject.transform.GetChild(0).gameObject;
		flareEffect	= Loader.LoadGameObject("Effects/SupplyFlareEffect_PS");
		flareEffect.transform.ResetToParent(gameObject);
		// Moves the effect 0.175 units along its local z axis after it is attached to the unit.
		flareEffect.transform.Translate(0, 0, 0.175f);

		//Unit's component
		rigidBody			= gameObject.GetComponent<Rigidbody>();
		rigidBody.freezeRotation = true;

		boxCollider = flare.GetComponent<BoxCollider>();

		gameObject.transform.parent	= UnitManager.unitHolder.transform;

		//Directs the supply crate to fly towards a target direction
		Throw();
	}

	protected override void UpdateSpecific()
	{
		//If the supply crate is not moving, count down then destroy the supply drop and add a supply crate (Simulating free fall)
		if (rigidBody.velocity.magnitude <= 0.1f && !startCountDown)
		{
			startCountDown = true;
		}

		if (startCountDown)
		{
			// timeToDrop itself is the countdown. With the default of 0.3, the crate appears about
			// 0.3 s after stopping and the unit is destroyed at -2.5, about 2.8 s after stopping.
			miscData.timeToDrop -= Time.deltaTime;

			//Add crate
			if (miscData.timeToDrop <= 0 && !crateAdded)
			{
				CrateManager.AddCrate(gameObject.transform.position, "RandomManPickup", false);
				crateAdded = true;
			}

			//Destroy after a while
			if (miscData.timeToDrop <= -2.5f)
			{
				flareEffect.SetEmissionInChildren(false);
				flareEffect.transform.parent = EffectManager.effectHolder.transform;
				// Emission is stopped and the effect is reparented first, so it survives the
				// unit's destruction and removes itself once its particles are done.
				flareEffect.AddComponent<DestroyOnParticlesDone>().Initialize();

				Destroy();

				// Returns at once so no more work runs on a destroyed unit.
				return;
			}
		}
	}

	public override void Damage(ProjectileData aProjectileData)
	{
		
	}

	void Throw()
	{
		gameObject.transform.position	= unitSpawnData.sourcePosition + unitSpawnData.lookAtDirection;
		// Spawns at the source plus lookAtDirection and faces back through the source, which is
		// opposite to lookAtDirection.
		gameObject.transform.LookAt(unitSpawnData.sourcePosition - unitSpawnData.lookAtDirection);

		// Continuous detection keeps the fast thrown body from passing through thin colliders.
		rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		rigidBody.velocity	= ProjectileManager.CalculateBallisticVelocity(unitSpawnData.position, transform);
	}

	public override void Destroy()
	{
		// Both shorter overloads forward to the three-argument version, using Vector3.up as the
		// normal.
		Destroy(true, Vector3.up);
	}

	public override void Destroy(bool anEffect)
	{
		Destroy(anEffect, Vector3.up);
	}

	public override void Destroy(bool anEffect, Vector3 anImpactNormal)
	{
		// Any occupant is made to exit before the object goes away.
		if (unitInUseData.inUse)
			ExitUnit();

		GameObject.Destroy(gameObject);
		// GameObject.Destroy is deferred to the end of the frame, so the reference is still valid
		// for removal from the list.
		UnitManager.units.Remove(gameObject);
	}
}
