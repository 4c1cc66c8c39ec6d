/*
 * Drives the monster's end-of-game victory roar. RoarToEnd runs a one-time setup that moves the
 * monster camera to frame the head and turns off pausing, the game and tutorial panels and input.
 * It then triggers a roar and sets the state machine to VICTORY_ROAR. After that setup, Update
 * resizes the camera's field of view every frame to match the head's rendered height. Initialize
 * must be called first, since the other methods read the stored monster.
 */
using UnityEngine;

public class MonsterEndGame : MonoBehaviour {
    private Monster monster;

    private bool updateFov;
    private bool part1Done;

    // INFO: monster is initialized by Monster
    public void Initialize(Monster aMonster) {
        monster = aMonster;
        monster.monsterEndGameActive = true;
    }

    public void RoarToEnd() {
        Debug.Log("ROAR TO END");

        // part1Done limits the camera and UI setup to one run, so later calls only replay the
        // roar.
        if (!part1Done) {
            RoarToEnd1();
        }

        RoarToEnd2();
    }

    public void RoarToEnd1() {
        CameraManager.UpdateSettings(monster.monsterData.camera, "MonsterVictory", monster.head);

        GameObject monsterCamera = monster.monsterData.camera;
        // The camera starts at this object's position raised to head height. It then moves 50
        // units back along the monster's facing and 12.5 units to the camera's right, which gives
        // an offset view of the head.
        monsterCamera.transform.position = transform.position.SetY(monster.head.transform.position.y);
        monsterCamera.transform.position -= transform.forward * 50;
        monsterCamera.transform.position += monsterCamera.transform.right * 12.5f;
        monster.monsterData.cameraScript.lookAt.sourcePosition = monsterCamera.transform.position;

        CameraManager.SetFocusDistance(1000, 2, monster.monsterData.camera);

        updateFov = true;

        Data.pausingAllowed = false;
        Scripts.interfaceScript.gamePanel.SetActive(false);
        Scripts.interfaceScript.tutorialPanel.SetActive(false);

        MissionManager.DisableInput();
        CharacterManager.ResetCharacters();

        part1Done = true;
    }

    public SFX3DData RoarToEnd2() {
        monster.animationCounter *= 1f;

        SFX3DData sfx3DData = monster.monsterStateMachine.Roar();
        monster.monsterStateMachine.state = MonsterStateMachine.State.VICTORY_ROAR;

        return sfx3DData;
    }

    void Update() {
        if (!updateFov)
            return;

        var rendBounds = monster.head.GetComponent<MeshRenderer>().bounds;
        monster.monsterData.camera.GetComponent<Camera>().fieldOfView = GetFieldOfView(monster.monsterData.camera, monster.head.transform.position, rendBounds.size.y);
    }


    float GetFieldOfView(GameObject aCamera, Vector3 objectPosition, float objectHeight) {
        //distance between object and camera
        Vector3 distance = objectPosition - (aCamera.transform.position);

        // distance along the camera's forward axis
        float distanceDot = Vector3.Dot(distance, aCamera.transform.forward);

        // half angle = arctan ( half height / distance )
        float fov = Mathf.Atan(objectHeight * 0.5f / Mathf.Abs(distanceDot));

        //radians to degrees
        return fov * 2.0f * Mathf.Rad2Deg;
    }
}
