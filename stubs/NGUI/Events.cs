// Stand-in for NGUI's UIEventListener and UIKeyNavigation (NGUI not rebuilt): a listener calls its onClick when its object gets the "OnClick" event (e.g. UICamera.Notify(go, "OnClick", null)); a key navigation keeps its targets and, when enabled with startsSelected and nothing active selected, takes the selection.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject aGameObject);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject aGameObject)
	{
		UIEventListener listener = aGameObject.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = aGameObject.AddComponent<UIEventListener>();
		}
		return listener;
	}

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}

public class UIKeyNavigation : MonoBehaviour
{
	public enum Constraint
	{
		None,
		Vertical,
		Horizontal,
		Explicit
	}

	public Constraint constraint = Constraint.None;
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;
	public bool startsSelected = false;

	void OnEnable()
	{
		if (startsSelected && (UICamera.selectedObject == null || !UICamera.selectedObject.activeInHierarchy))
		{
			UICamera.selectedObject = gameObject;
		}
	}
}
