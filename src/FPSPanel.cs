/*
 * Shows FPSCounter's text in a child label each frame while GameData.showFPSCounter and Data.debug
 * are both true, hiding it otherwise.
 */
using UnityEngine;

public class FPSPanel : MonoBehaviour {
    
    private GameObject labelObject;
    private UILabel label;
    private string debugText;

    void Awake() {
        labelObject = transform.Find("Label").gameObject;
        label = labelObject.GetComponent<UILabel>();
    }

	void Update () {
        if (GameData.showFPSCounter && Data.debug) {
            labelObject.SetActive(true);
            debugText = FPSCounter.GetFPSInfoAsString();
            label.text = debugText;
        } else {
            labelObject.SetActive(false);
        }
	}
}
