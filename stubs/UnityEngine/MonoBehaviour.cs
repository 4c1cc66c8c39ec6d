// Stand-in for Unity's MonoBehaviour (engine not rebuilt): messages found by name (private too, most-derived), coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// The messages the frame loop sends. "Reset" is deliberately not one: in this project it is a plain method.
		internal enum Message { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit }

		/// <summary>
		/// Only these ten names are looked up and sent as messages; Unity also calls physics,
		/// trigger, collision, rendering and other callbacks (OnTriggerEnter, OnCollisionEnter,
		/// OnBecameVisible and more) that this table does not hold.
		/// </summary>
		static readonly string[] sMessageNames = Enum.GetNames(typeof(Message));
		static Dictionary<Type, MethodInfo[]> sMessageTables = new Dictionary<Type, MethodInfo[]>();
		static Dictionary<string, MethodInfo> sMethodCache = new Dictionary<string, MethodInfo>();

		internal bool mAwoken;
		internal bool mStarted;
		// OnEnable was sent and no OnDisable since.
		internal bool mEnableSent;
		MethodInfo[] mMessages;

		// ---- messages ----

		// The most-derived method of that name and parameter count, of any visibility, declared below MonoBehaviour.
		internal static MethodInfo FindMethod(Type aType, string aName, int aParameterCount)
		{
			string key = aType.AssemblyQualifiedName + ":" + aName + ":" + aParameterCount;
			MethodInfo found;
			if (sMethodCache.TryGetValue(key, out found)) return found;
			for (Type type = aType; found == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (method.Name == aName && !method.IsGenericMethodDefinition && method.GetParameters().Length == aParameterCount)
					{
						found = method;
						break;
					}
			sMethodCache[key] = found;
			return found;
		}

		internal bool HasMessage(Message aMessage)
		{
			if (mMessages == null)
			{
				Type type = GetType();
				if (!sMessageTables.TryGetValue(type, out mMessages))
				{
					mMessages = new MethodInfo[sMessageNames.Length];
					for (int i = 0; i < sMessageNames.Length; i++) mMessages[i] = FindMethod(type, sMessageNames[i], 0);
					sMessageTables[type] = mMessages;
				}
			}
			return mMessages[(int)aMessage] != null;
		}

		// Calls the message if the script has it; an exception is logged and the game goes on, as in Unity.
		internal void SendMessageNow(Message aMessage)
		{
			if (!HasMessage(aMessage)) return;
			object result = CallMethod(mMessages[(int)aMessage], null);
			if (aMessage == Message.Start && result is IEnumerator) StartCoroutine((IEnumerator)result);
		}

		internal object CallMethod(MethodInfo aMethod, object[] anArguments)
		{
			try
			{
				return aMethod.Invoke(this, BindingFlags.DoNotWrapExceptions, null, anArguments, null);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception, this);
				return null;
			}
		}

		// The object became active (or the script was added to an active one).
		internal void OnActivated()
		{
			if (!mAwoken)
			{
				mAwoken = true;
				SendMessageNow(Message.Awake);
				if (mDestroyed || !mGameObject.isLive) return;
			}
			if (mEnabled && !mEnableSent)
			{
				mEnableSent = true;
				SendMessageNow(Message.OnEnable);
			}
		}

		internal void OnDeactivated()
		{
			if (mEnableSent)
			{
				mEnableSent = false;
				SendMessageNow(Message.OnDisable);
			}
			StopAllCoroutines();
		}

		internal void OnEnabledChanged()
		{
			if (mEnabled && !mEnableSent && mAwoken && !mDestroyed && mGameObject.isLive)
			{
				mEnableSent = true;
				SendMessageNow(Message.OnEnable);
			}
			else if (!mEnabled && mEnableSent)
			{
				mEnableSent = false;
				SendMessageNow(Message.OnDisable);
			}
		}

		internal void OnDestroyed()
		{
			OnDeactivated();
			if (mAwoken) SendMessageNow(Message.OnDestroy);
			StopAllCoroutines();
			CancelInvoke();
		}

		// Ready for Update/LateUpdate/FixedUpdate.
		internal bool isRunning { get { return mStarted && mEnabled && !mDestroyed && mGameObject.isLive; } }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator aRoutine) { return BeginCoroutine(aRoutine, null); }

		public Coroutine StartCoroutine(string aMethodName) { return StartCoroutine(aMethodName, null); }

		public Coroutine StartCoroutine(string aMethodName, object aValue)
		{
			MethodInfo method = FindMethod(GetType(), aMethodName, aValue == null ? 0 : 1) ?? FindMethod(GetType(), aMethodName, aValue == null ? 1 : 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + aMethodName + "' couldn't be started!");
				return null;
			}
			object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { aValue };
			return BeginCoroutine((IEnumerator)CallMethod(method, arguments), aMethodName);
		}

		Coroutine BeginCoroutine(IEnumerator aRoutine, string aName)
		{
			if (aRoutine == null) return null;
			if (mDestroyed || !mGameObject.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, aRoutine, aName);
			EngineLoop.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		// Stops only the coroutines started by that name.
		public void StopCoroutine(string aMethodName)
		{
			foreach (Coroutine coroutine in EngineLoop.coroutines)
				if (ReferenceEquals(coroutine.mOwner, this) && coroutine.mName == aMethodName) coroutine.mDone = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in EngineLoop.coroutines)
				if (ReferenceEquals(coroutine.mOwner, this)) coroutine.mDone = true;
		}

		// ---- Invoke (scaled time; still fires while the object is inactive, as in Unity) ----

		internal class InvokeCall
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public float repeatRate;
			public bool cancelled;
		}

		public void Invoke(string aMethodName, float aTime) { InvokeRepeating(aMethodName, aTime, 0f); }

		public void InvokeRepeating(string aMethodName, float aTime, float aRepeatRate)
		{
			EngineLoop.invokes.Add(new InvokeCall { owner = this, methodName = aMethodName, time = Time.time + aTime, repeatRate = aRepeatRate });
		}

		public void CancelInvoke()
		{
			foreach (InvokeCall call in EngineLoop.invokes)
				if (ReferenceEquals(call.owner, this)) call.cancelled = true;
		}

		public void CancelInvoke(string aMethodName)
		{
			foreach (InvokeCall call in EngineLoop.invokes)
				if (ReferenceEquals(call.owner, this) && call.methodName == aMethodName) call.cancelled = true;
		}

		internal void RunInvoke(InvokeCall aCall)
		{
			MethodInfo method = FindMethod(GetType(), aCall.methodName, 0);
			if (method == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + aCall.methodName + " couldn't be called.");
			else CallMethod(method, null);
		}
	}
}
