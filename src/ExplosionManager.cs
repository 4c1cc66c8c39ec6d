using UnityEngine;

/// <summary>
/// Plays explosions from the shared "Explosions" data: the effect, its light flash, sound, camera
/// shake and rumble. It deals no damage; callers add area damage themselves. explosionHolder also
/// parents effects that must outlive the object that made them.
/// </summary>
public static class ExplosionManager
{
	public static GameObject explosionHolder;
	
	public static void Initialize()
	{
		GameObject holder = GameObject.Find("_Explosions");
		if (holder == null) explosionHolder = new GameObject("_Explosions");
		else explosionHolder = holder;
	}
	
	/// <summary>
	/// Returns the explosion effect, or null for "None" or an unknown type; callers pass that null on
	/// to AddAreaDamage. The effect's up axis follows aNormal, and it goes back to the pool once its
	/// particles are done.
	/// </summary>
	public static GameObject AddExplosion(string aType, Vector3 aPosition, Vector3 aNormal)
	{
		if (string.IsNullOrEmpty(aType) || aType == "None") return null;
		if (!Data.Shared["Explosions"].d.ContainsKey(aType))
		{
			Debug.Log("[ExplosionManager] AddExplosion(). No such explosion: " + aType);
			return null;
		}
		
		ExplosionData explosionData = GenericFunctionsScript.ParseDictionaryToClass(Data.Shared["Explosions"].d[aType].d, aType, new ExplosionData()) as ExplosionData;
		
		GameObject explosion = PoolManager.GetObjectFromPool("Effects/", explosionData.prefab + "_PS", true);
		explosion.transform.parent = explosionHolder.transform;
		explosion.transform.position = aPosition;
		explosion.transform.rotation = Quaternion.FromToRotation(Vector3.up, aNormal);
		EffectManager.ScaleEffect(explosion, explosionData.scale);
		explosion.AddComponent<DestroyOnParticlesDone>().Initialize();
		
		LightManager.AddLightFlash(explosionData.lightFlash, aPosition);
		if (explosionData.sound != "None")
		{
			Scripts.audioManager.PlaySFX3D("Effects/" + explosionData.sound, explosion, explosionData.soundSet);
		}
		
		// Cameras and controllers within range shake, less with distance.
		if (explosionData.range > 0)
		{
			CameraManager.AddShake(aPosition, explosionData.range, explosionData.shake);
			Rumble.Explosion(aPosition, explosionData.range, explosionData.shake);
		}
		
		return explosion;
	}
}
