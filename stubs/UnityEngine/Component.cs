// Stand-in for Unity's Component and Behaviour (engine not rebuilt): the owning GameObject, GetComponent shortcuts, enabled.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public Component()
		{
			mGameObject = GameObject.sOwnerOfNewComponent;
		}

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type aType) { return mGameObject.GetComponent(aType); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool anIncludeInactive) { return mGameObject.GetComponentInChildren<T>(anIncludeInactive); }
		public T[] GetComponentsInChildren<T>(bool anIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(anIncludeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		// Switching a script on or off while its object is active sends OnEnable/OnDisable.
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if ((object)script != null) script.OnEnabledChanged();
			}
		}	}
}
