using UnityEngine;

/// <summary>
/// Loads prefabs, materials and textures from Resources through the xResources cache. Prefabs live
/// under "Prefabs/", materials under "Materials/" and textures under "Textures/", so the paths the
/// callers pass ("Man/ManGun_Prefab", "Units/UnitsHit_Material") carry no root.
/// </summary>
public static class Loader
{
	private const string prefabRoot = "Prefabs/";
	private const string materialRoot = "Materials/";
	private const string textureRoot = "Textures/";
	
	/// <summary>
	/// Returns a new instance of the prefab, named like the prefab without "(Clone)", because
	/// callers compare object names with prefab names (e.g. "MiscPhoneBoothWho_Prefab"). A missing
	/// prefab gives null.
	/// </summary>
	public static GameObject LoadGameObject(string aPath)
	{
		GameObject prefab = xResources.Load<GameObject>(prefabRoot + aPath);
		if(prefab == null)
		{
			Debug.LogWarning("[Loader] LoadGameObject(). Missing prefab " + aPath);
			return null;
		}
		
		GameObject instance = Object.Instantiate(prefab) as GameObject;
		instance.name = prefab.name;
		return instance;
	}
	
	public static Material LoadMaterial(string aPath)
	{
		return LoadMaterial(aPath, false);
	}
	
	/// <summary>
	/// Without aCopy the shared asset is returned, so changing it changes every user. With aCopy the
	/// caller gets its own material to rename or recolour. A missing material gives null.
	/// </summary>
	public static Material LoadMaterial(string aPath, bool aCopy)
	{
		Material material = xResources.Load<Material>(materialRoot + aPath);
		if(material == null)
		{
			Debug.LogWarning("[Loader] LoadMaterial(). Missing material " + aPath);
			return null;
		}
		
		if(aCopy) return new Material(material);
		return material;
	}
	
	public static Texture2D LoadTexture(string aPath)
	{
		Texture2D texture = xResources.Load<Texture2D>(textureRoot + aPath);
		if(texture == null) Debug.LogWarning("[Loader] LoadTexture(). Missing texture " + aPath);
		return texture;
	}
	
	/// <summary>
	/// Instantiates only the named descendant of a prefab, named after the child. Returns null when
	/// the prefab or the child is missing, so sets that lack a part can be skipped.
	/// </summary>
	public static GameObject LoadChildObject(string aPrefabPath, string aChildName)
	{
		GameObject prefab = xResources.Load<GameObject>(prefabRoot + aPrefabPath);
		if(prefab == null) return null;
		
		GameObject child = GenericFunctionsScript.FindChild(prefab, aChildName);
		if(child == null) return null;
		
		GameObject instance = Object.Instantiate(child) as GameObject;
		instance.name = aChildName;
		return instance;
	}
}
