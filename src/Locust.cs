/*
 * Runs a ground minion as a state machine that advances once per frame. Minion.Update refreshes
 * the target and then calls UpdateSpecific, which updates the animation frame counter and runs the
 * case for the current state. The START_ and HIT_ states last one frame: they set up an animation
 * or a destination and then hand over to the state that continues it. While walking, a downward
 * raycast keeps the minion on the ground and switches it to a climb or a fall when the ground
 * height jumps. DamageSpecific only picks HIT_PAIN or HIT_DIE, and the next update plays that hit.
 */
using UnityEngine;

public class Locust : Minion
{
	public enum State
	{
		INACTIVE,
		IDLE,
		HOME,
		START_CLIMB,
		CLIMB,
		START_FALL,
		FALL,
		START_ATTACK,
		ATTACK,
		HIT_PAIN,
		PAIN,
		HIT_DIE,
		DIE
	}
	public State			state					= State.IDLE;
	string					currentAnimation		= string.Empty;

	Animation				animator				= null;
	float					deltaTime;

	float					timer;
	float					animationCounter;

	int						currentFrame;
	int						previousFrame;

	float					triggerOffset			= 0;

	float					pythOffset				= 0;

	Vector3					previousPosition;

	/// <summary>
	/// Bit 13 plus bit 0, so the ground raycasts see only layers 0 and 13.
	/// </summary>
	LayerMask				layerMask				= (1 << 13) + (1 << 0);
	Vector3					targetPoint;

	Vector3					relativePos;
	Quaternion				lookRotation;
	float					fakeFallSpeed;

	RaycastHit				rayCastHit;
	Ray						ray;

	bool					hitResult;

	GameObject				lastDamagedBy			= null;

	// Temporary containers to save instantiation every damage
	ProjectileData			projectileData;
	HitData					hitData;

	protected override void InitializeSpecific()
	{
		animator = minion.GetComponent< Animation >();
		// This is 1.5 × scale; at scale 2, a height change of 3 units or more counts as a climb or
		// a fall.
		triggerOffset = 3 * minionData.scale * 0.5f;

		// This is the diagonal of a square whose sides equal the collider radius, plus 0.1. With
		// the 1.25 radius set in Minion.Initialize it is about 1.77 + 0.1 = 1.87.
		pythOffset = Mathf.Sqrt( Mathf.Pow( characterController.radius, 2 ) * 2 ) + 0.1f;

		// This must be set before the first update, because the frame counter indexes the animator
		// by this name.
		currentAnimation = minionData.prefab + "Idle_Animation";

		// Initilize temporary data containers
		projectileData = new ProjectileData();
		hitData = new HitData();
	}
	
