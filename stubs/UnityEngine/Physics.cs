// Stand-in for Unity's Physics (engine not rebuilt): no simulation; ray casts, overlap tests and trigger messages from the enabled colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

		private static readonly List<Collider[]> ignoredPairs = new List<Collider[]>();

		// Triggers are hit, as with Unity's default (queriesHitTriggers on). A collider the ray starts inside is not hit.
		public static bool Raycast(Ray aRay, out RaycastHit aHitInfo, float aMaxDistance = Mathf.Infinity, int aLayerMask = DefaultRaycastLayers)
		{
			return RaycastColliders(aRay, out aHitInfo, aMaxDistance, aLayerMask, null);
		}

		// Colliders whose shape overlaps the sphere (sphere colliders exactly, the others by their world bounds).
		public static Collider[] OverlapSphere(Vector3 aPosition, float aRadius, int aLayerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in QueryColliders(aLayerMask))
			{
				if (collider.OverlapsSphere(aPosition, aRadius)) { result.Add(collider); }
			}
			return result.ToArray();
		}

		// Recorded pairs; CharacterController.Move does not stand on a collider ignored against it.
		public static void IgnoreCollision(Collider aCollider1, Collider aCollider2, bool anIgnore = true)
		{
			for (int i = ignoredPairs.Count - 1; i >= 0; i--)
			{
				// Drops this pair (set again below when ignoring) and pairs whose colliders were destroyed.
				Collider[] pair = ignoredPairs[i];
				bool samePair = (pair[0] == aCollider1 && pair[1] == aCollider2) || (pair[0] == aCollider2 && pair[1] == aCollider1);
				if (samePair || pair[0] == null || pair[1] == null) { ignoredPairs.RemoveAt(i); }
			}
			if (anIgnore) { ignoredPairs.Add(new Collider[] { aCollider1, aCollider2 }); }
		}

		public static bool GetIgnoreCollision(Collider aCollider1, Collider aCollider2)
		{
			foreach (Collider[] pair in ignoredPairs)
			{
				if ((pair[0] == aCollider1 && pair[1] == aCollider2) || (pair[0] == aCollider2 && pair[1] == aCollider1)) { return true; }
			}
			return false;
		}

		// The nearest hit over the queried colliders. With aMover given, its own hierarchy, triggers and colliders ignored against
		// it are skipped, as a CharacterController does not stand on those.
		internal static bool RaycastColliders(Ray aRay, out RaycastHit aHitInfo, float aMaxDistance, int aLayerMask, CharacterController aMover)
		{
			aHitInfo = new RaycastHit();
			bool found = false;
			float nearest = aMaxDistance;
			foreach (Collider collider in QueryColliders(aLayerMask))
			{
				if (aMover != null && (collider.isTrigger || IsInHierarchy(collider.transform, aMover.transform) || GetIgnoreCollision(collider, aMover))) { continue; }
				RaycastHit hit;
				if (collider.Raycast(aRay, out hit, nearest) && (!found || hit.distance < nearest))
				{
					aHitInfo = hit;
					nearest = hit.distance;
					found = true;
				}
			}
			return found;
		}

		// Trigger and collider pairs that overlapped at the last physics step.
		private static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

		// Unity's trigger messages, sent by the frame loop after FixedUpdate: a trigger and another collider whose bounds
		// overlap, one of the two with a Rigidbody, give both objects' scripts OnTriggerEnter on the first step, OnTriggerStay
		// on the next ones and OnTriggerExit once apart.
		internal static void SendTriggers()
		{
			List<Collider> colliders = QueryColliders(AllLayers);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			if (colliders.Exists(collider => collider.isTrigger))
			{
				Rigidbody[] bodies = new Rigidbody[colliders.Count];
				Bounds[] boxes = new Bounds[colliders.Count];
				for (int i = 0; i < colliders.Count; i++)
				{
					bodies[i] = colliders[i].attachedRigidbody;
					boxes[i] = colliders[i].bounds;
				}
				for (int i = 0; i < colliders.Count; i++)
				{
					if (!colliders[i].isTrigger) { continue; }
					for (int j = 0; j < colliders.Count; j++)
					{
						// Colliders of one Rigidbody are one body and do not touch each other.
						if (i == j || (colliders[j].isTrigger && j < i) || ReferenceEquals(bodies[i], bodies[j])) { continue; }
						if (!boxes[i].Intersects(boxes[j]) || GetIgnoreCollision(colliders[i], colliders[j])) { continue; }
						(Collider, Collider) pair = (colliders[i], colliders[j]);
						touching.Add(pair);
						SendTrigger(pair, sTouching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
					}
				}
			}
			foreach ((Collider, Collider) pair in sTouching)
			{
				if (!touching.Contains(pair) && pair.Item1 != null && pair.Item2 != null) { SendTrigger(pair, "OnTriggerExit"); }
			}
			sTouching = touching;
		}

		// The trigger message methods of each script type, by type and message name.
		private static Dictionary<(System.Type, string), System.Reflection.MethodInfo> sTriggerMethods = new Dictionary<(System.Type, string), System.Reflection.MethodInfo>();

		private static void SendTrigger((Collider, Collider) aPair, string aMessage)
		{
			SendTrigger(aPair.Item1, aPair.Item2, aMessage);
			SendTrigger(aPair.Item2, aPair.Item1, aMessage);
		}

		private static void SendTrigger(Collider aReceiver, Collider anOther, string aMessage)
		{
			if (aReceiver == null || anOther == null) { return; }
			foreach (MonoBehaviour script in aReceiver.GetComponents<MonoBehaviour>())
			{
				(System.Type, string) key = (script.GetType(), aMessage);
				System.Reflection.MethodInfo method;
				if (!sTriggerMethods.TryGetValue(key, out method))
				{
					method = MonoBehaviour.FindMethod(key.Item1, aMessage, 1);
					sTriggerMethods[key] = method;
				}
				if (method != null && script.isRunning) { script.CallMethod(method, new object[] { anOther }); }
			}
		}

		private static List<Collider> QueryColliders(int aLayerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy) { continue; }
				if ((aLayerMask & (1 << collider.gameObject.layer)) == 0) { continue; }
				result.Add(collider);
			}
			return result;
		}

		private static bool IsInHierarchy(Transform aTransform, Transform aRoot)
		{
			for (Transform t = aTransform; t != null; t = t.parent)
			{
				if (t == aRoot) { return true; }
			}
			return false;
		}
	}
}
