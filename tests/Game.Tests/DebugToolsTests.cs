/*
 * Tests the debug overlay and frame counter by booting the menu scene, building the debug and FPS
 * panels by hand, and driving them with key taps and settings changes. Each test checks the
 * labels' text or their active state after running frames. The frame-rate check instead calls
 * FPSCounter.Update itself on a cleared engine loop.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug overlay (DebugManager, DebugPanel) and the frame counter (FPSCounter, FPSPanel).
/// </summary>
public class DebugToolsTests
{
	[Fact]
	public void FpsCounterMeasuresTheFrameRateOfTheLoop()
	{
		EngineLoop.Clear();
		// 180 frames of 1/60 s make three seconds at a steady 60 fps, so the measured rate must
		// land close to 60; the range gives it room on either side.
		for (int i = 0; i < 180; i++)
		{
			EngineLoop.Frame(1.0f / 60.0f);
			FPSCounter.Update();
		}
		Assert.InRange(FPSCounter.now, 58, 62);
		// The label prints the rate with two decimals, so 60 reads "NOW: 60.00".
		Assert.Contains("NOW: " + FPSCounter.now.ToString("F2"), FPSCounter.GetFPSInfoAsString());
	}

	[Fact]
	public void InDebugModeTheOverlayShowsTheGameDataAndTheFrameRate()
	{
		InterfaceScript ui = BootMenuWithOverlay();
		ProfileManager.settingsData.gameSettings.debugMode = true;

		Tap(KeyCode.BackQuote);
		UILabel debugLabel = ui.debugPanel.transform.Find("Label").GetComponent<UILabel>();
		Assert.Contains("---GameData Information\nManOrMonster: " + GameData.manOrMonster, debugLabel.text);
		Assert.Contains("---Controls Information", debugLabel.text);

		// Holding Shift while tapping the key switches on the debug text flag as well.
		Input.SetKey(KeyCode.LeftShift, true);
		Tap(KeyCode.BackQuote);
		Input.SetKey(KeyCode.LeftShift, false);
		Assert.True(GameData.showDebugText);
		UILabel fpsLabel = ui.fpsPanel.transform.Find("Label").GetComponent<UILabel>();
		// Up to 10 s of game time is allowed for the counter to reach exactly 60 and for the FPS
		// label to show it.
		Assert.True(GameHost.RunUntil(() => FPSCounter.now == 60 && fpsLabel.text.Contains("NOW: 60.00"), 10));
	}

	[Fact]
	public void OverlayKeysNeedDebugModeAndTheTextHidesWhenEitherSwitchIsOff()
	{
		InterfaceScript ui = BootMenuWithOverlay();

		// With debug mode off, the key changes nothing.
		Tap(KeyCode.BackQuote);
		Assert.False(GameData.showDebugText);
		Assert.False(ui.debugPanel.activeSelf);

		ProfileManager.settingsData.gameSettings.debugMode = true;
		Tap(KeyCode.BackQuote);
		GameObject label = ui.debugPanel.transform.Find("Label").gameObject;
		Assert.True(label.activeSelf);
		// A second tap hides the label again, so the key toggles it.
		Tap(KeyCode.BackQuote);
		Assert.False(label.activeSelf);

		Tap(KeyCode.BackQuote);
		// Switching debug mode off hides the label on the next frame, with no key pressed.
		ProfileManager.settingsData.gameSettings.debugMode = false;
		GameHost.Frames(1);
		Assert.False(label.activeSelf);
	}

	[Fact]
	public void InALevelTheOverlayAlsoShowsTheMission()
	{
		InterfaceScript menu = BootMenuWithOverlay();
		ProfileManager.settingsData.gameSettings.debugMode = true;
		// Mission 1 was completed before, but not in the time to beat.
		MissionManager.GetMissionProgress(1).manCompleted = true;
		MenuTests.Open(menu, "ManMission");
		MenuTests.Click(menu.manMissionPanel.GetComponent<MissionPanel>().map.transform.Find("Mission1").gameObject);
		GameHost.Frames(1);
		MissionScenes.Level();
		InterfaceScript ui = Scripts.interfaceScript;
		// The level scene has its own interface, so its debug panel needs the same background,
		// label and component that BootMenuWithOverlay gives the menu.
		MissionScenes.Ui(ui.debugPanel, "Background", "Label");
		ui.debugPanel.AddComponent<DebugPanel>();
		Assert.True(GameHost.RunUntil(() => MissionManager.missionActive, 30));

		Tap(KeyCode.BackQuote);

		string text = ui.debugPanel.transform.Find("Label").GetComponent<UILabel>().text;
		// The label reports mission 1 as completed, from the progress set above, and the time as
		// not beaten.
		Assert.Contains("---Mission Information\nMan Mission: 1\nCompleted: True", text);
		Assert.Contains("TimeBeaten: False", text);
		Assert.Contains("MissionActive: True", text);
	}

	/// <summary>
	/// Boots and opens the menu; the debug panel holds a background and a label, the FPS panel a label.
	/// </summary>
	private static InterfaceScript BootMenuWithOverlay()
	{
		GameHost.Boot();
		// The frame counter starts switched off.
		GameData.showFPSCounter = false;
		InterfaceScript ui = MissionScenes.Menu();
		MissionScenes.Ui(ui.debugPanel, "Background", "Label");
		ui.debugPanel.AddComponent<DebugPanel>();
		MissionScenes.Ui(ui.fpsPanel, "Label");
		ui.fpsPanel.AddComponent<FPSPanel>();
		GameHost.Frames(1);
		ui.StartMenu();
		return ui;
	}

	/// <summary>
	/// The key is down for one frame and up for the next, so a second Tap reads as a fresh press.
	/// </summary>
	private static void Tap(KeyCode aKey)
	{
		Input.SetKey(aKey, true);
		GameHost.Frames(1);
		Input.SetKey(aKey, false);
		GameHost.Frames(1);
	}
}