	protected override void UpdateSpecific() 
	{
		deltaTime = Time.deltaTime;
		timer += deltaTime;

		previousFrame = currentFrame;
		// Turns clip time into a 1-based frame number at 30 fps, wrapped to the clip length. For a
		// 1 s clip at 1.4 s: floor(42) % 30 = 12, plus 1 gives 13.
		currentFrame = Mathf.FloorToInt( animator[ currentAnimation ].time * 30 ) % Mathf.FloorToInt( animator[ currentAnimation ].length * 30 ) + 1;

		minion.transform.localScale = Vector3.one * minionData.scale;

		switch( state )
		{
		case State.INACTIVE:
			break;

		case State.IDLE:
			if( targetData.gameObject != null )
			{
				currentAnimation = minionData.prefab + "Run_Animation";
				animator.CrossFade( currentAnimation, 0.05f );
				state = State.HOME;
			}
			else if( (int)timer % 3 == 0 )
			{
				// The ray starts 50 units above the minion and reaches 100, so it finds ground
				// from 50 above to 50 below.
				ray = new Ray( gameObject.transform.position + new Vector3( 0, 50, 0 ), new Vector3( 0, -1, 0 ) );
				hitResult = Physics.Raycast( ray, out rayCastHit, 100, layerMask );
				if( hitResult == true )
				{
					float offset = rayCastHit.point.y - gameObject.transform.position.y;
					if( offset <= -triggerOffset )
					{
						// rayCastHit stays in its field, and START_FALL reads it next frame as the
						// landing point.
						state = State.START_FALL;
					}
				}
			}
			break;

		case State.HOME:
			// This is saved so that START_CLIMB can undo this frame's step.
			previousPosition = gameObject.transform.position;

			lookRotation = Quaternion.LookRotation( targetData.directionLeveled );
			// The Slerp factor is speed × deltaTime. At speed 3 and 60 fps it is about 0.05, so
			// each frame closes 5% of the remaining angle.
			gameObject.transform.rotation = Quaternion.Slerp( gameObject.transform.rotation, lookRotation, minionData.speed * deltaTime );

			// The step goes against directionLeveled by speed × deltaTime, for example 0.05 units
			// per frame at speed 3 and 60 fps.
			gameObject.transform.position -= targetData.directionLeveled * ( minionData.speed * deltaTime );

			Vector3 newPos = gameObject.transform.position;
			ray = new Ray( newPos + new Vector3( 0, 50, 0 ), new Vector3( 0, -1, 0 ) );
			hitResult = Physics.Raycast( ray, out rayCastHit, 100, layerMask );
			if( hitResult == true )
			{
				float offset = rayCastHit.point.y - gameObject.transform.position.y;
				// If the ground is triggerOffset or more above, start a climb. If it is that far
				// below, start a fall. Otherwise snap to the hit point so the minion follows
				// gentle slopes.
				if( offset >= triggerOffset )
				{
					state = State.START_CLIMB;
				}
				else if( offset <= -triggerOffset )
				{
					state = State.START_FALL;
				}
				else
				{
					gameObject.transform.position = rayCastHit.point;
				}
			}

			// This reach test runs after the ground check, so in range it replaces a climb or fall
			// chosen above in the same frame. A Man target must also be within 2 units vertically.
			if( targetData.distanceLeveled <= 5 * minionData.scale )
			{
				if( targetIsMan == true )
				{
					if( Mathf.Abs( targetData.verticalOffset ) <= 2 )
					{
						state = State.START_ATTACK;
					}
				}
				else
				{
					state = State.START_ATTACK;
				}
			}
			break;

		case State.START_ATTACK:
			currentAnimation = minionData.prefab + "Attack_Animation";
			animator.CrossFade( currentAnimation, 0.05f );

			state = State.ATTACK;

			// START_ATTACK lasts one frame, so this sound plays once each time an attack begins.
			Scripts.audioManager.PlaySFX3D( "PlayerMonster/Minion/MinionAttack", minion, "Small" );
			break;

		case State.ATTACK:
			// These are the same reach rules as HOME uses to start an attack. Falling back to IDLE
			// does not stop the rest of this case from running this frame.
			bool targetOutOfReach = false;

			if( targetData.distanceLeveled > 5 * minionData.scale )
			{
				targetOutOfReach = true;
			}
			if( targetIsMan == true )
			{
				if( Mathf.Abs( targetData.verticalOffset ) > 2 )
				{
					targetOutOfReach = true;
				}
			}

			if( targetOutOfReach == true )
			{
				state = State.IDLE;

				currentAnimation = minionData.prefab + "Idle_Animation";
				animator.CrossFade( currentAnimation, 0.05f );
			}

			lookRotation = Quaternion.LookRotation( targetData.directionLeveled );
			gameObject.transform.rotation = Quaternion.Slerp( gameObject.transform.rotation, lookRotation, minionData.speed * deltaTime );
		
			// Comparing with previousFrame limits this to one hit while frame 10 lasts over
			// several updates. The result is one hit per loop of the attack clip.
			if( currentFrame == 10 && previousFrame != 10 )
			{
				// Reuse hit data containers
				projectileData.target = targetData.gameObject;
				projectileData.direction = relativePos;
				projectileData.strength = minionData.scale;
				projectileData.damage = minionData.damage;

				hitData.gameObject = projectileData.target;

				ProjectileManager.ProjectileDamage( projectileData, hitData );
			}

			if( targetData.gameObject == null )
			{
				state = State.IDLE;
			}
			else
			{
				// A target that is a destroyed building also ends the attack.
				DestructibleBuilding db = targetData.gameObject.GetComponent< DestructibleBuilding >();
				if( db != null && db.destructibleData.destroyed == true )
				{
					state = State.IDLE;
				}
			}

			break;


		case State.START_CLIMB:
			// The step that met the height change is undone. The climb destination is the hit that
			// HOME stored on the previous frame.
			gameObject.transform.position = previousPosition;
			targetPoint = rayCastHit.point;

			state = State.CLIMB;
			break;

		case State.CLIMB:

			// relativePos points from the target point to the minion, so subtracting it moves
			// straight toward the target point while the minion faces along it.
			relativePos = ( gameObject.transform.position - targetPoint ).normalized;
			lookRotation = Quaternion.LookRotation( relativePos );
			gameObject.transform.rotation = lookRotation;

			gameObject.transform.position -= relativePos * ( minionData.speed * deltaTime );

			// Squared distance is compared with triggerOffset × 2. At scale 1 that is 3, so the
			// minion snaps once it is within about 1.73 units.
			if( ( targetPoint - gameObject.transform.position ).sqrMagnitude <= triggerOffset * 2 )
			{
				gameObject.transform.position = targetPoint;

				state = State.HOME;
			}
			break;

		case State.START_FALL:
			targetPoint = rayCastHit.point;

			fakeFallSpeed = 0;

			currentAnimation = minionData.prefab + "Fall_Animation";
			animator.CrossFade( currentAnimation, 0.05f );

			state = State.FALL;
			break;

		case State.FALL:
			// Speed grows per frame, not per second: 1, 2.1, 3.31, 4.64 … until it reaches the cap
			// of 90.
			fakeFallSpeed = Mathf.Min( 90, 1.0f + fakeFallSpeed * 1.1f );
			// Translate uses the object's local axes, so the drop follows the minion's current
			// rotation.
			gameObject.transform.Translate( 0, -fakeFallSpeed * deltaTime, 0 );

			// Reaching the ground height ends the fall. The minion snaps to the stored hit point.
			if( gameObject.transform.position.y <= targetPoint.y )
			{
				gameObject.transform.position = targetPoint;

				state = State.IDLE;

				currentAnimation = minionData.prefab + "Idle_Animation";
				animator.CrossFade( currentAnimation, 0.05f );
			}
			break;

		case State.HIT_PAIN:
			state = State.PAIN;

			// An integer Random.Range(1, 4) gives 1 to 3, which picks one of three hit clips. The
			// counter ends just before the clip does.
			currentAnimation = minionData.prefab + "Hit" + Random.Range( 1, 4 ) + "_Animation";
			animator.CrossFade( currentAnimation, 0.2f );
			animationCounter = animator[ currentAnimation ].length - 0.01f;

			// An integer Random.Range(1, 5) picks one of four hit sounds.
			Scripts.audioManager.PlaySFX3D( "PlayerMonster/Minion/MinionHit" + Random.Range( 1, 5 ), minion, "Medium" );
			break;

		case State.PAIN:
			animationCounter -= Time.deltaTime;
			if( animationCounter <= 0 )
			{
				// A minion that was inactive when hit goes back to INACTIVE rather than resuming.
				if( minionActive == true )
				{
					state = State.IDLE;
				}
				else
				{
					state = State.INACTIVE;
				}

				currentAnimation = minionData.prefab + "Idle_Animation";
				animator.CrossFade( currentAnimation, 0.05f );
			}
			break;

		case State.HIT_DIE:
			state = State.DIE;

			currentAnimation = minionData.prefab + "Hit" + Random.Range( 1, 4 ) + "_Animation";
			animator.CrossFade( currentAnimation, 0.2f );
			animationCounter = animator[ currentAnimation ].length - 0.01f;

			// Score is awarded only when man scoring is on and the character that dealt the last
			// damage is a Man.
			if( MissionManager.missionData.manScoreEnabled == true )
			{
				CharacterData data = CharacterManager.GetCharacter( lastDamagedBy );
				if( data != null && ( int )data.type == ( int )CharacterManager.Types.Man )
				{
					MissionManager.AddScore( minionData.prefab, minionData.score, CharacterManager.GetCharacter( lastDamagedBy ) ); 
				}
			}
			break;

		case State.DIE:
			animationCounter -= Time.deltaTime;
			if( animationCounter <= 0 )
			{
				// The minion is removed with its effect once the hit clip has played.
				DestroyMinion( true );
			}
			break;
		}

		// A lifeTime of 0 or less means no limit. Otherwise it counts down in every state. The
		// default of 20 removes the minion after about 20 s, with its effect.
		if( minionData.lifeTime > 0 )
		{
			minionData.lifeTime -= deltaTime;
			if( minionData.lifeTime < 0 )
			{
				DestroyMinion( true );
			}
		}

		// A minion that drops below y = -10 is removed without an effect.
		if( gameObject.transform.position.y <= -10 )
		{
			DestroyMinion( false );
		}
	}


