/*
 * Runs the man's animations, footstep sounds, hit blinking and the victory and death sequences as
 * a switch over State, one step per Update call. Initialize must come first, since it caches the
 * man's data, motor, input controller, Animation component and ManBipBone child. Each movement
 * case reads the input axes, the man's jetpackOn flag and the motor's grounded flag. Later checks
 * in a case overwrite earlier ones, so jetpack beats falling and running in the same frame. Other
 * code sets states such as HIT, HIT_DIE or START_VICTORY directly, and those one-frame states then
 * move on by themselves. After the switch, a frame counter toggles the bip on and off while
 * blinking.
 */
using UnityEngine;

[System.Serializable]
public class ManStateMachine
{
	public enum State
	{
		RESET,
		IDLE,
		RUN,
		STRAFE,
		JETPACK,
		FALL,
		PARACHUTE,
		LAND,
		START_VICTORY,
		VICTORY,
		HIT,
		HIT_DIE,
		DIE,
		RESPAWN,
		DEATH
	}
	public State state = State.IDLE;

    Man man;
	ManData manData;
	CharacterMotor characterMotor;
	ManInputController controller;
	Animation animator;

	string currentAnimation = string.Empty;

	/// <summary>
	/// Seconds left of the victory or death animation, counted down by deltaTime in VICTORY and
	/// DIE.
	/// </summary>
	public float animationCounter = 0.0f;

	float walkCounter = 0.0f;
	/// <summary>
	/// Seconds between footstep sounds: at 0.25 the run and strafe cases play about four per
	/// second.
	/// </summary>
	float walkCounterOffset = 0.25f;

	bool blinking = false;
	int blinks = 0;

	[HideInInspector]
	public GameObject bip;

	float deltaTime;

	/// <summary>
	/// blinkMod is the frame divisor for blink toggles, and mod counts frames in every state and
	/// never resets.
	/// </summary>
	int blinkMod = 5;
	int mod = 0;

	public void Initialize(Man aMan)
	{
		man = aMan;

		manData = man.manData;
		characterMotor = man.characterMotor;
		controller = man.controller;
		animator = man.manObject.GetComponent<Animation>();

		// Transform.Find with a plain name only searches direct children, so ManBipBone must sit
		// directly under manObject.
		bip = man.manObject.transform.Find("ManBipBone").gameObject;
    }
	
