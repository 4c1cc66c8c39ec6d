/*
 * Runs a monster character's behavior one frame at a time as a state machine. Update reads the
 * shared Monster's controller input, ground contact and animation timer, runs the branch for the
 * current State, and picks the next State. Most actions use a set-up state (START_, HIT_ or
 * FALL_LAND) that picks a clip, loads its length into monster.animationCounter and crossfades to
 * it. A running state then counts that timer down and returns to RESET_IDLE, which goes back to
 * IDLE. IDLE and WALK call UpdateAttackInput to turn attack input into punch, stomp, grab or
 * special-attack states. Initialize must run before Update, because every branch uses the
 * references it caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MonsterStateMachine
{
	/// <summary>
	/// Most set-up states run for a single Update and then hand over to their running partner, such
	/// as START_GRAB to GRAB or HIT_PAIN to PAIN.
	/// </summary>
	public enum State
	{
		INACTIVE,
		RESET_IDLE,
		IDLE,
		WALK,
		PUNCH,
		STOMP,
		SMASH,
		ROAR,
		VICTORY_ROAR,
		VICTORY_ROAR_END,
		START_GRAB,
		GRAB,
		START_EAT,
		EAT,
		START_SPIT,
		SPIT,
		START_BURST,
		BURST,
		START_ATTACK,
		ATTACK,
		START_FART,
		FART,
		START_DEATHRAY,
		DEATHRAY,
		START_MINIONS,
		MINIONS,
		HIT_PAIN,
		PAIN,
		HIT_DIE,
		DIE,
		DEATH,
		FALL,
		FALL_LAND,
		LAND
	}
	/// <summary>
	/// Starts at IDLE. Update, UpdateAttackInput and Roar all rewrite it, and a later write in the
	/// same call replaces an earlier one.
	/// </summary>
	public State state = State.IDLE;

	private Monster monster; //Bad practice but works
	private MonsterData monsterData;
	private MonsterInputController controller;
	private Animation animator;
	/// <summary>
	/// These two values are picked into currentAnimationSpeed each Update and scale every animation
	/// timer. For example, a 2 second clip ends after about 1.33 seconds at the rage speed of 1.5.
	/// </summary>
	private float normalAnimationSpeed;
	private float rageAnimationSpeed;
	internal float currentAnimationSpeed;
	/// <summary>
	/// Cached at the start of each Update. The burst colour lerps and the minion spawn timer use it
	/// without the rage scaling.
	/// </summary>
	private float deltaTime;
	private Vector3 previousPosition;

	/// <summary>
	/// Counts WALK updates and is reset to 0 on each entry from IDLE. The AI stuck check uses it to
	/// run on every 60th walking update.
	/// </summary>
	private int mod = 0;
	public bool modToggle = false;

	/// <summary>
	/// Set after the first landing of a player-controlled monster, so the automatic roar on landing
	/// happens only once.
	/// </summary>
	internal bool userFirstLanded = false;

	/// <summary>
	/// Grows by 0.1 per VICTORY_ROAR update up to 10, which takes 100 updates. It drives the camera
	/// shake strength and the extra roar volume.
	/// </summary>
	private float victoryRoarShake;

	/// <summary>
	/// baseStepOffset is applied on every update outside WALK, and walkStepOffset is applied when
	/// walking starts.
	/// </summary>
	private float baseStepOffset = 0.1f;
	private float walkStepOffset = 5f;

	/// <summary>
	/// Caches the monster's data, controller and legacy Animation component, and sets the two
	/// animation speeds. Clip lookups such as animator[name] later need those named clips to exist
	/// on the component.
	/// </summary>
	public void Initialize(Monster aMonster)
	{
		monster = aMonster;
		monsterData = monster.monsterData;
		controller = monster.controller;
		animator = monster.monsterObject.GetComponent <Animation>();

		normalAnimationSpeed = 1f;

		rageAnimationSpeed = 1.5f;

		previousPosition = monster.monsterObject.transform.position;
	}

	public void Update()
	{
		deltaTime = Time.deltaTime;

		// Both points lie 10 units from the monster: one along its current forward, one along the
		// controller's look direction. Lerping between them with t = factor × deltaTime turns the
		// monster gradually. With factor 10 at 60 fps, t is about 0.17, so the aim moves about a
		// sixth of the way each frame.
		var _lookAhead = monster.gameObject.transform.position + monster.gameObject.transform.forward * 10;
		var _lookAtLockOn = monster.gameObject.transform.position + controller.lookAtDirection * 10;

		currentAnimationSpeed = monster.powerUpData.powerUpActive && monster.powerUpData.powerUp == MonsterPowerUpData.PowerUp.Rage ? rageAnimationSpeed : normalAnimationSpeed;

		// Restores the default step offset and slope limit whenever the monster is not walking, so
		// the walk-only values never stay set.
		if(state != State.WALK)
		{
			monster.characterController.stepOffset = baseStepOffset;
			monster.characterController.slopeLimit = 90f;
		}

		// Runs before the switch and overrides any state, attacks included, when the monster is
		// airborne with a vertical speed above 50 in either direction, since the absolute value is
		// tested.
		if(!monster.characterMotor.grounded)
		{
			if(Mathf.Abs(monster.characterController.velocity.y) > 50)
			{
				state = State.FALL;
			}
		}

		switch(state)
		{
			case State.INACTIVE:
			break;
			// One-shot cleanup: it turns off hand and tail damage, crossfades to idle with empty
			// animation data, clears the chosen special attack and resets the punch chain.
			case State.RESET_IDLE:
			monster.leftHandDamage.setDamage(false);
			monster.rightHandDamage.setDamage(false);
			if(monster.tailDamage != null)
			{
				monster.tailDamage.setDamage(false);
			}
			monster.currentAnimation = monsterData.skeleton + "Idle_Animation";
			monster.currentAnimationData = new List<string>();
			animator.CrossFade(monster.currentAnimation, 0.1f);
			state = State.IDLE;
			monster.selectedSpecialAttack = null;
			monster.punchCounter = 0;
			break;

			case State.IDLE:
			// Any nonzero movement axis starts walking and switches to the walk-only step offset
			// and slope limit.
			if(controller.horMoveAxis != 0 || controller.verMoveAxis != 0)
			{
				state = State.WALK;
				monster.characterController.stepOffset = walkStepOffset;
				monster.characterController.slopeLimit = 45f;
				mod = 0;
				monster.currentAnimation = monsterData.skeleton + "Walk_Animation";
				// The animationList key is the clip name up to its first underscore. For example,
				// skeleton "Kong" plus "Walk_Animation" gives the key "KongWalk".
				monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
				animator.CrossFade(monster.currentAnimation, 0.2f);
			}

			// Attack input is checked after movement, so an attack pressed on the same frame
			// replaces the WALK just chosen.
			UpdateAttackInput();
			break;

			case State.WALK:
			mod++;

			// Below height 3 the slope limit is 91; otherwise it is 45.
			if(monster.gameObject.transform.position.y < 3)
			{
				monster.characterController.slopeLimit = 91f;
			}
			else
			{
				monster.characterController.slopeLimit = 45f;
			}

			if(monster.monsterData.AI)
			{
				// Only for AI, and only on every 60th walking update, the monster jumps if its
				// horizontal speed is below its radius times its scale. For example, radius 2 and
				// scale 3 give a threshold of 6.
				if((mod % 60) == 0)
				{
					if(monster.characterController.velocity.Flatten().magnitude < monster.characterController.radius * monster.monsterData.scale)
					{
						Debug.Log("<color=red>[MonsterStateMachine] Update(). We're stuck! We're doin a little jump. ONLY FOR AI!</color>");
						monster.characterMotor.inputJump = true;
					}
				}
			}

			// The rest of this case still runs this frame, so the turn and UpdateAttackInput can
			// still replace this RESET_IDLE with an attack.
			if(controller.horMoveAxis == 0 && controller.verMoveAxis == 0)
			{
				state = State.RESET_IDLE;
			}

			// Refills the walk animation data when the list is empty. It uses the same "skeleton +
			// Walk" key that the IDLE branch builds.
			if(monster.currentAnimationData.Count == 0)
			{
				monster.currentAnimationData = new List<string>(monster.animationList[monsterData.skeleton + "Walk"]);
			}

			// A turn factor of 2 makes walking turn more slowly than the attacks, which use 10.
			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 2f * Time.deltaTime));
			UpdateAttackInput();
			break;
			// Punch chain: when the timer runs out with a combo queued, the counter moves on. It
			// goes 1→2→3, and step 4 plays the Smash clip instead of Punch4. After step 4, or with
			// no combo queued, it returns to RESET_IDLE.
			case State.PUNCH:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				if(monster.combo && monster.punchCounter < 4)
				{
					monster.punchCounter++;
					monster.combo = false;
					monster.currentAnimation = monsterData.skeleton + "Punch" + monster.punchCounter + "_Animation";
					if(monster.punchCounter == 4)
					{
						monster.currentAnimation = monsterData.skeleton + "Smash_Animation";
					}
					
					
					monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
					// Later punches get the full clip length, while the first punch in
					// UpdateAttackInput has 0.05 taken off to match its crossfade.
					monster.animationCounter = animator[monster.currentAnimation].length;
					// StopAll cuts to the next punch at once, without a crossfade.
					animator.Play(monster.currentAnimation, PlayMode.StopAll);
					Scripts.audioManager.PlaySFX3D("Effects/Whoosh" + monster.punchCounter, monster.gameObject, "MonsterSwing");
				}
				else
				{
					state = State.RESET_IDLE;
				}
			}

			// A press only queues a combo once the current clip is at least 20% played, so an
			// early press is ignored. The queued flag is acted on only when the timer runs out.
			if(controller.primaryAttack && !monster.combo)
			{
				if(animator[monster.currentAnimation].normalizedTime >= 0.2f)
				{
					monster.combo = true;
				}
			}

			// For a player in third person with a raycast hit, the aim point becomes 10 units
			// along the flattened direction from the hit point to the monster.
			if(!monsterData.AI)
			{
				if(monster.hitResult && !monsterData.fpsCamera)
				{
					var _direction = (monster.gameObject.transform.position - monster.rayCastHit.point);
					_direction.y = 0f;
					_direction.Normalize();
					_lookAtLockOn = monster.gameObject.transform.position + _direction * 10;
				}
			}

			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			break;

			// The stomp chain works like the punch chain, driven by the secondary attack. It goes
			// up to stomp 3 and crossfades between clips.
			case State.STOMP:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				if(monster.combo && monster.stompCounter < 3)
				{
					monster.stompCounter++;
					monster.combo = false;
					monster.currentAnimation = monsterData.skeleton + "Stomp" + monster.stompCounter + "_Animation";
					monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
					monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
					animator.CrossFade(monster.currentAnimation, 0.1f);
				}
				else
				{
					state = State.RESET_IDLE;
				}
			}

			if(controller.secondaryAttack && !monster.combo)
			{
				if(animator[monster.currentAnimation].normalizedTime >= 0.2f)
				{
					monster.combo = true;
				}
			}

			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			break;

			// While the monster introduction is active, the camera shakes on every roar update.
			case State.ROAR:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}

			if(MissionManager.monsterIntroductionActive)
			{
				CameraManager.AddShake(monster.gameObject.transform.position, 100, 3f);
			}
			break;

			case State.VICTORY_ROAR:
			victoryRoarShake = Mathf.Min(10f, victoryRoarShake + 0.1f);

			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			// When the roar ends, the monster crossfades to idle and the timer is set to 1, scaled
			// by the rage speed, for VICTORY_ROAR_END.
			if(monster.animationCounter <= 0)
			{
				state = State.VICTORY_ROAR_END;
				monster.animationCounter = 1f;
				monster.currentAnimation = monsterData.skeleton + "Idle_Animation";
				monster.currentAnimationData = new List<string>();
				animator.CrossFade(monster.currentAnimation, 0.1f);
			}

			// Each Special press makes the end-game roar louder by the current shake divided by
			// 10, up to +1 at the cap.
			if(controller.playerInput.GetButtonDown("Special"))
			{
				var _SFX3DData = monster.monsterEndGame.RoarToEnd2();
				_SFX3DData.audioSource.volume += victoryRoarShake / 10;
			}

			CameraManager.AddShake(monster.gameObject.transform.position, 100f, victoryRoarShake, 1f);
			break;

			// After the short idle, this clears the end-game flag and ends the mission with the
			// result already stored.
			case State.VICTORY_ROAR_END:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
				monster.monsterEndGameActive = false;
				MissionManager.EndMission(MissionManager.missionResult, false);
			}
			break;

			// A fresh captured list is made for each grab, so civilians from an earlier grab are
			// not counted.
			case State.START_GRAB:
			state = State.GRAB;
			monster.currentAnimation = monsterData.skeleton + "CivilianGrab_Animation";
			monster.currentAnimationData = new List<string>();
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);

			monster.civilianData.capturedCivilians = new List<GameObject>();
			Scripts.audioManager.PlaySFX3D("Misc/Grab", monster.gameObject, "MonsterGrab");
			break;

			// When the timer expires, an empty grab returns to idle and a grab with at least one
			// civilian goes on to eating.
			case State.GRAB:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				if(monster.civilianData.capturedCivilians.Count == 0)
				{
					state = State.RESET_IDLE;
				}
				else
				{
					state = State.START_EAT;
				}
			}

			// Each frame it searches for a civilian within grabRadius of the right hand's position
			// with the height set to 0, passing along the list already captured. A civilian that
			// is found is attached to the hand.
			monster.civilianData.grabPosition = monster.rightHand.transform.position.SetY(0f);
			monster.civilianData.capturedCivilian = CivilianManager.GetCivilianByRadius(monster.civilianData.grabPosition, monster.civilianData.capturedCivilians, monster.civilianData.grabRadius);

			if(monster.civilianData.capturedCivilian != null)
			{
				monster.civilianData.capturedCivilian.GetComponent<Civilian>().CivilianCaptured(monster.rightHand);
				monster.civilianData.capturedCivilians.Add(monster.civilianData.capturedCivilian);
			}

			if(!monsterData.AI)
			{
				if(monster.hitResult && !monsterData.fpsCamera)
				{
					var _direction = (monster.gameObject.transform.position - monster.rayCastHit.point).Flatten().normalized;
					_lookAtLockOn = monster.gameObject.transform.position + _direction * 10;
				}
			}

			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			break;

			// grabPossible is turned off when eating starts.
			case State.START_EAT:
			state = State.EAT;
			monster.civilianData.grabPossible = false;
			monster.currentAnimation = monsterData.skeleton + "CivilianEat_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);
			break;

			case State.EAT:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}
			break;

			case State.START_SPIT:
			state = State.SPIT;
			// Keeps the hit data as it was when the spit began.
			monster.storedHitData = monster.hitData;
			monster.currentAnimation = monsterData.skeleton + "Spit_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);
			break;

			case State.SPIT:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}
			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			break;

			// Sets the burst flag used by the BURST colour blend. The charge sound path is built
			// from the attack name plus "Charge".
			case State.START_BURST:
			monster.burstEffect = true;
			state = State.BURST;
			monster.currentAnimation = monsterData.skeleton + "Burst_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);

			CameraManager.AddShake(monster.gameObject.transform.position, 150f, 0.5f, 3.2f);

			Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/" + monster.selectedSpecialAttack + "Charge", monster.gameObject, "MonsterCharge");
			controller.Rumble(monster.rumbleChargeBurst);
			break;

			case State.BURST:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
				// When the burst ends, the power-up look is put back if a power-up is still
				// active, after the rim colour changes below.
				if(monster.powerUpData.powerUpActive)
				{
					monster.SetPowerUpMaterialSettings();
				}
			}

			// Each frame the rim colour moves toward the attack's colour by deltaTime, about 1/60
			// of the remaining gap at 60 fps. Any other attack name leaves the colour and rim
			// power as read, but they are still written back.
			if(monster.burstEffect)
			{
				var _color = monster.uniqueMaterials[0].GetColor("_RimColor");
				var _rimPower = monster.uniqueMaterials[0].GetFloat("_RimPower");

				switch(monster.selectedSpecialAttack)
				{
					case "ElectricityBurst":
					_color = Color.Lerp(_color, Color.blue, deltaTime);
					_rimPower = Mathf.Lerp(_rimPower, 1, deltaTime);
					break;
					case "FlameBurst":
					_color = Color.Lerp(_color, Color.red, deltaTime);
					_rimPower = Mathf.Lerp(_rimPower, 1, deltaTime);
					break;
					case "ShockwaveBurst":
					_color = Color.Lerp(_color, Color.yellow, deltaTime);
					_rimPower = Mathf.Lerp(_rimPower, 1, deltaTime);
					break;
				}

				monster.UpdateMaterialSettings(_color, _rimPower, 1, 0);
			}
			break;

			case State.START_ATTACK:
			state = State.ATTACK;
			// Faces the lock-on point at once instead of turning gradually. For example,
			// "SpinAttack" plays skeleton + "SpinAttack_Animation" under the key skeleton +
			// "SpinAttack".
			monster.gameObject.transform.LookAt(_lookAtLockOn);
			monster.currentAnimation = monsterData.skeleton + monster.selectedSpecialAttack + "_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);
			Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/" + monster.selectedSpecialAttack, monster.gameObject, "MonsterSpecialAttack");
			if(!monsterData.AI)
			{
				Scripts.interfaceScript.UpdateMedals("MonsterSpecialAttack");
			}
			break;

			case State.ATTACK:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}
			break;

			case State.START_FART:
			monster.currentAnimation = monsterData.skeleton + "Fart_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);
			break;

			case State.FART:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}
			// The fart effect is aimed at a point 10000 units behind the monster, opposite the
			// controller's look direction.
			var _fartTarget = monster.gameObject.transform.position - controller.lookAtDirection * 10000;
			// The implicit bool check on a Unity object is false for null or destroyed objects.
			if(monster.fartData.effect)
			{
				monster.fartData.effect.transform.LookAt(_fartTarget);
			}

			monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			break;

			// Builds the death ray from scratch: it parses its settings from shared data, parents
			// the beam and burst to the jaw, and parents the impact effect to the explosion holder
			// so that it does not follow the jaw.
			case State.START_DEATHRAY:
			state = State.DEATHRAY;
			monster.deathRayData = new MonsterDeathRayData();
			monster.deathRayData.Initialize(monster.gameObject);
			monster.deathRayData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["SpecialAttacks"].d["DeathRay"].d, "DeathRay", monster.deathRayData) as MonsterDeathRayData;
			monster.deathRayData.deathRayActive = true;

			monster.deathRayData.effect = Loader.LoadGameObject("Projectiles/DeathRay_Prefab");
			monster.deathRayData.effect.transform.ResetToParent(monster.jaw);
			monster.deathRayData.burst = Loader.LoadGameObject("Effects/DeathRayBurst_PS");
			monster.deathRayData.burst.transform.ResetToParent(monster.jaw);

			// Skeleton-specific local height offsets line up the beam and burst with the mouth.
			if(monsterData.skeleton == "Kong")
			{
				monster.deathRayData.effect.transform.Translate(0, 1, 0);
				monster.deathRayData.burst.transform.Translate(0, 1, 0);
			}else if(monsterData.skeleton == "Mutant"){
				monster.deathRayData.effect.transform.Translate(0, -0.8f, 0);
				monster.deathRayData.burst.transform.Translate(0, -0.8f, 0);
			}

			monster.deathRayData.impact = Loader.LoadGameObject("Effects/DeathRayImpact_PS");
			monster.deathRayData.impact.transform.ResetToParent(ExplosionManager.explosionHolder);
			// These child systems are found by name, and the per-frame hit and no-hit branches
			// play or stop them.
			monster.deathRayData.core = monster.deathRayData.impact.transform.Find("LaserCore_PS").gameObject;
			monster.deathRayData.decal = monster.deathRayData.impact.transform.Find("LaserDecal_PS").gameObject;
			monster.deathRayData.burn = monster.deathRayData.impact.transform.Find("LaserBurn_PS").gameObject;

			monster.deathRayData.burstFlash = LightManager.AddLightFlash("DeathRayBurst", monster.jaw.transform.position);
			monster.deathRayData.impactFlash = LightManager.AddLightFlash("DeathRayImpact", Vector3.zero);

			monster.currentAnimation = monsterData.skeleton + "DeathRay_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			// The timer comes from the configured duration rather than the clip length.
			monster.animationCounter = monster.deathRayData.duration;
			animator.CrossFade(monster.currentAnimation, 0.1f);

			Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/DeathRayStart", monster.jaw, "MonsterSpecialAttack");
			monster.deathRayData.soundData = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/DeathRayLoop", monster.jaw, "MonsterDeathRayLoop");
			controller.Rumble(monster.rumbleDeathRay);
			break;

			// When the timer runs out, the loop sound, beam, impact and burst are removed, and the
			// data is replaced with an empty instance.
			case State.DEATHRAY:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
				
				monster.deathRayData.soundData.Destroy();

				UnityEngine.GameObject.Destroy(monster.deathRayData.effect);
				EffectManager.RemoveEffect(monster.deathRayData.impact);
				EffectManager.RemoveEffect(monster.deathRayData.burst);
				monster.deathRayData = new MonsterDeathRayData();
			}
			else
			{
				// 500 is the beam length used when nothing is hit.
				float _inferredDistance = 500;
				// Players fire along the camera's forward; AI fires along the controller's target
				// direction.
				Vector3 _direction = !monsterData.AI ? monsterData.camera.transform.forward : controller.targetDirection;

				if(monster.hitResult)
				{
					_inferredDistance = monster.hitData.distance;

					Vector3 _hitPosition = monster.hitData.position;
					if(monsterData.AI)
					{
                        // For AI, the distance is divided by the monster's scale and the hit point
                        // is smoothed 20% toward the new hit each frame. For example, from x=0
                        // toward x=10 gives 2, then 3.6.
                        _inferredDistance /= monsterData.scale;
                        _hitPosition = Vector3.Lerp(monster.deathRayData.previousHitPosition, _hitPosition, 0.2f);
                        monster.deathRayData.previousHitPosition = _hitPosition;
					}
					monster.deathRayData.effect.transform.LookAt(_hitPosition);
					monster.deathRayData.burst.transform.LookAt(_hitPosition);

					if(monster.deathRayData.burstFlash != null)
					{
						monster.deathRayData.burstFlash.transform.ResetTo(monster.deathRayData.burst);
						monster.deathRayData.burstFlash.transform.Translate(0, 0, 5f);
					}

					monster.deathRayData.impact.transform.position = _hitPosition;
					monster.deathRayData.impact.transform.LookAt(_hitPosition + monster.hitData.normal * 10);

					monster.deathRayData.core.PlayInChildren(true);

					monster.deathRayData.burn.PlayInChildren(true);

					// After a frame with no hit, holdDecal is 1. The first hit frame after that
					// only counts it down, and decal emission starts again on the next hit frame.
					if(monster.deathRayData.holdDecal > 0)
					{
						monster.deathRayData.holdDecal--;
					}
					else
					{
						monster.deathRayData.decal.SetEmissionInChildren(true);
					}
					

					if(monster.deathRayData.impactFlash != null)
					{
						monster.deathRayData.impactFlash.transform.position = _hitPosition + monster.hitData.normal * 6.5f;
					}

					CameraManager.AddShake(monster.gameObject.transform.position, 150f, 0.2f);
				}
				else
				{
					// With no hit, the beam follows the camera, the impact flash is moved to
					// y=-1000 and the impact particles stop.
					monster.deathRayData.effect.transform.rotation = Quaternion.LookRotation(monsterData.cameraScript.transform.forward);
					monster.deathRayData.burst.transform.rotation = Quaternion.LookRotation(monsterData.cameraScript.transform.forward);
					monster.deathRayData.impactFlash.transform.position = new Vector3(0, -1000, 0);

					monster.deathRayData.core.StopInChildren(true);
					monster.deathRayData.burn.StopInChildren(true);
					monster.deathRayData.decal.SetEmissionInChildren(false);
					monster.deathRayData.holdDecal = 1;
				}

				// Damage is applied every frame, hit or not, through the shared projectile data
				// with damagePerFrame, strength 7 and the fire direction.
				monster.projectileData.damage = monster.deathRayData.damagePerFrame;
				monster.projectileData.strength = 7f;
				monster.projectileData.direction = _direction;

				ProjectileManager.ProjectileDamage(monster.projectileData, monster.hitData);

				// Area of Effect
				monster.deathRayData.AreaDamage(monster.hitData.position, monster.deathRayData.damagePerFrame);

				// A new random width from 1 to 1.75 each frame makes the beam flicker, and its z
				// scale is set to the beam distance.
				float _rayWidth = UnityEngine.Random.Range(1f,1.75f);
				monster.deathRayData.effect.transform.localScale = new Vector3(_rayWidth, _rayWidth, _inferredDistance);

				monster.gameObject.transform.LookAt(Vector3.Lerp(_lookAhead, _lookAtLockOn, 10f * Time.deltaTime));
			}
			break;

			case State.START_MINIONS:
			state = State.MINIONS;
			monster.currentAnimation = monsterData.skeleton + "MinionSpawn_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);

			monster.minionData = new MonsterMinionData();
			monster.minionData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["SpecialAttacks"].d["Minions"].d, "Minions", monster.minionData) as MonsterMinionData;
			monster.minionData.minionActive = true;
			// Starting the timer at timePerSpawn makes the first minion wait one full interval.
			monster.minionData.timer = monster.minionData.timePerSpawn;

			monster.minionData.effect = Loader.LoadGameObject("Effects/MonsterMinion_PS");
			monster.minionData.effect.transform.ResetToParent(monster.jaw);
			monster.minionData.effect.transform.Rotate(20, 270, 0);

			monster.minionData.soundData = Scripts.audioManager.PlaySFX3D("PlayerMonster/SpecialAttacks/PukeMinions", monster.jaw, "MonsterMinions");
			controller.Rumble(monster.rumblePreMinion);
			break;

			case State.MINIONS:
			// This timer uses deltaTime without the rage scaling, unlike the animation timers.
			monster.minionData.timer -= deltaTime;
			// When the timer is below zero, the first minion in the queue is spawned and removed,
			// and the timer restarts.
			if(monster.minionData.minionList.Count > 0 && monster.minionData.timer < 0)
			{
				Vector3 _direction;
				if(monsterData.AI)
				{
					_direction = (monster.gameObject.transform.forward);
				}
				else
				{
					_direction = monsterData.camera.transform.forward.Flatten(0).normalized;
				}

				// A random tilt of ±40° about the X and Z axes spreads the spawn direction. The
				// minion appears 10 units from the jaw along that spread.
				Vector3 _spread = (Quaternion.Euler(UnityEngine.Random.Range(-40f, 40f), 0, UnityEngine.Random.Range(-40f, 40f)) * _direction);

				MinionManager.AddMinion(monster.minionData.minionList[0], monster.jaw.transform.position + _spread * 10, _spread, monster.gameObject);
				monster.minionData.minionList.RemoveAt(0);
				monster.minionData.timer = monster.minionData.timePerSpawn;
				Scripts.audioManager.PlaySFX3D("PlayerMonster/Minion/MinionSpawn", monster.jaw, "MonsterMinionSpawn");
				controller.Rumble(monster.rumbleMinion);
			}
			else if(monster.minionData.minionList.Count == 0)
			{
				state = State.RESET_IDLE;

				monster.minionData.soundData.Destroy();

				// The effect is moved to the explosion holder and given DestroyOnParticlesDone, so
				// it can finish its particles after the monster moves on.
				monster.minionData.effect.StopInChildren();
				monster.minionData.effect.transform.parent = ExplosionManager.explosionHolder.transform;
				monster.minionData.effect.AddComponent<DestroyOnParticlesDone>().Initialize();

				monster.minionData = new MonsterMinionData();

				controller.StopRumble();
			}
			break;

			case State.HIT_PAIN:
			state = State.PAIN;
			// The integer Random.Range(1,4) returns 1, 2 or 3. The clip and the sound each draw
			// their own number, so they can differ.
			monster.currentAnimation = monsterData.skeleton + "Hit" + UnityEngine.Random.Range(1,4) + "_Animation";
			monster.currentAnimationData = new List<string>();
			monster.animationCounter = animator[monster.currentAnimation].length - 0.15f;
			animator.CrossFade(monster.currentAnimation, 0.15f);
			Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Hit" + UnityEngine.Random.Range(1,4), monster.gameObject, "MonsterHit");
			controller.Rumble(monster.rumbleHit);
			break;

			case State.PAIN:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;
			}
			break;

			// Effects are cleaned up and monsterData.dead is set as the death clip starts.
			case State.HIT_DIE:
			monster.CleanUpMonsterEffects();
			state = State.DIE;
			monster.currentAnimation = monsterData.skeleton + "Death_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);
			Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Death", monster.gameObject, "MonsterDie");

			monsterData.dead = true;
			break;

			case State.DIE:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			// When the death clip ends, the state becomes DEATH and the mission ends. It ends as
			// "DeathMonster" for a player monster and "VictoryMan" for an AI monster.
			if(monster.animationCounter <= 0)
			{
				state = State.DEATH;
				if(!monsterData.AI)
				{
					MissionManager.EndMission("DeathMonster");
				}
				else
				{
					MissionManager.EndMission("VictoryMan");
				}
			}
			break;

			// The fall crossfade is issued again every frame until monster.grounded becomes true.
			case State.FALL:
			monster.currentAnimation = monsterData.skeleton + "Fall_Animation";
			monster.currentAnimationData = new List<string>();
			animator.CrossFade(monster.currentAnimation, 0.2f);

			if(monster.grounded)
			{
				state = State.FALL_LAND;
			}
			break;

			// One-shot landing: it adds smoke under each foot, a sound, and a camera shake scaled
			// by the monster's scale. For example, scale 2 gives an amplitude of (10,60,0) and a
			// duration of 1.2.
			case State.FALL_LAND:
			EffectManager.AddEffect("Effects/MonsterFootLandSmoke_PS", monster.GetGroundPosition(monster.leftFoot.transform.position));
			EffectManager.AddEffect("Effects/MonsterFootLandSmoke_PS", monster.GetGroundPosition(monster.rightFoot.transform.position));

			Scripts.audioManager.PlaySFX3D("Effects/Collapse1", monster.gameObject, "MonsterLand");
			CameraManager.AddShake(monster.gameObject.transform.position, 300f, new Vector3(5, 30, 0) * monsterData.scale, 0.6f * monsterData.scale);

			state = State.LAND;
			monster.currentAnimation = monsterData.skeleton + "Land_Animation";
			monster.currentAnimationData = new List<string>();
			monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
			animator.CrossFade(monster.currentAnimation, 0.1f);

			// On a player's first landing, Roar replaces the LAND state set just above with ROAR,
			// so the landing clip is cut short.
			if(!userFirstLanded && !monsterData.AI)
			{
				Roar();
				userFirstLanded = true;
			}

			// Landing rumble goes to the monster's controller, to the first man's controller, or
			// to both, depending on the mission type.
			switch(MissionManager.missionData.type)
			{
				case MissionData.Types.Monster:
				controller.ForceRumble(monster.rumbleLand);
				break;

				case MissionData.Types.Man:
				CharacterManager.men[0].controller.Rumble(monster.rumbleLand);
				break;

				case MissionData.Types.LocalMultiplayer:
				controller.ForceRumble(monster.rumbleLand);
				CharacterManager.men[0].controller.Rumble(monster.rumbleLand);
				break;
			}
			break;

			case State.LAND:
			monster.animationCounter -= Time.deltaTime * currentAnimationSpeed;
			if(monster.animationCounter <= 0)
			{
				state = State.RESET_IDLE;

				// When an introduction is running, part 2 of the introduction starts after the
				// landing ends.
				if(MissionManager.monsterIntroductionActive)
				{
					MissionManager.monsterIntroduction.IntroduceMonsterPart2(controller);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Checks primary, then secondary, then special input. A later match overwrites the state set
	/// by an earlier one, so pressing both attacks ends in STOMP.
	/// </summary>
	private void UpdateAttackInput()
	{
		if(controller.primaryAttack)
		{
			// Primary input grabs when a civilian can be grabbed, and punches otherwise.
			if(monster.civilianData.grabPossible)
			{
				state = State.START_GRAB;
			}
			else
			{
				state = State.PUNCH;
				monster.punchCounter = 1;
				monster.combo = false;
				monster.currentAnimation = monsterData.skeleton + "Punch" + monster.punchCounter + "_Animation";
				monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
				monster.animationCounter = animator[monster.currentAnimation].length - 0.05f;
				animator.CrossFade(monster.currentAnimation, 0.05f);
				Scripts.audioManager.PlaySFX3D("Effects/Whoosh" + monster.punchCounter, monster.gameObject, "MonsterSwing");
			}
		}

		if(controller.secondaryAttack)
		{
			state = State.STOMP;
			monster.stompCounter = 1;
			monster.combo = false;
			monster.currentAnimation = monsterData.skeleton + "Stomp" + monster.stompCounter + "_Animation";
			monster.currentAnimationData = new List<string>(monster.animationList[monster.currentAnimation.Split('_')[0]]);
			monster.animationCounter = animator[monster.currentAnimation].length - 0.05f;
			animator.CrossFade(monster.currentAnimation, 0.05f);
		}

		// This branch only runs outside the end game.
		if(controller.specialAttack && !monster.monsterEndGameActive)
		{
			Debug.Log("[MonsterStateMachine] UpdateAttackInput(). We're doing a special attack");
			if(!monsterData.AI)
			{
				// Players use the current inventory item, while AI keeps whatever
				// selectedSpecialAttack already holds.
				monster.selectedSpecialAttack = monster.monsterInventory.currentItem;
			}

			// Clearing the flag makes one press trigger only one special attack.
			controller.specialAttack = false;
			bool _success = true;

			// With no items, the message is shown and _success is false, so nothing is consumed at
			// the end.
			if(monster.monsterInventory.currentItem == "None")
			{
				_success = false;
				monster.viewportPanel.ShowStatus("YouDontHaveAnySpecialAttacksText");
			}
			else if(monster.monsterInventory.IsAvailable(monster.selectedSpecialAttack))
			{
				_success = true;
			}
			else
			{
				// An unavailable attack shows a message to players and returns early, so the
				// end-game and introduction roar checks below are skipped.
				if(!monsterData.AI)
				{
					string _viewText = "YouDontHaveThisSpecialAttackText";
					monster.viewportPanel.ShowStatus(_viewText);
				}
				return;
			}

			// Each attack name maps to its set-up state. Power-ups change no state, and their
			// success comes from ActivatePowerUp.
			switch(monster.selectedSpecialAttack)
			{
				case "FireBall":
				case "ToxicBall":
				case "EnergyBall":
				state = State.START_SPIT;
				break;

				case "ElectricityBurst":
				case "FlameBurst":
				case "ShockwaveBurst":
				state = State.START_BURST;
				break;

				case "Shield":
				case "Rage":
				case "Invisible":
				_success = monster.ActivatePowerUp(monster.selectedSpecialAttack);
				break;

				case "SpinAttack":
				case "SlamAttack":
				case "DashAttack":
				monster.spinEffect = false;
				state = State.START_ATTACK;
				break;

				case "Fart":
				state = State.START_FART;
				break;

				case "DeathRay":
				state = State.START_DEATHRAY;
				break;
				
				case "Minions":
				state = State.START_MINIONS;
				break;
			}

			// On success, one charge of the attack is taken from the inventory, and a player's
			// inventory display is refreshed.
			if(_success)
			{
				monster.monsterInventory.SetAmount(monster.selectedSpecialAttack, -1);
				if(!monsterData.AI)
				{
					monster.viewportPanel.UpdateInventory();
				}
			}
		}

		if(controller.specialAttack && monster.monsterEndGameActive) //ugly.. only when you're doing a victory roar
		{
			monster.monsterEndGame.RoarToEnd();
		}

		// During the monster introduction, an AI monster roars when its controller asks for it.
		if(MissionManager.monsterIntroductionActive && monster.monsterData.AI && controller.roar)
		{
			Roar();
		}
	}

	/// <summary>
	/// Clears the roar request, plays the roar clip and sound, and returns the sound data so the
	/// caller can change it. Rumble goes to controllers according to the mission type.
	/// </summary>
	public SFX3DData Roar()
	{
		controller.roar = false;
		monster.currentAnimation = monsterData.skeleton + "Roar_Animation";
		monster.currentAnimationData = new List<string>();
		monster.animationCounter = animator[monster.currentAnimation].length - 0.1f;
		animator.CrossFade(monster.currentAnimation, 0.2f);
		state = State.ROAR;
		SFX3DData _SFX3DData = Scripts.audioManager.PlaySFX3D("PlayerMonster/" + monsterData.soundType + "/" + monsterData.soundType + "Roar", monster.jaw, "MonsterRoar");

		switch(MissionManager.missionData.type)
		{
			case MissionData.Types.Monster:
			controller.ForceRumble(monster.rumbleRoar);
			break;

			case MissionData.Types.Man:
			CharacterManager.men[0].controller.Rumble(monster.rumbleRoar);
			break;

			case MissionData.Types.LocalMultiplayer:
			controller.ForceRumble(monster.rumbleRoar);
			CharacterManager.men[0].controller.Rumble(monster.rumbleRoar);
			break;
		}

		return _SFX3DData;
	}

	/// <summary>
	/// Sets the playback speed of every clip on the Animation component. This is separate from
	/// currentAnimationSpeed, which only scales the timers in Update.
	/// </summary>
	public void SetRageAnimationSpeed(bool aState)
	{
		foreach(AnimationState _state in animator)
		{
			_state.speed = aState ? rageAnimationSpeed : normalAnimationSpeed;
		}
	}
}
