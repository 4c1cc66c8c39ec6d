/*
 * Produces a monster's AI inputs each frame by filling the movement, attack, roar and
 * special-attack fields it inherits from its input controller. InitializeSpecific picks a behavior
 * profile from difficulty, lists the intact buildings, starts the monster on cooldown and sets the
 * State machine to HOME. Update then runs that machine: the monster walks to the nearest intact
 * building or to whoever has built up the most threat, and it picks attacks by distance, random
 * rolls and SetSpecialAttack. A second machine on behaviorData.state (NORMAL, COOLDOWN, ANNOYED)
 * runs beside it on timers and decides when annoyances are checked. LateUpdate then turns the head
 * and upper-body bones toward the target.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The outputs are inherited fields such as verMoveAxis, primaryAttack, specialAttack and roar.
/// Update clears the axes and the two basic attack flags at the start of each frame, so every state
/// has to set them again on every frame it wants them held.
/// </summary>
public class MonsterAIInput : MonsterInputController
{
    #region States
    /// <summary>
    /// The PREPARE_* states last one frame: each raises a one-shot input and moves to its matching
    /// state. ROAR, SPECIAL_ATTACK and the two attack states wait for the monster's own state
    /// machine to report IDLE before they move on.
    /// </summary>
    public enum State
    {
        INACTIVE,
        NEXT_MOVE,
        HOME,
        PREPARE_IDLE,
        IDLE,
        PREPARE_ROAR,
        ROAR,
        ATTACK, // lets attack state decide which attack to execute randomly, based on the monsters stats. immediately sets to ATTACK_PRIMARY or ATTACK_SECONDARY.
        ATTACK_PRIMARY,
        ATTACK_SECONDARY,
        PREPARE_SPECIAL_ATTACK,
        SPECIAL_ATTACK,
    }

    /// <summary>
    /// Stays INACTIVE until InitializeSpecific sets HOME. Any frame in which the monster is dead
    /// forces INACTIVE, and the switch never leaves that case.
    /// </summary>
    public State state = State.INACTIVE;
    #endregion

    #region Target
    public MonsterThreatData threatData; // threat data for the monster
    public MonsterBehaviorData behaviorData; // behavior data for the monster
    /// <summary>
    /// Update rebuilds this every frame through UpdateTarget from TargetManager. Its
    /// distanceLeveled drives all range checks against targets that are not buildings.
    /// </summary>
    public TargetData targetData; // main target for the monster (current target only)
    public GameObject target;
    /// <summary>
    /// Holds the target from the moment a cooldown starts. When cooldown or annoyance ends, the
    /// threat record is reset if this is still the most annoying attacker, so the monster does not
    /// pick it again straight away.
    /// </summary>
    private GameObject previousAnnoyance;

    public enum TargetType
    {
        BUILDING, UNIT, MAN, MONSTER,
    }
    /// <summary>
    /// Decides which distance the states use. BUILDING uses shortestDistanceToBuilding and the
    /// other types use targetData.distanceLeveled. UpdateTarget sets BUILDING, and
    /// CheckForAnnoyances sets the other three from the attacker's name.
    /// </summary>
    public TargetType targetType = TargetType.BUILDING;
    #endregion

    #region Building target
    /// <summary>
    /// UpdateBuildings rebuilds this list with the undestroyed buildings, sorted nearest first, and
    /// UpdateTarget takes index 0 as the target.
    /// </summary>
    private List<GameObject> buildings;
    private DestructibleBuilding destructibleBuilding;
    /// <summary>
    /// Refreshed only on every 60th frame. On the frames between, the distance is measured to the
    /// stored point while the monster moves.
    /// </summary>
    private Vector3 closestPointOnBuilding = Vector3.zero;
    public float shortestDistanceToBuilding;
    private Bounds buildingBounds; // the bounds of the target building.

    private Ray rayBuilding;
    private RaycastHit rayCastHitBuilding;
    private LayerMask layerMaskBuilding;
    /// <summary>
    /// While this is false, Update refreshes the target, the hit data and, for buildings, the
    /// building distance every frame.
    /// </summary>
    private bool noMoreTargets = false;
    #endregion

    private Ray ray;
    private RaycastHit rayCastHit;
    private LayerMask layerMask;

    #region Attack ranges
    private float deltaTime;
    /// <summary>
    /// ROAR sets this to zero and IDLE counts it down, so after a roar IDLE lasts a single frame
    /// before NEXT_MOVE.
    /// </summary>
    private float delayToNextState; // waiting time while transitioning

    /// <summary>
    /// InitializeSpecific overwrites this with the larger of 17.5 and 1.25 × controller radius ×
    /// scale. For example, radius 10 at scale 2 gives 25, while radius 5 at scale 2 gives 12.5 and
    /// is raised to 17.5.
    /// </summary>
    private float buildingRange = 15.0f; // ranged at which monster will attack a building straight ahead.
    private float targetRange = 20.0f; // ranged at which monster will attack targets.
    private float attackRange = 50.0f; // ranged at which monster will attack targets and start random projectileAttacks.
    private float burstRange = 70.0f; // ranged at which monster will use burst attacks against targets.
    private float projectileRange = 90.0f; // ranged at which monster will start use projectileAttacks against targets.
    #endregion

    #region SpecialAttacks
    /// <summary>
    /// A copy of the inventory item names, taken at initialization. SetSpecialAttack filters every
    /// request against it and then asks the live inventory through IsAvailable.
    /// </summary>
    public List<string> specialAttacks;

    /// <summary>
    /// When SetSpecialAttack is asked for the group name "Projectiles", the group expands to
    /// whichever of these names are in specialAttacks. The three lists below work the same way for
    /// "Bursts", "PowerUps" and "AttackMoves".
    /// </summary>
    private List<string> projectiles = new List<string>()
    {
        "FireBall", "ToxicBall", "EnergyBall"
    };

    private List<string> bursts = new List<string>()
    {
        "ElectricityBurst", "FlameBurst", "ShockwaveBurst"
    };

    private List<string> powerups = new List<string>()
    {
        "Shield", "Rage", "Invisible"
    };

    private List<string> attackMoves = new List<string>()
    {
        "DashAttack", "SlamAttack", "SpinAttack"
    };

    /// <summary>
    /// Set true on any frame that starts with no target. The first HOME frame with a building
    /// target uses it up, so the opening special-attack rolls happen once for each new building
    /// target.
    /// </summary>
    public bool newSpecialAttacksAllowed = false;
    #endregion

    internal bool fromSpecialAttack = false;
    /// <summary>
    /// Marks that the current roar was started to fetch a power-up. ROAR uses it up to request
    /// "PowerUps", and SPECIAL_ATTACK also returns to HOME when it is set.
    /// </summary>
    internal bool reRouteFromPowerUp = false;

    /// <summary>
    /// The absolute z of the head's world position. ATTACK compares it with the building's height.
    /// </summary>
    internal float height;
    /// <summary>
    /// PREPARE_ROAR sets this to 7.5 seconds and Update counts it down. The random roar in
    /// NEXT_MOVE happens only once it reaches zero.
    /// </summary>
    private float roarTimer = 0.0f;

    private bool logStates = false;

    private GameObject lookAtHelper;
    /// <summary>
    /// Kept across frames so that LateUpdate can ease the upper-body twist instead of setting it
    /// outright.
    /// </summary>
    private float upperBodyAngle = 0.0f;

    // Use this for initialization
    protected override void InitializeSpecific()
    {
        // set main target values
        threatData = new MonsterThreatData();
        behaviorData = new MonsterBehaviorData();
        targetData = new TargetData();

        // Difficulty moves the behavior profile one step along this list. For example, "Default"
        // on Hard becomes index 2, "Aggressive". "Aggressive" on Hard gives 3, which is clamped to
        // 2. A behavior not in the list gives IndexOf -1, which is clamped to 0 ("LaidBack")
        // unless the difficulty is Hard.
        string[] lCompentencies = { "LaidBack", "Default", "Aggressive" };
        int lFactor = 0;
        if (GameData.manDifficulty == "Easy")
        {
            lFactor = -1;
        }
        else if (GameData.manDifficulty == "Hard")
        {
            lFactor = 1;
        }
        int lMonsterBehaviourIndex = System.Array.IndexOf(lCompentencies, monster.monsterData.behavior);
        lMonsterBehaviourIndex = Mathf.Max(0, lMonsterBehaviourIndex + lFactor);
        lMonsterBehaviourIndex = Mathf.Min(lCompentencies.Length - 1, lMonsterBehaviourIndex);

        string lBehaviour = lCompentencies[lMonsterBehaviourIndex];
        Debug.Log("[MonsterAIInput] Updating MonsterBehaviour. Original behaviour was " + monster.monsterData.behavior + ". Man difficulty is " + GameData.manDifficulty + ". Updated behaviour is " + lBehaviour + ".");

        // Replaces the fresh instance with the chosen profile's values, read from the shared
        // "MonsterBehavior" data under the profile's name.
        behaviorData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["MonsterBehavior"].d[lBehaviour].d, lBehaviour, behaviorData) as MonsterBehaviorData;

        specialAttacks = new List<string>(monster.monsterInventory.items);

        buildingRange = Mathf.Max(17.5f, (monster.characterController.radius * monster.monsterData.scale) * 1.25f);
        // Has to run before the first Update, because UpdateTarget reads buildings.Count.
        UpdateBuildings();

        layerMask = monster.layerMask;
        layerMaskBuilding = 8192;
        // Also stores the current target, still null here, as previousAnnoyance.
        SetCoolDown(true); // start the game on cooldown

        // setup lookhelper
        lookAtHelper = new GameObject(name + "LookAtHelper");
        lookAtHelper.transform.ResetToParent(gameObject, false);
        lookAtHelper.transform.position += -gameObject.transform.forward * 50.0f;
        // Each listed skeleton gets its own vertical offset, divided by the helper's local x
        // scale. Any other skeleton gets no offset.
        switch (monster.monsterData.skeleton)
        {
            case "Zilla":
                lookAtHelper.transform.Translate(0.0f, 48.62041f / lookAtHelper.transform.localScale.x, 0.0f);
                break;
            case "Mutant":
                lookAtHelper.transform.Translate(0.0f, 43.07698f / lookAtHelper.transform.localScale.x, 0.0f);
                break;
            case "Kong":
                lookAtHelper.transform.Translate(0.0f, 37.58078f / lookAtHelper.transform.localScale.x, 0.0f);
                break;
        }

        height = Mathf.Abs(monster.head.transform.position.z);

        state = State.HOME;
    }

    public override void Update()
    {
        // Cached for the timers and for UpdateCoolDown and UpdateAnnoyed. IDLE reads
        // Time.deltaTime directly.
        deltaTime = Time.deltaTime;

        #region Some general updates
        threatData.Update();

        // UpdateTarget runs first, so that a missing target is replaced by the nearest building
        // before the hit data and the building distance read it.
        if (!noMoreTargets)
        {
            if (target == null)
            {
                newSpecialAttacksAllowed = true;
            }

            UpdateTarget();
            UpdateHitData();
            if (targetType == TargetType.BUILDING)
            {
                UpdateBuildingData();
            }
        }

        // True once the monster's own state machine reports IDLE, meaning its current action has
        // finished. The attack, roar and special states use it as their "done" signal.
        bool lIdle = (monsterStateMachine.state.ToString() == "IDLE") ? true : false;
        bool lIsMonsterSpecified = false;

        // clear variables
        verMoveAxis = horMoveAxis = 0.0f;
        primaryAttack = secondaryAttack = false; // we only attack to "target".
        #endregion

        #region SpecialAttacks
        // While special attacks are locked, the timer counts down and unlocks them at zero.
        // SetSpecialAttack sets the lock and the timer again.
        if (!behaviorData.specialAttackAllowed)
        {
            behaviorData.specialAttackTimer = Mathf.Max(0.0f, behaviorData.specialAttackTimer - deltaTime);

            if (behaviorData.specialAttackTimer <= 0.0f)
            {
                behaviorData.specialAttackAllowed = true;
            }
        }

        // 1) Get's powerUps if they have any...
        // 2) roars
        // 3) sends to idle state
        if (threatData.allowPowerup)
        {
            if (lIdle || (state == State.HOME))
            {
                if (monster.monsterInventory.HasPowerUps())
                {
                    if (!monster.powerUpData.powerUpActive)
                    {
                        reRouteFromPowerUp = true;
                        state = State.PREPARE_ROAR;
                    }

                    // reset
                    threatData.allowPowerup = false;
                    threatData.shortTermDamage = 0.0f;
                }
            }
        }
        #endregion

        roarTimer = Mathf.Max(0.0f, roarTimer - deltaTime);

        // Checked after the power-up block, so a dead monster's PREPARE_ROAR is overwritten in the
        // same frame.
        if (monster.monsterData.dead)
        {
            state = State.INACTIVE;
        }

        switch (state)
        {
            case State.INACTIVE:
                // Monster is dead. GG, WP.
                break;

            case State.NEXT_MOVE:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // Only a NORMAL monster looks for someone to attack. In COOLDOWN or ANNOYED, it
                // roars one time in five while roarTimer is zero (Random.Range(1, 6) gives 1 to
                // 5), and otherwise goes HOME. After a roar the state stays NEXT_MOVE, so the roll
                // repeats next frame, and roarTimer is not set on this path.
                if (behaviorData.state == MonsterBehaviorData.State.NORMAL)
                {
                    CheckForAnnoyances(); // checks if the monster wants to attack something
                }
                else if ((Random.Range(1, 6) == 1) && (roarTimer == 0.0f))
                {
                    roar = true;
                }
                else
                {
                    state = State.HOME;
                }
                break;

            case State.HOME:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                #region Basic ground movement
                // Both axes are at full each HOME frame, and UpdateDirections turns the monster
                // toward the target. With no target, the directions are left as they were.
                verMoveAxis = horMoveAxis = 1.0f; // move forward

                UpdateDirections();
                #endregion

                #region Give it a shot at some special attacks
                List<string> lSpecialAttacks;
                if (targetType == TargetType.BUILDING)
                {
                    // A SetSpecialAttack call that succeeds locks special attacks and clears the
                    // override, so any later call in the same frame stops at the availability
                    // check. Passing aReset false means these calls don't restart the
                    // special-attack timer before their roll.
                    if (newSpecialAttacksAllowed)
                    {
                        Debug.Log ("[MonsterAIInput] Update(). newSpecialAttacksAllowed!");
                        // minions special attack:
                        if (monster.minionData.EvaluateForMinions(base.gameObject.transform.position, 150.0f * monster.monsterData.scale))
                        {
                            // had a lot of situations where the monster was a block away from a building
                            // and he kept roaming the whole block looking for targets...
                            // so changed from 0.4f to 0.85f
                            lSpecialAttacks = new List<string>();
                            lSpecialAttacks.Add("Minions");
                            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks, 0.85f, false);
                        }
                        else // when block is empty of people, there's a 5% chance he'll go for a minion run
                        {
                            lSpecialAttacks = new List<string>();
                            lSpecialAttacks.Add("Minions");
                            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks, 0.05f, false);
                        }

                        // projectiles special attack:
                        if (shortestDistanceToBuilding > attackRange)
                        {
                            lSpecialAttacks = new List<string>();
                            lSpecialAttacks.Add("Projectiles");
                            lSpecialAttacks.Add("DeathRay");
                            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks, 0.2f, false);
                        }

                        // dashattack special attack:
                        if (!lIsMonsterSpecified && shortestDistanceToBuilding > attackRange * .4f)
                        {
                            lSpecialAttacks = new List<string>();
                            lSpecialAttacks.Add("DashAttack");
                            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks, 0.2f, false);
                        }

                        // fart special attack:
                        if (!lIsMonsterSpecified && shortestDistanceToBuilding > attackRange * .2f)
                        {
                            lSpecialAttacks = new List<string>();
                            lSpecialAttacks.Add("Fart");
                            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks, 0.4f, false);
                        }
                        newSpecialAttacksAllowed = false;
                    }

                    if (!lIsMonsterSpecified)
                    {
                        // Without a special attack, the monster switches to choosing an attack
                        // once the building is within buildingRange.
                        if (shortestDistanceToBuilding <= buildingRange)
                        {
                            state = State.ATTACK;
                        }
                    }
                }
                else if(behaviorData.state == MonsterBehaviorData.State.ANNOYED)
                {
                    if (targetData.distanceLeveled > behaviorData.maxAnnoyedRange)
                    {
                        SetAnnoyed(false);
                    }
                    else if (targetData.distanceLeveled <= targetRange)
                    {
                        state = State.ATTACK;
                    }
                }
                else // we're on the way somewhere, but there are some secondary targets. We can sacrifice an attack for this.
                {
                    // In NORMAL or COOLDOWN, a target that is not a building is attacked only once
                    // it comes within targetRange.
                    if (targetData.distanceLeveled <= targetRange)
                    {
                        state = State.ATTACK;
                    }
                }
                #endregion
                break;

            case State.ATTACK:
                #region Select attack
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                if (MissionManager.monsterIntroductionActive)
                {
                    MissionManager.monsterIntroduction.ContinueMission();
                }

                if (targetType == TargetType.BUILDING)
                {
                    // deathray special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("DeathRay");
                    if (SetSpecialAttack(lSpecialAttacks, 0.1f, false))
                    {
                        return; // state will be prepareSpecialAttack
                    }

                    // dashattack special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("DashAttack");
                    if (SetSpecialAttack(lSpecialAttacks, 0.2f, false))
                    {
                        return; // state will be prepareSpecialAttack
                    }

                    // fireBurst special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("FireBurst");
                    if (SetSpecialAttack(lSpecialAttacks, 0.25f, false))
                    {
                        return; // state will be prepareSpecialAttack
                    }

                    // fart special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("Fart");
                    if (SetSpecialAttack(lSpecialAttacks, 0.35f, false))
                    {
                        return; // state will be prepareSpecialAttack
                    }

                    // attackMoves special attack (pick a random attackMove):
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("SlamAttack");
                    lSpecialAttacks.Add("SpinAttack");
                    // This call uses the default reset. If either move is held and special attacks
                    // are unlocked, the special-attack timer restarts even when the 55% roll
                    // fails.
                    if (SetSpecialAttack(lSpecialAttacks, 0.55f))
                    {
                        return; // state will be prepareSpecialAttack
                    }

                    // if the target building has a height, his stomach is empty, or he gets bored: choose a primaryAttack
                    if ((destructibleBuilding.height >= height * 0.5f) || Random.Range(1, 4) == 3)
                    {
                        state = State.ATTACK_PRIMARY;
                    }
                    else
                    {
                        state = State.ATTACK_SECONDARY;
                    }
                }
                else if (targetType == TargetType.UNIT)
                {
                    // Aerial units get the primary attack. Ground units, and targets with no Unit
                    // component, get the secondary attack.
                    Unit lUnit = target.GetComponent<Unit>();
                    if ((lUnit != null))
                    {
                        if (lUnit.unitData.specification == UnitData.Specifications.Aerial)
                        {
                            state = State.ATTACK_PRIMARY;
                        }
                        else
                        {
                            state = State.ATTACK_SECONDARY;
                        }
                    }
                    else
                    {
                        state = State.ATTACK_SECONDARY;
                    }
                }
                else // MAN or MONSTER
                {
                    if (Random.Range(1, 4) == 3)
                    {
                        state = State.ATTACK_PRIMARY;
                    }
                    else
                    {
                        state = State.ATTACK_SECONDARY;
                    }
                }
                #endregion
                break;

            case State.ATTACK_PRIMARY:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // The flag is raised again every frame, so the attack repeats. The state ends only
                // when the monster is idle and either the building is out of range or, while
                // annoyed, the target is gone or beyond targetRange.
                primaryAttack = true;
                if ((targetType == TargetType.BUILDING) && (shortestDistanceToBuilding > buildingRange) && lIdle)
                {
                    primaryAttack = false;
                    state = State.NEXT_MOVE;
                }
                else if (behaviorData.state == MonsterBehaviorData.State.ANNOYED && lIdle) // performed attack did not result in kill. Chill...
                {
                    if ((target == null) || targetData.distanceLeveled > targetRange)
                    {
                        primaryAttack = false;
                        state = State.NEXT_MOVE;
                    }
                }
                break;

            case State.ATTACK_SECONDARY:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                secondaryAttack = true;
                if ((targetType == TargetType.BUILDING) && (shortestDistanceToBuilding > buildingRange) && lIdle)
                {
                    secondaryAttack = false;
                    state = State.NEXT_MOVE;
                }
                else if (behaviorData.state == MonsterBehaviorData.State.ANNOYED && lIdle) // performed attack did not result in kill. Chill...
                {
                    if ((target == null) || targetData.distanceLeveled > targetRange)
                    {
                        secondaryAttack = false;
                        state = State.NEXT_MOVE;
                    }
                }
                break;

            case State.PREPARE_SPECIAL_ATTACK:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // Lasts one frame: it raises specialAttack and hands over to SPECIAL_ATTACK, which
                // waits for the move to end.
                Debug.Log("<color=red>SPECIAL ATTACK TARGET:</color> " + target.name, target);

                specialAttack = true;
                state = State.SPECIAL_ATTACK;
                break;

            case State.SPECIAL_ATTACK:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // special attack updates (for deathRay / deathRayAttackMove at this moment)
                if (monster.deathRayData.deathRayActive)
                {
                    UpdateDirections(0.2f);
                }
                else
                {
                    UpdateDirections();
                }

                // augment to handle errors in animation curves (Invisibility / Levitate)
                if (lIdle || reRouteFromPowerUp)
                {
                    target = null;
                    reRouteFromPowerUp = false;
                    state = State.HOME;
                }
                break;

            case State.PREPARE_IDLE:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // we need to stop this state for a moment to avoid errors in the state transitioning
                state = State.IDLE;
                break;

            case State.IDLE:
                // mainly used as a critical point to make sure our transitions are working properly
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // After a roar this starts at zero, so NEXT_MOVE follows on the next frame.
                delayToNextState -= Time.deltaTime;
                if (delayToNextState <= 0.0f)
                {
                    state = State.NEXT_MOVE;
                }
                break;

            case State.PREPARE_ROAR:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                // The 7.5-second timer blocks the random roar in NEXT_MOVE until it runs out.
                roarTimer = 7.5f;
                roar = true;

                state = State.ROAR;
                break;

            case State.ROAR:
                if (logStates) { Debug.Log("[MonsterAIInput] Update(). State: " + state.ToString()); }

                delayToNextState = 0.0f;
                if (lIdle)
                {
                    // The override lets the PowerUps request get past a special-attack lock, with
                    // an 80% chance. If it succeeds, SetSpecialAttack's state change is replaced
                    // by PREPARE_IDLE below, so the specialAttack input is raised here directly.
                    if (reRouteFromPowerUp)
                    {
                        Debug.Log("[MonsterAIInput] Update(). Calling for a PowerUp!");
                        behaviorData.specialAttackOverride = true;

                        List<string> lSettings = new List<string>();
                        lSettings.Add("PowerUps");
                        lIsMonsterSpecified = SetSpecialAttack(lSettings, 0.8f);
                        reRouteFromPowerUp = false;

                        if (lIsMonsterSpecified)
                        {
                            specialAttack = true; // move state towards Special Attack when ready (PREPARE_SPECIAL_ATTACK)
                            SetCoolDown(true); // don't' attack till the powerUp is done
                        }
                    }

                    state = State.PREPARE_IDLE;
                }

                // Adds camera shake on every frame spent in ROAR, not only the first.
                CameraManager.AddShake(gameObject.transform.position, 100.0f, 0.3f);
                break;
        }

        // Runs after the main switch on every frame that doesn't return early. It ticks the
        // cooldown or annoyance timer that matches the behavior state.
        switch (behaviorData.state)
        {
            case MonsterBehaviorData.State.NORMAL:
                break;

            case MonsterBehaviorData.State.COOLDOWN:
                UpdateCoolDown();
                break;

            case MonsterBehaviorData.State.ANNOYED:
                UpdateAnnoyed();
                break;
        }
    }

    /// <summary>
    /// Runs after animation, so the bone rotations set here override the animated pose for this
    /// frame. The look point defaults to 50 units along the negative forward axis.
    /// </summary>
    public override void LateUpdate()
    {
        Vector3 lTarget;
        if (target == null)
        {
            lTarget = gameObject.transform.position + -gameObject.transform.forward * 50.0f;
        }
        else
        {
            lTarget = target.transform.position.Flatten(gameObject.transform.position.y);
        }

        Vector3 lDirection = (lTarget - gameObject.transform.position).normalized;
        Quaternion lDirectionRotation = Quaternion.LookRotation(lDirection);
        float lAngle = Quaternion.Angle(lDirectionRotation, gameObject.transform.rotation);

        // True when the flattened direction to the target is more than 130 degrees from the
        // object's rotation, that is, the target lies toward the negative forward side, and the
        // monster is walking.
        bool lDivergentTarget = (target != null) && ((lAngle > 130.0f) && (monsterStateMachine.state == MonsterStateMachine.State.WALK));
        Vector3 lPreviousLookAtHelperPosition = lookAtHelper.transform.position;

        if (lDivergentTarget)
        {
            // The helper eases 15% of the way per frame toward the building's bounds center or the
            // target, held at or above ground level. The head looks at it only in HOME.
            lTarget = targetType == TargetType.BUILDING ? buildingBounds.center : target.transform.position;
            if (lTarget.y < 0.0f)
            {
                lTarget.y = 0.0f;
            }

            lookAtHelper.transform.position = Vector3.Lerp(lPreviousLookAtHelperPosition, lTarget, 0.15f);


            if (state == State.HOME)
            {
                // Each skeleton gets fixed corrections: the neck turn happens before LookAt, and
                // the head turns after it to match that rig's bone axes.
                if (monster.monsterData.skeleton == "Zilla")
                    monster.neckBone.transform.Rotate(0.0f, 0.0f, -35.0f);

                monster.headBone.transform.LookAt(lookAtHelper.transform.position);

                if (monster.monsterData.skeleton == "Mutant")
                    monster.headBone.transform.Rotate(0.0f, -90.0f, -90.0f);

                if (monster.monsterData.skeleton == "Zilla")
                    monster.headBone.transform.Rotate(180.0f, 90.0f, 0.0f);

                if (monster.monsterData.skeleton == "Kong")
                    monster.headBone.transform.Rotate(180.0f, 90.0f, 0.0f);
            }
        }
        else
        {
            // With no target to track, the helper eases 20% per frame back to a point 50 units
            // ahead of the head. The head follows it only in HOME while walking.
            lTarget = monster.headBone.transform.position + -gameObject.transform.forward * 50.0f;

            lookAtHelper.transform.position = Vector3.Lerp(lPreviousLookAtHelperPosition, lTarget, 0.2f);

            if (state == State.HOME && (monsterStateMachine.state == MonsterStateMachine.State.WALK))
            {
                if (monster.monsterData.skeleton == "Zilla")
                    monster.neckBone.transform.Rotate(0.0f, 0.0f, -35.0f);

                monster.headBone.transform.LookAt(lookAtHelper.transform.position);

                if (monster.monsterData.skeleton == "Mutant")
                    monster.headBone.transform.Rotate(0.0f, -90.0f, -90.0f);

                if (monster.monsterData.skeleton == "Zilla")
                    monster.headBone.transform.Rotate(180.0f, 90.0f, 0.0f);

                if (monster.monsterData.skeleton == "Kong")
                    monster.headBone.transform.Rotate(180.0f, 90.0f, 0.0f);
            }
        }

        if (target != null)
        {
            // Upperbody fine tune
            lTarget = target.transform.position.Flatten(monster.upperBodyBone.transform.position.y);
            // Compares the direction to the target with its flattened copy, which gives the
            // target's elevation seen from the upper body. A target 10 units up and 10 units away
            // gives 45 degrees.
            Vector3 lInitialDirection = (lTarget - monster.upperBodyBone.transform.position).normalized;
            Vector3 lEndDirection = (target.transform.position - monster.upperBodyBone.transform.position).normalized;
            float lAngleUpperBody = Quaternion.Angle(Quaternion.LookRotation(lInitialDirection), Quaternion.LookRotation(lEndDirection));

            if (state == State.ATTACK_PRIMARY)
            {
                if ((targetType == TargetType.BUILDING) || (targetType == TargetType.UNIT) || (targetType == TargetType.MAN))
                {
                    // Slow lerp
                    upperBodyAngle = Mathf.Lerp(upperBodyAngle, -lAngleUpperBody * 1.1f, 0.15f);
                }
            }
            else
            {
                // Fast lerp
                upperBodyAngle = Mathf.Lerp(upperBodyAngle, 0.0f, 0.35f);
            }

            if (monster.punchCounter == 4)
            {
                // Do not compensate for the last punch
                upperBodyAngle = 0.0f;
            }

            // Applied around the bone's local z on every frame that has a target, after animation.
            monster.upperBodyBone.transform.Rotate(0.0f, 0.0f, upperBodyAngle);
        }
    }

#region SpecialAttack
    /// <summary>
    /// The one-argument form rolls with a chance of 1.0, which always passes because the roll never
    /// exceeds 1. Both short forms reset the special-attack timer.
    /// </summary>
    private bool SetSpecialAttack(List<string> aList)
    {
        return (SetSpecialAttack(aList, 1.0f, true));
    }

    private bool SetSpecialAttack(List<string> aList, float aPercentage)
    {
        return (SetSpecialAttack(aList, aPercentage, true));
    }

    /// <summary>
    /// Steps in order: an unlock or override gate, expanding groups into held names, an optional
    /// timer reset, a percentage roll, a random pick, a live inventory check, and finally
    /// committing PREPARE_SPECIAL_ATTACK with the lock and timer set.
    /// </summary>
    private bool SetSpecialAttack(List<string> aList, float aPercentage, bool aReset)
    {
        string lPrintList = "We're asking for the folllowing attacks: ";
        foreach(string lAttack in aList)
        {
            lPrintList += lAttack + ", ";
        }
        lPrintList = lPrintList.Remove(lPrintList.Length - 2);
        lPrintList += ".";

        Debug.Log("[MonsterAIInput] SetSpecialAttack(). " + lPrintList);

        #region General availablility + override check
        if (!behaviorData.specialAttackAllowed && !behaviorData.specialAttackOverride)
        {
            Debug.Log("[MonsterAIInput] SetSpecialAttack(). No specialAttackAllowed.");

            return false;
        }
        #endregion

        #region Check if attack is available in monster inventory
        // Based on the inventory we fill "possibleAttacks".
        List<string> possibleAttacks = new List<string>();
        // Names that are not group names pass through only if held. A name requested twice, or
        // both inside a group and on its own, is added twice and so is picked twice as often.
        foreach (string lAttack in aList)
        {
            switch (lAttack)
            {
                case "Projectiles":
                    foreach (string lBallAttack in projectiles)
                    {
                        if (specialAttacks.Contains(lBallAttack))
                        {
                            possibleAttacks.Add(lBallAttack);
                        }
                    }
                    break;

                case "Bursts":
                    foreach (string lBurstAttack in bursts)
                    {
                        if (specialAttacks.Contains(lBurstAttack))
                        {
                            possibleAttacks.Add(lBurstAttack);
                        }
                    }
                    break;

                case "PowerUps":
                    foreach (string lPowerUp in powerups)
                    {
                        if (specialAttacks.Contains(lPowerUp))
                        {
                            possibleAttacks.Add(lPowerUp);
                        }
                    }
                    break;

                case "AttackMoves":
                    foreach (string lAttackMove in attackMoves)
                    {
                        if (specialAttacks.Contains(lAttackMove))
                        {
                            possibleAttacks.Add(lAttackMove);
                        }
                    }
                    break;

                default:
                    if (specialAttacks.Contains(lAttack))
                    {
                        possibleAttacks.Add(lAttack);
                    }
                    break;
            }
        }

        // If we don't have it, we return.
        if (possibleAttacks.Count == 0)
        {
            Debug.Log("[MonsterAIInput] SetSpecialAttack(). There are no possibleAttacks.");

            return false;
        }
        #endregion

        #region Reset their delay
        // This reset happens before the roll, so a failed roll with aReset true still locks
        // special attacks for specialAttackTime.
        if (aReset)
        {
            behaviorData.specialAttackAllowed = false;
            behaviorData.specialAttackTimer = behaviorData.specialAttackTime;
        }
        #endregion

        #region Check the percentage, is the monster allowed to execute the attack in the first place?
        // Random.Range over integers gives 0 to 100, so the roll is 0.00 to 1.00 in steps of 0.01.
        // A chance of 0.2 passes for 21 of the 101 values.
        float lPercentage = Random.Range(0, 101) * 0.01f; //0-1

        if (lPercentage > Mathf.Min(1.0f, aPercentage))
        {
            Debug.Log("[MonsterAIInput] SetSpecialAttack(). randomPercentage was: " + lPercentage + ". Incoming percentage threshold was: " + aPercentage + ". Too bad... no attack.");
            return false;
        }
        #endregion

        string lPrintList2 = "[MonsterAIInput] SetSpecialAttack(). We have the following attacks to choose from: ";
        foreach (string lAttack in possibleAttacks)
        {
            lPrintList2 += lAttack + ", ";
        }
        lPrintList2 = lPrintList2.Remove(lPrintList2.Length - 2);
        lPrintList2 += ".";
        Debug.Log(lPrintList2);

        #region We pick a random attack from the attacks at our disposal.
        // The integer upper bound is exclusive, so every entry in possibleAttacks can be picked.
        int lSelectedAttack = Random.Range(0, possibleAttacks.Count);
        monster.selectedSpecialAttack = possibleAttacks[lSelectedAttack];
        #endregion

        #region If we don't have the attack, we return.
        // If this check fails, selectedSpecialAttack still holds the rejected name and the state
        // is unchanged.
        if (!monster.monsterInventory.IsAvailable(monster.selectedSpecialAttack))
        {
            Debug.Log("[MonsterAIInput] SetSpecialAttack(). Too bad...  We don't have any " + monster.selectedSpecialAttack + " available!");

            return false;
        }
        #endregion

        Debug.Log("[MonsterAIInput] SetSpecialAttack() We're doing a SpecialAttack: " + monster.selectedSpecialAttack);

        state = State.PREPARE_SPECIAL_ATTACK;
        behaviorData.specialAttackOverride = false;
        behaviorData.specialAttackAllowed = false;
        behaviorData.specialAttackTimer = behaviorData.specialAttackTime;

        return true;
    }
#endregion

    #region Target
    private void UpdateTarget()
    {
        #region Target closest building
        // A new building is chosen only when there is no target and the last list was not empty. A
        // destroyed target counts as missing under Unity's object-to-bool conversion. Once the
        // list is empty, this branch no longer rebuilds it.
        if (!target && (buildings.Count > 0))
        {
            UpdateBuildings();
            if (buildings.Count == 0)
            {
                return;
            }

            target = buildings[0];
            targetType = TargetType.BUILDING;
            // The component and the renderer bounds are cached once, when the building is chosen.
            destructibleBuilding = target.GetComponent<DestructibleBuilding>();
            buildingBounds = target.GetComponent<MeshRenderer>().bounds;
            UpdateBuildingData();
        }

        // Runs every frame, including frames with an annoyance target or no target at all.
        targetData = TargetManager.GetTargetData(gameObject, target);
        #endregion
    }

    private void UpdateBuildingData()
    {
        // Measured against the stored point on every call. The point itself is only replaced on
        // every 60th frame, so a newly chosen building is measured against the old point until
        // then.
        shortestDistanceToBuilding = Vector3.Distance(gameObject.transform.position, closestPointOnBuilding);

        Vector3 lFlatDest = closestPointOnBuilding - gameObject.transform.position;
        Debug.DrawRay(gameObject.transform.position, lFlatDest, Color.green);

        if (Time.frameCount % 60 != 0)
        {
            return;
        }

        Mesh mesh = target.GetComponent<MeshFilter>().mesh;

        // The point comes from the mesh's GetNearestVertexTo, using the building transform and the
        // monster position.
        closestPointOnBuilding = mesh.GetNearestVertexTo(target.transform, gameObject.transform.position);
        shortestDistanceToBuilding = Vector3.Distance(gameObject.transform.position, closestPointOnBuilding);
    }

    private void UpdateBuildings()
    {
        buildings = new List<GameObject>();
        foreach (DestructibleBuilding lBuilding in DestructibleManager.buildings)
        {
            if (!lBuilding.destructibleData.destroyed)
            {
                buildings.Add(lBuilding.gameObject);
            }
        }
        SortBuildingsToClosest();
    }

    /// <summary>
    /// Sorts by straight-line distance from this object, nearest first. Each comparison recomputes
    /// both magnitudes.
    /// </summary>
    private void SortBuildingsToClosest()
    {
        buildings.Sort(
            delegate (GameObject x, GameObject y)
            {
                Vector3 diff = base.transform.position - x.transform.position;
                float xDistance = diff.magnitude;
                return xDistance.CompareTo((base.transform.position - y.transform.position).magnitude);
            }
        );
    }

    private void UpdateDirections()
    {
        // In general this is called once per update cycle.
        UpdateDirections(1.0f);
    }

    /// <summary>
    /// Both vectors are flattened to y = 0. monsterDirection turns toward the target, and
    /// lookAtDirection points from the target back to the monster. A factor of 1 snaps to the new
    /// direction, while 0.2 moves 20% of the way each call.
    /// </summary>
    private void UpdateDirections(float aFactor)
    {
        if (target == null)
        {
            return;
        }

        Vector3 lTarget2D = new Vector3(target.transform.position.x, 0.0f, target.transform.position.z);
        Vector3 lMonster2D = new Vector3(gameObject.transform.position.x, 0.0f, gameObject.transform.position.z);

        Vector3 lMonsterToTarget = lTarget2D - lMonster2D;
        Vector3 lMonsterToTargetNormal = lMonsterToTarget.normalized;

        monsterDirection = Vector3.Lerp(monsterDirection, lMonsterToTargetNormal, aFactor);

        Vector3 lTargetToMonster = lMonster2D - lTarget2D;
        Vector3 lTargetToMonsterNormal = lTargetToMonster.normalized;
        lookAtDirection = Vector3.Lerp(lookAtDirection, lTargetToMonsterNormal, aFactor);
    }

    private void UpdateHitData()
    {
        monster.rayPosition = monster.jaw.transform.position;
        // For buildings the ray aims at the bounds center. With no target, rayDirection falls back
        // to the monster object's forward.
        Vector3 lTarget = targetType == TargetType.BUILDING ? buildingBounds.center : target.transform.position;
        targetDirection = (lTarget - monster.jaw.transform.position).normalized;
        monster.rayDirection = target ? targetDirection : monster.monsterObject.transform.forward;
    }
    #endregion

    public override void UpdateMonsterThreat(ProjectileData aProjectileData)
    {
        // Damage during a cooldown shortens it by 10% of the damage: 50 damage takes 5 seconds
        // off.
        if (behaviorData.state == MonsterBehaviorData.State.COOLDOWN)
        {
            behaviorData.coolDownTimer -= aProjectileData.damage * 0.1f;
        }

        // Only hits from the current target extend the annoyance, by their damage, up to
        // maxAnnoyedTime. For example, with a cap of 10, a timer of 8 and 5 damage, the timer
        // becomes 10 and maxAnnoyed blocks further extension until SetAnnoyed(false).
        if ((!behaviorData.maxAnnoyed) && (behaviorData.state == MonsterBehaviorData.State.ANNOYED) && (aProjectileData.sender == target))
        {
            behaviorData.annoyedTimer = Mathf.Min(behaviorData.maxAnnoyedTime, behaviorData.annoyedTimer + aProjectileData.damage * 1.0f);
            if (behaviorData.annoyedTimer == behaviorData.maxAnnoyedTime)
            {
                behaviorData.maxAnnoyed = true;
            }
        }

        threatData.UpdateData(aProjectileData);
    }

#region Behavior
    private void SetNormal(bool aState)
    {
    }

    private void UpdateNormal()
    {
    }

    /// <summary>
    /// Starting a cooldown records the target as previousAnnoyance. Ending one returns to NORMAL
    /// and clears the target, so the next frame chooses the nearest building again.
    /// </summary>
    private void SetCoolDown(bool aState)
    {
        Debug.Log ("[MonsterAIInput] SetCoolDown(). coolDown == " + aState.ToString());
        behaviorData.state = (aState) ? MonsterBehaviorData.State.COOLDOWN : MonsterBehaviorData.State.NORMAL;
        behaviorData.coolDownTimer = (aState) ? behaviorData.coolDownTime : 0.0f;

        if (aState) // start cooling down
        {
            previousAnnoyance = target;
        }
        else // stop cooling down
        {
            target = null;

            if (previousAnnoyance != null)
            {
                if (threatData.mostAnnoyingTarget.attacker != null)
                {
                    if (previousAnnoyance == threatData.mostAnnoyingTarget.attacker)
                    {
                        threatData.ResetMostAnnoying();
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the timer reaches zero the monster returns to NORMAL, and the next NEXT_MOVE checks for
    /// annoyances again.
    /// </summary>
    private void UpdateCoolDown()
    {
        behaviorData.coolDownTimer = Mathf.Max(0.0f, behaviorData.coolDownTimer - deltaTime);

        if (behaviorData.coolDownTimer <= 0.0f)
        {
            SetCoolDown(false);
        }
    }

    /// <summary>
    /// Ending annoyance always chains straight into a cooldown, so only a cooldown running out
    /// brings the monster back to NORMAL.
    /// </summary>
    private void SetAnnoyed(bool aState)
    {
        Debug.Log ("[MonsterAIInput] SetAnnoyed(). annoyed == " + aState.ToString());
        behaviorData.state = (aState) ? MonsterBehaviorData.State.ANNOYED : MonsterBehaviorData.State.NORMAL;
        behaviorData.annoyedTimer = (aState) ? behaviorData.annoyedTime : 0.0f;

        if (!aState) // base.gameObject un-annoyed...
        {
            behaviorData.maxAnnoyed = false;

            target = null;

            if (previousAnnoyance != null)
            {
                if (threatData.mostAnnoyingTarget.attacker != null)
                {
                    if (previousAnnoyance == threatData.mostAnnoyingTarget.attacker)
                    {
                        threatData.ResetMostAnnoying();
                    }
                }
            }

            SetCoolDown(true);
        }
    }

    /// <summary>
    /// Counts down the annoyance and ends it at zero, which then starts the cooldown.
    /// </summary>
    private void UpdateAnnoyed()
    {

        behaviorData.annoyedTimer = Mathf.Max(0.0f, behaviorData.annoyedTimer - deltaTime);
        if (behaviorData.annoyedTimer <= 0.0f)
        {
            SetAnnoyed(false);
        }
    }
    #endregion

    /// <summary>
    /// Called only from NEXT_MOVE in NORMAL. It takes the threat record's most annoying attacker
    /// and either dismisses it, commits a special attack (followed by cooldown), or becomes ANNOYED
    /// and chases it from HOME.
    /// </summary>
    private void CheckForAnnoyances()
    {
        Debug.Log("[MonsterAIInput] CheckForAnnoyances(). We're checking for annoyances!!");
        // checks if the monster didn't overlook any damageDatapoints
        MonsterDamageData lMostAnnoying = threatData.mostAnnoyingTarget;
        // With no attacker, or zero damage, the monster goes HOME with no target, so the next
        // frame chooses the nearest building.
        if ((!lMostAnnoying.attacker) || (lMostAnnoying.damage == 0.0f))
        {
            target = null;
            state = State.HOME;
            return;
        }

        primaryAttack = secondaryAttack = specialAttack = false;

        if (previousAnnoyance == lMostAnnoying.attacker)
        {
            Debug.Log("[MonsterAIInput] UpdateAnnoyance(). We are annoyed at the same target!");
        }

        target = lMostAnnoying.attacker;

        // "Man" is checked first, so a name containing both words is treated as MAN. Monsters skip
        // the interest roll below.
        if (target.name.Contains("Man"))
        {
            targetType = TargetType.MAN;
        }
        else if (target.name.Contains("Monster"))
        {
            targetType = TargetType.MONSTER;
        }
        else
        {
            targetType = TargetType.UNIT;
        }

        // < Optioneel>
        //---------------
        float lRandomPercentage = Random.Range(0, 101) * 0.01f;
        switch (targetType)
        {
            case TargetType.MAN:
                // The target is dismissed when the roll is at or below the interest value. For
                // example, with manInterest 0.3, rolls from 0.00 to 0.30 dismiss the target, and
                // dismissal starts a cooldown.
                if (lRandomPercentage <= behaviorData.manInterest)
                {
                    Debug.Log("MonsterAIInput] CheckForAnnoyances(). Can't be bothered to attack MAN. randomPercentage was: " + lRandomPercentage);
                    target = null;
                    state = State.HOME;
                    SetCoolDown(true); // do a little cooldown
                    return;
                }
                Debug.Log("MonsterAIInput] CheckForAnnoyances(). The MAN (" + lMostAnnoying.attacker.name + ") is bothering me!");
                break;

            case TargetType.UNIT:
                if (lRandomPercentage <= behaviorData.unitInterest)
                {
                    Debug.Log("[MonsterAIInput] CheckForAnnoyances(). Can't be bothered to attack UNIT. randomPercentage was: " + lRandomPercentage);
                    target = null;
                    state = State.HOME;
                    SetCoolDown(true); // do a little cooldown
                    return;
                }
                Debug.Log("MonsterAIInput] CheckForAnnoyances(). The UNIT (" + lMostAnnoying.attacker.name + ") is bothering me!");
                break;
        }
        //---------------
        // </Optioneel>

        // update target and hit data
        UpdateTarget();
        UpdateHitData();

        // Cleared so that the same damage record isn't picked again.
        threatData.ResetMostAnnoying();

        monster.projectileData.target = target;
        monster.projectileData.direction = (target.transform.position - monster.jaw.transform.position).normalized;

        bool lIsMonsterSpecified = false;
        // The override lets the first request get past a special-attack lock. Any success clears
        // it, so later requests in this call stop at the lock.
        behaviorData.specialAttackOverride = true;
        Unit lUnit = target.GetComponent<Unit>();

        List<string> lSpecialAttacks;

        // The bands overlap: within 50 units, attack moves or a fart (not for aerial units);
        // within 70, bursts; at 90 or more, projectiles. Between 70 and 90 nothing is tried. Every
        // call here passes the roll, so the result depends on the inventory.
        if (targetData.distanceLeveled <= attackRange)
        {
            // attackMoves special attack:
            if ((targetType == TargetType.UNIT) && (lUnit != null))
            {
                if (lUnit.unitData.specification != UnitData.Specifications.Aerial)
                {
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("AttackMoves");
                    lSpecialAttacks.Add("Fart");
                    lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                }
            }
            else
            {
                lSpecialAttacks = new List<string>();
                lSpecialAttacks.Add("AttackMoves");
                lSpecialAttacks.Add("Fart");
                lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
            }
        }

        if (targetData.distanceLeveled <= burstRange)
        {

            if ((targetType == TargetType.UNIT) && (lUnit != null))
            {
                if ((lUnit.unitData.specification == UnitData.Specifications.Aerial) || (threatData.aerial > 0.2f))
                {
                    // electrical burst special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("ElectricityBurst");
                    lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                }

                if (!lIsMonsterSpecified)
                {
                    if ((lUnit.unitData.specification == UnitData.Specifications.Ground) || (threatData.groundDamage > 0.2f))
                    {
                        // shockwave burst special attack:
                        lSpecialAttacks = new List<string>();
                        lSpecialAttacks.Add("ShockwaveBurst");
                        lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                    }
                }

                if (!lIsMonsterSpecified)
                {
                    if ((threatData.aerial > 0.25f) || (threatData.ground > 0.25f) || (threatData.water > 0.25f))
                    {
                        // fire burst special attack:
                        lSpecialAttacks = new List<string>();
                        lSpecialAttacks.Add("FireBurst");
                        lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                    }
                }
            }
            else if ((targetType == TargetType.MAN) && (threatData.man > 0.1f))
            {
                // A man no more than 10 units above or below gets a shockwave, and one more than
                // 15 units away gets electricity. Between those, only fire is tried, and only when
                // man threat is at least 0.2.
                if (targetData.verticalOffset <= 10.0f)
                {
                    // shockwave burst special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("ShockwaveBurst");
                    lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                }

                if (!lIsMonsterSpecified && targetData.verticalOffset > 15.0f)
                {
                    // electrical burst special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("ElectricityBurst");
                    lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                }

                if (!lIsMonsterSpecified && (threatData.man >= 0.2f))
                {
                    // fire burst special attack:
                    lSpecialAttacks = new List<string>();
                    lSpecialAttacks.Add("FireBurst");
                    lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
                }
            }
        }

        if ((targetData.distanceLeveled >= projectileRange) && !lIsMonsterSpecified)
        {
            // projectiles special attack:
            lSpecialAttacks = new List<string>();
            lSpecialAttacks.Add("Projectiles");
            lIsMonsterSpecified = SetSpecialAttack(lSpecialAttacks);
        }

        // With no special attack, the monster becomes ANNOYED and chases from HOME. After a
        // special attack it cools down, and the state already set by SetSpecialAttack stays in
        // place.
        if (!lIsMonsterSpecified)
        {
            SetAnnoyed(true);
            state = State.HOME;
        } else {
            SetCoolDown(true);
        }
    }
}
