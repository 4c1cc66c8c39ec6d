/*
 * Base component for a spawned minion. Initialize builds the proxy object: it adds the collider,
 * loads the model as a child, sets facing, layer and tag, scales health, and finally calls
 * InitializeSpecific. Each unpaused Update first chooses a target, then rebuilds targetData
 * through TargetManager, and only then runs UpdateSpecific. Damage subtracts health before
 * DamageSpecific sees it. DestroyMinion can spawn an explosion, gibs and a sound, then removes the
 * minion from MinionManager.minions and destroys the proxy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Minion : MonoBehaviour
{
	public	MinionData					minionData						= null;
	internal GameObject					target							= null;
	internal bool						targetIsMan						= false;
	public	TargetData					targetData						= null;
	
	internal GameObject					minion							= null;
	internal CharacterController		characterController				= null;

	public	bool						minionActive					= true;

	public void Initialize( MinionData aMinionData, Vector3 aPosition, Vector3 aDirection )
	{
		minionData = aMinionData;
		targetData = new TargetData();
		
		gameObject.transform.localScale = Vector3.one * minionData.scale;
		// Collider sizes are in unscaled units, so the proxy's scale applies to them. Height 3
		// centred at 1.5 puts the capsule's base at the pivot.
		characterController = gameObject.AddComponent< CharacterController >();
		characterController.radius = 1.25f;
		characterController.height = 3;
		characterController.center = new Vector3( 0, 1.5f, 0 );

		minion = Loader.LoadGameObject( "Monster/" + minionData.prefab + "_Prefab" );
		minion.transform.SetParent( gameObject.transform, false );
		
		gameObject.transform.position = aPosition;
		
		Vector3 direction = aDirection.Flatten( 0 ).normalized;
		// The look point lies behind the position along the flattened direction, so the proxy
		// faces away from aDirection.
		gameObject.transform.LookAt( gameObject.transform.position - direction * 10 );

		// Only active renderers are collected. Any whose object name has no underscore is hidden;
		// names with an underscore stay visible.
		Component[] objectsWithRenderers = gameObject.GetComponentsInChildren< MeshRenderer >( false );

		foreach( Component objectWithRenderer in objectsWithRenderers )
		{
			if( objectWithRenderer.name.IndexOf( "_" ) != -1 ) continue;
			objectWithRenderer.gameObject.GetComponent< MeshRenderer >().enabled = false;
		}

		gameObject.SetLayerRecursively( LayerMask.NameToLayer( "Minions" ) );
		gameObject.tag = "DamageDynamic";

		// JL: Moved health to minion data
		minionData.health *= minionData.scale;
		// Example: health 10 at scale 2 becomes 20, and maxHealth is 20.
		minionData.maxHealth = minionData.health;

		// This is called last so that subclasses can read minion, characterController and the
		// scaled minionData.
		InitializeSpecific();
	}
	
	protected virtual void InitializeSpecific()
	{	
	}

	protected virtual void Update() 
	{
		if( Data.pause == true )
		{
			return;
		}

		// UpdateTarget reads last frame's targetData, so it must run before targetData is
		// replaced.
		UpdateTarget();
		targetData = TargetManager.GetTargetData( gameObject, target );

		UpdateSpecific();
	}

	protected virtual void UpdateTarget()
	{
		bool targetWasMan = targetIsMan;
		targetIsMan = false;

		Vector3 positionCopy = gameObject.transform.position;

		Man closestMan = CharacterManager.GetClosestMan( positionCopy );
		// The comparison uses squared distance: a manAttackRange of 30 means within 900 squared
		// units. A nearby active Man always wins over any other target.
		if( closestMan != null && closestMan.gameObject.activeSelf == true && ( closestMan.gameObject.transform.position - positionCopy ).sqrMagnitude <= ( minionData.manAttackRange * minionData.manAttackRange ) )
		{
			target = closestMan.gameObject;
			targetIsMan = true;
		}
		else if( target == null || targetWasMan == true )
		{
			target = MinionManager.GetMostImportantTarget( gameObject.transform.position );
		}
		else
		{
			DestructibleBuilding db = targetData.gameObject.GetComponent< DestructibleBuilding >();
			if( db != null && db.destructibleData.destroyed == true )
			{
				target = MinionManager.GetMostImportantTarget( gameObject.transform.position );
			}
		}
	}

	protected virtual void UpdateSpecific()
	{

	}

	public virtual void SetMinionActive( bool aState )
	{
		SetMinionActive( aState, false );
	}

	public virtual void SetMinionActive( bool aState, bool aDestroy )
	{
		minionActive = aState;

		if( aState == false && aDestroy == true )
		{
			DestroyMinion( true );
		}
	}

	public virtual void Damage( ProjectileData aProjectileData )
	{
		// Once minionData.dead is set, damage does not change health.
		if( minionData.dead == true )
		{
			return;
		}

		// JL: Added health outside and not in DamageSpecific
		minionData.health -= aProjectileData.damage;

		DamageSpecific( aProjectileData );
	}

	protected virtual void DamageSpecific( ProjectileData aProjectileData )
	{
	}

	public virtual void DestroyMinion( bool anEffect )
	{
		if( anEffect == true )
		{
			GameObject explosion = PoolManager.GetObjectFromPool( "Effects/", minionData.effect + "_PS", true );
			explosion.transform.parent = ExplosionManager.explosionHolder.transform;
			explosion.transform.position = gameObject.transform.position + new Vector3( 0, 2, 0 );
			explosion.AddComponent< DestroyOnParticlesDone >().Initialize();

			// An integer Random.Range(1, 8) gives 1 to 7 gibs.
			int gibAmount = Random.Range( 1, 8 );
			for( int i = 0; i < gibAmount; i++ )
			{
				EffectManager.AddGib( "Minion", gameObject.transform.position + new Vector3( 0, 1, 0 ), 2, 1.1f );
			}

			Scripts.audioManager.PlaySFX3D( "PlayerMonster/Minion/" + minionData.sound, explosion, "Large" );
		}

		// Removing itself here is why MinionManager walks its list backwards when destroying.
		MinionManager.minions.Remove( this );
		Destroy( gameObject );
	}
}