	public void Update()
    {
		deltaTime = Time.deltaTime;

		bool jetpackOn = man.jetpackOn;

        switch (state)
        {
			// Play starts idle at once without a crossfade, and the next frame runs IDLE.
			case State.RESET:
				animator.Play("ManIdle_Animation");

				state = State.IDLE;

				break;

			case State.IDLE:
				// While fire is held, the shoot crossfade is requested every frame, and idle is
				// only restarted once nothing is playing.
				if (controller.fire)
				{
					animator.CrossFade("ManShoot_Animation", 0.1f);
				}
				else if (!animator.isPlaying)
				{
					animator.CrossFade("ManIdle_Animation", 0.1f);
				}

				// These checks run in order and each can overwrite state, so vertical input beats
				// horizontal and jetpack beats both, while every matching crossfade is still
				// called.
				if (controller.horMoveAxis != 0.0f)
				{
					state = State.STRAFE;

					if (controller.horMoveAxis < 0.0f)
					{
						animator.CrossFade("ManStrafeLeft_Animation", 0.2f);
					}
					else
					{
						animator.CrossFade("ManStrafeRight_Animation", 0.2f);
					}
				}

				if (controller.verMoveAxis != 0.0f)
				{
					state = State.RUN;

					// Only a full -1.0 picks the back walk, so an axis of -0.5 plays the forward
					// walk.
					if (controller.verMoveAxis == -1.0f)
					{
						animator.CrossFade("ManWalkBack_Animation", 0.2f);
					}
					else
					{
						animator.CrossFade("ManWalk_Animation", 0.2f);
					}

					// Starting the counter at the offset puts the first footstep 0.25 s after the
					// man starts moving instead of at once.
					walkCounter = walkCounterOffset;
				}

				if (jetpackOn)
				{
					state = State.JETPACK;

					animator.CrossFade("ManJetpackUp_Animation", 0.2f);
				}

				break;
			case State.RUN:
				// The counter is refilled, not carried over, so each step waits at least 0.25 s
				// plus whatever part of a frame it overshot.
				walkCounter -= deltaTime;

				if (walkCounter <= 0.0f)
				{
					Scripts.audioManager.PlaySFX("PlayerMan/ManFootStep", 0.5f);

					walkCounter = walkCounterOffset;
				}

				if (controller.horMoveAxis == 0.0f && controller.verMoveAxis == 0.0f)
				{
					state = State.IDLE;

					animator.CrossFade("ManIdle_Animation", 0.2f);
				}
				else if (controller.horMoveAxis != 0.0f && controller.verMoveAxis == 0.0f)
				{
					state = State.STRAFE;

					if (controller.horMoveAxis == -1.0f)
					{
						animator.CrossFade("ManStrafeLeft_Animation", 0.2f);
					}
					else
					{
						animator.CrossFade("ManStrafeRight_Animation", 0.2f);
					}

					walkCounter = walkCounterOffset;
				}

				// Leaving the ground overrides the idle or strafe change made just above in the
				// same frame.
				if (!characterMotor.grounded)
				{
					state = State.FALL;

					animator.CrossFade("ManJetpackDown_Animation", 0.1f);
				}

				if (jetpackOn)
				{
					state = State.JETPACK;

					animator.CrossFade("ManJetpackUp_Animation", 0.2f);
				}

				break;
			case State.STRAFE:
				walkCounter -= deltaTime;

				if (walkCounter <= 0.0f)
				{
					Scripts.audioManager.PlaySFX("PlayerMan/ManFootStep", 0.5f);

					walkCounter = walkCounterOffset;
				}

				// The strafe crossfade is requested every frame so the direction follows the axis,
				// and a zero axis picks the right strafe until the idle check below replaces it.
				if (controller.horMoveAxis < 0.0f)
				{
					animator.CrossFade("ManStrafeLeft_Animation", 0.2f);
				}
				else
				{
					animator.CrossFade("ManStrafeRight_Animation", 0.2f);
				}

				if (controller.horMoveAxis == 0.0f && controller.verMoveAxis == 0.0f)
				{
					state = State.IDLE;

					animator.CrossFade("ManIdle_Animation", 0.2f);
				}

				if (controller.verMoveAxis != 0.0f)
				{
					state = State.RUN;

					animator.CrossFade("ManWalk_Animation", 0.2f);

					walkCounter = walkCounterOffset;
				}

				if (!characterMotor.grounded)
				{
					state = State.FALL;

					animator.CrossFade("ManJetpackDown_Animation", 0.1f);
				}

				if (jetpackOn)
				{
					state = State.JETPACK;

					animator.CrossFade("ManJetpackUp_Animation", 0.2f);
				}

				break;
			case State.JETPACK:
				if (controller.jetpack)
				{
					animator.CrossFade("ManJetpackUp_Animation", 0.2f);
				}

				if (controller.horMoveAxis != 0.0f)
				{
					if (controller.horMoveAxis == -1.0f)
					{
						animator.CrossFade("ManJetpackStrafeLeft_Animation", 0.2f);
					}
					else
					{
						animator.CrossFade("ManJetpackStrafeRight_Animation", 0.2f);
					}
				}

				if (controller.verMoveAxis != 0.0f)
				{
					if (controller.verMoveAxis == -1.0f)
					{
						animator.CrossFade("ManJetpackBackward_Animation", 0.2f);
					}
					else
					{
						animator.CrossFade("ManJetpackForward_Animation", 0.2f);
					}
				}

				// Releasing the jetpack input drops to FALL even while jetpackOn stays true, and
				// FALL then switches back to JETPACK on its next update.
				if (!controller.jetpack)
				{
					state = State.FALL;

					animator.CrossFade("ManJetpackDown_Animation", 0.1f);
				}


				// Landing with the jetpack off goes through FALL, whose next update turns it into
				// IDLE with landing smoke.
				if (!jetpackOn && characterMotor.grounded)
				{
					state = State.FALL;
				}

				break;
			case State.FALL:
				if (!jetpackOn && characterMotor.grounded)
				{
					state = State.IDLE;

					animator.CrossFade("ManIdle_Animation", 0.02f);

					man.SetLandingSmoke();
				}

				// The parachute only opens in the air with the jetpack off, and a jetpack start in
				// the same frame overrides it below.
				if (!jetpackOn && !characterMotor.grounded && controller.parachute)
				{
					state = State.PARACHUTE;

					animator.CrossFade("ManJetpackDown_Animation", 0.2f);

					man.SetParachute(true);
				}

				if (jetpackOn)
				{
					state = State.JETPACK;

					animator.CrossFade("ManJetpackUp_Animation", 0.2f);
				}

				break;
			case State.PARACHUTE:
				if (!jetpackOn && characterMotor.grounded)
				{
					state = State.IDLE;

					animator.CrossFade("ManIdle_Animation", 0.02f);

					man.SetLandingSmoke();

					man.SetParachute(false);
				}
				if (jetpackOn)
				{
					state = State.JETPACK;

					animator.CrossFade("ManJetpackUp_Animation", 0.2f);

					man.SetParachute(false);
				}
				if (controller.parachute)
				{
					man.SetParachute(false);

					state = State.FALL;

					break;
				}
				break;
			case State.START_VICTORY:
				// This case runs for one frame: it blocks pausing, hides the game and tutorial
				// panels, stops gun updates, zeroes the camera's x and xInput, disables mission
				// input and resets characters before VICTORY takes over.
				Data.pausingAllowed = false;

				Scripts.interfaceScript.gamePanel.SetActive(false);
				Scripts.interfaceScript.tutorialPanel.SetActive(false);

                currentAnimation = "ManVictory_Animation";

				// The countdown is the clip length plus one second, so a 3 s victory clip keeps
				// VICTORY going for 4 s before the mission ends.
				animationCounter = animator[currentAnimation].length + 1.0f;

				animator.CrossFade(currentAnimation, 0.1f);

				man.updateGun = false;

				manData.cameraScript.mouseSettings.mouseLookX = true;

				CameraManager.activeCameraScript.mouseSettings.x = 0.0f;
				CameraManager.activeCameraScript.mouseSettings.xInput = 0.0f;

				MissionManager.DisableInput();
				CharacterManager.ResetCharacters();

				state = State.VICTORY;

				break;
			case State.VICTORY:
				float _newFOV = (float)CameraManager.GetSetting("fov");

				// The lerp runs once per frame, not per second: from an FOV of 60 it moves 5% of
				// the 25 gap to 61.25 on the first frame.
				CameraManager.UpdateSetting("fov", Mathf.Lerp(_newFOV, 85.0f, 0.05f));

				// The camera's x setting drifts by 1 per second, scaled by deltaTime.
				CameraManager.activeCameraScript.mouseSettings.x -= 1.0f * deltaTime;

				float _newY = CameraManager.activeCameraScript.mouseSettings.y;

				// The y setting eases 10% of the way toward 20 each frame, so from 0 it reads 2,
				// then 3.8.
				_newY = Mathf.Lerp(_newY, 20.0f, 0.1f);

				CameraManager.activeCameraScript.mouseSettings.y = _newY;

				animationCounter -= deltaTime;

				// EndMission and Play run every frame until the state changes elsewhere, because
				// VICTORY is never left here; after the first call EndMission returns at once. The
				// cutscene is over, so the mission ends without another one (false), as the
				// monster's victory does.
				if (animationCounter <= 0.0f)
				{
					man.manEndGameActive = false;

					MissionManager.EndMission(MissionManager.missionResult, false);
					animator.Play("ManIdle_Animation");
				}
				break;
			case State.HIT:
				// A hit hides the bip, turns god mode on and starts 10 blink toggles, then returns
				// to IDLE whatever state the man was in.
				blinking = true;
				blinks = 10;
				blinkMod = 8;
				bip.SetActive(false);
				manData.godMode = true;
				state = State.IDLE;
				
				break;
			case State.HIT_DIE:
				currentAnimation = "ManDeath_Animation";
                
				// The death clip's length less 0.1 s, doubled: a 1.6 s clip gives 3 s before DIE
				// decides.
				animationCounter = (animator[currentAnimation].length - 0.1f) * 2.0f;
				animator.CrossFade(currentAnimation, 0.1f);

				// The blink of the last hit is cut short, so its end, which turns the hit's god mode
				// off, is done here; otherwise the respawned man could never be hurt again.
				blinking = false;
				manData.godMode = false;
				bip.SetActive(true);

				man.Die();

				state = State.DIE;
				break;
			case State.DIE:
				animationCounter -= deltaTime;

				if(animationCounter <= 0.0f)
				{
					// With more than one life RESPAWN follows; otherwise the mission ends with
					// "DeathMan" and DEATH does nothing more.
					if (manData.lives > 1)
					{
						state = State.RESPAWN;
					}
					else
					{
						state = State.DEATH;
						MissionManager.EndMission("DeathMan");
					}
				}
				break;
			case State.RESPAWN:
				state = State.IDLE;
				animator.Play("ManWalk_Animation");
				// A respawn after a death revives and heals; the plain Respawn (leaving the world)
				// would leave the man dead.
				man.Respawn(true);

				break;
			case State.DEATH:
				break;
		}

        // The counter advances in every state, even DEATH, so blink timing depends on its value
        // when HIT started.
        mod++;

		if(blinking && mod % blinkMod == 0)
		{
			blinks--;
			bip.SetActive(!bip.activeSelf);
			// After the toggle, a visible bip waits for a frame count divisible by 16 and a hidden
			// one for 8. An even count of 10 toggles ends hidden, so the bip is forced back on
			// here.
			blinkMod = bip.activeSelf ? 16 : 8;
			
			if(blinks == 0)
			{
				blinking = false;
				manData.godMode = false;
				bip.SetActive(true);
			}
		}

    }

}
