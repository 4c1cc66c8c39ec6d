/*
 * Each test boots the game with GameHost.Boot, which requests the "Loading" scene, sets up the
 * managers and reads the profile. It then pushes the static game state through a short sequence,
 * runs frames with GameHost.Frames where the game must react, and asserts on the statics. The
 * save-related tests call ProfileManager.SaveAll and then either boot again with Boot(true), whose
 * asserts show the written values come back, or look for Profile.json in GameHost.saveFolder.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootInitializesTheManagersAndLoadsTheLoadingScene()
	{
		StartUpCode startUpCode = GameHost.Boot();

		Assert.NotNull(Scripts.audioManager);
		Assert.NotNull(Scripts.inputManager);
		Assert.NotNull(Scripts.cheatManager);
		Assert.NotNull(Scripts.debugManager);
		Assert.IsType<MedalsManager>(Scripts.medalsManager);
		Assert.True(GameData.medalProgression.ContainsKey("Medal1"));
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		// The boot object outlives the scene load; the profile is read from the shipped globals.
		Assert.True(startUpCode != null);
		// The man's money after boot must equal the integer in the shipped globals' "ManMoney"
		// entry.
		Assert.Equal(Data.GetGlobals()["ManMoney"].i, GameData.manMoney);
		Assert.Contains("Mission1", GameData.unlockedManMissions);
	}

	[Fact]
	public void ASecondStartUpObjectDestroysItself()
	{
		StartUpCode first = GameHost.Boot();
		// The second start-up object is made after boot; the single frame lets it run and remove
		// itself.
		StartUpCode second = GameHost.NewStartUpCode();
		GameHost.Frames(1);

		// These comparisons use the engine Object's == instead of a reference check, so the
		// just-created second object counts as null once it is destroyed.
		Assert.True(first != null);
		Assert.True(second == null);
	}

	[Fact]
	public void SavedProgressAndSettingsAreThereAfterANewBoot()
	{
		GameHost.Boot();
		GameData.manMoney = 1234;
		GameData.unlockedManMissions.Add("Mission2");
		ProfileManager.settingsData.gameSettings.difficultyMan = GameSettings.Difficulties.Hard;
		// The money, the added mission and the Hard difficulty are written here; the reboot below
		// reads them back.
		ProfileManager.SaveAll();

		GameHost.Boot(true);

		Assert.Equal(1234, GameData.manMoney);
		Assert.Contains("Mission2", GameData.unlockedManMissions);
		Assert.Equal(GameSettings.Difficulties.Hard, ProfileManager.settingsData.gameSettings.difficultyMan);
	}

	[Fact]
	public void NothingIsSavedWhileSavingUserDataIsOff()
	{
		GameHost.Boot();
		Data.saveUserData = false;
		GameData.manMoney = 99;
		ProfileManager.SaveAll();
		// The static flag is turned back on at once so it doesn't stay off for the rest of the
		// run.
		Data.saveUserData = true;

		Assert.False(File.Exists(Path.Combine(GameHost.saveFolder, "Profile.json")));
	}

	[Fact]
	public void TheInventoryStoredForAMissionIsRefundedOnRetry()
	{
		GameHost.Boot();
		// The mission type is set to Man so the man's inventory is the one stored and refunded.
		MissionManager.missionData = MissionManager.GetMissionData(1);
		MissionManager.missionData.type = MissionData.Types.Man;
		int tanks = GameData.manInventory["Tank"];
		MissionManager.StoreInventories();
		// Zeroing the tanks after storing shows the refund restores the stored count. If 3 tanks
		// were stored, the asserted count is 3 again, not 0.
		GameData.manInventory["Tank"] = 0;

		MissionManager.RefundInventory();

		Assert.Equal(tanks, GameData.manInventory["Tank"]);
	}

	[Fact]
	public void DebugOverrideStartsTheMenuAtBoot()
	{
		GameHost.Boot();
		// The interface starts inactive with its script disabled, and the menu starts inactive
		// with an inactive Camera child, so every change asserted below comes from DebugOverride
		// in the one frame.
		GameObject myInterface = new GameObject("Interface");
		myInterface.SetActive(false);
		InterfaceScript interfaceScript = myInterface.AddComponent<InterfaceScript>();
		interfaceScript.enabled = false;
		GameObject myMenu = new GameObject("Menu");
		new GameObject("Camera").transform.SetParent(myMenu.transform);
		new GameObject("Localization").transform.SetParent(myMenu.transform);
		myMenu.transform.Find("Camera").gameObject.SetActive(false);
		myMenu.SetActive(false);
		DebugOverride debugOverride = new GameObject("DebugOverride").AddComponent<DebugOverride>();
		debugOverride.startUp = "Menu";
		debugOverride.myInterface = myInterface;
		debugOverride.myMenu = myMenu;

		GameHost.Frames(1);

		Assert.True(myMenu.activeSelf);
		Assert.True(myMenu.transform.Find("Camera").gameObject.activeSelf);
		// The interface script is enabled although its object stays inactive.
		Assert.True(interfaceScript.enabled);
		Assert.False(myInterface.activeSelf);
	}
}
