/*
 * Picks at startup, from the startUp string, whether the menu objects or the in-game interface
 * objects are switched on, and lets the F key start a fade from white.
 */
using UnityEngine;

public class DebugOverride : MonoBehaviour {

    public string startUp;
    public GameObject myInterface;
    public GameObject myCamera;
    public GameObject myAnchor;
    public GameObject myInterfacePanel;
    public GameObject myMenu;
    public Transform parent;
    public GameObject medalPrefab;

	// Use this for initialization
	void Start () {
        // Any value other than "Menu" or "Interface" leaves every object as the scene set it.
        switch (startUp) {
           case "Menu":
                myInterface.gameObject.SetActive(false);
                // In the menu case the InterfaceScript component is enabled while its object stays
                // inactive; the interface case disables it instead.
                myInterface.GetComponent<InterfaceScript>().enabled = true;
                myMenu.gameObject.SetActive(true);
                myMenu.transform.Find("Camera").gameObject.SetActive(true);
                myMenu.transform.Find("Localization").gameObject.SetActive(true);
                break;
            case "Interface":
                myMenu.gameObject.SetActive(false);
                myInterface.gameObject.SetActive(false);
                myInterface.GetComponent<InterfaceScript>().enabled = false;
                myCamera.gameObject.SetActive(true);
                myAnchor.gameObject.SetActive(true);
                myInterfacePanel.gameObject.SetActive(true);
                myInterface.transform.Find("Localization").gameObject.SetActive(true);
                // Replaces whatever parent was assigned in the inspector with the interface
                // panel's transform.
                parent = myInterfacePanel.GetComponent<Transform>();
        	    break;
        }
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyUp("f"))
            GenericFunctionsScript.Fade("FromWhite");
    }
}
