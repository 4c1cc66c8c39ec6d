// Stand-in for Unity's SceneManagement (engine not rebuilt): scenes are not written; LoadScene clears the scene at the end of the frame and records the name.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene sActive = new Scene { name = string.Empty };
		static Scene? sPending;

		public static Scene GetActiveScene() { return sActive; }

		// At the end of this frame the root objects not kept by DontDestroyOnLoad are destroyed.
		public static void LoadScene(string aSceneName) { sPending = new Scene { name = aSceneName }; }

		internal static void ApplyPendingLoad()
		{
			if (sPending == null) return;
			sActive = sPending.Value;
			sPending = null;
			foreach (GameObject gameObject in EngineLoop.gameObjects.ToArray())
				if (!gameObject.mDestroyed && (object)gameObject.transform.parent == null && !gameObject.mDontDestroyOnLoad) Object.DestroyNow(gameObject);
		}

		internal static void Reset()
		{
			sActive = new Scene { name = string.Empty };
			sPending = null;
		}
	}
}
