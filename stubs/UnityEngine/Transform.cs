// Stand-in for Unity's Transform (engine not rebuilt): parent/children hierarchy, local and world position/rotation/scale, directions, Translate/Rotate/LookAt.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		protected Transform() { }

		internal void SetLocal(Vector3 aPosition, Quaternion aRotation, Vector3 aScale)
		{
			mLocalPosition = aPosition;
			mLocalRotation = aRotation;
			mLocalScale = aScale;
		}

		static Vector3 Multiply(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z)); }

		// ---- local and world values ----

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return (object)mParent == null ? mLocalScale : Multiply(mParent.lossyScale, mLocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 aPosition)
		{
			Vector3 inParent = mLocalPosition + mLocalRotation * Multiply(mLocalScale, aPosition);
			return (object)mParent == null ? inParent : mParent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 aPosition)
		{
			Vector3 inParent = (object)mParent == null ? aPosition : mParent.InverseTransformPoint(aPosition);
			return Divide(Quaternion.Inverse(mLocalRotation) * (inParent - mLocalPosition), mLocalScale);
		}

		public Vector3 TransformDirection(Vector3 aDirection) { return rotation * aDirection; }
		public Vector3 InverseTransformDirection(Vector3 aDirection) { return Quaternion.Inverse(rotation) * aDirection; }

		// ---- moving ----

		public void Translate(Vector3 aTranslation, Space aRelativeTo)
		{
			position = position + (aRelativeTo == Space.Self ? TransformDirection(aTranslation) : aTranslation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 anEulers) { Rotate(anEulers, Space.Self); }

		public void Rotate(Vector3 anEulers, Space aRelativeTo)
		{
			Quaternion rotationBy = Quaternion.Euler(anEulers);
			if (aRelativeTo == Space.Self) mLocalRotation = mLocalRotation * rotationBy;
			else rotation = rotationBy * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void RotateAround(Vector3 aPoint, Vector3 anAxis, float anAngle)
		{
			Quaternion rotationBy = Quaternion.AngleAxis(anAngle, anAxis);
			position = aPoint + rotationBy * (position - aPoint);
			rotation = rotationBy * rotation;
		}

		public void LookAt(Vector3 aWorldPosition) { LookAt(aWorldPosition, Vector3.up); }

		public void LookAt(Vector3 aWorldPosition, Vector3 aWorldUp)
		{
			Vector3 direction = aWorldPosition - position;
			if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, aWorldUp);
		}

		// ---- hierarchy ----

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.mParent != null) t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, while
		/// Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int anIndex) { return mChildren[anIndex]; }

		public bool IsChildOf(Transform aParent)
		{
			for (Transform t = this; (object)t != null; t = t.mParent)
				if (ReferenceEquals(t, aParent)) return true;
			return false;
		}

		public void SetParent(Transform aParent) { SetParent(aParent, true); }

		// Moving under an inactive (or active) parent sends OnDisable (or Awake/OnEnable) as the effective state changes.
		public void SetParent(Transform aParent, bool aWorldPositionStays)
		{
			bool wasLive = mGameObject.isLive;
			if (!SetParentSilently(aParent, aWorldPositionStays)) return;
			if (mGameObject.isLive != wasLive) mGameObject.OnActivationChanged(!wasLive);
		}

		internal bool SetParentSilently(Transform aParent, bool aWorldPositionStays)
		{
			if ((object)aParent != null && aParent.IsChildOf(this))
			{
				Debug.LogError("Can't parent '" + name + "' under itself or its own child.");
				return false;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if ((object)mParent != null) mParent.mChildren.Remove(this);
			mParent = aParent;
			if ((object)aParent != null) aParent.mChildren.Add(this);
			if (aWorldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				mLocalScale = (object)aParent == null ? worldScale : Divide(worldScale, aParent.lossyScale);
			}
			return true;
		}

		// A direct child by name; "a/b" walks down a path. Inactive children are found too.
		public Transform Find(string aName)
		{
			Transform current = this;
			foreach (string part in aName.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.mChildren)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if ((object)next == null) return null;
				current = next;
			}
			return current;
		}

		// Like Unity's, the enumerator reads the live child list by index.
		public IEnumerator GetEnumerator() { return new ChildEnumerator(this); }

		class ChildEnumerator : IEnumerator
		{
			Transform mOuter;
			int mIndex = -1;

			public ChildEnumerator(Transform anOuter) { mOuter = anOuter; }
			public object Current { get { return mOuter.GetChild(mIndex); } }
			public bool MoveNext() { return ++mIndex < mOuter.childCount; }
			public void Reset() { mIndex = -1; }
		}
	}
}
