// Stand-in for Unity's UnityEngine.Events (engine not rebuilt): events that keep their listeners and call them in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction aCall) { listeners.Add(aCall); }
		public void RemoveListener(UnityAction aCall) { listeners.Remove(aCall); }

		public void Invoke()
		{
			foreach (UnityAction listener in listeners.ToArray()) { listener(); }
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> aCall) { listeners.Add(aCall); }
		public void RemoveListener(UnityAction<T0> aCall) { listeners.Remove(aCall); }

		public void Invoke(T0 anArg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToArray()) { listener(anArg0); }
		}
	}
}
