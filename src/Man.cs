/*
 * Sets up and runs a player character in Unity. Initialize must run first: it adds the
 * CharacterController, CharacterMotor and input controller, attaches effects, the parachute and
 * the weapon, loads the inventory and places the man at his spawn. After that, Update reads the
 * input controller every frame to drive the jetpack, camera, aim raycast, weapon, unit or flag
 * placement, vehicle entry, water state and world bounds. FixedUpdate turns input and jetpack
 * state into CharacterMotor velocity and ticks the state machine. LateUpdate aims the arm and
 * stores the muzzle position that the next Update fires from. Damage, Die and Respawn work through
 * ManData and ManStateMachine.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class Man : MonoBehaviour
{
    /// <summary>
    /// Update copies this into controller.enabled on every unpaused frame, so it is the master
    /// switch for player input.
    /// </summary>
    public bool allowInput = false;
    /// <summary>
    /// Gate for jetpack use. It clears when fuel reaches 0 and only sets again once fuel is back to
    /// 3 or more, so an empty jetpack cannot flicker on and off.
    /// </summary>
    private bool jetpackActive = true;
    /// <summary>
    /// Smoke systems from both jetpack dummies. SetJetpack and ResetMovement toggle their emission
    /// together.
    /// </summary>
    private List<ParticleSystem> jetPackParticles = new List<ParticleSystem>();
    /// <summary>
    /// Burst effect roots, played once for each double-tap burst in FixedUpdate.
    /// </summary>
    private List<GameObject> jetPackBurstParticles = new List<GameObject>();
    /// <summary>
    /// Multiplies the max speeds set in Update. Armor sets it from its data, and DeactivatePowerUp
    /// returns it to 1.
    /// </summary>
    private float speedMultiplier = 1f;

    public string type;
    public ManData manData;
    public ManUnitData manUnitData;
    public ManInventory manInventory;
    [HideInInspector]
    public ManEndGame manEndGame;

    /// <summary>
    /// When true, Update uses the aim point to plant a flag instead of placing inventory units.
    /// </summary>
    [ReadOnly]
    public bool manEndGameActive = false;

    private SpawnData spawnData;

    [HideInInspector]
    public CharacterData characterData;
    [HideInInspector]
    public CharacterController characterController;
    [HideInInspector]
    public CharacterMotor characterMotor;
    [HideInInspector]
    public ManInputController controller;
    [HideInInspector]
    public ViewportPanel viewportPanel;

    [HideInInspector]
    public GameObject manObject;
    /// <summary>
    /// Head renderer, hidden in first person together with bodyPartsToHide.
    /// </summary>
    private GameObject head;
    [HideInInspector]
    public GameObject headBone;
    [HideInInspector]
    public GameObject bodyBone;
    [HideInInspector]
    public GameObject rightArmBone;
    /// <summary>
    /// Renderers of whichever hat, cap, hair or tail parts this prefab actually has. Parts that are
    /// missing are simply not in the list.
    /// </summary>
    private List<MeshRenderer> bodyPartsToHide;

    public ManStateMachine manStateMachine;

    /// <summary>
    /// Returned by weapon.Initialize. LateUpdate copies its position into muzzleFlashPosition.
    /// </summary>
    private GameObject muzzleFlashDummy;
    private GameObject originalWeapon;
    internal GameObject weaponBone;
    public ManWeaponData weapon;

    /// <summary>
    /// True while the jetpack button is held and fuel allows it. FixedUpdate adds lift while it is
    /// set.
    /// </summary>
    public bool jetpackOn = false;
    private SFX3DData jetpackSound;

    private GameObject parachute;
    [HideInInspector]
    public bool parachuteOn = false;
    /// <summary>
    /// Smoothed parachute tilt angles. Update eases them toward the stick input.
    /// </summary>
    [HideInInspector]
    public float parachuteX = 0f;
    [HideInInspector]
    public float parachuteY = 0f;
    [HideInInspector]
    public float parachuteZ = 0f;

    private enum PowerUp
    {
        NONE,
        ARMOR
    }

    private PowerUp powerUp;
    private Dictionary<string, DicEntry> powerUpData;
    private bool powerUpActive = false;
    /// <summary>
    /// Seconds left on the active power-up. UpdatePowerUp counts it down and deactivates the
    /// power-up at 0.
    /// </summary>
    private float powerUpDuration = 0f;

    /// <summary>
    /// When false, LateUpdate neither aims the arm nor updates the muzzle position.
    /// </summary>
    public bool updateGun = true;
    /// <summary>
    /// Recomputed every Update. It is true only when the current aim hit allows placing the
    /// selected unit or flag.
    /// </summary>
    public bool canBuild = false;

    /// <summary>
    /// Set by InsideWorld each frame. While it is false, Update forces AboveWater and then Respawn.
    /// </summary>
    public bool insideWorld = true;
    private bool underWater = false;
    private GameObject waterWakes;
    private GameObject waterSplash;

    private GameObject shimmering;

    /// <summary>
    /// Ground renderer bounds, stretched vertically in Initialize so that height alone rarely
    /// counts as leaving the world.
    /// </summary>
    private Bounds worldBounds;

    /// <summary>
    /// Aim results are public so other scripts can read the current ray, hit and target.
    /// </summary>
    public HitData hitData;
    public Ray ray;
    public bool hitResult;
    public RaycastHit rayCastHit;
    public GameObject currentObjectUnderMouse;
    public Vector3 muzzleFlashPosition;

    /// <summary>
    /// Short downward ray used to scale camera shake by height above ground.
    /// </summary>
    private Ray groundRay;
    private bool groundHitResult;
    private RaycastHit groundRayCastHit;

    /// <summary>
    /// Base shake value, captured in ToggleCamera after camera settings are applied. Update scales
    /// it by ground distance.
    /// </summary>
    private float shakeMultiplier;

    private LayerMask layerMask = ProjectileManager.projectileLayerMask;

    /// <summary>
    /// Last projectile passed to Damage. SetRagdoll(true) reads its direction and strength to push
    /// the ragdoll.
    /// </summary>
    private ProjectileData lastProjectileData;

    private GameObject cameraRef;
    [HideInInspector]
    public bool useCalculatedCameraDirection = false;

    private Material manMaterial;
    private Material armorMaterial;

    /// <summary>
    /// Double-tap detection. lastClickTime is refreshed on every frame the jetpack button is down,
    /// so a burst needs a release and a new press within catchTime. Example: held until t=1.00,
    /// pressed again at t=1.10; 0.10 &lt; 0.15 and previousClick is false, so a burst fires.
    /// </summary>
    private float lastClickTime = 0f;
    private float catchTime =  0.15f;
    private bool previousClick = false;

    /// <summary>
    /// Burst handoff: Update sets jetpackBurst, FixedUpdate turns fuel into burstAmount and starts
    /// the 0.07 s delay, and Update applies burstAmount as vertical speed once the delay reaches 0.
    /// </summary>
    private bool jetpackBurst = false;
    private float burstAmount = 0f;
    private float jetpackBurstDelay = 0f;

    private SFX3DData jetpackLoop;

    private GameObject scubaGear;
    /// <summary>
    /// Collected once in Initialize. UpdateMaterial swaps the material on the enabled renderers in
    /// this array only.
    /// </summary>
    private MeshRenderer[] manMeshRenderers;

    /// <summary>
    /// Renderer to shared-materials map, built by SetupMaterialAnimation and faded in by
    /// MaterialAnimation.
    /// </summary>
    private Dictionary<Renderer, Material[]> animationMeshRenderers = new Dictionary<Renderer, Material[]>();
    public Material animatedMaterial;
    /// <summary>
    /// Fade-in control. Nothing changes until animationHold runs out, then alpha rises over
    /// animationDuration seconds.
    /// </summary>
    public bool materialAnimation = true;
    public float animationTimer = 0f;
    public float animationHold = 4.5f;
    public float animationDuration = 1f;

    /// <summary>
    /// Frame time cached by Update and used by MaterialAnimation and UpdatePowerUp. It is 0 until
    /// the first Update.
    /// </summary>
    private float deltaTime = 0f;

    /// <summary>
    /// Builds the whole character and must run once before the Unity callbacks, which dereference
    /// controller, manData, characterMotor and the bones without checks. Several steps depend on
    /// order: the weapon must exist before SetupMaterialAnimation, and spawnData before
    /// ResetManOnSpawnLocation.
    /// </summary>
    public void Initialize(ManData aManData, CharacterManager.Controller aController, SpawnData aSpawnData)
    {
        manData = aManData;
        manUnitData = new ManUnitData();
        manInventory = new ManInventory();
        manData.godMode = GameData.godMode;

        // maxSpeed keeps the base speed because UnderWater overwrites speed with 5 and AboveWater
        // restores it from here.
        manData.maxSpeed = manData.speed;

        // Health and fuel are derived from upgrade counts, and their maxima are set to match.
        SetHealth();
        SetFuel();

        if (manData.AI)
        {
            gameObject.name = manData.prefab + "AI" + manData.player;
        }
        else
        {
            gameObject.name = manData.playerName;
        }
        // Man layer and DamageDynamic tag for the root. SetLayerRecursively later applies the same
        // layer to the model.
        gameObject.layer = LayerMask.NameToLayer("Man");
        gameObject.tag = "DamageDynamic";

        characterController = gameObject.AddComponent<CharacterController>();
        characterMotor = gameObject.AddComponent<CharacterMotor>();

        characterController.center = new Vector3(0f, 0.1f, 0f);
        characterController.slopeLimit = 45f;
        characterController.radius = 0.25f;
        characterController.height = 1.3f;

        // Huge accelerations make the motor reach its target speed almost at once. The max speeds
        // here are overwritten in every Update anyway.
        characterMotor.movement.maxGroundAcceleration = 1000000.0f;
        characterMotor.movement.maxAirAcceleration = 1000000.0f;
        characterMotor.movement.maxForwardSpeed = characterMotor.movement.maxBackwardsSpeed = characterMotor.movement.maxSidewaysSpeed = 13f;
        // Gravity 80 and max fall speed 40 are the normal values that AboveWater and
        // SetParachute(false) restore.
        characterMotor.movement.gravity = 80f;
        characterMotor.movement.maxFallSpeed = 40f;
        characterMotor.sliding.enabled = false;
        characterMotor.useFixedUpdate = false;
        characterMotor.jumping.baseHeight = manData.jumpHeight;
        characterMotor.jumping.extraHeight = 0f;

        // The input controller is created from the type name "ManUserInput" and stays disabled
        // until Update enables it from allowInput.
        controller = gameObject.AddComponent(System.Type.GetType("ManUserInput")) as ManInputController;
        controller.Initialize();
        controller.enabled = false;

        // Starts with child rigidbodies kinematic, colliders as triggers and animations running,
        // so the model is animated rather than simulated.
        SetRagdoll(false);

        // The model is assumed to be the first child. Bones and parts are then looked up by name
        // under it.
        manObject = gameObject.transform.GetChild(0).gameObject;
        manObject.SetLayerRecursively(LayerMask.NameToLayer("Man"));

        head = GenericFunctionsScript.FindChild(manObject, manData.prefab + "_Head");
        bodyPartsToHide = new List<MeshRenderer>();
        string[] partsToHide = { "Hat", "Cap", "Hair", "Tail"};
        foreach (string part in partsToHide)
        {
            GameObject partToHide = GenericFunctionsScript.FindChild(manObject, manData.prefab + "_" + part);
            if (partToHide != null)
            {
                bodyPartsToHide.Add(partToHide.GetComponent<MeshRenderer>());
            }
        }

        headBone = GenericFunctionsScript.FindChild(manObject, "ManHeadBone");
        bodyBone = GenericFunctionsScript.FindChild(manObject, "ManBodyBone");
        rightArmBone = GenericFunctionsScript.FindChild(manObject, "ManRightArmBone");

        manStateMachine = new ManStateMachine();
        manStateMachine.Initialize(this);

        GameObject effect = null;
        GameObject effectBurst = null;
        GameObject jetPackDummy = null;

        // Handles the two dummies Jetpack1_Dummy and Jetpack2_Dummy. Each gets a smoke effect with
        // emission off and a burst effect, both placed 0.1 below the dummy.
        for (int i = 1; i <= 2; i++)
        {
            jetPackDummy = GenericFunctionsScript.FindChild(manObject, "Jetpack" + i + "_Dummy");

            effect = Loader.LoadGameObject("Effects/JetPackSmoke_PS");
            effect.transform.parent = jetPackDummy.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.Translate(0f, -0.1f, 0f);
            var smokes = effect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem smoke in smokes)
            {
                var smokeEmission = smoke.emission;
                smokeEmission.enabled = false;
                jetPackParticles.Add(smoke);
            }

            effectBurst = Loader.LoadGameObject("Effects/JetPackBurst_PS");
            effectBurst.transform.parent = jetPackDummy.transform;
            effectBurst.transform.localPosition = Vector3.zero;
            effectBurst.transform.Translate(0f, -0.1f, 0f);
            jetPackBurstParticles.Add(effectBurst);
        }

        // Parachute hangs under the model, tilted 90 degrees, and stays hidden until
        // SetParachute(true).
        parachute = Loader.LoadGameObject("PickUps/Parachute_Prefab");
        parachute.transform.parent = manObject.transform;
        parachute.transform.Reset();
        parachute.transform.localPosition = new Vector3(0f, -0.15f, 0.7f);
        parachute.transform.localScale = Vector3.one;
        parachute.transform.Rotate(90f, 0f, 0f);
        parachute.SetActive(false);

        scubaGear = Loader.LoadGameObject("Man/ScubaGear_Prefab");
        scubaGear.transform.ResetToParent(head);
        scubaGear.SetActive(false);

        weaponBone = GenericFunctionsScript.FindChild(manObject, "ManWeaponBone");
        originalWeapon = GenericFunctionsScript.FindChild(manObject, manData.prefab + "_Weapon");
        // DestroyImmediate is used instead of Destroy so the prefab weapon is already gone when
        // GetComponentsInChildren runs on the next line. Destroy only removes it at the end of the
        // frame.
        DestroyImmediate(originalWeapon);

        manMeshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        // Both materials are found by prefab name, e.g. a prefab "X" uses "Man/X_Material" and
        // "Man/XArmor_Material".
        manMaterial = Loader.LoadMaterial("Man/" + manData.prefab + "_Material");
        armorMaterial = Loader.LoadMaterial("Man/" + manData.prefab + "Armor_Material");
        UpdateMaterial(manMaterial);

        // SetWeapon must run before SetupMaterialAnimation, which reads weapon.materialAnimation.
        SetWeapon("DefaultWeapon" + manData.weaponUpgrades, false);
        SetupMaterialAnimation();
        // deltaTime is still 0 here, so the 4.5 s hold is not reduced and the fade-in effectively
        // starts on the first Update.
        MaterialAnimation();

        // Local multiplayer reads a separate inventory dictionary from the one used otherwise.
        Dictionary<string, int> inventory = MissionManager.missionData.type == MissionData.Types.LocalMultiplayer ? GameData.localManInventory : GameData.manInventory;
        manInventory = GenericFunctionsScript.ParseDictionaryToClass(GenericFunctionsScript.ConvertStringIntDictionaryToDic(inventory), "", manInventory) as ManInventory;
        manInventory.Initialize();

        // In local multiplayer the men share a queue of split-screen units, refilled from settings
        // when it is empty. Each man takes and removes the first entry, so with [A, B] the first
        // man gets A, the second B, and a third refills the queue.
        if (MissionManager.missionData.type == MissionData.Types.LocalMultiplayer)
        {
            if (GameData.splitScreenUnits.Count == 0)
            {
                GameData.splitScreenUnits = ProfileManager.settingsData.splitscreenSettings.GetSplitScreenUnits();
            }
            ProfileManager.settingsData.splitscreenSettings.splitScreenUnit = GameData.splitScreenUnits[0];
            GameData.splitScreenUnits.RemoveAt(0);
            manInventory.UpdateInventoryListBySplitScreenUnit(ProfileManager.settingsData.splitscreenSettings.splitScreenUnit, ProfileManager.settingsData.splitscreenSettings.splitScreenUnitAmount);
        }

        shimmering = GameObject.Find("WaterShimmering_PS");

        // Human players start in third person. ToggleCamera applies the camera setting and
        // captures the base shake value.
        if (!manData.AI)
        {
            manData.fpsCamera = false;
            ToggleCamera();
        }

        MissionManager.missionData.men++;

        // Bounds.Expand adds the amount to the size, so for a 200 by 200 ground the height grows
        // by 400, i.e. 200 above and 200 below.
        worldBounds = GameObject.Find("WorldGround1").GetComponent<Renderer>().bounds;
        worldBounds.Expand(new Vector3(0f, worldBounds.size.x + worldBounds.size.z, 0f));

        spawnData = aSpawnData;
        ResetManOnSpawnLocation();

        // The root rigidbody is kinematic and has no gravity, so the CharacterController keeps
        // moving the body.
        manData.rigidBody = gameObject.AddComponent<Rigidbody>();
        manData.rigidBody.mass = 80f;
        manData.rigidBody.useGravity = false;
        manData.rigidBody.isKinematic = true;

        TargetManager.RegisterTarget(this.gameObject);

        Scripts.manScript = this;
    }

    /// <summary>
    /// OnEnable also runs when the component is added, before Initialize. With allowInput at its
    /// default of false it returns before touching the not-yet-created manUnitData.
    /// </summary>
    private void OnEnable()
    {
        if (!allowInput) { return; }
        manUnitData.isInVehicle = false;
    }

    private void FixedUpdate()
    {
        // The state machine advances even while paused or dead. Only the movement below is
        // skipped.
        manStateMachine.Update();
        if (Data.pause || manData.dead) { return; }

        if (controller.enabled)
        {
            // Axes are negated and rotated by the body's yaw only, so pitch never tilts movement.
            Vector3 v3 = new Vector3(-controller.horMoveAxis, 0f, -controller.verMoveAxis);
            characterMotor.inputMoveDirection = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f) * v3;

            Vector3 velocity = characterMotor.movement.velocity;
            // Jetpack lift adds 3 per fixed step until vertical speed reaches 15, then damps it by
            // 2% per step, so it hovers just above 15. Example: 14.7 becomes 17.7, then 17.35.
            if (jetpackOn)
            {
                characterMotor.grounded = false;
                if (velocity.y >= 15f)
                {
                    velocity.y = velocity.y * 0.98f;
                }
                else
                {
                    velocity += new Vector3(0f, 3f, 0f);
                }
                characterMotor.movement.velocity = velocity;
            }

            // A burst spends all remaining fuel. Example: fuel 20 gives burstAmount 100, applied
            // as vertical speed by Update after the 0.07 s delay.
            if (jetpackBurst)
            {
                characterMotor.grounded = false;
                burstAmount = manData.fuel * 5f;
                jetpackBurstDelay = 0.07f;
                manData.fuel = 0f;
                jetpackBurst = false;
                characterMotor.movement.velocity = velocity;

                Scripts.audioManager.PlaySFX("Weapons/RedBarrel");
                foreach (GameObject ps in jetPackBurstParticles)
                {
                    ps.PlayInChildren();
                }
            }
        }
    }

    private void Update()
    {
        // Pausing disables motor and controller. When unpaused, the controller is then enabled
        // only if allowInput is set.
        characterMotor.enabled = !Data.pause;
        controller.enabled = !Data.pause;

        if (Data.pause || manData.dead) { return; }
        controller.enabled = allowInput;

        deltaTime = Time.deltaTime;

        // The water surface is y = 0. At exactly 0 neither branch runs, and leaving the world
        // always counts as leaving the water.
        if (manObject.transform.position.y < 0f && !underWater && insideWorld)
        {
            UnderWater();
        }
        else if((manObject.transform.position.y > 0f && underWater) || !insideWorld)
        {
            AboveWater();
        }
        if (underWater) UpdateWater();
        if (powerUpActive) UpdatePowerUp();

        if (controller.enabled)
        {
            if (controller.jetpack)
            {
                if (Time.time - lastClickTime < catchTime && !previousClick)
                {
                    if (jetpackActive)
                    {
                        jetpackBurst = true;
                    }
                }
                else
                {

                }
                lastClickTime = Time.time;
            }
            previousClick = controller.jetpack;
        }

        // The delay is clamped at 0, so the exact comparison below works. The burst replaces
        // vertical velocity rather than adding to it.
        if (jetpackBurstDelay > 0f)
        {
            jetpackBurstDelay = Mathf.Max(0f, jetpackBurstDelay - deltaTime);
        }
        else if(jetpackBurstDelay == 0f && burstAmount > 0f)
        {
            Vector3 velocity = characterMotor.movement.velocity.SetY(burstAmount);
            characterMotor.movement.velocity = velocity;
            burstAmount = 0f;
        }

        // UpdatePlayerCamera runs before the raycast below, so its focus distance uses the
        // previous frame's hit. Its zoom halving of the view axes also slows the yaw rotation
        // further down.
        UpdatePlayerCamera();

        hitResult = false;
        cameraRef = manData.camera;
        Vector3 cameraForward = cameraRef.transform.forward;
        Vector3 cameraPosition = cameraRef.transform.position;
        // Optionally aims from the camera helper's computed position and direction instead of the
        // camera transform.
        if (useCalculatedCameraDirection)
        {
            cameraForward = cameraRef.GetComponent<CameraScript>().follow.cameraDirectionFromHelpers;
            cameraPosition = cameraRef.GetComponent<CameraScript>().follow.cameraPosition.transform.position;
        }
        if(manStateMachine.state != ManStateMachine.State.VICTORY)
        {
            gameObject.transform.Rotate(0f, controller.horViewAxis, 0f);
        }

        // Max speed is recomputed every frame. Example: speed 10, jetpack multiplier 1.5 and armor
        // multiplier 0.8 give 12 while flying and 8 on foot.
        if (controller.jetpack && jetpackActive)
        {
            if (!jetpackOn) SetJetpack(true);
            jetpackOn = true;
            characterMotor.movement.maxForwardSpeed = characterMotor.movement.maxBackwardsSpeed = characterMotor.movement.maxSidewaysSpeed = manData.speed * manData.speedJetpackMultiplier * speedMultiplier;
        }
        else
        {
            if (jetpackOn) SetJetpack(false);
            jetpackOn = false;
            characterMotor.movement.maxForwardSpeed = characterMotor.movement.maxBackwardsSpeed = characterMotor.movement.maxSidewaysSpeed = manData.speed * speedMultiplier;
        }

        // Fuel drains at 10 per second while flying and refills at 7 per second up to maxFuel. It
        // can dip below 0, so the percentage is clamped. From empty it takes about 0.43 s to reach
        // the 3 that re-enables the jetpack.
        if (jetpackOn && !manData.unlimitedFuel)
        {
            manData.fuel = manData.fuel - 10f * deltaTime;
        }
        else
        {
            manData.fuel = Mathf.Min(manData.fuel + 7f * deltaTime, manData.maxFuel);
        }
        manData.fuelAsPercentage = Mathf.Max(0f, manData.fuel / manData.maxFuel);
        if (manData.fuel <= 0f)
        {
            jetpackActive = false;
        }
        else if (manData.fuel >= 3f)
        {
            jetpackActive = true;
        }

        // The tilt is rebuilt from -90 on X every frame before Rotate, so it does not accumulate.
        // The angles move 10% per frame toward -10 degrees times the stick axis.
        if (parachuteOn)
        {
            manObject.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
            parachuteX = Mathf.Lerp(parachuteX, -10f * controller.verMoveAxis, 0.1f);
            parachuteY = Mathf.Lerp(parachuteY, -10f * controller.horMoveAxis, 0.1f);
            parachuteZ = Mathf.Lerp(parachuteZ, -10f * controller.verMoveAxis, 0.1f);
            manObject.transform.Rotate(parachuteX, parachuteY, parachuteZ);
        }

        // Aim ray from the camera, up to 350 units on the projectile layers. The weapon,
        // placement, arm aiming and focus distance all use this one hit.
        ray = new Ray(cameraPosition, cameraForward);
        hitResult = Physics.Raycast(ray, out rayCastHit, 350f, layerMask);
        if (hitResult)
        {
            currentObjectUnderMouse = rayCastHit.collider.gameObject;
        }
        else
        {
            currentObjectUnderMouse = null;
        }

        characterData.currentObjectUnderMouse = currentObjectUnderMouse;

        //CHEATS SHOOTING
        if (Data.cheats && Input.GetKey(KeyCode.LeftAlt))
        {
            // With cheats on and Left Alt held, normal firing is suppressed and Fire plus keys 1
            // to 4 call the listed strikes at the aim point.
            controller.fire = false;

            if (controller.playerInput.GetButtonDown("Fire"))
            {
                if (Input.GetKey(KeyCode.Alpha1))
                {
                    LevelAttackManager.CallAirstrike(rayCastHit.point);
                }
                if (Input.GetKey(KeyCode.Alpha2))
                {
                    LevelAttackManager.CallArtillery(rayCastHit.point);
                }
                if (Input.GetKey(KeyCode.Alpha3))
                {
                    LevelAttackManager.CallIonCannon(rayCastHit.point, rayCastHit.collider.gameObject);
                }

                if (Input.GetKey(KeyCode.Alpha4))
                {
                    LevelAttackManager.CallNuke(rayCastHit.point);
                }
            }
        }

        weapon.Update(controller.fire, hitResult, rayCastHit, muzzleFlashPosition);

        //UNIT ADDING

        canBuild = false;

        // PlantFlag with false only tests the spot, which feeds the canBuild preview. With true it
        // plants, and manEndGame records the flag only once, guarded by flagPlaced.
        if (manEndGameActive)
        {
            if (hitResult)
            {
                canBuild = UnitManager.PlantFlag(rayCastHit, rayCastHit.normal, gameObject, false);
            }
            if (controller.placeUnit)
            {
                bool flag = UnitManager.PlantFlag(rayCastHit, rayCastHit.normal, gameObject, true);
                if (flag && !manEndGame.flagPlaced) { manEndGame.PlantFlag(rayCastHit.point); }
            }
        }
        else
        {
            // Next takes priority over previous when both are pressed in the same frame.
            if (controller.inventoryNext)
            {
                manInventory.SetNextItem();
                viewportPanel.UpdateInventory();
                Scripts.audioManager.PlaySFX("Interface/ScrollDown");
            }
            else if (controller.inventoryPrevious)
            {
                manInventory.SetPreviousItem();
                viewportPanel.UpdateInventory();
                Scripts.audioManager.PlaySFX("Interface/ScrollUp");
            }

            if (hitResult)
            {
                // Test-only call (last argument false) to preview whether the selected unit can be
                // placed at the aim hit.
                canBuild = UnitManager.AddUnitAllowed(rayCastHit, manInventory.currentItem, rayCastHit.normal, gameObject, false);
            }

            // Placement checks run in order: an empty inventory ("None"), then whether the unit is
            // available, then an aim hit. Only then does AddUnitAllowed with true decide whether
            // to place.
            if (controller.placeUnit)
            {
                if (manInventory.currentItem == "None")
                {
                    viewportPanel.ShowStatus("YouDontHaveAnyUnitsText");
                }
                else if (!manInventory.IsAvailable(manInventory.currentItem))
                {
                    viewportPanel.ShowStatus("YouDontHaveThisUnitText");
                }
                else if (hitResult)
                {
                    bool add = UnitManager.AddUnitAllowed(rayCastHit, manInventory.currentItem, rayCastHit.normal, gameObject, true);

                    if (add)
                    {
                        hitData = ProjectileManager.RayCastHitToHitData(rayCastHit);
                        // The hit distance is measured from the muzzle, and the direction is
                        // normalized only after the length has been stored.
                        Vector3 v3 = rayCastHit.point - muzzleFlashPosition;
                        hitData.distance = v3.magnitude;
                        v3.Normalize();

                        // TNT and SupplyDrop spawn without the visual ManUnitBullet. Every placed
                        // item reduces its inventory count by 1.
                        if (manInventory.currentItem != "TNT" && manInventory.currentItem != "SupplyDrop")
                        {
                            ProjectileManager.AddProjectile("ManUnitBullet", muzzleFlashPosition, v3, gameObject, hitData);
                        }
                        manInventory.SetAmount(manInventory.currentItem, -1);
                        viewportPanel.UpdateInventory();

                        UnitSpawnData unitSpawnData = UnitManager.GetUnitSpawnData(this.ray, rayCastHit);
                        unitSpawnData.sourcePosition = muzzleFlashPosition;
                        UnitManager.AddUnit(manInventory.currentItem, unitSpawnData, this.gameObject);
                        Scripts.interfaceScript.UpdateMedals("ManUnit");
                        Scripts.audioManager.PlaySFX("Effects/UnitSpawn3");
                    }
                    else
                    {
                        Scripts.audioManager.PlaySFX("Interface/Unavailable");
                    }
                }
                else
                {
                    Scripts.audioManager.PlaySFX("Interface/Unavailable");
                }
            }
        }

        UpdateUnitData();

        // The controller is reset before its playerInput is handed to the vehicle. On entry,
        // parachute and jetpack switch off silently, water effects end and camera focus is pushed
        // far.
        if (controller.use && manUnitData.canEnterVehicle)
        {
            controller.Reset();
            manUnitData.isInVehicle = manUnitData.unit.EnterUnit(UnitManager.CONTROLLER.User, controller.playerInput, this);
            if (manUnitData.isInVehicle)
            {
                Scripts.audioManager.PlaySFX("Interface/VehicleExit");
                manUnitData.canEnterVehicle = false;
                SetParachute(false);
                SetJetpack(false, false);
                if (underWater) { AboveWater(); }
                CameraManager.SetFocusDistance(1000f, 3f, manData.camera);
            }
        }

        if (materialAnimation) { MaterialAnimation(); }

        // Shake scales linearly with height: base × (1 − distance / 3). Example: base 1 at 1.5
        // units gives 0.5. With no ground within 3 units the shake is 0.
        groundRay = new Ray(gameObject.transform.position - new Vector3(0f, 0.6f, 0f), Vector3.down);
        float rayLength = 3f;
        groundHitResult = Physics.Raycast(groundRay, out groundRayCastHit, rayLength, layerMask);
        if (groundHitResult)
        {
            manData.cameraScript.cameraData.shakeMultiplier = shakeMultiplier - shakeMultiplier * (groundRayCastHit.distance / rayLength);
        }
        else
        {
            manData.cameraScript.cameraData.shakeMultiplier = 0f;
        }

        InsideWorld();

        // Falling below -30 or leaving the world bounds triggers a respawn, which costs a life.
        if (gameObject.transform.position.y <= -30f || !insideWorld)
        {
            Respawn();
        }

        if (Application.isEditor && Data.cheats && Input.GetKeyDown(KeyCode.G))
        {
            Respawn();
        }
    }

    /// <summary>
    /// Runs after animation so the arm pose set here wins. The arm looks at a point along the
    /// camera forward at least 10 units from the head, and a fixed 90 degree yaw then lines the
    /// bone up.
    /// </summary>
    private void LateUpdate()
    {
        if (manData.dead || Data.pause || !updateGun) { return; }

        Vector3 point = headBone.transform.position + cameraRef.transform.forward * Mathf.Max(10f, this.rayCastHit.distance);
        rightArmBone.transform.LookAt(point, Vector3.up);
        rightArmBone.transform.Rotate(0f, 90f, 0f);

        // Stored here and used by the next Update's weapon call and unit bullets, so shots start
        // from the aimed pose.
        muzzleFlashPosition = muzzleFlashDummy.transform.position;
    }

    /// <summary>
    /// Collects the shared materials of enabled renderers and makes them invisible with no edge.
    /// Because these are shared materials, other renderers using the same assets fade too.
    /// </summary>
    private void SetupMaterialAnimation()
    {
        animationMeshRenderers = new Dictionary<Renderer, Material[]>();

        MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        if (weapon.materialAnimation) { weapon.ResetMaterialAnimation(); }

        foreach (Renderer meshRenderer in meshRenderers)
        {
            if (meshRenderer.enabled)
            {
                animationMeshRenderers[meshRenderer] = meshRenderer.sharedMaterials;
            }
        }

        foreach (KeyValuePair<Renderer, Material[]> pair in animationMeshRenderers)
        {
            foreach (Material material in pair.Value)
            {
                Color color = material.color;
                color.a = 0f;
                material.color = color;
                material.SetFloat("_EdgeWidth", 0f);
            }
        }

        animationTimer = 0f;
        materialAnimation = true;
    }

    /// <summary>
    /// After the hold, alpha equals elapsed time over duration, capped at 1. Example: 0.25 s into a
    /// 1 s fade gives alpha 0.25. The edge width switches on once fading starts, and animation
    /// stops at alpha 1.
    /// </summary>
    private void MaterialAnimation()
    {
        animationHold = Mathf.Max(0f, animationHold - deltaTime);
        if (animationHold > 0f) { return; }

        animationTimer += deltaTime;
        float alpha = Mathf.Min(1f, animationTimer / animationDuration);

        foreach (KeyValuePair<Renderer, Material[]> pair in animationMeshRenderers)
        {
            foreach (Material material in pair.Value)
            {
                Color color = material.color;
                color.a = alpha;
                material.color = color;
                material.SetFloat("_EdgeWidth", 0.053f);
            }
        }

        if (alpha == 1f)
        {
            materialAnimation = false;
        }
    }

    /// <summary>
    /// Cleared every frame, then filled only if the closest unit is enterable. The ray starts 1
    /// unit above the man, reaches up to 50 units, and must hit that unit's top DamageDynamic
    /// parent before canEnterRange is checked.
    /// </summary>
    private void UpdateUnitData()
    {
        manUnitData.canEnterVehicle = false;
        manUnitData.unit = null;
        manUnitData.name = "";
        manUnitData.type = "Unit";

        GameObject closestUnit = UnitManager.GetClosestUnit(gameObject.transform.position);
        if (closestUnit == null) { return; }

        Vector3 sourcePosition = gameObject.transform.position + new Vector3(0f, 1f, 0f);
        Vector3 targetPosition = closestUnit.transform.position;

        manUnitData.ray = new Ray(sourcePosition, (targetPosition - sourcePosition).normalized);

        bool hitResult = Physics.Raycast(manUnitData.ray, out manUnitData.rayCastHit, 50f, manUnitData.layerMask);

        if (hitResult)
        {
            GameObject hitObject = manUnitData.rayCastHit.collider.gameObject;
            hitObject = GenericFunctionsScript.FindTopParentWithTag(hitObject, "DamageDynamic");

            if (hitObject != closestUnit)
            {
                hitResult = false;
            }
        }

        //Hit correct
        if (hitResult && manUnitData.rayCastHit.distance <= manUnitData.canEnterRange)
        {
            Unit unit = closestUnit.GetComponent<Unit>();

            if (unit.unitData.canEnter && !unit.unitData.destroyed)
            {
                manUnitData.canEnterVehicle = true;
                manUnitData.unit = unit;
                // Drops the last seven characters of the object name, e.g. "Jeep(Clone)" becomes
                // "Jeep".
                manUnitData.name = closestUnit.name.Substring(0, closestUnit.name.Length - 7);
                manUnitData.type = manUnitData.unit.GetType().Name;
            }
        }
    }

    public void SetWeapon()
    {
        SetWeapon("DefaultWeapon" + manData.weaponUpgrades, true);
    }

    /// <summary>
    /// Replaces the current weapon. Any name containing DefaultWeapon, such as "DefaultWeapon2",
    /// becomes ManDefault. Other names are created as "Man" plus the name. Fields are then filled
    /// from the ManWeapons entry for aWeapon, and Initialize returns the muzzle dummy.
    /// </summary>
    public void SetWeapon(string aWeapon, bool anAnimation)
    {
        if (weapon != null)
        {
            weapon.DestroyWeapon();
        }

        if (aWeapon.Contains("DefaultWeapon"))
        {
            weapon = new ManDefault();
        }
        else
        {
            weapon = System.Activator.CreateInstance(System.Type.GetType("Man" + aWeapon)) as ManWeaponData;
        }
        weapon = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["ManWeapons"].d[aWeapon].d, aWeapon, weapon) as ManWeaponData;
        muzzleFlashDummy = weapon.Initialize(this, anAnimation);

        manData.weapon = weapon.name;
    }

    /// <summary>
    /// Rebuilds the default weapon so it picks up the current weaponUpgrades level, this time with
    /// animation.
    /// </summary>
    public void CheckWeapon()
    {
        if (weapon.name == "Default")
        {
            SetWeapon();
        }
    }

    /// <summary>
    /// Example: 3 health upgrades give 3 × manHealthPerUpgrade as both health and maxHealth.
    /// </summary>
    public void SetHealth()
    {
        manData.health = GameData.manHealthPerUpgrade * manData.healthUpgrades;
        manData.maxHealth = manData.health;
        manData.healthAsPercentage = 1f;
    }

    public void SetFuel()
    {
        manData.fuel = GameData.manFuelPerUpgrade * manData.jetpackUpgrades;
        manData.maxFuel = manData.fuel;
    }

    /// <summary>
    /// Called from Update only while a power-up is active.
    /// </summary>
    private void UpdatePowerUp()
    {
        powerUpDuration -= deltaTime;
        if (powerUpDuration <= 0f)
        {
            DeactivatePowerUp();
        }
    }

    /// <summary>
    /// Any running power-up is ended first. Duration always comes from the data, but only "Armor"
    /// changes the material and speed.
    /// </summary>
    public void ActivatePowerUp(string aPowerUp)
    {
        if (powerUp != PowerUp.NONE) { DeactivatePowerUp(); }
        powerUpData = Data.Shared["ManSpecials"].d[aPowerUp].d;
        powerUpDuration = powerUpData["Duration"].f;
        powerUpActive = true;

        switch (aPowerUp)
        {
            case "Armor":
                powerUp = PowerUp.ARMOR;
                UpdateMaterial(armorMaterial);
                speedMultiplier = powerUpData["SpeedMultiplier"].f;
                break;
        }
    }

    /// <summary>
    /// Always restores the normal material, whichever power-up was active.
    /// </summary>
    private void DeactivatePowerUp()
    {
        switch (powerUp)
        {
            case PowerUp.ARMOR:
                speedMultiplier = 1f;
                break;
        }
        powerUpActive = false;
        powerUp = PowerUp.NONE;
        UpdateMaterial(manMaterial);
    }

    /// <summary>
    /// Only enabled renderers change, so parts hidden in first person keep their old material.
    /// </summary>
    private void UpdateMaterial(Material aMaterial)
    {
        foreach (MeshRenderer meshRenderer in manMeshRenderers)
        {
            if (meshRenderer.enabled) { meshRenderer.sharedMaterial = aMaterial; }
        }
    }

    /// <summary>
    /// Field of view moves 70% toward its target each frame. A parachute adds 10, and zoom forces
    /// 20. Zoom also halves the view axes, which Update then uses for yaw.
    /// </summary>
    private void UpdatePlayerCamera()
    {
        float currentFov = manData.cameraScript.follow.fov;
        float newFov = manData.cameraScript.follow.sourceFov;
        if (parachuteOn) { newFov += 10f; }
        if (controller.zoom) { newFov = 20f; }
        if (manStateMachine.state != ManStateMachine.State.VICTORY)
        {
            manData.cameraScript.follow.fov = Mathf.Lerp(currentFov, newFov, 0.7f);
        }
        CameraManager.SetInvertMouse(manData.camera, GameData.invertMouseMan);

        if (controller.zoom)
        {
            manData.cameraScript.mouseSettings.mouseSensitivity = new Vector2(1f, 1f);
            controller.horViewAxis *= 0.5f;
            controller.verViewAxis *= 0.5f;
        }
        else
        {
            manData.cameraScript.mouseSettings.mouseSensitivity = new Vector2(2f, 2f);
        }

        Vector3 cameraTargetOffset = manData.cameraScript.follow.sourceTargetOffset;
        Vector3 cameraPositionOffset = manData.cameraScript.follow.sourcePositionOffset;
        // The near-clip override applies only when zoom and parachute are both on. Zoom offsets
        // are assigned after parachute offsets, so they win.
        manData.cameraScript.cameraData.nearClipOverride = (controller.zoom && parachuteOn);
        manData.cameraScript.cameraData.nearClipOverrideValue = 1.3f;

        if (!manData.fpsCamera)
        {
            if (parachuteOn)
            {
                cameraTargetOffset = new Vector3(-1.05f, -0.2f, 0f);
                cameraPositionOffset = new Vector3(-1.05f, -0.2f, 4.5f);
            }
            if (controller.zoom)
            {
                cameraTargetOffset = new Vector3(-0.55f, 0.1f, 0f);
                cameraPositionOffset = new Vector3(0f, 0.1f, 1.5f);
            }
            manData.cameraScript.follow.targetOffset = Vector3.Lerp(manData.cameraScript.follow.targetOffset, cameraTargetOffset, 0.7f);
            manData.cameraScript.follow.positionOffset = Vector3.Lerp(manData.cameraScript.follow.positionOffset, cameraPositionOffset, 0.7f);
        }

        if (manStateMachine.state != ManStateMachine.State.VICTORY)
        {
            manData.cameraScript.mouseSettings.xInput = controller.horViewAxis;
            manData.cameraScript.mouseSettings.yInput = controller.verViewAxis;
        }

        float distance = (hitResult ? rayCastHit.distance : 1000f);
        CameraManager.SetFocusDistance(distance, 3f, manData.camera);
    }

    public void ToggleCamera()
    {
        ToggleCamera(true);
    }

    /// <summary>
    /// While in a vehicle the vehicle picks the camera, unless the caller skips that check.
    /// </summary>
    public void ToggleCamera(bool aCheckInVehicle)
    {
        if (aCheckInVehicle && manUnitData.isInVehicle)
        {
            manUnitData.unit.SetCamera();
            return;
        }

        if (!manData.fpsCamera)
        {
            string cameraSetting = "ThirdPersonMan";
            CameraManager.UpdateSettings(manData.camera, cameraSetting, gameObject);
            head.GetComponent<MeshRenderer>().enabled = true;
            foreach(MeshRenderer meshRenderer in bodyPartsToHide)
            {
                meshRenderer.enabled = true;
            }
        }
        else
        {
            string cameraSetting = "FirstPersonMan";
            CameraManager.UpdateSettings(manData.camera, cameraSetting, gameObject);
            head.GetComponent<MeshRenderer>().enabled = false;
            foreach (MeshRenderer meshRenderer in bodyPartsToHide)
            {
                meshRenderer.enabled = false;
            }
        }

        CameraManager.AllowInput(manData.camera, true);

        // The base shake is read after UpdateSettings so it reflects the chosen camera setting.
        shakeMultiplier = manData.cameraScript.cameraData.shakeMultiplier;

        GameData.thirdPersonCamera = manData.fpsCamera;
    }

    /// <summary>
    /// A new wake effect is created on each entry. Water physics use gravity 10, fall speed 5 and
    /// walking speed 5.
    /// </summary>
    private void UnderWater()
    {
        waterSplash = EffectManager.AddEffect("Effects/WaterSplashSmall_PS", manObject.transform.position.Flatten());
        Scripts.audioManager.PlaySFX3D("Effects/WaterSplash", gameObject, "Small");

        waterWakes = Loader.LoadGameObject("Effects/WaterWakesSmall_PS");

        scubaGear.SetActive(true);
        scubaGear.SetEmissionInChildren(true);

        characterMotor.movement.gravity = 10f;
        characterMotor.movement.maxFallSpeed = 5f;
        manData.speed = 5f;
        underWater = true;
    }

    private void AboveWater()
    {
        characterMotor.movement.gravity = 80f;
        characterMotor.movement.maxFallSpeed = 40f;

        manData.speed = manData.maxSpeed;
        scubaGear.SetActive(false);
        scubaGear.SetEmissionInChildren(false);

        // Emission stops first and the wake is destroyed after 2 s, so live particles can finish.
        if (waterWakes != null)
        {
            var smokeEmission = waterWakes.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().emission;
            smokeEmission.enabled = false;
            Destroy(waterWakes, 2f);
        }

        underWater = false;
    }

    /// <summary>
    /// Deeper than 1.4 below the surface the wakes stop. Otherwise they follow the man's flattened
    /// position.
    /// </summary>
    private void UpdateWater()
    {
        Vector3 v3 = manObject.transform.position;
        if (v3.y <= -1.4f)
        {
            waterWakes.SetEmissionInChildren(false);
        }
        else
        {
            waterWakes.SetEmissionInChildren(true);
            waterWakes.transform.position = v3.Flatten();
        }
    }

    public void SetLandingSmoke()
    {
        GameObject ps = Loader.LoadGameObject("Effects/ManLandSmoke_PS");
        ps.transform.position = manObject.transform.position;
        ps.AddComponent<DestroyOnParticlesDone>().Initialize();
        Scripts.audioManager.PlaySFX("PlayerMan/ManLand");
    }

    public void SetJetpack(bool aState)
    {
        SetJetpack(aState, true);
    }

    /// <summary>
    /// The loop sound is kept so it can be stopped later. Pass false for aPlayStop to stop without
    /// the stop sound, as vehicle entry and Die do.
    /// </summary>
    public void SetJetpack(bool aState, bool aPlayStop)
    {
        // AUDIO
        if (aState)
        {
            jetpackLoop = Scripts.audioManager.PlaySFX3D("PlayerMan/ManJetPackLoop", gameObject, "ManJetPackLoop");
            Scripts.audioManager.PlaySFX3D("PlayerMan/ManJetPackStart", gameObject, "ManJetPackStartStop");
        }
        else
        {
            if(jetpackLoop != null)
            {
                jetpackLoop.Destroy();
            }
            if (aPlayStop)
            {
                Scripts.audioManager.PlaySFX3D("PlayerMan/ManJetPackStop", gameObject, "ManJetPackStartStop");
            }
        }

        // PARTICLES
        foreach (ParticleSystem ps in jetPackParticles)
        {
            var psEmission = ps.emission;
            psEmission.enabled = aState;
        }
    }

    /// <summary>
    /// The parachute stays hidden if the body is hidden. When it opens, upward velocity scales the
    /// whole vector by 0.15, e.g. 20 up becomes 3, and gravity drops to 7 with fall speed 4.
    /// </summary>
    public void SetParachute(bool aState)
    {
        parachute.SetActive(aState);
        if (aState && !manStateMachine.bip.activeSelf) { parachute.SetActive(false); }
        parachuteOn = aState;
        if (aState)
        {
            Vector3 velocity = characterMotor.movement.velocity;
            if (velocity.y > 0f) { velocity *= 0.15f; }
            characterMotor.movement.velocity = velocity;
            characterMotor.movement.gravity = 7f;
            characterMotor.movement.maxFallSpeed = 4f;
            Scripts.audioManager.PlaySFX3D("PickUps/PickUpParachute", parachute);
        }
        else
        {
            characterMotor.movement.gravity = 80f;
            characterMotor.movement.maxFallSpeed = 40f;
            manObject.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
        }
    }

    public void ToggleManVisibility()
    {
        manStateMachine.bip.SetActive(!manStateMachine.bip.activeSelf);
        // Keeps the open parachute's visibility in step with the body.
        if (parachuteOn) { parachute.SetActive(!parachute.activeSelf); }
    }

    /// <summary>
    /// Any hit removes exactly one manHealthPerUpgrade, whatever the damage. Mathf.RoundToInt
    /// rounds halves to even, so damage 5 gives 0.5, which rounds to 0 (no hit), while 6 rounds to
    /// 1.
    /// </summary>
    public void Damage(ProjectileData aProjectileData)
    {
        if ((powerUpActive && powerUp == PowerUp.ARMOR) || manData.godMode) { return; }
        if (manStateMachine.state == ManStateMachine.State.DEATH || manData.dead) { return; }

        if (aProjectileData.owner == gameObject)
        {
            Debug.Log("[Man] Damage(). I do not accept damage from myself!", null);
            return;
        }

        int hit = Mathf.RoundToInt(Mathf.Min(1f, aProjectileData.damage / 10f));
        if (hit > 0)
        {
            manData.health = manData.health - GameData.manHealthPerUpgrade;
            manData.healthAsPercentage = manData.health / manData.maxHealth;
            if (viewportPanel.gameObject.activeSelf)
            {
                viewportPanel.ManHit(hit);
            }
            Scripts.audioManager.PlaySFX("PlayerMan/ManHit" + Random.Range(1, 5).ToString());
            manStateMachine.state = ManStateMachine.State.HIT;
            manStateMachine.Update();
        }

        // Stored even when no health is lost, for the ragdoll push. At zero health the state
        // machine moves to HIT_DIE.
        lastProjectileData = aProjectileData;
        if (manData.health <= 0f)
        {
            manStateMachine.state = ManStateMachine.State.HIT_DIE;
        }
    }

    /// <summary>
    /// Marks the man dead, which stops FixedUpdate movement and most of Update. Then it silences
    /// the jetpack, drops to ragdoll, hides the viewport and blocks camera input.
    /// </summary>
    public void Die()
    {
        manData.dead = true;
        characterMotor.inputMoveDirection = Quaternion.Euler(0f, 0f, 0f) * Vector3.zero;
        SetJetpack(false, false);
        SetRagdoll(true);
        viewportPanel.gameObject.SetActive(false);
        Scripts.audioManager.PlaySFX("PlayerMan/ManDeath" + Random.Range(1, 5).ToString());
        CameraManager.AllowInput(false);
    }

    /// <summary>
    /// GetComponentsInChildren includes this object, so the root rigidbody is switched too. The
    /// CharacterController keeps its trigger setting.
    /// </summary>
    public void SetRagdoll(bool aState)
    {
        Rigidbody[] rigidBodys = gameObject.GetComponentsInChildren<Rigidbody>();
        Rigidbody bipBone = null;
        foreach (Rigidbody body in rigidBodys)
        {
            if(body.name == "ManBipBone") { bipBone = body; }
            body.isKinematic = !aState;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            if (collider.GetType() != typeof(CharacterController))
            {
                collider.isTrigger = !aState;
            }
        }

        Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation animation in animations) { animation.enabled = !aState; }

        // Push direction is the projectile direction plus half up. Strength is 100 times the
        // projectile strength, capped at 15000, so strength 50 pushes with 5000.
        if (aState && bipBone)
        {
            Vector3 direction = (lastProjectileData.direction + Vector3.up * 0.5f).normalized;
            float strength = Mathf.Min(15000f, lastProjectileData.strength * 100f);
            bipBone.AddForce(direction * strength);
            CameraManager.UpdateSettings(manData.camera, "ManDeath", bipBone.gameObject);
        }
    }

    public void Respawn()
    {
        Respawn(false);
    }

    /// <summary>
    /// Only aResetVars revives the man and refills health. Every call costs one life and restarts
    /// the fade-in with a 0.5 s hold.
    /// </summary>
    public void Respawn(bool aResetVars)
    {
        if (aResetVars) {
            manData.dead = false;
            manData.health = manData.maxHealth;
            manData.healthAsPercentage = manData.health / manData.maxHealth;
        }
        SetRagdoll(false);
        manStateMachine.state = ManStateMachine.State.RESET;
        SetJetpack(false);
        SetParachute(false);
        ResetMovement();
        controller.Reset();
        SetupMaterialAnimation();
        animationHold = 0.5f;

        manData.lives -= 1;
        GameData.manLives -= 1;
        viewportPanel.UpdateManLives();
        viewportPanel.Fade();
        ResetManOnSpawnLocation();
        viewportPanel.gameObject.SetActive(true);
        ToggleCamera();
    }

    /// <summary>
    /// The spawn rotation is turned 180 degrees, matching the negated movement axes used in
    /// FixedUpdate.
    /// </summary>
    public void ResetManOnSpawnLocation()
    {
        gameObject.transform.position = spawnData.position;
        gameObject.transform.rotation = spawnData.rotation;
        gameObject.transform.Rotate(0f, 180f, 0f);
    }

    private void InsideWorld()
    {
        insideWorld = worldBounds.Contains(gameObject.transform.position);
    }

    /// <summary>
    /// Stops input motion and the jetpack, and always plays the stop sound.
    /// </summary>
    public void ResetMovement()
    {
        characterMotor.inputMoveDirection = Quaternion.Euler(0f, 0f, 0f) * Vector3.zero;
        characterController.SimpleMove(Vector3.zero);

        jetpackOn = false;
        foreach (ParticleSystem ps in jetPackParticles)
        {
            var psEmission = ps.emission;
            psEmission.enabled = jetpackOn;
        }
        if (jetpackLoop != null)
        {
            jetpackLoop.Destroy();
        }
        Scripts.audioManager.PlaySFX("PlayerMan/ManJetPackStop");
    }

    /// <summary>
    /// Also resets the occupied vehicle's controller so no input carries over.
    /// </summary>
    public void Reset()
    {
        ResetMovement();
        controller.Reset();
        if (manUnitData.isInVehicle)
        {
            manUnitData.unit.controller.Reset();
        }
    }

    /// <summary>
    /// Adds and initializes the ManEndGame that flag planting in Update calls into.
    /// </summary>
    public void ActivateEndGame()
    {
        manEndGame = gameObject.AddComponent<ManEndGame>();
        manEndGame.Initialize(this);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
