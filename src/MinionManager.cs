/*
 * Static registry and spawner for minions. Initialize must run before AddMinion, because new
 * proxies are parented under minionHolder. AddMinion evicts the oldest minion when at the cap,
 * builds data from shared config, and attaches the class named in that data.
 * GetMostImportantTarget ranks targets by category and skips any target another minion already
 * has.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinionManager
{
	public static int								minionCounter				= 0;

	public static int								maxMinions					= 30;

	public static GameObject						minionHolder				= null;
	
	public static List< Minion >					minions						= new List< Minion >();

	public static GameObject						minionTargetingMan			= null;

	public static void Initialize()
	{
		GameObject GoMinionHolder = GameObject.Find( "_Minions" );
		if( GoMinionHolder == null )
		{
			minionHolder = new GameObject( "_Minions" );
		}
		else
		{
			minionHolder = GoMinionHolder;
		}
	}
	
	public static GameObject AddMinion( string aType, Vector3 aPosition, Vector3 aDirection, GameObject anOwner )
	{
		// The test is ==, so it triggers only at exactly maxMinions. Index 0 is the oldest because
		// new minions are appended.
		if( minions.Count == maxMinions )
		{
			Minion m = minions[ 0 ];
			minions.Remove( m );
			m.DestroyMinion( false );
		}

		// The counter only gives unique names (MinionProxy1, MinionProxy2 …) and restarts at
		// Reset.
		minionCounter++;
		
		MinionData minionData = new MinionData();
		minionData = GenericFunctionsScript.ParseDictionaryToClass( Data.Shared[ "Minions" ].d[ aType ].d, aType, ( object )minionData ) as MinionData;
		minionData.owner = anOwner;

		GameObject minionProxy = new GameObject();

		minionProxy.name = "MinionProxy" + minionCounter;
		// The component is found by class name, for example a component value of "Locust".
		Minion comp = minionProxy.AddComponent( System.Type.GetType( minionData.component ) ) as Minion;
		comp.Initialize( minionData, aPosition, aDirection );
		minions.Add( comp );
		minionProxy.transform.parent = minionHolder.transform;

		return minionProxy;
	}

	public static List< GameObject > GetMinionTargets()
	{
		List< GameObject > targets = new List< GameObject >();

		foreach( Minion m in minions )
		{
			if( m.targetData.gameObject != null )
			{
				targets.Add( m.targetData.gameObject );
			}
		}

		return targets;
	}

	public static GameObject GetMostImportantTarget( Vector3 aPosition )
	{
		// Every minion's current target is skipped, including the caller's own, which spreads
		// minions over different targets.
		List< GameObject > ignoreTargets = GetMinionTargets();

		GameObject target = null;

		// The order is: units with the Ground, Explosives or Misc specification, then civilians,
		// then buildings. If none is found the result is null.
		target = UnitManager.GetClosestUnit( aPosition, ignoreTargets, new List< UnitData.Specifications >()
       				                                                                        {
																								UnitData.Specifications.Ground,
																								UnitData.Specifications.Explosives,
																								UnitData.Specifications.Misc
																							} );
		if( target != null )
		{
			return target;
		}

		target = CivilianManager.GetClosestCivilian( aPosition, ignoreTargets );
		if( target != null )
		{
			return target;
		}

		target = DestructibleManager.GetClosestBuilding( aPosition, ignoreTargets );
		if( target != null )
		{
			return target;
		}

		return null;
	}

	public static void SetMinionsActive( bool aState )
	{
		SetMinionsActive( aState, false );
	}

	public static void SetMinionsActive( bool aState, bool aDestroy )
	{
		// Goes backwards because destroying removes entries from the list. The list is cleared
		// afterwards only when the minions are destroyed.
		for ( int i = minions.Count - 1; i >= 0; i-- )
		{
			Minion minion = minions[ i ];
			if( minion == null )
			{
				continue;
			}
			minion.SetMinionActive( aState, aDestroy );
		}
		if( aDestroy )
		{
			minions.Clear();
		}
	}
	
	public static void Reset()
	{
		minionCounter = 0;

		// Only the list and the counter are reset. Minion objects are not destroyed, and
		// maxMinions and minionHolder stay as they are.
		minions = new List< Minion >();
	}
}
