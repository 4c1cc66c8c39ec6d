/*
 * Shows a controller button hint in its label only while a joystick-type controller is in use.
 * When onlyDisplayWhenSelected is set, the hint also requires the parent to be the hovered UI
 * object; in every other case the label is cleared each frame.
 */
using UnityEngine;

public class ControllerIcon : MonoBehaviour
{
	public string iconText;
	public bool onlyDisplayWhenSelected;
	
	private GameObject parentGameObject;
	private string controllerIconText;
	private UILabel controllerIconLabel;

	public ControllerIcon()
    {
    }
	
    private void Awake()
	{
		controllerIconLabel = transform.GetComponent<UILabel>();
		// Requires a parent object, which the hover check compares against.
		parentGameObject = transform.parent.gameObject;
	}
	
	private void Update()
    {
		controllerIconText = string.Empty;
		if (Scripts.inputManager.controllerTypeIsJoystick)
		{
			if (onlyDisplayWhenSelected)
			{
				if (Scripts.interfaceScript.uiHoverObject == parentGameObject)
				{
					controllerIconText = iconText;
				}
			}
			else
			{
				controllerIconText = iconText;
			}
		}
		controllerIconLabel.text = controllerIconText;
	}
}
