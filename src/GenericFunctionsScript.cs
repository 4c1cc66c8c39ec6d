using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: filling data classes from the data tree, searching hierarchies, formatting, and
/// the extension methods the scripts call on GameObject, Transform, Vector3 and string.
/// </summary>
public static class GenericFunctionsScript
{
	/// <summary>
	/// Fills the public fields of anObject's runtime type (inherited ones included) from the keys of
	/// aDictionary, an exact name first, then one that differs only in case, and returns the same
	/// object. Fields without a key keep their values. Handles int, float, bool, string, enums (by
	/// name or number), lists and arrays of these, Vector3, Color and nested data classes (filled in
	/// place). aName only names the record in warnings.
	/// </summary>
	public static object ParseDictionaryToClass(this Dictionary<string, DicEntry> aDictionary, string aName, object anObject)
	{
		if (aDictionary == null || anObject == null) return anObject;

		foreach (FieldInfo field in anObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.IsInitOnly) continue;
			DicEntry entry = FindEntry(aDictionary, field.Name);
			if (entry == null) continue;

			object value = null;
			bool converted = false;
			try
			{
				converted = ConvertEntry(entry, field.FieldType, field.GetValue(anObject), aName, out value);
			}
			catch (Exception exception)
			{
				Debug.LogWarning("[GenericFunctionsScript] ParseDictionaryToClass(). " + aName + "." + field.Name + ": " + exception.Message);
				continue;
			}
			if (converted)
				field.SetValue(anObject, value);
			else
				Debug.LogWarning("[GenericFunctionsScript] ParseDictionaryToClass(). " + aName + "." + field.Name + " cannot be filled as " + field.FieldType.Name);
		}
		return anObject;
	}

	private static DicEntry FindEntry(Dictionary<string, DicEntry> aDictionary, string aKey)
	{
		DicEntry entry;
		if (aDictionary.TryGetValue(aKey, out entry)) return entry;
		foreach (KeyValuePair<string, DicEntry> pair in aDictionary)
		{
			if (string.Equals(pair.Key, aKey, StringComparison.OrdinalIgnoreCase)) return pair.Value;
		}
		return null;
	}

	/// <summary>
	/// Converts one data entry to aType. aCurrent is the field's present value; a nested data class is
	/// filled into it (or into a new instance when it is null).
	/// </summary>
	private static bool ConvertEntry(DicEntry anEntry, Type aType, object aCurrent, string aName, out object aValue)
	{
		aValue = null;
		if (aType == typeof(string)) { aValue = anEntry.s; return true; }
		if (aType == typeof(int)) { aValue = anEntry.i; return true; }
		if (aType == typeof(float)) { aValue = anEntry.f; return true; }
		if (aType == typeof(bool)) { aValue = anEntry.b; return true; }
		if (aType.IsEnum)
		{
			aValue = anEntry.s != null ? Enum.Parse(aType, anEntry.s, true) : Enum.ToObject(aType, anEntry.i);
			return true;
		}
		if (aType == typeof(Vector3))
		{
			float[] xyz = ReadComponents(anEntry, new string[] { "x", "y", "z" }, new float[] { 0, 0, 0 });
			aValue = new Vector3(xyz[0], xyz[1], xyz[2]);
			return true;
		}
		if (aType == typeof(Color))
		{
			aValue = ReadColor(anEntry);
			return true;
		}
		if (aType.IsArray || (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>)))
		{
			Type itemType = aType.IsArray ? aType.GetElementType() : aType.GetGenericArguments()[0];
			IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
			foreach (DicEntry itemEntry in anEntry.l)
			{
				object item;
				if (!ConvertEntry(itemEntry, itemType, null, aName, out item)) return false;
				items.Add(item);
			}
			if (aType.IsArray)
			{
				Array array = Array.CreateInstance(itemType, items.Count);
				items.CopyTo(array, 0);
				aValue = array;
			}
			else
			{
				aValue = items;
			}
			return true;
		}
		// Nested data classes; engine objects and dictionaries are never filled from data.
		if (aType.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(aType) && !typeof(IDictionary).IsAssignableFrom(aType) && anEntry.d.Count > 0)
		{
			aValue = ParseDictionaryToClass(anEntry.d, aName, aCurrent != null ? aCurrent : Activator.CreateInstance(aType));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads numbers from a list ([1, 2, 3]) or a dictionary with the given names ({"x": 1, ...}).
	/// Missing ones keep aDefaults.
	/// </summary>
	private static float[] ReadComponents(DicEntry anEntry, string[] aNames, float[] aDefaults)
	{
		float[] values = (float[])aDefaults.Clone();
		for (int n = 0; n < aNames.Length; n++)
		{
			if (n < anEntry.l.Count)
			{
				values[n] = anEntry.l[n].f;
			}
			else if (anEntry.l.Count == 0)
			{
				DicEntry component = FindEntry(anEntry.d, aNames[n]);
				if (component != null) values[n] = component.f;
			}
		}
		return values;
	}

	/// <summary>
	/// A colour from "#RRGGBB" / "#RRGGBBAA", a list [r, g, b, a] or {"r", "g", "b", "a"}. Alpha
	/// defaults to 1. Numbers are 0-1, or 0-255 when any of them is above 1.
	/// </summary>
	private static Color ReadColor(DicEntry anEntry)
	{
		if (anEntry.s != null)
		{
			string hex = anEntry.s.TrimStart('#');
			float[] parts = new float[] { 255, 255, 255, 255 };
			for (int n = 0; n < 4 && n * 2 + 2 <= hex.Length; n++)
			{
				parts[n] = int.Parse(hex.Substring(n * 2, 2), NumberStyles.HexNumber);
			}
			return new Color(parts[0] / 255f, parts[1] / 255f, parts[2] / 255f, parts[3] / 255f);
		}
		float[] rgba = ReadComponents(anEntry, new string[] { "r", "g", "b", "a" }, new float[] { 0, 0, 0, -1 });
		bool bytes = rgba[0] > 1 || rgba[1] > 1 || rgba[2] > 1 || rgba[3] > 1;
		float scale = bytes ? 1f / 255f : 1f;
		float alpha = rgba[3] < 0 ? 1f : rgba[3] * scale;
		return new Color(rgba[0] * scale, rgba[1] * scale, rgba[2] * scale, alpha);
	}

	/// <summary>
	/// Key to int value; a new dictionary, empty for null.
	/// </summary>
	public static Dictionary<string, int> ConvertDicDictionaryToStringInt(Dictionary<string, DicEntry> aDictionary)
	{
		Dictionary<string, int> result = new Dictionary<string, int>();
		if (aDictionary == null) return result;
		foreach (KeyValuePair<string, DicEntry> pair in aDictionary)
		{
			result[pair.Key] = pair.Value.i;
		}
		return result;
	}

	/// <summary>
	/// Key to a number entry; a new dictionary, empty for null.
	/// </summary>
	public static Dictionary<string, DicEntry> ConvertStringIntDictionaryToDic(Dictionary<string, int> aDictionary)
	{
		Dictionary<string, DicEntry> result = new Dictionary<string, DicEntry>();
		if (aDictionary == null) return result;
		foreach (KeyValuePair<string, int> pair in aDictionary)
		{
			result[pair.Key] = new DicEntry(pair.Value);
		}
		return result;
	}

	/// <summary>
	/// The first descendant (inactive ones included, depth first) named aName, or null.
	/// </summary>
	public static GameObject FindChild(this GameObject aParent, string aName)
	{
		Transform parent = aParent.transform;
		for (int n = 0; n < parent.childCount; n++)
		{
			GameObject child = parent.GetChild(n).gameObject;
			if (child.name == aName) return child;
			GameObject found = FindChild(child, aName);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// The top-most object tagged aTag among aGameObject and its parents; aGameObject itself when
	/// none is.
	/// </summary>
	public static GameObject FindTopParentWithTag(this GameObject aGameObject, string aTag)
	{
		GameObject top = aGameObject;
		for (Transform current = aGameObject.transform; current != null; current = current.parent)
		{
			if (current.gameObject.tag == aTag) top = current.gameObject;
		}
		return top;
	}

	/// <summary>
	/// Walks up while the parent is in aLayer and returns the last object reached.
	/// </summary>
	public static GameObject FindTopParentInCurrentLayer(GameObject aGameObject, int aLayer)
	{
		Transform current = aGameObject.transform;
		while (current.parent != null && current.parent.gameObject.layer == aLayer)
		{
			current = current.parent;
		}
		return current.gameObject;
	}

	/// <summary>
	/// The first shared material named aMaterialName on any renderer in the hierarchy (inactive ones
	/// included), or null.
	/// </summary>
	public static Material FindMaterialInChildren(GameObject aGameObject, string aMaterialName)
	{
		foreach (Renderer renderer in aGameObject.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.sharedMaterials)
			{
				if (material != null && material.name == aMaterialName) return material;
			}
		}
		return null;
	}

	/// <summary>
	/// The type of that name from any loaded assembly, or null.
	/// </summary>
	public static Type GetType(string aTypeName)
	{
		Type type = Type.GetType(aTypeName);
		if (type != null) return type;
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = assembly.GetType(aTypeName);
			if (type != null) return type;
		}
		return null;
	}

	/// <summary>
	/// A random value from 0 to 1.
	/// </summary>
	public static float RandomPercentage()
	{
		return UnityEngine.Random.value;
	}

	/// <summary>
	/// True when aPosition is in front of aCamera and inside its view.
	/// </summary>
	public static bool IsInView(Camera aCamera, Vector3 aPosition)
	{
		Vector3 viewport = aCamera.WorldToViewportPoint(aPosition);
		return viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
	}

	/// <summary>
	/// For example 1234567 and "," give "1,234,567".
	/// </summary>
	public static string AddSeparatorInInt(int aValue, string aSeparator)
	{
		string digits = Math.Abs((long)aValue).ToString(CultureInfo.InvariantCulture);
		StringBuilder builder = new StringBuilder(aValue < 0 ? "-" : string.Empty);
		for (int n = 0; n < digits.Length; n++)
		{
			if (n > 0 && (digits.Length - n) % 3 == 0) builder.Append(aSeparator);
			builder.Append(digits[n]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Whole seconds as minutes and seconds, for example 125.7 gives "2:05". Negative times give "0:00".
	/// </summary>
	public static string ConvertTimeToStringMSS(float aSeconds)
	{
		int seconds = Mathf.Max(0, Mathf.FloorToInt(aSeconds));
		return (seconds / 60) + ":" + (seconds % 60).ToString("00", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Logs the device the game runs on.
	/// </summary>
	public static void ShowSystemInfo()
	{
		Debug.Log("[GenericFunctionsScript] System: " + SystemInfo.operatingSystem
			+ ", CPU: " + SystemInfo.processorType + " (" + SystemInfo.processorCount + " cores)"
			+ ", memory: " + SystemInfo.systemMemorySize + " MB"
			+ ", graphics: " + SystemInfo.graphicsDeviceName + " (" + SystemInfo.graphicsDeviceType + ")");
	}

	/// <summary>
	/// Plays the interface's fade of that name, when an interface exists.
	/// </summary>
	public static void Fade(string aType)
	{
		if (Scripts.interfaceScript != null)
			Scripts.interfaceScript.Fade(aType);
	}

	/// <summary>
	/// Parents to aParent (none when null) at its origin, with no rotation and, unless aResetScale is
	/// false, scale one.
	/// </summary>
	public static void ResetToParent(this Transform aTransform, GameObject aParent, bool aResetScale = true)
	{
		aTransform.parent = aParent != null ? aParent.transform : null;
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		if (aResetScale)
			aTransform.localScale = Vector3.one;
	}

	/// <summary>
	/// Moves and turns to aTarget's world position and rotation; the parent stays.
	/// </summary>
	public static void ResetTo(this Transform aTransform, GameObject aTarget)
	{
		aTransform.position = aTarget.transform.position;
		aTransform.rotation = aTarget.transform.rotation;
	}

	/// <summary>
	/// Local position zero, no local rotation, local scale one.
	/// </summary>
	public static void Reset(this Transform aTransform)
	{
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		aTransform.localScale = Vector3.one;
	}

	public static Vector3 SetY(this Vector3 aVector, float aY)
	{
		return new Vector3(aVector.x, aY, aVector.z);
	}

	public static Vector3 SetZ(this Vector3 aVector, float aZ)
	{
		return new Vector3(aVector.x, aVector.y, aZ);
	}

	public static Vector3 AddY(this Vector3 aVector, float aY)
	{
		return new Vector3(aVector.x, aVector.y + aY, aVector.z);
	}

	/// <summary>
	/// The same vector pointing up, never down.
	/// </summary>
	public static Vector3 AbsY(this Vector3 aVector)
	{
		return new Vector3(aVector.x, Mathf.Abs(aVector.y), aVector.z);
	}

	/// <summary>
	/// The vector at height aY (0 by default), for example to compare positions on the ground plane.
	/// </summary>
	public static Vector3 Flatten(this Vector3 aVector, float aY = 0f)
	{
		return new Vector3(aVector.x, aY, aVector.z);
	}

	/// <summary>
	/// Sets aLayer on the object and all its descendants, inactive ones included.
	/// </summary>
	public static void SetLayerRecursively(this GameObject aGameObject, int aLayer)
	{
		aGameObject.layer = aLayer;
		Transform parent = aGameObject.transform;
		for (int n = 0; n < parent.childCount; n++)
		{
			SetLayerRecursively(parent.GetChild(n).gameObject, aLayer);
		}
	}

	/// <summary>
	/// Plays every particle system in the hierarchy. With anOnlyStopped, systems already playing are
	/// left alone, so calling it every frame does not restart them.
	/// </summary>
	public static void PlayInChildren(this GameObject aGameObject, bool anOnlyStopped = false)
	{
		foreach (ParticleSystem particles in aGameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			if (anOnlyStopped && particles.isPlaying) continue;
			particles.Play();
		}
	}

	/// <summary>
	/// Stops emitting on every particle system in the hierarchy; live particles finish unless aClear,
	/// which removes them at once.
	/// </summary>
	public static void StopInChildren(this GameObject aGameObject, bool aClear = false)
	{
		foreach (ParticleSystem particles in aGameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.Stop(true, aClear ? ParticleSystemStopBehavior.StopEmittingAndClear : ParticleSystemStopBehavior.StopEmitting);
		}
	}

	/// <summary>
	/// Emits aCount particles at once from every particle system in the hierarchy.
	/// </summary>
	public static void EmitInChildren(this GameObject aGameObject, int aCount)
	{
		foreach (ParticleSystem particles in aGameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.Emit(aCount);
		}
	}

	/// <summary>
	/// Turns emission on or off on every particle system in the hierarchy, inactive ones included.
	/// </summary>
	public static void SetEmissionInChildren(this GameObject aGameObject, bool anEnabled)
	{
		foreach (ParticleSystem particles in aGameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			ParticleSystem.EmissionModule emission = particles.emission;
			emission.enabled = anEnabled;
		}
	}

	/// <summary>
	/// "ambientOcclusion" gives "AmbientOcclusion".
	/// </summary>
	public static string FirstCharToUpper(this string aText)
	{
		if (string.IsNullOrEmpty(aText)) return aText;
		return char.ToUpperInvariant(aText[0]) + aText.Substring(1);
	}

	/// <summary>
	/// "Quality" gives "quality".
	/// </summary>
	public static string FirstCharToLower(this string aText)
	{
		if (string.IsNullOrEmpty(aText)) return aText;
		return char.ToLowerInvariant(aText[0]) + aText.Substring(1);
	}
}
