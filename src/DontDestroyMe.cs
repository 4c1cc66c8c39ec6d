using UnityEngine;

public class DontDestroyMe : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Keeps this object alive across scene loads, so the scene should hold only one instance
        // of it.
        DontDestroyOnLoad(gameObject);
    }
}
