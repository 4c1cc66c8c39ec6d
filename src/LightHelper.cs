using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// helper class that is used to pass the lists defined in lightmanager to the inspector
/// </summary>
public class LightHelper : MonoBehaviour 
{
	/// <summary>
	/// Shares the same list instances as LightManager so the inspector shows live pool contents.
	/// </summary>
	public List<GameObject> freeLights;
	public List<GameObject> inUseLights;
}