	public override void SetMinionActive( bool aState )
	{
		SetMinionActive( aState, false );
	}

	/// <summary>
	/// This replaces the base method instead of calling it. It adds a state change: inactive goes
	/// to INACTIVE with the idle clip, and active always restarts from IDLE.
	/// </summary>
	public override void SetMinionActive( bool aState, bool aDestroy )
	{
		minionActive = aState;
		
		if( minionActive == false )
		{
			state = State.INACTIVE;

			currentAnimation = minionData.prefab + "Idle_Animation";
			animator.CrossFade( currentAnimation, 0.05f );
		}
		else
		{
			state = State.IDLE;
		}

		if( aState == false && aDestroy == true )
		{
			DestroyMinion( true );
		}
	}

	protected override void DamageSpecific( ProjectileData aProjectileData )
	{
		// Minion.Damage has already subtracted health by this point. Example: health 10 and damage
		// 5 leave 5, giving HIT_PAIN; a second such hit leaves 0, giving HIT_DIE.
		if( state == State.DIE )
		{
			//ignore attack if already dying;
			return;
		}

		lastDamagedBy = aProjectileData.owner;

		if( minionData.health <= 0 )
		{
			state = State.HIT_DIE;
		}
		else
		{
			state = State.HIT_PAIN;
		}
	}
}
