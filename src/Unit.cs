/*
 * Base component for every placed unit. Initialize places the unit on its spawn surface, runs the
 * subclass setup through InitializeSpecific, and attaches a controller looked up by name. It also
 * stores the renderers' materials for the hit flash and the spawn fade-in. Update enables or
 * disables the controller, runs the fade-in and the delayed setup, restores materials after a hit
 * flash, and calls UpdateSpecific while the unit has health. EnterUnit and ExitUnit hand the unit
 * between a Man and an AI controller and swap camera settings. Damage, AirDamage and collisions
 * lower health or end in Destroy, which removes the unit with its effects and scoring.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit : MonoBehaviour
{
	public bool unitActive;
	public bool allowInput;
	public bool initializedAfterDelay;
	
	public UnitInputController controller; //contains InitializeSpecific()
	
	public UnitInUseData unitInUseData;
	
	public UnitData unitData;
	internal GameObject unit;
	internal GameObject boundsObject;
	internal Bounds bounds;
	public UnitSpawnData unitSpawnData;
	Vector3 sourcePosition;
	Quaternion sourceRotation;
	internal GameObject cameraRef;
	
	GameObject parent;
	DestructibleBuilding buildingParent; //Detects if parent is building
	
	/// <summary>
	/// The shared materials each enabled mesh renderer had at spawn. They are put back when a hit
	/// flash ends.
	/// </summary>
	internal Dictionary<Renderer, Material[]> source;
	internal Material hit;
	internal Renderer[] meshRenderers;
	public bool hitMaterialsOn;
	public float hitDuration;
	/// <summary>
	/// Length of a hit flash, counted in frames at the frame time of the hit.
	/// </summary>
	internal int hitFrames = 4;
	
	public bool materialAnimation = true;
	internal float animationDuration = 1f;
	internal List<Material> animatedMaterials;
	internal float animationTimer;
	
	internal GameObject lastDamagedBy;
	
	/// <summary>
	/// Read by TurretAIController to decide whether to raycast for buildings in the line of fire.
	/// </summary>
	internal bool checkForBuildings = true;
	
	public void Initialize(UnitData aUnitData, UnitSpawnData anUnitSpawnData, UnitManager.CONTROLLER aController)
	{
		gameObject.SetLayerRecursively(LayerMask.NameToLayer("Units"));
		gameObject.tag = "DamageDynamic";
		
		unitData = aUnitData;
		unitSpawnData = anUnitSpawnData;
		// The health at spawn becomes the maximum. OnCollisionEnter compares against a third of
		// it.
		unitData.maxHealth = unitData.health;
		parent = unitSpawnData.parent;
		
		unitInUseData = new UnitInUseData();
		
		// The first child is taken as the unit's visible body. Its renderer bounds are used for
		// the exit position, and it is the root of the debris search in Destroy.
		unit = gameObject.transform.GetChild(0).gameObject;
		boundsObject = unit;
		bounds = unit.GetComponent<Renderer>().bounds;
		// TNT and SupplyDrop keep their current position, because PlaceUnit is not called for
		// them.
		if (unitData.typeSetting != "TNT" && unitData.typeSetting != "SupplyDrop") {
			PlaceUnit();
		}
		
		// A unit with no owner gets the particle system on its first child removed, and no spawn
		// effect or fade-in.
		if (unitData.owner == null) { //For editor
			ParticleSystem aParticleSystem = gameObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
			if (aParticleSystem != null) { Destroy(aParticleSystem); }
		}
		else {
			unit.AddComponent<UnitRemoveSpawnEffect>().Initialize();
		}
		
		// InitializeSpecific must run before AddController, because a controller's own setup can
		// read data it creates. TurretAIController and TurretUserController both read
		// turret.turretData.
		InitializeSpecific();
		AddController(aController);
		
		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		source = new Dictionary<Renderer, Material[]>();
		// Disabled renderers are left out of source, so hit flashes and the fade-in never touch
		// them.
		foreach (Renderer meshRenderer in meshRenderers) {
			if (!meshRenderer.enabled) { continue; }
			source[meshRenderer] = meshRenderer.sharedMaterials;
		}
		hit = Loader.LoadMaterial("Units/UnitsHit_Material");
		if (unitData.owner != null) {
			// SetupMaterialAnimation reads source, so it must run after source is filled. The
			// first fade step runs right away.
			SetupMaterialAnimation();
			MaterialAnimation();
		}
		else { //for editor
			materialAnimation = false;
		}
		allowInput = true;
		unitActive = MissionManager.missionActive;
		initializedAfterDelay = false;
		
		Scripts.interfaceScript.PlayVoice(unitData.typeSetting, "New");
	}
	
	protected virtual void InitializeSpecific()
	{
		
	}
	
	protected virtual void InitializeAfterDelay()
	{
		initializedAfterDelay = true;
	}
	
	protected virtual void Update()
	{
		if (unitData.specification == UnitData.Specifications.Aerial && controller != null) {
			// Aerial units ignore unitActive. Every other unit's controller runs only when the
			// unit is active, input is allowed, the game is not paused and the start delay is
			// over.
			controller.enabled = allowInput && !Data.pause && unitData.initializeDelay == 0;
		}
		else {
			controller.enabled = unitActive && allowInput && !Data.pause && unitData.initializeDelay == 0;
		}
		
		if (Data.pause) { return; }
		
		if (materialAnimation) {
			MaterialAnimation();
		}
		
		if (unitData.initializeDelay > 0) {
			// The delay is clamped to exactly 0, so the equality test below is reached.
			unitData.initializeDelay = Mathf.Max(0, unitData.initializeDelay - Time.deltaTime);
		}
		// initializedAfterDelay makes this a one-time call, as long as an override still sets the
		// flag, for example through the base method.
		if (unitData.initializeDelay == 0 && !initializedAfterDelay) {
			InitializeAfterDelay();
		}
		
		if (hitDuration > 0) {
			hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime);
		}
		// The same check restores materials after the fade-in ends, because MaterialAnimation sets
		// hitMaterialsOn while hitDuration is 0.
		if (hitDuration == 0 && hitMaterialsOn) {
			foreach (KeyValuePair<Renderer, Material[]> sourceSet in source) {
				sourceSet.Key.sharedMaterials = sourceSet.Value;
			}
			hitMaterialsOn = false;
		}
		
		if (unitData.health > 0) {
			UpdateSpecific();
		}
		
		if (!unitActive) { return; }
		
		if (unitInUseData.inUse) {
			CameraManager.SetInvertMouse(unitInUseData.man.manData.camera, !GameData.invertMouseMan);
		}
		bool defaultCheck = unitData.specification != UnitData.Specifications.Water && unitData.specification != UnitData.Specifications.Explosives;
		// Units that sink to y 0.05 or lower are destroyed, except water and explosive units.
		if (gameObject.transform.position.y <= 0.05f && defaultCheck) {
			Destroy();
		}
	}
	
	protected virtual void UpdateSpecific()
	{
		
	}
	
	protected virtual void SetupMaterialAnimation()
	{
		animatedMaterials = new List<Material>();
		// Reading .materials gives the renderer its own material instances, so the fade changes
		// only this unit. Only materials whose name contains "Units_Material" are faded.
		foreach (KeyValuePair<Renderer, Material[]> sourceSet in source) {
			Renderer meshRenderer = sourceSet.Key;
			foreach (Material material in meshRenderer.materials) {
				if (material.name.Contains("Units_Material")) {
					animatedMaterials.Add(material);
				}
			}
		}
	}
	
	protected virtual void MaterialAnimation()
	{
		animationTimer += Time.deltaTime;
		// Alpha rises linearly from 0 to 1 over animationDuration. With the 1 second default it is
		// 0.5 after half a second.
		float alpha = Mathf.Min(1, animationTimer / animationDuration);
		Color color;
		foreach (Material material in animatedMaterials) {
			color = material.color;
			color.a = alpha;
			material.color = color;
		}
		if (alpha == 1) {
			materialAnimation = false;
			hitMaterialsOn = true;
		}
	}
	
	public void AddController(UnitManager.CONTROLLER aController, Rewired.Player aPlayer = null) 
	{
		if (controller != null) {
			// A controller of the same kind is kept as it is. Any other kind is destroyed before
			// the new one is added.
			if (controller.type == aController.ToString()) { 
				return; //No need to remove and add controller
			}
			else {
				controller.Destroy();
			}
		}
		
		
		string cName = aController.ToString();
		// The class name joins the unit type, the controller kind and "Controller". For example,
		// type "Turret" with AI gives "TurretAIController".
		string typeName = unitData.type + cName + "Controller";
		System.Type controllerType = GenericFunctionsScript.GetType(typeName);
		// The "Empty" kind, or a class that cannot be found, falls back to UnitEmptyController.
		if (cName == "Empty" || controllerType == null) {
			typeName = "UnitEmptyController";
		}
		controller = gameObject.AddComponent(GenericFunctionsScript.GetType(typeName)) as UnitInputController;
		
		controller.Initialize(aPlayer);
		
		// type records "Empty" when no class was found under the built name, so a later request
		// for the same kind is not skipped by the check above.
		if (controllerType == null) {
			controller.type = "Empty";
		}
		else {
			controller.type = aController.ToString();
		}
		
		allowInput = true;
		cameraRef = CameraManager.activeCamera;
	}
	
	public virtual bool EnterUnit(UnitManager.CONTROLLER aController, Rewired.Player aPlayerInput, Man aMan)
	{
		unitActive = true;
		
		// Clearing the start delay lets the controller be enabled in the same frame the player
		// enters.
		unitData.initializeDelay = 0;
		unitInUseData.inUse = true;
		unitInUseData.AI = false;
		unitInUseData.man = aMan;
		unitInUseData.man.gameObject.SetActive(false);
		unitInUseData.cameraScript = aMan.manData.camera.GetComponent<CameraScript>();
		// The player's previous camera setting is stored here so ExitUnit can restore it.
		unitInUseData.previousCameraSetting = unitInUseData.cameraScript.cameraData.settings;
		AddController(aController, aPlayerInput);
		EnterUnitSpecific();
		SetCamera();
		Scripts.interfaceScript.PlayVoice(unitData.typeSetting, "Enter");
		
		return true;
	}
	
	public void SetCamera()
	{
		GameObject target = gameObject;
		string targetName = Data.Shared["Cameras"].d[unitData.cameraSetting].d["targetName"].s;
		// The camera follows the unit's root when the setting's target name plus "_Prefab" matches
		// the object's name, and otherwise follows the named child.
		if (targetName + "_Prefab" != gameObject.name) {
			target = GenericFunctionsScript.FindChild(gameObject, targetName);
		}
		CameraManager.UpdateSettings(unitInUseData.man.manData.camera, unitData.cameraSetting, target);
		CameraManager.AllowInput(unitInUseData.man.manData.camera, true);
	}
	
	public virtual void ExitUnit()
	{
		// Once the player leaves, the unit is active again only if a mission is running.
		unitActive = MissionManager.missionActive;
		unitInUseData.inUse = false;
		unitInUseData.AI = true;
		unitInUseData.man.gameObject.SetActive(true);
		
		// The player is placed above the body by its bounds height plus 1.1 units, facing away
		// from the camera's horizontal forward. For example, a body 2 units tall puts the player
		// 3.1 units above it.
		Vector3 position = boundsObject.transform.position + new Vector3(0, bounds.size.y + 1.1f, 0);
		unitInUseData.man.transform.position = position;
		unitInUseData.man.transform.rotation = Quaternion.LookRotation(-unitInUseData.man.manData.camera.transform.forward.Flatten(0).normalized);
		
		CharacterMotor motor = unitInUseData.man.GetComponent<Man>().characterMotor;
		motor.grounded = false;
		
		// A unit that still has health goes back to AI control. A unit with no health just loses
		// its controller.
		if (unitData.health > 0) {
			AddController(UnitManager.CONTROLLER.AI);
		}
		else {
			controller.Destroy();
		}
		
		CameraManager.UpdateSettings(unitInUseData.man.manData.camera, unitInUseData.previousCameraSetting, unitInUseData.man.gameObject);
		CameraManager.AllowInput(unitInUseData.man.manData.camera, true);
		// The man is cleared after the camera is restored, so ExitUnitSpecific runs with no man
		// set.
		unitInUseData.man = null;
		unitInUseData.previousCameraSetting = string.Empty;
		ExitUnitSpecific();
	}
	
	protected virtual void EnterUnitSpecific()
	{
		
	}
	
	protected virtual void ExitUnitSpecific()
	{
		
	}
	
	void PlaceUnit()
	{
		// Angle in degrees between the surface normal and straight up, where 0 means flat ground.
		float angle = Vector3.Angle(unitSpawnData.impactNormal, new Vector3(0, 1f, 0));
		
		Bounds aBounds = gameObject.transform.GetChild(0).GetComponent<MeshFilter>().mesh.bounds;
		// The radius is the distance from the pivot to the mesh's maximum bounds corner.
		unitData.radius = aBounds.max.magnitude;
		
		if (unitData.typeSetting != "Mine") {
			if (unitData.specification == UnitData.Specifications.Water) {
				if (gameObject.transform.position.y < 0) { //should not be needed anymore
					 unitSpawnData.position.Flatten(0);
				}
			}
			// On a slope or wall, the unit is pushed out from the surface by its radius. For
			// example, radius 2 on a wall with normal (1,0,0) moves it 2 units along x.
			if (angle == 0) {
				gameObject.transform.position = unitSpawnData.position;
			}
			else {
				gameObject.transform.position = unitSpawnData.position + unitSpawnData.impactNormal * unitData.radius;
			}
        	Vector3 lookAtDirection = unitSpawnData.lookAtDirection.Flatten(0);
			gameObject.transform.LookAt(gameObject.transform.position + lookAtDirection * 10);
			
			if (!unitData.dynamic) {
				// Static units look for ground below them with a ray cast downward from 5 units
				// above, 100 units long, on layers 13 and 14. They become children of whatever
				// they land on.
				LayerMask layerMask = (1 << 13) + (1 << 14);
				RaycastHit aHit;
				Ray aRay = new Ray(gameObject.transform.position + new Vector3(0, 5, 0), new Vector3(0, -1f, 0));
				bool aReturn = Physics.Raycast(aRay, out aHit, 100f, layerMask);
				if (aReturn) {
					// Landing on a "ManSpawnBase" collider removes the unit at once, without an
					// explosion.
					if (aHit.collider.name.Contains("ManSpawnBase")) {
						Destroy(false, Vector3.up);
						return;
					}
					gameObject.transform.parent = aHit.collider.gameObject.transform;
					buildingParent = aHit.collider.gameObject.GetComponent<DestructibleBuilding>();
				}
				else {
	                gameObject.transform.parent = UnitManager.unitHolder.transform;
				}
			}
			else {
	            gameObject.transform.parent = UnitManager.unitHolder.transform;
	            unitSpawnData.parent = UnitManager.unitHolder;
	        }
	        
	        //correction for jet fighter, since the general unit height calculation causes it to be in the ground by a little bit
	        if (unitData.type == UnitManager.TYPES.JetFighter.ToString()) {
	            gameObject.transform.position += new Vector3(0, 0.4f, 0);
	        }
		}
		else { //for mines
			gameObject.transform.position = unitSpawnData.position;
			// Mines face along the surface normal and are then tipped 90 degrees around x.
			gameObject.transform.LookAt(gameObject.transform.position + unitSpawnData.impactNormal * 10);
			gameObject.transform.Rotate(90f, 0f, 0f);
			if (parent != null) {
				gameObject.transform.parent = parent.transform;
			}
		}
		
		// The final placement is stored for Relocate.
		sourcePosition = gameObject.transform.position;
		sourceRotation = gameObject.transform.rotation;

	}
	
	protected void Relocate()
	{
		gameObject.transform.position = sourcePosition;
		gameObject.transform.rotation = sourceRotation;
	}
	
	public virtual void SetUnitActive(bool aState)
	{
		unitActive = aState;
		// A unit a player is in stays active even when it is set inactive.
		if (!aState && unitInUseData.inUse) { unitActive = true; }
		// After a mission ends, a unit that is in use and not destroyed switches to User or AI
		// control to match aState. During the end game it keeps its controller.
		if (MissionManager.missionDone) {
			if (unitInUseData.inUse && MissionManager.endGameActive) {
				return;
			}
			else if (unitInUseData.inUse && !unitData.destroyed) {
				if (aState) {
					AddController(UnitManager.CONTROLLER.User);
				}
				else {
					AddController(UnitManager.CONTROLLER.AI);
				}
			}
		}
	}
	
	public virtual void Disable(bool aState)
	{
	}
	
	public virtual void Damage(ProjectileData aProjectileData)
	{
		if (unitData.destroyed || aProjectileData.sender == gameObject) {
			return;
		}
		// Projectiles sent by another unit that have no owner do no damage.
		if (aProjectileData.sender != null && aProjectileData.sender.GetComponent<Unit>() != null && aProjectileData.owner == null) {
			return;
		}
		
		unitData.health -= aProjectileData.damage;
		lastDamagedBy = aProjectileData.owner;
		// At 0 health or less, the unit is marked destroyed and removed.
		if (unitData.health <= 0) { unitData.destroyed = true; Destroy(); }
		
		if (unitData.health <= 10) { AddDamageEffect(); }
		
		foreach (KeyValuePair<Renderer, Material[]> sourceSet in source) {
			sourceSet.Key.sharedMaterial = hit;
		}
		// The flash lasts about four frames at the current frame time. At 60 frames per second
		// that is about 0.067 seconds, and Update then restores the materials.
		hitDuration = Time.deltaTime * hitFrames;
		hitMaterialsOn = true;
	}
	
	public virtual void AddEMPEffect()
	{
		if (unitData.empEffect) { 
			unitData.unitEMPEffect.ResetTimer();
		}
		unitData.unitEMPEffect = gameObject.AddComponent<UnitEMPEffect>();
		unitData.unitEMPEffect.Initialize(this);
	}
	
	public virtual void AddDamageEffect()
	{
		// The damage effect is added only while unitData.damageEffect is false.
		if (unitData.damageEffect) { return; }
		unitData.unitDamageEffect = gameObject.AddComponent<UnitDamageEffect>();
		unitData.unitDamageEffect.Initialize(this); 
	}
	
	public virtual void AddCrashEffect()
	{
		
	}
	
	public virtual void UpdateCrashEffect()
	{
		
	}
	
	public virtual void AirDamage(ProjectileData aProjectileData)
	{
		
		if (unitData.dynamic) {
			Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
			// A dynamic unit gets a Rigidbody when first hit. Its mass is three times its bounds
			// volume, capped at 30, so bounds 2×1×3 give 18 and bounds 4×2×3 give 30.
			if (rigidbody == null) {
				Vector3 bounds = gameObject.transform.GetChild(0).gameObject.GetComponent<Renderer>().bounds.size;
				float mass = Mathf.Min(30.0f, bounds.x * bounds.y * bounds.z * 3.0f);
				rigidbody = gameObject.AddComponent<Rigidbody>();
				rigidbody.mass = mass;
			}
			
			// The push is mostly upward, with 10 units up added to the projectile direction before
			// normalizing. Multiplying by mass gives the same change in speed whatever the mass.
			Vector3 direction = new Vector3(0, 10, 0);
			direction += aProjectileData.direction;
			direction.Normalize();
			rigidbody.AddForce(direction * aProjectileData.strength * rigidbody.mass * 20);
			
			// The torque axis is the projectile direction turned 70 to 110 degrees around up,
			// because the integer Random.Range excludes 21.
			Vector3 torque = Quaternion.AngleAxis(90 + Random.Range(-20, 21), Vector3.up) * aProjectileData.direction;
			rigidbody.AddTorque(torque * 10000);
			
			Scripts.audioManager.PlaySFX3D("Effects/Swish" + Random.Range(1, 5), gameObject, "Small");
		}
		
		// The hit flash here runs before the destroyed and self-hit checks, so even ignored
		// projectiles flash the unit.
		foreach (KeyValuePair<Renderer, Material[]> sourceSet in source) {
			sourceSet.Key.sharedMaterial = hit;
		}
		hitDuration = Time.deltaTime * hitFrames;
		hitMaterialsOn = true;
		
		if (unitData.destroyed || aProjectileData.sender == gameObject) {
			return;
		}
		if (aProjectileData.sender != null && aProjectileData.sender.GetComponent<Unit>() != null && aProjectileData.owner == null) {
			return;
		}
		
		unitData.health -= aProjectileData.damage;
		if (unitData.health <= 0) { 
			// A dynamic unit with no health is not removed here. It gets a UnitDestroyOnCollision
			// component instead.
			if (unitData.dynamic) {
				gameObject.AddComponent<UnitDestroyOnCollision>().Initialize(this);
			}
			else {
				unitData.destroyed = true;
				Destroy();
			}
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		// After its delayed setup, a jet fighter is destroyed by any collision. Other static units
		// are destroyed by a collision once health is at or below a third of max, for example 29.7
		// when max health is 90.
		if (initializedAfterDelay && unitData.prefab == "JetFighter") {
			Destroy();
		}
		else if (unitData.health <= unitData.maxHealth * 0.33f && !unitData.dynamic) {
			Destroy();
		}
	}
	
	public virtual void Destroy()
	{
		// The explosion effect is on by default and the explosion points straight up.
		Destroy(true, Vector3.up);
	}
	
	public virtual void Destroy(bool anEffect)
	{
		Destroy(anEffect, Vector3.up);
	}
	
	public virtual void Destroy(bool anEffect, Vector3 anImpactNormal)
	{
		// A player still inside is put back in the world before the unit goes.
		if (unitInUseData.inUse) { 
			ExitUnit(); 
		}
		if (unitData.damageEffect) { unitData.unitDamageEffect.Destroy(); }
		if (unitData.crashEffect) { unitData.unitCrashEffect.Destroy(); }
		if (unitData.empEffect) { unitData.unitEMPEffect.Destroy(); }
		// A score is added only when a mission is running with monster scoring and the last damage
		// came from a monster character.
		if (MissionManager.missionActive && MissionManager.missionData.monsterScoreEnabled && lastDamagedBy != null) {
			CharacterData character = CharacterManager.GetCharacter(lastDamagedBy);
			if (character != null && character.type == CharacterManager.Types.Monster) {
				MissionManager.AddScore(unitData.type, unitData.score, character);
			}
		}
		
		if (anEffect) {
			// Water units explode at y 0.
			Vector3 position = unitData.specification == UnitData.Specifications.Water ? base.transform.position.SetY(0) : base.transform.position;
			ExplosionManager.AddExplosion(unitData.explosion, position, anImpactNormal);
			GameObject unitHitPartObject = gameObject.transform.GetChild(0).gameObject;
			Renderer[] meshRenderers = unitHitPartObject.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer meshRenderer in meshRenderers) {
				// Each enabled mesh below the first child becomes debris. The first child itself
				// is excluded.
				if (meshRenderer.gameObject == unitHitPartObject || !meshRenderer.enabled) { continue; }
				meshRenderer.gameObject.AddComponent<UnitDebrisEffect>().Initialize();
			}
			GameObject wreck = DestructionManager.AddDestruction(unit);
		}
		// The unit leaves UnitManager.units before its GameObject is destroyed.
		UnitManager.units.Remove(gameObject);
		UnityEngine.Object.Destroy(gameObject);
	}
}
