/*
 * Fastens a victory flag pole, with a flag on the pole's first child, to a man's body bone. Later
 * it plants the pole once at a given world position, turned by the camera's position, and starts
 * the man's victory. Initialize must run before PlantFlag.
 */
using UnityEngine;

public class ManEndGame : MonoBehaviour
{
	Man man;

	GameObject flagPole;
	GameObject flag;

	[ReadOnly]
	public bool flagPlaced = false;

	public void Initialize(Man aMan)
	{
		man = aMan;

		Material _matMain = Loader.LoadMaterial("Misc/FlagPole_Material");

		flagPole = Loader.LoadGameObject("ManSpawnBase/VictoryFlagPole_Prefab");

		flagPole.GetComponent<MeshRenderer>().sharedMaterial = _matMain;

		flag = Loader.LoadGameObject("ManSpawnBase/FlagMan_Prefab");

		flag.GetComponent<MeshRenderer>().sharedMaterial = _matMain;


		// GetChild(0) means the pole prefab needs at least one child to carry the flag.
		flag.transform.ResetToParent(flagPole.transform.GetChild(0).gameObject);

		// Parented to the body bone, the pole moves with the man until it is planted, and the
		// offsets below are relative to that bone.
		flagPole.transform.ResetToParent(man.bodyBone);

		flagPole.transform.localPosition = new Vector3(0.14f, -0.52f, -0.35f);

		flagPole.transform.localEulerAngles = new Vector3(64.75f, -102.05f, -54.75f);

		flagPole.transform.localScale = Vector3.one * 0.4f;

		man.manEndGameActive = true;
	}

	public void PlantFlag(Vector3 aPosition)
	{
		// Destroy(this) only takes effect after the current frame, so this flag is what stops a
		// second call in the same frame from planting again.
		if (flagPlaced)
		{
			return;
		}

		flagPlaced = true;

		// Unparenting first leaves the pole at the planted spot instead of moving with the man.
		flagPole.transform.parent = null;

		flagPole.transform.position = aPosition;

		flagPole.transform.rotation = Quaternion.identity;

		flagPole.transform.LookAt(man.manData.camera.transform.position.SetY(aPosition.y));

		// LookAt aims the pole's forward axis at the camera point, and this half turn points it
		// the other way.
		flagPole.transform.Rotate(0.0f, 180f, 0.0f);

		Scripts.audioManager.PlaySFX("Interface/Next");
		Scripts.audioManager.PlaySFX("Interface/Flag");

		// The state machine's START_VICTORY case picks this up on its next update.
		man.manStateMachine.state = ManStateMachine.State.START_VICTORY;

		// Only this component goes, and the planted pole stays in the scene.
		Destroy(this);
	}
}
