/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityIconsRender : MonoBehaviour
{
	public CityIconsRender()
	{
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
}
