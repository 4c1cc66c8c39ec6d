/*
 * Builds and runs one monster character. Initialize sets up its physics capsule, a hit material
 * and collider for each body part, damage scripts on the hands and tail, this skeleton's animation
 * event tables, the inventory, the input controller and the state machine, then drops the monster
 * at its spawn point. Each Update pauses or resumes components, tracks water and world bounds,
 * fades hit flashes and raycasts from the camera to find the aimed object and any grabbable
 * civilian. It then fires due animation frame events and runs the state machine; FixedUpdate turns
 * the state into motor input and LateUpdate bends the spine toward the camera. Power-ups, Damage,
 * respawn and cleanup all work on the same shared material list and monsterData stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{
	/// <summary>
	/// Initialize overwrites this with monsterData.name, and it is then the key into the shared
	/// "Monster" data for the AI special-attack inventory and the user attack limits.
	/// </summary>
	public string type = "None";
	/// <summary>
	/// Update enables the input controller only while this is true and the game is not paused.
	/// </summary>
	public bool allowInput;
	public MonsterData monsterData;
	public MonsterInventory monsterInventory = new MonsterInventory();
	public MonsterPowerUpData powerUpData = new MonsterPowerUpData();
	public MonsterFartData fartData = new MonsterFartData();
	public MonsterMinionData minionData = new MonsterMinionData();
	public MonsterDeathRayData deathRayData = new MonsterDeathRayData();
	public MonsterCivilianData civilianData = new MonsterCivilianData();
	public SpawnData spawnData;
	[HideInInspector] public CharacterData characterData;
	[HideInInspector] public CharacterController characterController;
	[HideInInspector] public CharacterMotor characterMotor;
	[HideInInspector] public MonsterInputController controller;
	[HideInInspector] public ViewportPanel viewportPanel;
	[HideInInspector] public GameObject monsterObject;
	[HideInInspector] public MonsterEndGame monsterEndGame;
	/// <summary>
	/// While true, Update ignores inventory scrolling and UpdatePlayerCamera stops setting the
	/// focus distance.
	/// </summary>
	[ReadOnly] public bool monsterEndGameActive;
	public MonsterStateMachine monsterStateMachine;
	/// <summary>
	/// The ShootProjectile and Burst frame events read this name to pick the projectile, the effect
	/// prefab ("&lt;name&gt;_PS") and the sounds.
	/// </summary>
	internal string selectedSpecialAttack;
	/// <summary>
	/// Loaded in Initialize and put on every enabled renderer while the Invisible power-up is on.
	/// </summary>
	Material invisibleMaterial;
	/// <summary>
	/// Handle to the looping power-up sound; DeactivatePowerUp destroys it.
	/// </summary>
	SFX3DData powerUpSound;
	/// <summary>
	/// Only scratch values for the body-part loop in Initialize; after it they hold the last part's
	/// materials.
	/// </summary>
	Material normalMaterial;
	Material hitMaterial;
	/// <summary>
	/// For each collidable body part, index 0 is its normal material and index 1 its hit-flash
	/// material. Damage applies [1] and Update restores [0]. SetInvisibleMaterial may add
	/// one-element lists for other renderers.
	/// </summary>
	internal Dictionary<GameObject, List<Material>> bodyPartsMaterials = new Dictionary<GameObject, List<Material>>();
	/// <summary>
	/// Each distinct normal material appears once here. UpdateMaterialSettings writes rim and alpha
	/// values to these shared materials, so one write changes every part that uses the material.
	/// </summary>
	internal List<Material> uniqueMaterials = new List<Material>();
	/// <summary>
	/// Seconds of hit flash left for each flashed part; Update counts down and removes entries that
	/// reach zero.
	/// </summary>
	Dictionary<GameObject, float> hitBodyParts = new Dictionary<GameObject, float>();
	public List<GameObject> bodyParts;
	/// <summary>
	/// Filled in Initialize with every shared MonsterAnimations entry whose key contains this
	/// skeleton's name, each as a list of frame event strings.
	/// </summary>
	internal Dictionary<string, List<string>> animationList = new Dictionary<string, List<string>>();
	internal string currentAnimation = string.Empty;
	/// <summary>
	/// Queue of pending frame events for currentAnimation. UpdateAnimationData consumes it from the
	/// front, and each entry is "frame:Event" or "start-end:Event".
	/// </summary>
	internal List<string> currentAnimationData = new List<string>();
	/// <summary>
	/// 1-based frame of currentAnimation at 30 frames per second; previousFrame stops the same
	/// frame being handled twice.
	/// </summary>
	internal int currentFrame;
	internal int previousFrame;
	internal float animationCounter;
	internal bool grounded;
	internal bool combo;
	/// <summary>
	/// Put into the punch sound name. LateUpdate leaves Mutant and Kong spines alone while it
	/// equals 4.
	/// </summary>
	internal int punchCounter;
	/// <summary>
	/// Chooses the foot for a stomp event (even is left, odd is right) and the sound suffix; at 3
	/// the stomp uses the large shockwave and doubled damage.
	/// </summary>
	internal int stompCounter;
	internal bool burstEffect = true;
	internal GameObject rightHand;
	internal GameObject leftHand;
	internal GameObject rightFoot;
	internal GameObject leftFoot;
	internal GameObject head;
	internal GameObject pelvis;
	internal GameObject jaw;
	internal GameObject neck;
	internal GameObject neckBone;
	internal GameObject headBone;
	internal GameObject upperBodyBone;
	internal GameObject pelvisBone;
	/// <summary>
	/// Smoothed lean angles for the walking spine twist in LateUpdate; they start at 0 in
	/// Initialize.
	/// </summary>
	float xPelvis;
	float xUpperBody;
	/// <summary>
	/// 1 normally; Rage sets it to the power-up multiplier, and the frame-event damage and the hand
	/// and tail scripts use it.
	/// </summary>
	float damageMultiplier = 1.0f;
	GameObject footEffect;
	GameObject handEffect;
	internal ProjectileData projectileData = new ProjectileData();
	public HitData hitData = new HitData();
	internal HitData storedHitData = new HitData();
	/// <summary>
	/// Set by the DashAttack frame event; FixedUpdate shrinks it by 0.98 each step while in ATTACK
	/// and feeds it to the motor.
	/// </summary>
	Vector3 dashDirection;
	/// <summary>
	/// Once true, later SpinAttack events skip spawning another spin effect and its area damage.
	/// </summary>
	internal bool spinEffect;
	internal MonsterDamageScript rightHandDamage;
	internal MonsterDamageScript leftHandDamage;
	internal MonsterDamageScript tailDamage;
	GameObject cameraTarget;
	float distanceToCamera;
	float currentFov;
	float sourceFov;
	float targetFov;
	internal bool useCalculatedCameraDirection;
	/// <summary>
	/// The aim raycast in Update uses this mask; Initialize clears layer 11 from it.
	/// </summary>
	internal LayerMask layerMask = ProjectileManager.projectileLayerMask;
	/// <summary>
	/// Mask value 1 is layer 0 alone, and GetGroundPosition uses it for its downward ray.
	/// </summary>
	internal LayerMask groundLayer = 1;
	/// <summary>
	/// Update and UpdatePlayerCamera share ray, hitResult and rayCastHit with GetGroundPosition,
	/// which overwrites them. Readers therefore see whichever raycast ran last.
	/// </summary>
	internal Vector3 rayPosition;
	internal Vector3 rayDirection;
	internal bool hitResult;
	internal Ray ray;
	internal RaycastHit rayCastHit;
	internal GameObject currentObjectUnderMouse;
	/// <summary>
	/// Set by UnderWater and cleared by AboveWater; foot effects and stomp positions change while
	/// it is true.
	/// </summary>
	public bool underWater;
	GameObject waterWakes;
	GameObject waterSplash;
	/// <summary>
	/// Refreshed every Update from worldBounds; when false the monster is forced out of the water
	/// state.
	/// </summary>
	public bool insideWorld = true;
	internal bool dashAttackActive;
	/// <summary>
	/// Camera source FOV captured at spawn. SlamAttackStart widens from it by 35 and SlamAttackEnd
	/// restores it.
	/// </summary>
	float slamAttackFOVHolder;
	/// <summary>
	/// Ground renderer bounds stretched vertically in Initialize; InsideWorld tests the monster
	/// position against them.
	/// </summary>
	Bounds worldBounds;
	/// <summary>
	/// Time.deltaTime cached each Update for the hit-flash countdown and the power-up timer.
	/// </summary>
	float deltaTime;
	/// <summary>
	/// Rumble presets fetched once in Initialize and passed to the controller by frame events.
	/// </summary>
	internal RumbleData rumbleLand;
	internal RumbleData rumbleRoar;
	internal RumbleData rumbleFoot;
	internal RumbleData rumbleStomp;
	internal RumbleData rumbleStompBoth;
	internal RumbleData rumblePunch;
	internal RumbleData rumblePunchHit;
	internal RumbleData rumbleHit;
	internal RumbleData rumbleProjectile;
	internal RumbleData rumbleChargeBurst;
	internal RumbleData rumbleBurst;
	internal RumbleData rumbleSpinAttack;
	internal RumbleData rumbleSlamAttack;
	internal RumbleData rumbleFart;
	internal RumbleData rumbleDash;
	internal RumbleData rumbleDeathRay;
	internal RumbleData rumblePreMinion;
	internal RumbleData rumbleMinion;

	/// <summary>
	/// Must run once before Update, because Update and FixedUpdate use the motor, controller and
	/// state machine created here. Its order matters: stats are computed before the scale and speed
	/// are read, body parts are classified before the damage scripts and materials are built, and
	/// the controller and state machine exist before ToggleCamera and ResetMonsterOnSpawnLocation
	/// run.
	/// </summary>
	public void Initialize(MonsterData aMonsterData, CharacterManager.Controller aController, SpawnData aSpawnData)
	{
		monsterData = aMonsterData;
		type = monsterData.name;
		// Recompute health, scale, speed and damage from base values and upgrades before any of
		// them is read below.
		monsterData.UpdateVars();
		gameObject.transform.localScale = Vector3.one * monsterData.scale;
		// The first child is the visual root; its Animation component drives the frame events, and
		// its layer is set to Monster below.
		monsterObject = transform.GetChild(0).gameObject;
		gameObject.layer = LayerMask.NameToLayer("MonsterParent");
		gameObject.tag = "DamageDynamic";
		characterController = gameObject.AddComponent<CharacterController>();
		characterMotor = gameObject.AddComponent<CharacterMotor>();
		// The center is set twice; the final (0, 22.5, -2) with height 45 puts the capsule bottom
		// at local y 0 and its top at 45.
		characterController.center = Vector3.zero;
		characterController.slopeLimit = 90;
		characterController.radius = 15;
		characterController.height = 45;
		characterController.center = new Vector3(0, 22.5f, -2);
		characterController.stepOffset = 0.1f;
		// Near-unbounded acceleration lets the motor reach the input velocity almost at once, so
		// movement follows the input directly.
		characterMotor.movement.maxGroundAcceleration = 1000000;
		characterMotor.movement.maxAirAcceleration = 1000000;
		// Only an initial value; Update rewrites these speeds every frame as speed × animation
		// speed × scale.
		characterMotor.movement.maxForwardSpeed = characterMotor.movement.maxBackwardsSpeed = characterMotor.movement.maxSidewaysSpeed = monsterData.speed;
		characterMotor.movement.gravity = 100;
		characterMotor.movement.maxFallSpeed = 200;
		characterMotor.sliding.enabled = false;
		// The motor steps in Update rather than FixedUpdate.
		characterMotor.useFixedUpdate = false;
		characterMotor.jumping.baseHeight = 0.1f;
		characterMotor.jumping.extraHeight = 0;
		characterMotor.grounded = false;
		// Removes layer 11 from the aim raycast mask.
		layerMask &= ~(1 << 11);
		List<GameObject> bodyPartsRight = new List<GameObject>();
		List<GameObject> bodyPartsLeft = new List<GameObject>();
		List<GameObject> bodyPartsTail = new List<GameObject>();
		// Classifies every active mesh. A name without "_" is a hidden helper mesh and can only
		// become the UpperBody or Pelvis bone. A name containing "Prefab" is skipped. Every other
		// mesh gets a MeshCollider, a normal/hit material pair and a role taken from its tag.
		foreach (MeshRenderer meshRenderer in gameObject.GetComponentsInChildren<MeshRenderer>(false))
		{
			GameObject bodyPart = meshRenderer.gameObject;
			if (bodyPart.name.IndexOf("_") == -1)
			{
				bodyPart.gameObject.GetComponent<MeshRenderer>().enabled = false;
				if (bodyPart.name.IndexOf("UpperBody") != -1)
				{
					upperBodyBone = bodyPart;
				}
				if (bodyPart.name.IndexOf("Pelvis") != -1)
				{
					pelvisBone = bodyPart;
				}
				continue;
			}
			if (bodyPart.name.IndexOf("Prefab") != -1)
			{
				continue;
			}
			bodyPart.AddComponent<MeshCollider>();
			if (!bodyPartsMaterials.ContainsKey(bodyPart))
			{
				bodyPartsMaterials[bodyPart] = new List<Material>();
			}
			normalMaterial = bodyPart.GetComponent<Renderer>().sharedMaterial;
			// The hit material name comes from the part before the first "_" of the normal
			// material name; for example "Skin_Material" looks for "SkinHit_Material" among the
			// children.
			string materialName = normalMaterial.name.Split('_')[0];
			string materialHitName = materialName + "Hit_Material";
			hitMaterial = GenericFunctionsScript.FindMaterialInChildren(gameObject, materialHitName);
			// With no matching hit material, the base hit material is loaded, renamed and given
			// this part's texture, so the flash keeps the part's look.
			if (hitMaterial == null)
			{
				hitMaterial = Loader.LoadMaterial("Monster/MonsterBaseHit_Material", true);
				hitMaterial.name = materialName + "_Material";
				hitMaterial.mainTexture = normalMaterial.mainTexture;
			}
			bodyPartsMaterials[bodyPart].Add(normalMaterial);
			bodyPartsMaterials[bodyPart].Add(hitMaterial);
			if (uniqueMaterials.IndexOf(normalMaterial) == -1)
			{
				uniqueMaterials.Add(normalMaterial);
			}
			// Arm and tail parts are collected for damage scripts below; feet, hands, head, jaw,
			// pelvis and neck are stored for effect positions and camera toggling.
			switch (bodyPart.tag)
			{
				case "Tail":
					bodyPartsTail.Add(bodyPart);
					break;
				case "LeftArm":
					if (bodyPart.name.IndexOf("_LArmHand_") != -1)
					{
						leftHand = bodyPart;
					}
					bodyPartsLeft.Add(bodyPart);
					break;
				case "RightArm":
					if (bodyPart.name.IndexOf("_RArmHand_") != -1)
					{
						rightHand = bodyPart;
					}
					bodyPartsRight.Add(bodyPart);
					break;
				case "LeftLeg":
					if (bodyPart.name.IndexOf("_LLegFoot_") != -1)
					{
						leftFoot = bodyPart;
					}
					break;
				case "RightLeg":
					if (bodyPart.name.IndexOf("_RLegFoot_") != -1)
					{
						rightFoot = bodyPart;
					}
					break;
				case "Head":
					if (bodyPart.name.IndexOf("_Head_") != -1)
					{
						head = bodyPart;
					}
					else if (bodyPart.name.IndexOf("_Jaw_") != -1)
					{
						jaw = bodyPart;
					}
					break;
				case "Body":
					if (bodyPart.name.IndexOf("_Pelvis_") != -1)
					{
						pelvis = bodyPart;
					}
					if (bodyPart.name.IndexOf("_Neck_") != -1)
					{
						neck = bodyPart;
					}
					break;
			}
		}
		// Bones are found by skeleton prefix, for example skeleton "Kong" looks up "KongNeck" and
		// "KongHead".
		neckBone = GenericFunctionsScript.FindChild(monsterObject, monsterData.skeleton + "Neck");
		headBone = GenericFunctionsScript.FindChild(monsterObject, monsterData.skeleton + "Head");
		xPelvis = xUpperBody = 0;
		// Snapshot of the collidable parts; Damage flashes a hit object only if it is in this
		// list.
		bodyParts = new List<GameObject>(bodyPartsMaterials.Keys);
		invisibleMaterial = Loader.LoadMaterial("Monster/MonsterInvisible_Material");
		// Put every shared material into its normal look (black rim, power 0, alpha 1, cutoff 0).
		// These are the same values used for every later reset.
		foreach (Material uniqueMaterial in uniqueMaterials)
		{
			uniqueMaterial.SetColor("_RimColor", new Color(0, 0, 0, 1));
			uniqueMaterial.SetFloat("_RimPower", 0);
			uniqueMaterial.SetFloat("_Alpha", 1);
			uniqueMaterial.SetFloat("Alpha cutoff", 0);
		}
		monsterObject.SetLayerRecursively(LayerMask.NameToLayer("Monster"));
		// Each right-arm part whose name contains "Hand" gets a primary-damage script; if there
		// are several, the field keeps the last one.
		foreach (GameObject bodyPart in bodyPartsRight)
		{
			if (bodyPart.name.Contains("Hand"))
			{
				bodyPart.AddComponent<MonsterDamageScript>().Initialize(this, monsterData.primaryDamage, MonsterDamageScript.DamageType.Hand, monsterData.skeleton);
				rightHandDamage = bodyPart.GetComponent<MonsterDamageScript>();
			}
		}
		foreach (GameObject bodyPart in bodyPartsLeft)
		{
			if (bodyPart.name.Contains("Hand"))
			{
				bodyPart.AddComponent<MonsterDamageScript>().Initialize(this, monsterData.primaryDamage, MonsterDamageScript.DamageType.Hand, monsterData.skeleton);
				leftHandDamage = bodyPart.GetComponent<MonsterDamageScript>();
			}
		}
		// Mutant gets no tail damage script, so tailDamage stays null for it; the Rage code checks
		// for that.
		if (monsterData.skeleton != "Mutant")
		{
			foreach (GameObject bodyPart in bodyPartsTail)
			{
				if (bodyPart.name.Contains("Tail2"))
				{
					bodyPart.AddComponent<MonsterDamageScript>().Initialize(this, monsterData.primaryDamage, MonsterDamageScript.DamageType.Tail, monsterData.skeleton);
					tailDamage = bodyPart.GetComponent<MonsterDamageScript>();
				}
			}
		}
		// Copy each of this skeleton's animation event lists into plain string lists.
		foreach (string key in Data.Shared["MonsterAnimations"].d.Keys)
		{
			if (key.IndexOf(monsterData.skeleton) != -1)
			{
				List<string> value = new List<string>();
				foreach (DicEntry frame in Data.Shared["MonsterAnimations"].d[key].l)
				{
					value.Add(frame.s);
				}
				animationList.Add(key, value);
			}
		}
		currentAnimation = monsterData.skeleton + "Idle_Animation";
		currentAnimationData = new List<string>();
		// Only one of the three melee specials stays available. Each named skeleton removes its
		// own from the list and the first two left are excluded. For Kong the list becomes
		// {DashAttack, SpinAttack} and both are excluded; for any other skeleton DashAttack and
		// SlamAttack go and SpinAttack stays.
		List<string> excludeSpecialAttacks = new List<string> { "DashAttack", "SlamAttack", "SpinAttack" };
		if (monsterData.skeleton == "Zilla")
		{
			excludeSpecialAttacks.Remove("SpinAttack");
		}
		if (monsterData.skeleton == "Kong")
		{
			excludeSpecialAttacks.Remove("SlamAttack");
		}
		if (monsterData.skeleton == "Mutant")
		{
			excludeSpecialAttacks.Remove("DashAttack");
		}
		if (monsterData.AI)
		{
			// The AI inventory comes from shared data. Initialize(false, true) lists only attacks
			// with a positive count or -1.
			monsterInventory = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Monster"].d[type].d["specialAttacks"].d, string.Empty, monsterInventory) as MonsterInventory;
			monsterInventory.ExcludeItems(new string[] { excludeSpecialAttacks[0], excludeSpecialAttacks[1] });
			monsterInventory.Initialize(false, true);
		}
		else
		{
			// The player inventory comes from the saved counts. Initialize(true, false) lists only
			// unlocked attacks and sets every other count to zero.
			Dictionary<string, DicEntry> inventoryDict = GenericFunctionsScript.ConvertStringIntDictionaryToDic(GameData.monsterInventory);
			monsterInventory = GenericFunctionsScript.ParseDictionaryToClass(inventoryDict, string.Empty, monsterInventory) as MonsterInventory;
			monsterInventory.ExcludeItems(new string[] { excludeSpecialAttacks[0], excludeSpecialAttacks[1] });
			monsterInventory.Initialize(true, false);
			if (GameData.useUserLimitedSpecialAttacks)
			{
				// In local multiplayer the allowed attacks get 3 each; otherwise their counts are
				// kept. In both cases every other attack is zeroed.
				monsterInventory.LimitSpecialAttacks(Data.Shared["Monster"].d[type].d["userLimitedSpecialAttacks"].l, MissionManager.missionData.type == MissionData.Types.LocalMultiplayer);
			}
		}
		projectileData = new ProjectileData();
		projectileData.owner = projectileData.sender = gameObject;
		// The input component is found by type name, "Monster" + controller name + "Input"; a
		// controller value named User gives MonsterUserInput. It starts disabled and Update
		// enables it according to allowInput.
		controller = gameObject.AddComponent(System.Type.GetType("Monster" + aController.ToString() + "Input")) as MonsterInputController;
		controller.Initialize(this);
		controller.enabled = false;
		monsterStateMachine = new MonsterStateMachine();
		monsterStateMachine.Initialize(this);
		// The controller and the monster share one state machine instance.
		controller.monsterStateMachine = monsterStateMachine;
		if (!monsterData.AI)
		{
			// A player monster always starts in third person.
			monsterData.fpsCamera = false;
			ToggleCamera();
		}
		fartData.Initialize();
		minionData.Initialize();
		deathRayData.Initialize(gameObject);
		civilianData.Initialize(monsterData);
		MissionManager.missionData.monsters++;
		worldBounds = GameObject.Find("WorldGround1").GetComponent<Renderer>().bounds;
		// Vector3.Expand grows the size, so the height grows by the ground's x plus z size; for a
		// 1000 × 1000 ground that is 1000 above and 1000 below its center.
		worldBounds.Expand(new Vector3(0, worldBounds.size.x + worldBounds.size.z, 0));
		spawnData = aSpawnData;
		// The first spawn drops the monster from high up in the FALL state.
		ResetMonsterOnSpawnLocation(true);
		if (!monsterData.AI)
		{
			monsterData.cameraScript.ResetNonParentedRotation();
		}
		TargetManager.RegisterTarget(gameObject);
		Scripts.monsterScript = this;
		if (!monsterData.AI && !monsterData.fpsCamera)
		{
			UpdatePlayerCamera();
			// Captured after the camera is set up, so the slam attack widening is measured from
			// the third-person FOV.
			slamAttackFOVHolder = monsterData.cameraScript.follow.sourceFov;
		}
		rumbleLand = Rumble.GetData("Land");
		rumbleRoar = Rumble.GetData("Roar");
		rumbleFoot = Rumble.GetData("FootStep");
		rumbleStomp = Rumble.GetData("Stomp");
		rumbleStompBoth = Rumble.GetData("StompBoth");
		rumblePunch = Rumble.GetData("Punch");
		rumblePunchHit = Rumble.GetData("PunchHit");
		rumbleHit = Rumble.GetData("Hit");
		rumbleProjectile = Rumble.GetData("Projectile");
		rumbleChargeBurst = Rumble.GetData("ChargeBurst");
		rumbleBurst = Rumble.GetData("Burst");
		rumbleSpinAttack = Rumble.GetData("SpinAttack");
		rumbleSlamAttack = Rumble.GetData("SlamAttack");
		rumbleFart = Rumble.GetData("Fart");
		rumbleDash = Rumble.GetData("Dash");
		rumbleDeathRay = Rumble.GetData("DeathRay");
		rumblePreMinion = Rumble.GetData("PreMinion");
		rumbleMinion = Rumble.GetData("Minion");
		Debug.Log("[Monster] Play Spawn sound here", null);
		Scripts.audioManager.PlaySFX("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Spawn");
	}

	/// <summary>
	/// Paused, dead or finished missions give no movement. WALK steers by the controller direction.
	/// ATTACK uses the decaying dash vector, which falls to about 0.36 of its start after 50 steps
	/// (0.98^50). Every other state stands still.
	/// </summary>
	void FixedUpdate()
	{
		if (Data.pause || monsterStateMachine.state == MonsterStateMachine.State.DEATH || MissionManager.missionDone)
		{
			return;
		}
		if (monsterStateMachine.state == MonsterStateMachine.State.WALK)
		{
			characterMotor.inputMoveDirection = controller.monsterDirection;
		}
		else if (monsterStateMachine.state == MonsterStateMachine.State.ATTACK)
		{
			dashDirection *= 0.98f;
			characterMotor.inputMoveDirection = dashDirection;
		}
		else
		{
			characterMotor.inputMoveDirection = Vector3.zero;
		}
	}

	void Update()
	{
		// While paused, both motor and controller are off and nothing else runs this frame.
		characterMotor.enabled = !Data.pause;
		controller.enabled = !Data.pause;
		if (Data.pause)
		{
			return;
		}
		// After a pause, input follows allowInput.
		controller.enabled = allowInput;
		// Scale is reapplied each frame, so a change to monsterData.scale shows at once.
		gameObject.transform.localScale = Vector3.one * monsterData.scale;
		grounded = characterMotor.grounded;
		deltaTime = Time.deltaTime;
		// Water entry and exit use different heights. The monster enters water at y ≤ -0.5, leaves
		// above y 0 or when outside the world, and keeps its state between -0.5 and 0.
		if (monsterObject.transform.position.y <= -0.5f && !underWater && insideWorld)
		{
			UnderWater();
		}
		else if ((monsterObject.transform.position.y > 0 && underWater) || !insideWorld)
		{
			AboveWater();
		}
		if (underWater)
		{
			UpdateWater();
		}
		// Iterate over a copy, and remove expired entries afterwards, so the dictionary is not
		// changed while it is being enumerated.
		Dictionary<GameObject, float> hitBodyPartsBuffer = new Dictionary<GameObject, float>(hitBodyParts);
		List<GameObject> toRemove = new List<GameObject> { };
		foreach (GameObject key in hitBodyPartsBuffer.Keys)
		{
			if (!hitBodyParts.ContainsKey(key))
			{
				continue;
			}
			hitBodyParts[key] -= deltaTime;
			// A flash lasts 0.08 s; then the part gets its normal material (index 0) back.
			if (hitBodyParts[key] <= 0)
			{
				key.GetComponent<Renderer>().sharedMaterial = bodyPartsMaterials[key][0];
				toRemove.Add(key);
			}
		}
		foreach (GameObject key in toRemove)
		{
			hitBodyParts.Remove(key);
		}
		// The player camera runs before the aim raycast, so the ray uses this frame's camera
		// position and direction.
		if (!monsterData.AI && !monsterData.fpsCamera)
		{
			UpdatePlayerCamera();
		}
		ray = new Ray(rayPosition, rayDirection);
		// Aim raycast up to 1000 units; a miss gives an empty HitData and, for players, no object
		// under the cursor.
		hitResult = Physics.Raycast(ray, out rayCastHit, 1000, layerMask);
		if (hitResult)
		{
			hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
			if (!monsterData.AI)
			{
				currentObjectUnderMouse = hitData.gameObject;
			}
		}
		else
		{
			hitData = new HitData();
			if (!monsterData.AI)
			{
				currentObjectUnderMouse = null;
			}
		}
		if (!monsterData.AI)
		{
			characterData.currentObjectUnderMouse = currentObjectUnderMouse;
		}
		civilianData.grabPossible = false;
		// A grab needs a hit that is not on layer 13 and is within grabDistance. The target is
		// pulled back horizontally toward the viewer by grabRadius; for example, a hit 100 units
		// due east with grabRadius 15 gives a point 15 units west of the hit. A civilian in that
		// radius becomes the cursor object.
		if (hitResult && hitData.gameObject.layer != 13 && hitData.distance <= civilianData.grabDistance)
		{
			Vector3 hitPoint = monsterData.AI ? base.transform.position.SetY(hitData.position.y) : monsterData.camera.transform.position.SetY(hitData.position.y);
			Vector3 civilianDirection = (hitData.position - hitPoint).normalized;
			civilianData.targetPosition = hitData.position - (civilianDirection * civilianData.grabRadius);
			civilianData.civilianHolder = CivilianManager.GetCivilianByRadius(civilianData.targetPosition, civilianData.grabRadius);
			if (civilianData.civilianHolder)
			{
				characterData.currentObjectUnderMouse = civilianData.civilianHolder;
				civilianData.grabPossible = true;
			}
		}
		if (powerUpData.powerUpActive)
		{
			UpdatePowerUp();
		}
		// Jump input is cleared before the frame events, and stomp and punch events set it again
		// for this frame only.
		characterMotor.inputJump = false;
		// Frame events fire before the state machine updates, so the state machine sees the
		// effects of this frame's events.
		UpdateAnimationData();
		monsterStateMachine.Update();
		// Movement speed follows the animation; for example speed 50 × animation speed 1.2 × scale
		// 2 gives 120.
		characterMotor.movement.maxForwardSpeed = characterMotor.movement.maxBackwardsSpeed = characterMotor.movement.maxSidewaysSpeed = monsterData.speed * monsterStateMachine.currentAnimationSpeed * monsterData.scale;
		if (!monsterEndGameActive)
		{
			// Next takes priority over Previous when both come in the same frame.
			if (controller.inventoryNext)
			{
				monsterInventory.SetNextItem();
				viewportPanel.UpdateInventory();
				Scripts.audioManager.PlaySFX("Interface/ScrollDown");
			}
			else if (controller.inventoryPrevious)
			{
				monsterInventory.SetPreviousItem();
				viewportPanel.UpdateInventory();
				Scripts.audioManager.PlaySFX("Interface/ScrollUp");
			}
		}
		InsideWorld();
		// Falling below y -300 puts the monster back on its spawn point.
		if (gameObject.transform.position.y <= -300)
		{
			Respawn();
		}
	}

	/// <summary>
	/// Runs after animation for player monsters only, and overrides the spine pose. The upper body
	/// gets the camera pitch on its z axis. While walking, the pelvis and upper body lean toward
	/// the sideways input. Mutant and Kong keep the animated pose while punchCounter is 4.
	/// </summary>
	void LateUpdate()
	{
		if (monsterData.AI || MissionManager.missionDone)
		{
			return;
		}
		if (monsterData.skeleton == "Mutant" || monsterData.skeleton == "Kong")
		{
			if (punchCounter == 4)
			{
				return;
			}
		}
		MonsterStateMachine.State state = monsterStateMachine.state;
		if (state == MonsterStateMachine.State.RESET_IDLE || state == MonsterStateMachine.State.IDLE || state == MonsterStateMachine.State.WALK ||
			state == MonsterStateMachine.State.PUNCH ||
			state == MonsterStateMachine.State.STOMP ||
			state == MonsterStateMachine.State.START_GRAB || state == MonsterStateMachine.State.GRAB ||
			state == MonsterStateMachine.State.START_EAT || state == MonsterStateMachine.State.EAT)
		{
			Vector3 vectorUpperBody = upperBodyBone.transform.localEulerAngles;
			Vector3 vectorCamera = monsterData.cameraScript.follow.cameraTarget.transform.localEulerAngles;
			Vector3 vectorUpperBodyFinal = vectorUpperBody + new Vector3(vectorUpperBody.x, vectorUpperBody.y, vectorCamera.x);
			float maxXPelvic = 65;
			float maxXUpperBody = 60;
			// Zilla's limits are 15 lower, 50 and 45 instead of 65 and 60.
			if (monsterData.skeleton == "Zilla")
			{
				maxXPelvic -= 15;
				maxXUpperBody -= 15;
			}
			if (state == MonsterStateMachine.State.WALK)
			{
				// Example with full sideways input (horMoveAxis 1) and forward input: the pelvis
				// target is -60 × 0.5 = -30 and the upper body target is 65 × 0.5 = 32.5; backward
				// input flips both signs.
				float targetPelvic = -maxXUpperBody * controller.horMoveAxis;
				float targetUpperBody = maxXPelvic * controller.horMoveAxis;
				if (controller.verMoveAxis != 0)
				{
					targetPelvic *= 0.5f;
					targetUpperBody *= 0.5f;
				}
				if (controller.verMoveAxis < 0)
				{
					targetPelvic *= -1;
					targetUpperBody *= -1;
				}
				// Each frame moves 15% of the remaining way to the target, so the lean eases in
				// and out.
				xPelvis = Mathf.Lerp(xPelvis, targetPelvic, 0.15f);
				xUpperBody = Mathf.Lerp(xUpperBody, targetUpperBody, 0.15f);
				if (monsterData.skeleton == "Zilla")
				{
					// Zilla leans around the y axis, the other skeletons around x.
					pelvisBone.transform.Rotate(0, xPelvis, 0);
					vectorUpperBodyFinal = vectorUpperBody + new Vector3(vectorUpperBody.x, xUpperBody, vectorCamera.x);
				}
				else
				{
					pelvisBone.transform.Rotate(xPelvis, 0, 0);
					vectorUpperBodyFinal = vectorUpperBody + new Vector3(xUpperBody, vectorUpperBody.y, vectorCamera.x);
				}
			}
			upperBodyBone.transform.localEulerAngles = vectorUpperBodyFinal;
		}
	}

	void UpdateAnimationData()
	{
		// Frame = floor(time × 30) mod floor(length × 30) + 1, so the count wraps on looping
		// clips. For example, time 1.0 s in a 2.0 s clip gives 30 mod 60 + 1 = 31.
		currentFrame = Mathf.FloorToInt(monsterObject.GetComponent<Animation>()[currentAnimation].time * 30) % (Mathf.FloorToInt(monsterObject.GetComponent<Animation>()[currentAnimation].length * 30)) + 1;
		if (currentFrame == previousFrame)
		{
			return;
		}
		previousFrame = currentFrame;
		// Only the front event is checked, and at most one event fires per new frame, so two
		// events on the same frame fire on successive frames. A skipped frame still fires because
		// the test is ≥.
		if (currentAnimationData.Count > 0)
		{
			string currentAnimationData = this.currentAnimationData[0];
			string[] currentAnimationDataSplit = currentAnimationData.Split(':');
			// A "start-end:Event" entry fires with aState true once the start is reached. It is
			// then rewritten to "end:Event" and fires again with aState false at the end, so
			// "10-20:DashAttack" starts the dash at frame 10 and stops it at 20.
			if (currentAnimationDataSplit[0].IndexOf("-") != -1)
			{
				string[] currentAnimationDataFramesSplit = currentAnimationDataSplit[0].Split('-');
				if (currentFrame >= int.Parse(currentAnimationDataFramesSplit[0]))
				{
					UpdateOnAnimationFrame(int.Parse(currentAnimationDataFramesSplit[0]), currentAnimationDataSplit[1], true);
					this.currentAnimationData[0] = currentAnimationDataFramesSplit[1] + ":" + currentAnimationDataSplit[1];
				}
			}
			else if (currentFrame >= int.Parse(currentAnimationDataSplit[0]))
			{
				UpdateOnAnimationFrame(int.Parse(currentAnimationDataSplit[0]), currentAnimationDataSplit[1], false);
				this.currentAnimationData.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Acts on one named animation event. aState is true at the start of a ranged event and false
	/// for single-frame events and range ends. Base damage is secondaryDamage × damageMultiplier ×
	/// scale; for example 20 × 1 × 2 = 40.
	/// </summary>
	void UpdateOnAnimationFrame(int aFrame, string anUpdate, bool aState)
	{
		float damage = monsterData.secondaryDamage * damageMultiplier * monsterData.scale;
		AreaDamage areaDamage;
		string damageSound = string.Empty;
		Vector3 damageOffset = Vector3.zero;
		switch (anUpdate)
		{
			case "LeftFootEffect":
			case "RightFootEffect":
				Vector3 effectPosition;
				if (anUpdate == "LeftFootEffect")
				{
					effectPosition = leftFoot.transform.position;
				}
				else
				{
					effectPosition = rightFoot.transform.position;
				}
				// In water the effect is placed at y 0, the water surface used by the water code.
				if (underWater)
				{
					effectPosition = effectPosition.Flatten(0);
				}
				CameraManager.AddShake(effectPosition, 150, new Vector3(0.2f * monsterData.scale, 0.7f * monsterData.scale, 0));
				if (underWater)
				{
					footEffect = EffectManager.AddEffect("Effects/MonsterFootLandWater_PS", effectPosition);
				}
				else
				{
					footEffect = EffectManager.AddEffect("Effects/MonsterFootLandSmoke_PS", effectPosition);
				}
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				// Footstep sound 1 is for the left foot and 2 for the right; an active power-up
				// changes the sound set.
				string soundNumber = anUpdate == "LeftFootEffect" ? "1" : "2";
				switch (powerUpData.powerUp)
				{
					case MonsterPowerUpData.PowerUp.Shield:
						Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/ShieldFootStep" + soundNumber, footEffect, "MonsterStep");
						break;
					case MonsterPowerUpData.PowerUp.Rage:
						Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/RageFootStep" + soundNumber, footEffect, "MonsterStep");
						break;
					case MonsterPowerUpData.PowerUp.Invisible:
						Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/InvisibleFootStep" + soundNumber, footEffect, "MonsterStep");
						break;
					default:
						Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "FootStep" + soundNumber, footEffect, "MonsterStep");
						break;
				}
				controller.Rumble(rumbleFoot);
				break;
			// A single stomp lands under the foot chosen by stompCounter (even is left, odd is
			// right). At stompCounter 3 it uses the large shockwave and doubled damage, for
			// example 40 becomes 80.
			case "LeftFootDamage":
			case "RightFootDamage":
				string shockwavePrefab = "MonsterSmallShockwave_PS";
				float totalDamage = damage;
				if (stompCounter == 3)
				{
					shockwavePrefab = "MonsterLargeShockwave_PS";
					totalDamage += totalDamage;
				}
				if (stompCounter % 2 == 0)
				{
					footEffect = EffectManager.AddEffect("Effects/" + shockwavePrefab, GetGroundPosition(leftFoot.transform.position));
					Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary" + stompCounter, leftFoot, "MonsterSecondary");
				}
				else
				{
					footEffect = EffectManager.AddEffect("Effects/" + shockwavePrefab, GetGroundPosition(rightFoot.transform.position));
					Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary" + stompCounter, rightFoot, "MonsterSecondary");
				}
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				if (shockwavePrefab == "MonsterLargeShockwave_PS")
				{
					// The large shockwave gets one area damage per ring (children 1 to 3), each
					// with a third of the total.
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.3333f);
				}
				else
				{
					areaDamage = AreaDamageManager.AddAreaDamage("FootDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				}
				// This applies to the area damage created last. In the large case the third ring
				// ends at the full total instead of a third; in the small case the single ring
				// gets the total.
				areaDamage.ResetDamage(totalDamage);
				CameraManager.AddShake(footEffect.transform.position, 200, new Vector3(0.2f * monsterData.scale, 1 * monsterData.scale, 0));
				characterMotor.inputJump = true;
				controller.Rumble(rumbleStomp);
				break;
			// Hits both feet at once, each with half the total. BothFeetDamageFull forces
			// stompCounter to 3, so the large shockwave and doubled damage are used.
			case "BothFeetDamage":
			case "BothFeetDamageFull":
				if (anUpdate == "BothFeetDamageFull")
				{
					stompCounter = 3;
				}
				shockwavePrefab = "MonsterSmallShockwave_PS";
				totalDamage = damage;
				if (stompCounter == 3)
				{
					shockwavePrefab = "MonsterLargeShockwave_PS";
					totalDamage += totalDamage;
				}
				footEffect = EffectManager.AddEffect("Effects/" + shockwavePrefab, GetGroundPosition(leftFoot.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				if (shockwavePrefab == "MonsterLargeShockwave_PS")
				{
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
				}
				else
				{
					areaDamage = AreaDamageManager.AddAreaDamage("FootDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				}
				areaDamage.ResetDamage(totalDamage * 0.5f);
				CameraManager.AddShake(footEffect.transform.position, 250, new Vector3(0.2f * monsterData.scale, 1 * monsterData.scale, 0));
				footEffect = EffectManager.AddEffect("Effects/" + shockwavePrefab, GetGroundPosition(rightFoot.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				if (shockwavePrefab == "MonsterLargeShockwave_PS")
				{
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
					areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
					areaDamage.ResetDamage(totalDamage * 0.5f * 0.3333f);
				}
				else
				{
					areaDamage = AreaDamageManager.AddAreaDamage("FootDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				}
				areaDamage.ResetDamage(totalDamage * 0.5f);
				CameraManager.AddShake(footEffect.transform.position, 250, new Vector3(0.2f * monsterData.scale, 1 * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary" + stompCounter, gameObject, "MonsterSecondaryLarge");
				controller.Rumble(rumbleStompBoth);
				break;
			case "ButtSlamStart":
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Taunt", gameObject, "MonsterSpecialAttack");
				break;
			case "ButtSlam":
				// The butt slam shockwave sits at the pelvis, lowered to height 3 × scale, with a
				// third of the base damage on each of three rings.
				footEffect = EffectManager.AddEffect("Effects/MonsterLargeShockwave_PS", pelvis.transform.position.Flatten(3 * monsterData.scale));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
				areaDamage.ResetDamage(damage * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
				areaDamage.ResetDamage(damage * 0.3333f);
				CameraManager.AddShake(footEffect.transform.position, 250, new Vector3(0.2f * monsterData.scale, 2 * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary2", gameObject, "MonsterSecondaryLarge");
				controller.Rumble(rumbleStompBoth);
				break;
			case "SpinAttack":
				// At the start of a ranged event only the sound plays; single-frame events give
				// the shake and rumble.
				if (aState)
				{
					Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Smash", gameObject, "MonsterSecondaryLarge");
				}
				else
				{
					CameraManager.AddShake(gameObject.transform.position, 250, 3 * monsterData.scale);
					controller.Rumble(rumbleSpinAttack);
				}
				if (!spinEffect)
				{
					spinEffect = true;
					footEffect = EffectManager.AddEffect("Effects/SpinAttack_PS", gameObject.transform.position);
					EffectManager.ScaleEffect(footEffect, monsterData.scale);
					areaDamage = AreaDamageManager.AddAreaDamage("SpinAttack", gameObject.transform.position, gameObject, footEffect.transform.GetChild(0).gameObject);
					areaDamage = AreaDamageManager.AddAreaDamage("SpinAttack", gameObject.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
					areaDamage = AreaDamageManager.AddAreaDamage("SpinAttack", gameObject.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
					areaDamage = AreaDamageManager.AddAreaDamage("SpinAttack", gameObject.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
					CameraManager.AddShake(gameObject.transform.position, 250, 2 * monsterData.scale);
				}
				break;
			case "SlamAttackStart":
				Scripts.audioManager.PlaySFX3D("Effects/Whoosh1", gameObject, "MonsterSecondaryLarge");
				if (monsterData.cameraScript != null)
				{
					// Widens the FOV by 35 over the stored spawn FOV for the slam; SlamAttackEnd
					// puts it back.
					monsterData.cameraScript.follow.sourceFov = slamAttackFOVHolder + 35;
				}
				break;
			case "SlamAttack":
				footEffect = EffectManager.AddEffect("Effects/SlamAttackBurst_PS", gameObject.transform.position);
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("SlamAttack", gameObject.transform.position, gameObject, GenericFunctionsScript.FindChild(footEffect, "ShockwaveRing1_PS"));
				areaDamage = AreaDamageManager.AddAreaDamage("SlamAttack", gameObject.transform.position, gameObject, GenericFunctionsScript.FindChild(footEffect, "ShockwaveRing2_PS"));
				areaDamage = AreaDamageManager.AddAreaDamage("SlamAttack", gameObject.transform.position, gameObject, GenericFunctionsScript.FindChild(footEffect, "ShockwaveRing3_PS"));
				CameraManager.AddShake(footEffect.transform.position, 250, new Vector3(0.2f * monsterData.scale, 3 * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Smash", gameObject, "MonsterSecondaryLarge");
				controller.Rumble(rumbleSlamAttack);
				break;
			case "SlamAttackEnd":
				Scripts.audioManager.PlaySFX3D("Effects/Whoosh1", gameObject, "MonsterSecondaryLarge");
				if (monsterData.cameraScript != null)
				{
					monsterData.cameraScript.follow.sourceFov = slamAttackFOVHolder;
				}
				break;
			case "DashAttack":
				// The range start launches the dash at 10 units horizontally plus 10 up and adds
				// the MonsterDashAttack component. A player dashes along the camera's flattened
				// forward, the AI along -transform.forward. The range end clears the vector and
				// stops that component.
				if (aState)
				{
					if (!monsterData.AI)
					{
						dashDirection = monsterData.camera.transform.forward.Flatten(0).normalized * 10 + new Vector3(0, 10, 0);
					}
					else
					{
						dashDirection = -gameObject.transform.forward * 10 + new Vector3(0, 10, 0);
					}
					footEffect = EffectManager.AddEffect("Effects/DashAttack_PS", gameObject.transform.position);
					footEffect.transform.rotation = gameObject.transform.rotation;
					EffectManager.ScaleEffect(footEffect, monsterData.scale);
					gameObject.AddComponent<MonsterDashAttack>().Initialize(this);
					dashAttackActive = true;
					controller.Rumble(rumbleDash);
				}
				else
				{
					dashDirection = Vector3.zero;
					gameObject.GetComponent<MonsterDashAttack>().Stop();
					dashAttackActive = false;
				}
				break;
			case "LeftHandEffect":
				handEffect = EffectManager.AddEffect("Effects/MonsterSmallShockwave_PS", GetGroundPosition(leftHand.transform.position));
				EffectManager.ScaleEffect(handEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("HandDamage", handEffect.transform.position, gameObject, handEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage);
				CameraManager.AddShake(handEffect.transform.position, 150, new Vector3(0.2f * monsterData.scale, 0.7f * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackPrimary2", handEffect, "MonsterPrimary");
				controller.Rumble(rumblePunchHit);
				break;
			case "RightHandEffect":
				handEffect = EffectManager.AddEffect("Effects/MonsterSmallShockwave_PS", GetGroundPosition(rightHand.transform.position));
				EffectManager.ScaleEffect(handEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("HandDamage", handEffect.transform.position, gameObject, handEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage);
				CameraManager.AddShake(handEffect.transform.position, 150, new Vector3(0.2f * monsterData.scale, 0.7f * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackPrimary3", handEffect, "MonsterPrimary");
				controller.Rumble(rumblePunchHit);
				break;
			// Override events deal area damage with a small shockwave on a fixed foot instead of
			// using stompCounter.
			case "LeftFootEffectOverride":
				footEffect = EffectManager.AddEffect("Effects/MonsterSmallShockwave_PS", GetGroundPosition(leftFoot.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("FootDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage);
				CameraManager.AddShake(footEffect.transform.position, 200, new Vector3(0.2f * monsterData.scale, 1 * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary1", rightFoot, "MonsterSecondary");
				controller.Rumble(rumbleFoot);
				break;
			case "RightFootEffectOverride":
				footEffect = EffectManager.AddEffect("Effects/MonsterSmallShockwave_PS", GetGroundPosition(rightFoot.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("FootDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage);
				CameraManager.AddShake(footEffect.transform.position, 200, new Vector3(0.2f * monsterData.scale, 1 * monsterData.scale, 0));
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackSecondary1", leftFoot, "MonsterSecondary");
				controller.Rumble(rumbleFoot);
				break;
			// Ranged hand events turn the hand damage script on at the start (aState true) and off
			// at the end. The sound file is picked by punchCounter.
			case "LeftHandDamage":
			case "RightHandDamage":
				damageSound = "PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "AttackPrimary" + punchCounter;
				damageOffset = new Vector3(0.2f * monsterData.scale, 1.7f * monsterData.scale, 0);
				if (anUpdate == "LeftHandDamage")
				{
					leftHandDamage.setDamage(aState, damageSound, "MonsterPrimary", 150, damageOffset);
				}
				else
				{
					rightHandDamage.setDamage(aState, damageSound, "MonsterPrimary", 150, damageOffset);
				}
				characterMotor.inputJump = true;
				break;
			case "EatThem":
				foreach (GameObject capturedCivilian in civilianData.capturedCivilians)
				{
					if (capturedCivilian != null)
					{
						Civilian civilian = capturedCivilian.GetComponent<Civilian>();
						if (civilian != null)
						{
							civilian.DestroyCivilian(true, gameObject, true);
						}
					}
				}
				// Eating heals 5% of max health, capped at max; for example max 400 and health 390
				// gives min(400, 410) = 400.
				float healthKicker = monsterData.maxHealth * 0.05f;
				monsterData.health = Mathf.Min(monsterData.maxHealth, monsterData.health + healthKicker);
				monsterData.healthAsPercentage = monsterData.health / monsterData.maxHealth;
				Scripts.audioManager.PlaySFX3D("Misc/Eat" + Random.Range(1, 4), jaw, "MonsterEat");
				Scripts.audioManager.PlaySFX3D("Misc/CivilianDeath" + Random.Range(1, 5), jaw, "MonsterEat");
				if (!monsterData.AI)
				{
					CharacterData monsterCharacterData = CharacterManager.GetCharacter(gameObject);
					monsterCharacterData.viewPortPanel.UpdateHealthBars();
					monsterCharacterData.viewPortPanel.ShowMonsterHealth();
				}
				break;
			case "ShootProjectile":
				Vector3 spawnProjectileDirection = Vector3.zero;
				Vector3 spawnProjectilePosition = jaw.transform.position;
				if (!monsterData.AI)
				{
					// The player aims at a point 700 units ahead of the camera. If the stored hit
					// is farther away than the camera is from the jaw, the player aims straight at
					// that hit instead. The AI uses its controller's target direction.
					spawnProjectileDirection = (monsterData.camera.transform.position + monsterData.camera.transform.forward * 700 - spawnProjectilePosition).normalized;
					if (storedHitData.result)
					{
						if (storedHitData.distance > (monsterData.camera.transform.position - spawnProjectilePosition).magnitude)
						{
							spawnProjectileDirection = (storedHitData.position - spawnProjectilePosition).normalized;
						}
					}
				}
				else
				{
					spawnProjectileDirection = controller.targetDirection;
				}
				ProjectileManager.AddProjectile(selectedSpecialAttack, spawnProjectilePosition, spawnProjectileDirection, gameObject, hitData, monsterData.scale);
				// ToxicBall adds six spread copies, so seven projectiles leave the jaw.
				if (selectedSpecialAttack == "ToxicBall")
				{
					for (int i = 0; i < 6; i++)
					{
						ProjectileManager.AddProjectile(selectedSpecialAttack, spawnProjectilePosition, ProjectileManager.SpreadDirection(spawnProjectileDirection, 0.6f), gameObject, hitData, monsterData.scale);
					}
				}
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Spit", jaw, "MonsterSpit");
				switch (selectedSpecialAttack)
				{
					case "FireBall":
						Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/FlameBurstExplode", jaw, "MonsterShoot");
						break;
					case "ToxicBall":
						Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Taunt", jaw, "MonsterShoot");
						break;
					case "EnergyBall":
						Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/ElectricityBurstExplode", jaw, "MonsterShoot");
						break;
				}
				controller.Rumble(rumbleProjectile);
				break;
			case "Burst":
				footEffect = EffectManager.AddEffect("Effects/" + selectedSpecialAttack + "_PS", gameObject.transform.position);
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				// FlameBurst and ShockwaveBurst damage everything except layer 11; any other burst
				// only hits layers 15 and 16.
				switch (selectedSpecialAttack)
				{
					case "FlameBurst":
						areaDamage = AreaDamageManager.AddAreaDamage(selectedSpecialAttack, gameObject.transform.position, gameObject, footEffect.transform.GetChild(0).gameObject);
						areaDamage.ExcludeLayer(11);
						break;
					case "ShockwaveBurst":
						areaDamage = AreaDamageManager.AddAreaDamage(selectedSpecialAttack, gameObject.transform.position, gameObject, footEffect.transform.GetChild(0).gameObject);
						areaDamage.ExcludeLayer(11);
						areaDamage = AreaDamageManager.AddAreaDamage(selectedSpecialAttack, gameObject.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
						areaDamage.ExcludeLayer(11);
						areaDamage = AreaDamageManager.AddAreaDamage(selectedSpecialAttack, gameObject.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
						areaDamage.ExcludeLayer(11);
						break;
					default:
						areaDamage = AreaDamageManager.AddAreaDamage(selectedSpecialAttack, gameObject.transform.position, gameObject, footEffect.transform.GetChild(0).gameObject);
						areaDamage.SetLayerMask(new List<int> { 15, 16 });
						break;
				}
				Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/" + selectedSpecialAttack + "Explode", gameObject, "MonsterBurst");
				CameraManager.AddShake(footEffect.transform.position, 200, 5 * monsterData.scale);
				// Any running rumble is stopped before the burst rumble starts.
				controller.StopRumble();
				controller.Rumble(rumbleBurst);
				break;
			case "BurstOff":
				burstEffect = false;
				UpdateMaterialSettings(new Color(0, 0, 0, 1), 0, 1, 0);
				break;
			case "Fart":
				// The start switches to FART, loads fresh fart settings and parents the cloud to
				// the pelvis. The end stops the particles and moves the cloud to the explosion
				// holder, where it destroys itself when done, then resets the data.
				if (aState)
				{
					Vector3 fartPosition = gameObject.transform.position;
					monsterStateMachine.state = MonsterStateMachine.State.FART;
					fartData = new MonsterFartData();
					fartData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["SpecialAttacks"].d["Fart"].d, "Fart", fartData) as MonsterFartData;
					fartData.fartActive = true;
					fartData.effect = EffectManager.AddEffect("Effects/MonsterFart_PS", fartPosition);
					EffectManager.ScaleEffect(fartData.effect, monsterData.scale);
					fartData.effect.transform.parent = pelvis.transform;
					fartData.effect.transform.Reset();
					fartData.effect.transform.GetChild(1).gameObject.AddComponent<MonsterFartAttack>().Initialize(gameObject);
					Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/Fart", gameObject, "MonsterFart");
					controller.Rumble(rumbleFart);
				}
				else
				{
					fartData.effect.StopInChildren();
					fartData.effect.transform.parent = ExplosionManager.explosionHolder.transform;
					fartData.effect.AddComponent<DestroyOnParticlesDone>().Initialize();
					fartData = new MonsterFartData();
				}
				break;
			case "Minions":
				break;
			case "TailDamage":
				damageSound = "PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Smash";
				damageOffset = new Vector3(1.5f * monsterData.scale, 1.5f * monsterData.scale, 0);
				tailDamage.setDamage(aState, damageSound, "MonsterPrimary", 150, damageOffset);
				break;
			// Each hand gets a large shockwave with three rings at damage × 0.5 × 0.3333, so the
			// six rings add up to about the base damage.
			case "DoubleSmash":
				footEffect = EffectManager.AddEffect("Effects/MonsterLargeShockwave_PS", GetGroundPosition(leftHand.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				footEffect = EffectManager.AddEffect("Effects/MonsterLargeShockwave_PS", GetGroundPosition(rightHand.transform.position));
				EffectManager.ScaleEffect(footEffect, monsterData.scale);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(1).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(2).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				areaDamage = AreaDamageManager.AddAreaDamage("DoubleSmashDamage", footEffect.transform.position, gameObject, footEffect.transform.GetChild(3).gameObject);
				areaDamage.ResetDamage(damage * 0.5f * 0.3333f);
				Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Smash", gameObject, "MonsterSecondaryLarge");
				CameraManager.AddShake(gameObject.transform.position, 250, new Vector3(0.4f * monsterData.scale, 0.9f * monsterData.scale, 0));
				controller.Rumble(rumbleStompBoth);
				break;
			case "DeathEffect":
				Scripts.audioManager.PlaySFX3D("Effects/Collapse1", gameObject, "MonsterDie");
				CameraManager.AddShake(gameObject.transform.position, 200, new Vector3(0.6f * monsterData.scale, 2 * monsterData.scale, 0), 0.9f);
				// Rumble goes to the monster's controller, the first man's controller or both,
				// depending on the mission type.
				switch (MissionManager.missionData.type)
				{
					case MissionData.Types.Monster:
						controller.ForceRumble(rumbleLand);
						break;
					case MissionData.Types.Man:
						CharacterManager.men[0].controller.Rumble(rumbleLand);
						break;
					case MissionData.Types.LocalMultiplayer:
						controller.ForceRumble(rumbleLand);
						CharacterManager.men[0].controller.Rumble(rumbleLand);
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Casts down from 10 units above the position against layer 0 and returns a point 1 unit above
	/// the hit. With no hit the input position is returned unchanged. It overwrites the shared ray
	/// fields used by Update.
	/// </summary>
	public Vector3 GetGroundPosition(Vector3 aPosition)
	{
		ray = new Ray(aPosition + new Vector3(0, 10, 0), Vector3.down);
		hitResult = Physics.Raycast(ray, out rayCastHit, 1000, groundLayer);
		if (hitResult)
		{
			return rayCastHit.point + new Vector3(0, 1, 0);
		}
		return aPosition;
	}

	/// <summary>
	/// Returns false and changes nothing if this power-up is already active. Otherwise it ends any
	/// other power-up, loads fresh settings and applies the new one. AI power-ups last half as
	/// long. Only Shield, Rage and Invisible set the powerUp enum and its effects.
	/// </summary>
	public bool ActivatePowerUp(string aPowerUp)
	{
		if (powerUpData.powerUp.ToString() == aPowerUp)
		{
			return false;
		}
		if (powerUpData.powerUp != MonsterPowerUpData.PowerUp.None)
		{
			DeactivatePowerUp();
		}
		powerUpData = new MonsterPowerUpData();
		powerUpData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["SpecialAttacks"].d[aPowerUp].d, aPowerUp, powerUpData) as MonsterPowerUpData;
		powerUpData.powerUpActive = true;
		if (monsterData.AI)
		{
			powerUpData.duration *= 0.5f;
		}
		switch (aPowerUp)
		{
			case "Shield":
				powerUpData.powerUp = MonsterPowerUpData.PowerUp.Shield;
				SetPowerUpMaterialSettings();
				powerUpSound = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/Shield", gameObject, "MonsterPowerUp");
				Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/ShieldActivate", gameObject, "MonsterPowerUpActivate");
				break;
			case "Rage":
				powerUpData.powerUp = MonsterPowerUpData.PowerUp.Rage;
				monsterStateMachine.SetRageAnimationSpeed(true);
				damageMultiplier = powerUpData.damageMultiplier;
				// Rage pushes its multiplier into the hand and tail damage scripts as well as the
				// frame-event damage.
				rightHandDamage.setDamageMultiplier(damageMultiplier);
				leftHandDamage.setDamageMultiplier(damageMultiplier);
				if (tailDamage != null)
				{
					tailDamage.setDamageMultiplier(damageMultiplier);
				}
				SetPowerUpMaterialSettings();
				powerUpSound = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/Rage", gameObject, "MonsterPowerUp");
				Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/RageActivate", gameObject, "MonsterPowerUpActivate");
				CivilianManager.bloodRain = true;
				break;
			case "Invisible":
				powerUpData.powerUp = MonsterPowerUpData.PowerUp.Invisible;
				UnitManager.SetUnitsActive(false);
				SetPowerUpMaterialSettings();
				powerUpSound = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/Invisible", gameObject, "MonsterPowerUp");
				Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/InvisibleActivate", gameObject, "MonsterPowerUpActivate");
				break;
		}
		return true;
	}

	/// <summary>
	/// Undoes what the active power-up changed (damage multipliers, rage speed, unit activity,
	/// invisible materials, sounds), then drops the data and restores the normal material look.
	/// </summary>
	void DeactivatePowerUp()
	{
		switch (powerUpData.powerUp)
		{
			case MonsterPowerUpData.PowerUp.Shield:
				if (!monsterData.AI)
				{
					Scripts.audioManager.StopSFX("Shield");
				}
				break;
			case MonsterPowerUpData.PowerUp.Rage:
				damageMultiplier = 1f;
				monsterStateMachine.SetRageAnimationSpeed(false);
				rightHandDamage.setDamageMultiplier(damageMultiplier);
				leftHandDamage.setDamageMultiplier(damageMultiplier);
				if (tailDamage != null)
				{
					tailDamage.setDamageMultiplier(damageMultiplier);
				}
				if (!monsterData.AI)
				{
					Scripts.audioManager.StopSFX("Rage");
				}
				CivilianManager.bloodRain = false;
				break;
			case MonsterPowerUpData.PowerUp.Invisible:
				UnitManager.SetUnitsActive(true);
				SetInvisibleMaterial(false);
				if (!monsterData.AI)
				{
					Scripts.audioManager.StopSFX("Invisible");
				}
				break;
		}
		powerUpSound.Destroy();
		powerUpData = new MonsterPowerUpData();
		UpdateMaterialSettings(new Color(0, 0, 0, 1), 0, 1, 0);
	}

	/// <summary>
	/// Counts the duration down with the frame time; at zero or below the power-up ends.
	/// </summary>
	void UpdatePowerUp()
	{
		powerUpData.duration -= deltaTime;
		if (powerUpData.duration <= 0)
		{
			DeactivatePowerUp();
		}
	}

	/// <summary>
	/// Shield gives a green rim and Rage a red rim at power 3. Invisible gives a half-transparent
	/// blue rim, alpha 0 with cutoff 1, and swaps in the invisible material.
	/// </summary>
	public void SetPowerUpMaterialSettings()
	{
		switch (powerUpData.powerUp)
		{
			case MonsterPowerUpData.PowerUp.Shield:
				UpdateMaterialSettings(new Color(0, 1, 0, 1), 3, 1, 0);
				break;
			case MonsterPowerUpData.PowerUp.Rage:
				UpdateMaterialSettings(new Color(1, 0, 0, 1), 3, 1, 0);
				break;
			case MonsterPowerUpData.PowerUp.Invisible:
				UpdateMaterialSettings(new Color(0, 0, 1, 0.5f), 1, 0, 1);
				SetInvisibleMaterial(true);
				break;
		}
	}

	/// <summary>
	/// Writes to the shared materials, so the change shows on every body part using them.
	/// </summary>
	public void UpdateMaterialSettings(Color aRimColor, float aRimPower, float anAlpha, float anAlphaCutOff)
	{
		foreach (Material material in uniqueMaterials)
		{
			material.SetColor("_RimColor", aRimColor);
			material.SetFloat("_RimPower", aRimPower);
			material.SetFloat("_Alpha", anAlpha);
			material.SetFloat("Alpha cutoff", anAlphaCutOff);
		}
	}

	/// <summary>
	/// Only enabled renderers change, so the hidden helper meshes stay hidden. Turning on records
	/// the current material for any renderer not yet in the table. Turning off restores index 0 for
	/// renderers that are in the table.
	/// </summary>
	void SetInvisibleMaterial(bool aState)
	{
		MeshRenderer[] bodyParts = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer bodyPart in bodyParts)
		{
			if (bodyPart.enabled)
			{
				if (aState)
				{
					if (!bodyPartsMaterials.ContainsKey(bodyPart.gameObject))
					{
						bodyPartsMaterials[bodyPart.gameObject] = new List<Material> { bodyPart.sharedMaterial };
					}
					bodyPart.sharedMaterial = invisibleMaterial;
				}
				else if (bodyPartsMaterials.ContainsKey(bodyPart.gameObject))
				{
					bodyPart.sharedMaterial = bodyPartsMaterials[bodyPart.gameObject][0];
				}
			}
		}
	}

	/// <summary>
	/// Splashes at the surface and creates the wake effect that UpdateWater keeps at the monster's
	/// surface point.
	/// </summary>
	void UnderWater()
	{
		waterSplash = EffectManager.AddEffect("Effects/MonsterWaterSplashBig_PS", gameObject.transform.position.Flatten(0));
		EffectManager.ScaleEffect(waterSplash, monsterData.scale);
		Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", gameObject, "MonsterLand");
		waterWakes = Loader.LoadGameObject("Effects/WaterWakesLarge_PS");
		underWater = true;
	}

	/// <summary>
	/// The wake stops emitting and destroys itself once its particles finish.
	/// </summary>
	void AboveWater()
	{
		if (waterWakes != null)
		{
			waterWakes.StopInChildren();
			waterWakes.AddComponent<DestroyOnParticlesDone>().Initialize();
		}
		underWater = false;
	}

	void UpdateWater()
	{
		waterWakes.transform.position = gameObject.transform.position.Flatten(0);
	}

	/// <summary>
	/// Player camera step, run from Initialize and each Update. During a dash it only records the
	/// target and distance. Otherwise it sets the FOV from the camera pitch: looking down 0–30°
	/// adds up to 10, and looking up 290–360° removes up to 5 and moves the offsets. Zoom forces
	/// FOV 20 and halves mouse sensitivity. It then sets the aim ray used by Update.
	/// </summary>
	void UpdatePlayerCamera()
	{
		cameraTarget = monsterData.cameraScript.follow.cameraTarget;
		distanceToCamera = (monsterData.camera.transform.position - gameObject.transform.position).magnitude;
		if (dashAttackActive)
		{
			return;
		}
		sourceFov = monsterData.cameraScript.follow.sourceFov;
		currentFov = monsterData.cameraScript.follow.fov;
		targetFov = monsterData.cameraScript.follow.fov;
		float xAngle = cameraTarget.transform.rotation.eulerAngles.x;
		float multiplier = 0;
		if (xAngle >= 0 && xAngle <= 30)
		{
			// For example a pitch of 15° gives a multiplier of 0.5 and a target FOV of source + 5.
			multiplier = Mathf.Min(1, xAngle / 30);
			targetFov = sourceFov + 10 * multiplier;
		}
		else if (xAngle > 290 && xAngle <= 360)
		{
			// For example 325° gives 1 - 35/70 = 0.5, so the target FOV is source - 2.5, and
			// Mutant's target offset y becomes (50 - 7.5) × scale.
			multiplier = 1 - (xAngle - 290) / 70;
			targetFov = sourceFov - 5 * multiplier;
			CameraSettingsFollow settingsFollow = monsterData.cameraScript.follow;
			settingsFollow.lookAtOffset = settingsFollow.sourceLookAtOffset * monsterData.scale;
			settingsFollow.targetOffset = settingsFollow.sourceTargetOffset * monsterData.scale;
			settingsFollow.positionOffset = settingsFollow.sourcePositionOffset * monsterData.scale;
			switch (monsterData.skeleton)
			{
				case "Mutant":
					settingsFollow.targetOffset.y = (50 - 15 * multiplier) * monsterData.scale;
					settingsFollow.positionOffset.z = (80 + 20 * multiplier) * monsterData.scale;
					break;
				case "Zilla":
					settingsFollow.positionOffset.z = (80 - 10 * multiplier) * monsterData.scale;
					settingsFollow.targetOffset.y = (40 - 10 * multiplier) * monsterData.scale;
					break;
				case "Kong":
					settingsFollow.positionOffset.z = (80 - 10 * multiplier) * monsterData.scale;
					settingsFollow.targetOffset.y = (45 - 15 * multiplier) * monsterData.scale;
					break;
			}
		}
		if (controller.zoom)
		{
			monsterData.cameraScript.mouseSettings.mouseSensitivity = new Vector2(1, 1);
		}
		else
		{
			monsterData.cameraScript.mouseSettings.mouseSensitivity = new Vector2(2, 2);
		}
		targetFov = controller.zoom ? 20f : targetFov;
		// Each frame moves 70% of the way from the current FOV to the target.
		monsterData.cameraScript.follow.fov = Mathf.Lerp(currentFov, targetFov, 0.7f);
		CameraManager.SetInvertMouse(monsterData.camera, GameData.invertMouseMonster);
		monsterData.cameraScript.mouseSettings.xInput = controller.horViewAxis;
		monsterData.cameraScript.mouseSettings.yInput = controller.verViewAxis;
		rayPosition = monsterData.camera.transform.position;
		rayDirection = monsterData.camera.transform.forward;
		if (useCalculatedCameraDirection)
		{
			rayPosition = monsterData.cameraScript.follow.cameraPosition.transform.position;
			rayDirection = monsterData.cameraScript.follow.cameraDirectionFromHelpers;
		}
		// Focus uses whichever raycast ran last (the previous aim ray or a ground ray), or 1000 on
		// a miss.
		float rayDistance = hitResult ? rayCastHit.distance : 1000;
		if (!monsterEndGameActive && !MissionManager.missionDone)
		{
			CameraManager.SetFocusDistance(rayDistance, 0.1f, monsterData.camera);
		}
	}

	/// <summary>
	/// Third person shows head and jaw and, for Zilla, the neck. First person writes the head's
	/// name into the shared camera settings before applying them, aligns the camera target with the
	/// body and hides those meshes so they do not block the view.
	/// </summary>
	public void ToggleCamera()
	{
		if (!monsterData.fpsCamera)
		{
			string settingsLabel = "ThirdPerson" + monsterData.skeleton;
			CameraManager.UpdateSettings(monsterData.camera, settingsLabel, gameObject);
			monsterData.camera.GetComponent<Camera>().nearClipPlane = 1;
			head.GetComponent<MeshRenderer>().enabled = true;
			jaw.GetComponent<MeshRenderer>().enabled = true;
			if (monsterData.skeleton == "Zilla")
			{
				neck.GetComponent<MeshRenderer>().enabled = true;
			}
		}
		else
		{
			string settingsLabel = "FirstPerson" + monsterData.skeleton;
			Data.Shared["Cameras"].d[settingsLabel].d["targetName"].s = head.gameObject.name;
			CameraManager.UpdateSettings(monsterData.camera, settingsLabel, head.gameObject);
			monsterData.camera.GetComponent<Camera>().nearClipPlane = 1;
			monsterData.cameraScript.follow.cameraTarget.transform.rotation = gameObject.transform.rotation;
			head.GetComponent<MeshRenderer>().enabled = false;
			jaw.GetComponent<MeshRenderer>().enabled = false;
			if (monsterData.skeleton == "Zilla")
			{
				neck.GetComponent<MeshRenderer>().enabled = false;
			}
		}
		GameData.thirdPersonCamera = monsterData.fpsCamera;
	}

	/// <summary>
	/// Ends every active power-up, fart, death ray and minion effect, then restores the normal
	/// material look.
	/// </summary>
	public void CleanUpMonsterEffects()
	{
		if (powerUpData.powerUpActive)
		{
			DeactivatePowerUp();
		}
		if (fartData.fartActive)
		{
			fartData.Destroy();
		}
		if (deathRayData.deathRayActive)
		{
			deathRayData.Destroy();
		}
		if (minionData.minionActive)
		{
			minionData.Destroy();
		}
		UpdateMaterialSettings(new Color(0, 0, 0, 1), 0, 1, 0);
	}

	/// <summary>
	/// Returns false only while Shield is active; a dying or dead monster returns true and takes
	/// nothing. Outside the burst states a listed body part flashes for 0.08 s. Health is clamped
	/// at 0; for example 100 health with max 200 and 30 damage gives 70 (0.35). Zero health gives
	/// HIT_DIE. Damage of 10 or more while idle, walking or roaring gives HIT_PAIN.
	/// </summary>
	public bool Damage(GameObject aHitObject, ProjectileData aProjectileData)
	{
		MonsterStateMachine.State state = monsterStateMachine.state;
		if (powerUpData.powerUpActive && powerUpData.powerUp == MonsterPowerUpData.PowerUp.Shield)
		{
			return false;
		}
		if (state == MonsterStateMachine.State.DIE || state == MonsterStateMachine.State.DEATH)
		{
			return true;
		}
		if (state != MonsterStateMachine.State.START_BURST && state != MonsterStateMachine.State.BURST && bodyParts.Contains(aHitObject))
		{
			GameObject key = aHitObject;
			key.GetComponent<Renderer>().sharedMaterial = bodyPartsMaterials[key][1];
			hitBodyParts[key] = 0.08f;
		}
		monsterData.health = Mathf.Max(0, monsterData.health - aProjectileData.damage);
		monsterData.healthAsPercentage = monsterData.health / monsterData.maxHealth;
		if (monsterData.health <= 0)
		{
			monsterStateMachine.state = MonsterStateMachine.State.HIT_DIE;
		}
		else
		{
			if (state == MonsterStateMachine.State.IDLE || state == MonsterStateMachine.State.WALK || state == MonsterStateMachine.State.ROAR)
			{
				if (aProjectileData.damage >= 10)
				{
					monsterStateMachine.state = MonsterStateMachine.State.HIT_PAIN;
				}
			}
			if (!monsterData.AI)
			{
				if (viewportPanel.gameObject.activeSelf)
				{
					viewportPanel.MonsterHit(Mathf.RoundToInt(aProjectileData.damage));
				}
			}
			else
			{
				controller.UpdateMonsterThreat(aProjectileData);
			}
		}
		return true;
	}

	/// <summary>
	/// Deals exactly the current health to the head, which leads to HIT_DIE unless Shield is
	/// active.
	/// </summary>
	public void KillCheat()
	{
		ProjectileData projectileData = new ProjectileData();
		projectileData.damage = monsterData.health;
		Damage(head, projectileData);
	}

	/// <summary>
	/// Flashes the part with an emissive material; Update puts back its normal material after the
	/// same 0.08 s as a hit flash.
	/// </summary>
	public void SetLightningTest(GameObject bodyPart)
	{
		bodyPart.GetComponent<Renderer>().sharedMaterial = Loader.LoadMaterial("Effects/EmissiveWhite_Material");
		hitBodyParts[bodyPart] = 0.08f;
	}

	/// <summary>
	/// Stops movement, fades a player's view, then puts the monster back on its spawn point in
	/// RESET_IDLE.
	/// </summary>
	public void Respawn()
	{
		ResetMovement();
		if (!monsterData.AI)
		{
			viewportPanel.Fade();
		}
		ResetMonsterOnSpawnLocation();
	}

	void ResetMonsterOnSpawnLocation()
	{
		ResetMonsterOnSpawnLocation(false);
	}

	/// <summary>
	/// Places the monster just above the spawn point by the capsule skin width plus 0.002. The
	/// first fall adds 325 for a player or 200 × scale for the AI (300 at scale 1.5) and starts in
	/// FALL; later respawns start in RESET_IDLE.
	/// </summary>
	void ResetMonsterOnSpawnLocation(bool aFirstFall)
	{
		float spawnHeight = characterController.skinWidth + 0.002f;
		if (aFirstFall)
		{
			spawnHeight += monsterData.AI ? 200 * monsterData.scale : 325;
		}
		gameObject.transform.position = spawnData.position + new Vector3(0, spawnHeight, 0);
		gameObject.transform.rotation = spawnData.rotation;
		if (aFirstFall)
		{
			monsterStateMachine.state = MonsterStateMachine.State.FALL;
		}
		else
		{
			monsterStateMachine.state = MonsterStateMachine.State.RESET_IDLE;
		}
		if (!monsterData.AI)
		{
			monsterData.cameraScript.ResetNonParentedRotation();
		}
	}

	void InsideWorld()
	{
		insideWorld = worldBounds.Contains(gameObject.transform.position);
	}

	/// <summary>
	/// Always clears the motor input. Only when the mission is done and the monster is alive does
	/// it also go INACTIVE with idle animation, an empty event queue and a 0.1 s crossfade.
	/// </summary>
	public void ResetMovement()
	{
		characterMotor.inputMoveDirection = Vector3.zero;
		if (MissionManager.missionDone && !monsterData.dead)
		{
			monsterStateMachine.state = MonsterStateMachine.State.INACTIVE;
			currentAnimation = monsterData.skeleton + "Idle_Animation";
			currentAnimationData = new List<string>();
			monsterObject.GetComponent<Animation>().CrossFade(currentAnimation, 0.1f);
		}
	}

	/// <summary>
	/// Stops movement, resets the controller, then clears all special-attack effects and material
	/// changes.
	/// </summary>
	public void Reset()
	{
		ResetMovement();
		controller.Reset();
		CleanUpMonsterEffects();
	}

	public void ActivateEndGame()
	{
		monsterEndGame = gameObject.AddComponent<MonsterEndGame>();
		monsterEndGame.Initialize(this);
	}

	/// <summary>
	/// The materials are shared, so their normal look is restored before the object is destroyed;
	/// otherwise the rim and alpha settings would stay on them.
	/// </summary>
	public void Destroy()
	{
		UpdateMaterialSettings(new Color(0, 0, 0, 1), 0, 1, 0);
		Destroy(gameObject);
	}
}
