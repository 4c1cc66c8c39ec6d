// Stand-in for Unity's Object (engine not rebuilt): identity, name, destroyed objects equal null, Destroy at the end of the frame, Instantiate, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		string mName = string.Empty;
		internal bool mDestroyed;

		// A component's name is its GameObject's name, as in Unity.
		public string name
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.mGameObject != null) return component.mGameObject.name;
				return mName;
			}
			set
			{
				Component component = this as Component;
				if ((object)component != null && (object)component.mGameObject != null) component.mGameObject.name = value;
				else mName = value ?? string.Empty;
			}
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object anObject) { return (object)anObject == null || anObject.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object anObject) { return !IsNull(anObject); }

		// ---- destruction ----

		public static void Destroy(Object anObject) { Destroy(anObject, 0f); }

		public static void Destroy(Object anObject, float aDelay)
		{
			if (IsNull(anObject)) return;
			EngineLoop.pendingDestroys.Add(new KeyValuePair<Object, float>(anObject, Time.time + Math.Max(0f, aDelay)));
		}

		public static void DestroyImmediate(Object anObject) { DestroyNow(anObject); }

		internal static void DestroyNow(Object anObject)
		{
			if (IsNull(anObject)) return;
			GameObject gameObject = anObject as GameObject;
			Component component = anObject as Component;
			if ((object)gameObject != null) gameObject.DestroyHierarchy();
			else if (component is Transform) Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the game object instead.");
			else if ((object)component != null) component.mGameObject.DestroyComponent(component);
			else anObject.mDestroyed = true;
		}

		// The hierarchy (root GameObject) of anObject survives SceneManager.LoadScene.
		public static void DontDestroyOnLoad(Object anObject)
		{
			GameObject gameObject = anObject as GameObject;
			if ((object)gameObject == null && anObject is Component) gameObject = ((Component)anObject).mGameObject;
			if (IsNull(gameObject)) return;
			gameObject.transform.root.gameObject.mDontDestroyOnLoad = true;
		}

		// ---- finding ----

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		// Active GameObjects and the enabled components on them; the array has the element type asked for.
		public static Object[] FindObjectsOfType(Type aType)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject gameObject in EngineLoop.gameObjects.ToArray())
			{
				if (gameObject.mDestroyed || !gameObject.isLive) continue;
				if (aType.IsInstanceOfType(gameObject)) found.Add(gameObject);
				foreach (Component component in gameObject.mComponents)
					if (aType.IsInstanceOfType(component) && IsEnabled(component)) found.Add(component);
			}
			Array result = Array.CreateInstance(aType, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		static Dictionary<Type, PropertyInfo> sEnabledProperties = new Dictionary<Type, PropertyInfo>();

		// Behaviours, and components with their own `enabled` (Collider, Renderer...), count only when enabled.
		internal static bool IsEnabled(Component aComponent)
		{
			Behaviour behaviour = aComponent as Behaviour;
			if ((object)behaviour != null) return behaviour.enabled;
			Type type = aComponent.GetType();
			PropertyInfo property;
			if (!sEnabledProperties.TryGetValue(type, out property))
			{
				property = type.GetProperty("enabled", BindingFlags.Public | BindingFlags.Instance);
				if (property != null && (property.PropertyType != typeof(bool) || !property.CanRead)) property = null;
				sEnabledProperties[type] = property;
			}
			return property == null || (bool)property.GetValue(aComponent, null);
		}

		// ---- instantiating ----

		public static Object Instantiate(Object anOriginal) { return CloneObject(anOriginal, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object anOriginal, Vector3 aPosition, Quaternion aRotation)
		{
			return CloneObject(anOriginal, true, aPosition, aRotation);
		}

		public static T Instantiate<T>(T anOriginal) where T : Object { return (T)Instantiate((Object)anOriginal); }

		public static T Instantiate<T>(T anOriginal, Vector3 aPosition, Quaternion aRotation) where T : Object
		{
			return (T)Instantiate((Object)anOriginal, aPosition, aRotation);
		}

		static Object CloneObject(Object anOriginal, bool aPlace, Vector3 aPosition, Quaternion aRotation)
		{
			if (IsNull(anOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = anOriginal as GameObject;
			if ((object)sourceObject == null && anOriginal is Component) sourceObject = ((Component)anOriginal).mGameObject;
			if ((object)sourceObject == null)
			{
				// A plain asset (Material...): a copy constructor when the type has one, else a field copy.
				Type type = anOriginal.GetType();
				ConstructorInfo copy = type.GetConstructor(new Type[] { type });
				Object plainClone = copy != null ? (Object)copy.Invoke(new object[] { anOriginal }) : (Object)anOriginal.MemberwiseClone();
				plainClone.mDestroyed = false;
				plainClone.name = anOriginal.name + "(Clone)";
				return plainClone;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneHierarchy(sourceObject, map);
			root.name = sourceObject.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			if (aPlace)
			{
				root.transform.position = aPosition;
				root.transform.rotation = aRotation;
			}
			// Awake/OnEnable only once the whole copy is wired, as Unity does.
			if (root.isLive) root.OnActivationChanged(true);
			return map[anOriginal];
		}

		static GameObject CloneHierarchy(GameObject aSource, Dictionary<Object, Object> aMap)
		{
			GameObject clone = new GameObject(aSource.name);
			clone.tag = aSource.tag;
			clone.layer = aSource.layer;
			clone.hideFlags = aSource.hideFlags;
			clone.mActiveSelf = aSource.mActiveSelf;
			aMap[aSource] = clone;
			aMap[aSource.transform] = clone.transform;
			Transform source = aSource.transform;
			clone.transform.SetLocal(source.localPosition, source.localRotation, source.localScale);
			foreach (Component component in aSource.mComponents)
			{
				if (component is Transform) continue;
				aMap[component] = clone.AddComponentSilently(component.GetType());
			}
			foreach (Transform child in source.mChildren.ToArray())
			{
				GameObject childClone = CloneHierarchy(child.gameObject, aMap);
				childClone.transform.SetParentSilently(clone.transform, false);
			}
			return clone;
		}

		// Stand-in components (native state in Unity) copy every field; project scripts copy what Unity serializes.
		static void CopyFields(Component aSource, Component aClone, Dictionary<Object, Object> aMap)
		{
			Behaviour sourceBehaviour = aSource as Behaviour;
			if ((object)sourceBehaviour != null) ((Behaviour)aClone).mEnabled = sourceBehaviour.mEnabled;
			for (Type type = aSource.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				bool native = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (native || IsSerialized(field)) field.SetValue(aClone, CloneValue(field.GetValue(aSource), aMap, 0));
			}
		}

		static bool IsSerialized(FieldInfo aField)
		{
			return !aField.IsInitOnly && !aField.IsNotSerialized && (aField.IsPublic || aField.IsDefined(typeof(SerializeField), true)) && IsSerializable(aField.FieldType);
		}

		static bool IsSerializable(Type aType)
		{
			if (aType.IsArray) return aType.GetArrayRank() == 1 && IsSerializable(aType.GetElementType());
			if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(aType.GetGenericArguments()[0]);
			// A project struct marked [Serializable] fails this test, because only value types in
			// the UnityEngine namespace pass here and IsSerializableClass needs a class. Such a
			// field is therefore not copied into a script's clone, whereas Unity does serialize
			// and copy these structs.
			return aType.IsPrimitive || aType.IsEnum || aType == typeof(string) || typeof(Object).IsAssignableFrom(aType)
				|| (aType.IsValueType && aType.Namespace == "UnityEngine") || IsSerializableClass(aType);
		}

		// A [Serializable] class of the project or a stand-in (not a framework or generic type).
		static bool IsSerializableClass(Type aType)
		{
			return aType.IsClass && aType.IsSerializable && !aType.IsGenericType && !aType.IsAbstract && aType.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(aType);
		}

		static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// References into the copied hierarchy point to the copies; arrays, lists and [Serializable] class values are copied
		// (to Unity's serialization depth).
		static object CloneValue(object aValue, Dictionary<Object, Object> aMap, int aDepth)
		{
			// A null array, List or [Serializable] class value stays null in the copy here,
			// whereas Unity's serializer gives the copy an empty array or list and a newly
			// constructed class instance.
			if (aValue == null) return null;
			Object unityObject = aValue as Object;
			if ((object)unityObject != null)
			{
				Object mapped;
				return aMap.TryGetValue(unityObject, out mapped) ? mapped : aValue;
			}
			if (aDepth > 7) return aValue;
			Type type = aValue.GetType();
			Array array = aValue as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (array.Rank == 1 && !type.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(copy.GetValue(i), aMap, aDepth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)aValue) list.Add(CloneValue(item, aMap, aDepth + 1));
				return list;
			}
			if (!IsSerializableClass(type)) return aValue;
			object clone = sMemberwiseClone.Invoke(aValue, null);
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(field)) field.SetValue(clone, CloneValue(field.GetValue(aValue), aMap, aDepth + 1));
			return clone;
		}
	}
}
