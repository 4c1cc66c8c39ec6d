using UnityEngine;

/// <summary>
/// Help texts of the game screen. The controls of a vehicle are told for the input device in use.
/// </summary>
public class HelpPanel : MonoBehaviour
{
	/// <summary>
	/// Key example: vehicle "Tank" with a controller gives "TankControlsControllerText".
	/// </summary>
	public string GetControlsText(string aVehicleName)
	{
		return Localization.Get(aVehicleName + "Controls" + Data.inputSuffix + "Text");
	}
}
