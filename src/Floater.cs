/*
 * Places a UI sprite over one character as seen through the other character's camera.
 * "MonsterFloater" tracks character 1's monster in character 0's camera; "ManFloater" tracks
 * character 0's man in character 1's camera and switches to his vehicle while he is in one. Each
 * frame the world position goes through NGUIMath.WorldToLocalPoint into the parent's local space
 * and is scaled by the camera's viewport size.
 */
using UnityEngine;

public class Floater : MonoBehaviour {
    
    public Transform targetTransform;
    private Camera displayCamera;
    private Vector3 screenPos;
    private Vector3 factorVector;
    private Vector3 correctedScreenPos;
    private UISprite sprite;

    public bool trackMan;
    public Man trackedMan;

    void Awake() {
        // Any other object name leaves the camera and target unset.
        if (gameObject.name == "MonsterFloater") {
            displayCamera = CharacterManager.characters[0].camera.GetComponent<Camera>();
            targetTransform = CharacterManager.characters[1].monster.transform;
        } else if (gameObject.name == "ManFloater") {
            displayCamera = CharacterManager.characters[1].camera.GetComponent<Camera>();
            targetTransform = CharacterManager.characters[0].man.transform;
            trackedMan = CharacterManager.characters[0].man;
            trackMan = true;
        }
        if (targetTransform == null)
            Debug.LogWarning("[Floater] Target transform is NULL!");
        screenPos = new Vector3();
        factorVector = Vector3.one;
        correctedScreenPos = new Vector3();
        sprite = transform.GetComponent<UISprite>();
    }
    
    // Update is called once per frame
    void Update() {
        UpdatePosition();
    }

    private void UpdatePosition() {
        // While the man is in a vehicle the marker follows the vehicle unit instead of him.
        if (trackMan && trackedMan.manUnitData.isInVehicle) {
            targetTransform = trackedMan.manUnitData.unit.gameObject.transform;
        } else if (trackedMan != null) {
            targetTransform = trackedMan.transform;
        }
        screenPos = NGUIMath.WorldToLocalPoint(targetTransform.position, displayCamera, Scripts.interfaceScript.interfaceCamera, transform.parent);
        // Viewport rect sizes are fractions of the screen, so a camera with rect width 0.5 halves
        // the x offset.
        factorVector.x = displayCamera.rect.width;
        factorVector.y = displayCamera.rect.height;
        factorVector.z = Scripts.interfaceScript.transform.localScale.z;
        correctedScreenPos = new Vector3(screenPos.x * factorVector.x, screenPos.y * factorVector.y, screenPos.z * factorVector.z);
        transform.localPosition = correctedScreenPos;
        // Only the sprite is switched off, so the object keeps updating and the sprite reappears
        // once z is positive again.
        sprite.enabled = transform.localPosition.z > 0;
    }
}
