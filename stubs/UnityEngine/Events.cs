// Stand-in for Unity's UnityEngine.Events (engine not rebuilt): events that take listeners; no pointer input reaches
// the UI, so nothing raises them and the listeners are not kept.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		public void AddListener(UnityAction<T0> aCall) { }
	}
}
