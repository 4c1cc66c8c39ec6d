/*
 * Sequences a mission's monster reveal. Initialize reads the delay, places a flare at the spawn
 * marker and starts a coroutine that skips the wait on a select-button release. In Part1 the delay
 * counts down. At zero, or on a skip, IntroduceMonsterPart1 switches to Part2, removes the flare
 * and asks MissionManager to introduce the monster, or ends if the mission is done.
 * IntroduceMonsterPart2 schedules a roar at 1 s, monster input at 4.5 s and mission continuation
 * at 7.5 s. A select release in Part2 continues early. Destroy clears the mission's introduction
 * flag.
 */
using UnityEngine;
using System.Collections;

public class MonsterIntroduction : MonoBehaviour {

	public float delayToMonster;
	
	private GameObject flare;
	
	private MonsterInputController monsterController;
	
	private bool cameraAnimation;
	private Vector3 sourceOffset;
	private float animationTimer;
	
	public State state;
	
	public enum State
	{
		Part1,
		Part2
	}
	
	public void Initialize()
	{
		delayToMonster = MissionManager.missionData.manMission.delay;
		StartCoroutine("WaitForSkipHold");

		flare = Loader.LoadGameObject("Effects/FlareMonster_PS");
		GameObject spawn = GameObject.Find("MonsterSpawn" + MissionManager.missionData.monsterSpawn + "_Dummy");
		Vector3 pos = spawn.transform.position.Flatten(2.5f);
		flare.transform.position = pos;

		MissionManager.monsterIntroductionActive = true;
	}
	
	private void Update()
	{
		if(state == State.Part1)
		{
			delayToMonster = Mathf.Max(0f, delayToMonster - Time.deltaTime);
			
			if(delayToMonster <= 0f)
			{
				// Runs once, because IntroduceMonsterPart1 sets state to Part2.
				IntroduceMonsterPart1();
			}
		}
		else
		{
			if(Scripts.inputManager.UISelectButtonUp)
			{
				ContinueMission();
			}
		}
		
		if(cameraAnimation)
			CameraAnimation();
	}
	
	private void CameraAnimation()
	{
		float dt = Time.deltaTime;
		
		// Eases the fov 30% of the remaining gap toward 85 each frame.
		CameraManager.activeCameraScript.follow.fov = Mathf.Lerp(CameraManager.activeCameraScript.follow.fov, 85f, 0.3f);
		
		animationTimer += dt;
		// The offset reaches its target after 4.5 s, e.g. at 2.25 s lerp is 0.5 and z is halfway
		// from the source to -35.
		float lerp = Mathf.Min(1f, animationTimer/(4.5f));
		
		Vector3 offset = CameraManager.activeCameraScript.follow.positionOffset;
		offset.x = Mathf.Lerp(sourceOffset.x, 1.5f, lerp);
		offset.y = Mathf.Lerp(sourceOffset.y, 3f, lerp);
		offset.z = Mathf.Lerp(sourceOffset.z, -35f, lerp);
		CameraManager.activeCameraScript.follow.positionOffset = offset;
	}
	
	private IEnumerator WaitForSkipHold()
	{
		while(Data.pause || Scripts.inputManager.UISelectButtonUp == false)
		{
			yield return 0;
		};
		
		Debug.Log ("[ManScript] Wait for monster hold skipped!");
		
		CancelInvoke("IntroduceMonster");
		IntroduceMonsterPart1();
		
		Scripts.interfaceScript.gamePanelScript.viewportPanel.manCountdown.SetActive(false);
		Scripts.audioManager.PlaySFX("Interface/StartGame");
	}
	
	private void IntroduceMonsterPart1()
	{
		state = State.Part2;
		
		// Stopping by name only works because the coroutine was started with its string name.
		StopCoroutine("WaitForSkipHold");
		
		Destroy(flare);
		
		if(MissionManager.missionDone)
		{
			this.Destroy();
			return;
		}
		
		MissionManager.IntroduceMonster();
	}
	
	public void IntroduceMonsterPart2(MonsterInputController aController)
	{
		monsterController = aController;
		
		Invoke("MonsterRoar", 1f);
		Invoke("ActivateMonster", 4.5f);
		Invoke("ContinueMission", 7.5f);
	}
	
	private void MonsterRoar()
	{
		cameraAnimation = true;
		
		// Captures the current offset as the start of the camera move.
		sourceOffset = CameraManager.activeCameraScript.follow.positionOffset;
		
		monsterController.roar = true;
	}
	
	private void ActivateMonster()
	{	
		CharacterManager.AllowInputMonster(true);
	}
	
	public void ContinueMission()
	{
		MissionManager.ContinueMission();
		this.Destroy();
	}
	
	/// <summary>
	/// Clears the mission flag before removing this component.
	/// </summary>
	public void Destroy()
	{
		MissionManager.monsterIntroductionActive = false;
	
		Destroy(this);
	}
}
