using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The script of the Loading scene, which the boot loads: it goes on to the Menu scene, whose
/// splash opens the main menu.
/// </summary>
public class LoadingScript : MonoBehaviour
{
	void Start()
	{
		SceneManager.LoadScene("Menu");
	}
}
