// Stand-in for Unity's player loop (engine not rebuilt): the host (player/, tests) runs one frame per Frame() call.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Scene objects in creation order (prefab assets are kept out), and the scripts on them.
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<MonoBehaviour.InvokeCall> invokes = new List<MonoBehaviour.InvokeCall>();
		// Objects given to Destroy, with the game time they go at.
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static bool sQuitSent;

		public static void Frame() { Frame(1f / 60f); }

		// One frame: time, input edges, Start, FixedUpdate, trigger messages, mouse events, Steam's callbacks, Update, coroutines and invokes,
		// LateUpdate, OnGUI, then the destroys and the scene load that are due.
		public static void Frame(float aDeltaTime)
		{
			Time.Advance(aDeltaTime);
			Input.BeginFrame();
			foreach (MonoBehaviour script in scripts.ToArray())
				if (!script.mStarted && script.mAwoken && script.mEnabled && !script.mDestroyed && script.mGameObject.isLive)
				{
					script.mStarted = true;
					script.SendMessageNow(MonoBehaviour.Message.Start);
				}
			Send(MonoBehaviour.Message.FixedUpdate);
			Physics.SendTriggers();
			SendMouseDown();
			// Steam's callback pump: nothing in the game calls SteamAPI.RunCallbacks, so the frame does.
			Steamworks.SteamAPI.RunCallbacks();
			Send(MonoBehaviour.Message.Update);
			RunCoroutines();
			RunInvokes();
			Send(MonoBehaviour.Message.LateUpdate);
			Send(MonoBehaviour.Message.OnGUI);
			GUI.Reset();
			RunDestroys();
			SceneManager.ApplyPendingLoad();
			gameObjects.RemoveAll(g => g.mDestroyed);
			scripts.RemoveAll(s => s.mDestroyed);
			coroutines.RemoveAll(c => c.mDone);
			invokes.RemoveAll(i => i.cancelled);
		}

		static void Send(MonoBehaviour.Message aMessage)
		{
			foreach (MonoBehaviour script in scripts.ToArray())
				if (script.HasMessage(aMessage) && script.isRunning) script.SendMessageNow(aMessage);
		}

		// Unity's mouse events (OnMouseDown only, the one the game uses): on a left press the scripts on the collider
		// under the mouse, as the main camera sees it, get OnMouseDown before Update.
		static void SendMouseDown()
		{
			Camera camera = Camera.main;
			RaycastHit hit;
			if (!Input.GetMouseButtonDown(0) || camera == null || !Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit)) return;
			foreach (MonoBehaviour script in hit.collider.GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo method = MonoBehaviour.FindMethod(script.GetType(), "OnMouseDown", 0);
				if (method != null && script.isRunning) script.CallMethod(method, null);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.mDone) continue;
				if (coroutine.mOwner.mDestroyed || !coroutine.mOwner.mGameObject.isLive) coroutine.mDone = true;
				else if (coroutine.IsReady()) coroutine.Step();
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour.InvokeCall call in invokes.ToArray())
			{
				if (call.cancelled) continue;
				if (call.owner.mDestroyed) call.cancelled = true;
				else if (Time.time >= call.time)
				{
					if (call.repeatRate > 0f) call.time += call.repeatRate;
					else call.cancelled = true;
					call.owner.RunInvoke(call);
				}
			}
		}

		static void RunDestroys()
		{
			// Destroys requested by OnDestroy/OnDisable go in the same frame.
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				pendingDestroys.RemoveAll(p =>
				{
					if (p.Value > Time.time) return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0) return;
				foreach (Object anObject in due) Object.DestroyNow(anObject);
			}
		}

		// Sends OnApplicationQuit to the scripts of the active objects (once); the host calls it when it stops.
		public static void Quit()
		{
			if (sQuitSent) return;
			sQuitSent = true;
			foreach (MonoBehaviour script in scripts.ToArray())
				if (script.mAwoken && !script.mDestroyed && script.mGameObject.isLive) script.SendMessageNow(MonoBehaviour.Message.OnApplicationQuit);
		}

		// For tests: destroys every object at once (OnDisable/OnDestroy are sent), forgets loaded assets, and resets Time, Input, the GUI, Steam,
		// the scene and quit state.
		public static void Clear()
		{
			for (int pass = 0; pass < 10 && gameObjects.Count > 0; pass++)
			{
				foreach (GameObject gameObject in gameObjects.ToArray())
					if (!gameObject.mDestroyed && (object)gameObject.transform.mParent == null) Object.DestroyNow(gameObject);
				gameObjects.RemoveAll(g => g.mDestroyed);
			}
			gameObjects.Clear();
			scripts.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			sQuitSent = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Steamworks.SteamAPI.Reset();
			SceneManager.Reset();
			Resources.ClearCache();
			Application.Reset();
		}
	}
}
