// Stand-in for Unity's GameObject (engine not rebuilt): components, activation with Awake/OnEnable/OnDisable, tag, layer, Find over active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}

	public sealed class GameObject : Object
	{
		// Set while Resources builds a prefab asset: the object stays out of the scene.
		internal static bool sCreatingAsset;
		// The GameObject a component being constructed belongs to (read by Component's constructor).
		internal static GameObject sOwnerOfNewComponent;

		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		internal bool mDontDestroyOnLoad;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string aName)
		{
			name = aName;
			mIsAsset = sCreatingAsset;
			mTransform = (Transform)AddComponentSilently(typeof(Transform));
			if (!mIsAsset) EngineLoop.gameObjects.Add(this);
		}

		public GameObject(string aName, params Type[] aComponents) : this(aName)
		{
			foreach (Type type in aComponents) AddComponent(type);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any number is kept as the layer in this stub, unlike Unity, which logs an error for a
		/// layer outside 0 to 31 and leaves the layer unchanged.
		/// </summary>
		public int layer { get; set; }

		// ---- activation ----

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; (object)t != null; t = t.mParent)
					if (!t.mGameObject.mActiveSelf) return false;
				return true;
			}
		}

		// In the scene and active: only then do scripts get messages.
		internal bool isLive { get { return !mIsAsset && !mDestroyed && activeInHierarchy; } }

		public void SetActive(bool aValue)
		{
			if (mActiveSelf == aValue) return;
			bool wasLive = isLive;
			mActiveSelf = aValue;
			if (isLive != wasLive) OnActivationChanged(!wasLive);
		}

		// This object's effective state changed: Awake/OnEnable or OnDisable here and in the children that follow it.
		// aDestroying: the object goes away while still active, so no state change is awaited.
		internal void OnActivationChanged(bool anActive, bool aDestroying = false)
		{
			foreach (Component component in mComponents.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if ((object)script == null || script.mDestroyed) continue;
				if (!aDestroying && isLive != anActive) return;
				if (anActive) script.OnActivated();
				else script.OnDeactivated();
			}
			foreach (Transform child in mTransform.mChildren.ToArray())
				if (child.mGameObject.mActiveSelf && !child.mDestroyed && (aDestroying || isLive == anActive)) child.mGameObject.OnActivationChanged(anActive, aDestroying);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type aType)
		{
			if (aType == null || !typeof(Component).IsAssignableFrom(aType) || aType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + aType);
				return null;
			}
			foreach (RequireComponent require in aType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			Component component = AddComponentSilently(aType);
			MonoBehaviour script = component as MonoBehaviour;
			if ((object)script != null && isLive) script.OnActivated();
			return component;
		}

		internal Component AddComponentSilently(Type aType)
		{
			GameObject previousOwner = sOwnerOfNewComponent;
			sOwnerOfNewComponent = this;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(aType, true);
			}
			finally
			{
				sOwnerOfNewComponent = previousOwner;
			}
			component.mGameObject = this;
			mComponents.Add(component);
			if (component is MonoBehaviour && !mIsAsset) EngineLoop.scripts.Add((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in mComponents)
				if (component is T) return (T)(object)component;
			return default(T);
		}

		public Component GetComponent(Type aType)
		{
			foreach (Component component in mComponents)
				if (aType.IsInstanceOfType(component)) return component;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component component in mComponents)
				if (component is T) found.Add((T)(object)component);
			return found.ToArray();
		}

		public Component[] GetComponents(Type aType)
		{
			List<Component> found = new List<Component>();
			foreach (Component component in mComponents)
				if (aType.IsInstanceOfType(component)) found.Add(component);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool anIncludeInactive)
		{
			T[] found = GetComponentsInChildren<T>(anIncludeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		// This object and its descendants, depth first; inactive ones only when asked.
		public T[] GetComponentsInChildren<T>(bool anIncludeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, anIncludeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject aGameObject, bool anIncludeInactive, List<T> aFound)
		{
			if (!anIncludeInactive && !aGameObject.activeInHierarchy) return;
			foreach (Component component in aGameObject.mComponents)
				if (component is T) aFound.Add((T)(object)component);
			foreach (Transform child in aGameObject.mTransform.mChildren)
				CollectInChildren(child.mGameObject, anIncludeInactive, aFound);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; (object)t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				T found = t.mGameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// ---- finding ----

		// An active object by name, or by a path "a/b" of names ("/a/b": a is a root).
		public static GameObject Find(string aName)
		{
			string[] parts = aName.Split('/');
			bool rooted = aName.StartsWith("/");
			foreach (GameObject gameObject in EngineLoop.gameObjects)
			{
				if (gameObject.mDestroyed || !gameObject.isLive || gameObject.name != parts[parts.Length - 1]) continue;
				Transform t = gameObject.transform;
				int i = parts.Length - 2;
				for (; i >= (rooted ? 1 : 0); i--)
				{
					t = t.mParent;
					if ((object)t == null || t.name != parts[i]) break;
				}
				if (i < (rooted ? 1 : 0) && (!rooted || (object)t.mParent == null)) return gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string aTag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject gameObject in EngineLoop.gameObjects)
				if (!gameObject.mDestroyed && gameObject.isLive && gameObject.tag == aTag) found.Add(gameObject);
			return found.ToArray();
		}

		// A GameObject with a MeshFilter, a MeshRenderer and a collider of the shape.
		public static GameObject CreatePrimitive(PrimitiveType aType)
		{
			GameObject gameObject = new GameObject(aType.ToString());
			gameObject.AddComponent<MeshFilter>();
			gameObject.AddComponent<MeshRenderer>();
			// Capsule and Cylinder get a BoxCollider in this stub, unlike Unity, which gives both
			// a CapsuleCollider; Sphere, Plane and Quad get the same collider kinds as in Unity.
			if (aType == PrimitiveType.Sphere) gameObject.AddComponent<SphereCollider>();
			else if (aType == PrimitiveType.Plane || aType == PrimitiveType.Quad) gameObject.AddComponent<MeshCollider>();
			else gameObject.AddComponent<BoxCollider>();
			return gameObject;
		}

		// ---- destruction ----

		internal void DestroyHierarchy()
		{
			if (mIsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + name + ").");
				return;
			}
			if (isLive) OnActivationChanged(false, true);
			DestroyTree();
			if ((object)mTransform.mParent != null) mTransform.mParent.mChildren.Remove(mTransform);
			mTransform.mParent = null;
		}

		void DestroyTree()
		{
			foreach (Transform child in mTransform.mChildren.ToArray()) child.mGameObject.DestroyTree();
			foreach (Component component in mComponents.ToArray())
				if (!(component is Transform)) DestroyComponent(component);
			mTransform.mDestroyed = true;
			mDestroyed = true;
		}

		internal void DestroyComponent(Component aComponent)
		{
			if (aComponent.mDestroyed) return;
			MonoBehaviour script = aComponent as MonoBehaviour;
			if ((object)script != null) script.OnDestroyed();
			aComponent.mDestroyed = true;
			mComponents.Remove(aComponent);
		}
	}
}
