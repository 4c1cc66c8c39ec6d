/*
 * Builds the menu scene's UI hierarchy in code and drives it through NGUI click notifications,
 * stepped frames and simulated keyboard, button and joystick input to check the custom and queued
 * dialogs, main menu navigation, the About panel's credit unlocks, the end credits' scroll and
 * skip, panel scaling and the controller hint. Every test boots GameHost first, then builds the
 * scene, then steps a frame so the scene's components start before StartMenu or any dialog call.
 * Buttons and panels are found purely by naming convention ("Menu" + name + "Button", name +
 * "Panel", name + "BackButton"), so BuildMenuScene, mainMenuPanels and Open must agree on those
 * names.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene's interface, its panels, dialogs, About, end credits and the
/// UI's fit to screen and input device.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The menu scene's UI root as the scene holds it: InterfaceScript with its panels (inactive), the
	/// money labels, the palette and the menu objects. The dialog panel holds the "Custom" dialog and
	/// one more dialog per name given.
	/// </summary>
	internal static InterfaceScript BuildMenuScene(params string[] aDialogs)
	{
		// The root stays inactive while children and references are added, so the components'
		// Awake and OnEnable only run once activation happens after everything below is wired.
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		// This orange is what ShowCustomDialog's "orange" argument resolves to; the custom dialog
		// test expects exactly (1, 0.5, 0) on the header sprite.
		root.AddComponent<PaletteScript>().palette = new Palette { orange = new Color(1f, 0.5f, 0f) };
		InterfaceScript ui = root.AddComponent<InterfaceScript>();
		ui.menuPanel = Child(root, "MenuPanel", false);
		ui.settingsPanel = Child(root, "SettingsPanel", false);
		ui.manMissionPanel = Child(root, "ManMissionPanel", false);
		ui.monsterMissionPanel = Child(root, "MonsterMissionPanel", false);
		ui.manUpgradePanel = Child(root, "ManUpgradePanel", false);
		ui.monsterCustomizePanel = Child(root, "MonsterCustomizePanel", false);
		ui.splitscreenSettingsPanel = Child(root, "SplitscreenSettingsPanel", false);
		ui.achievementsPanel = Child(root, "AchievementsPanel", false);
		ui.creditsPanel = Child(root, "CreditsPanel", false);
		ui.gamePanel = Child(root, "GamePanel", false);
		ui.pausePanel = Child(root, "PausePanel", false);
		ui.resultsPanel = Child(root, "ResultsPanel", false);
		ui.gameOverPanel = Child(root, "GameOverPanel", false);
		ui.unlockPanel = Child(root, "UnlockPanel", false);
		ui.debugPanel = Child(root, "DebugPanel", false);
		ui.fpsPanel = Child(root, "FPSPanel", false);
		// Unlike the other panels, the fade panel starts active, with its FadeCircleIn child
		// inactive and holding the TweenAlpha.
		ui.fadePanel = Child(root, "FadePanel", true);
		Child(ui.fadePanel, "FadeCircleIn", false).AddComponent<TweenAlpha>();
		ui.background = Child(root, "Background", true);
		ui.menuLogo_Dummy = Child(root, "MenuLogo_Dummy", true);
		ui.miscLogoStar = Child(root, "MiscLogoStar", true);
		ui.miscLogoSuper = Child(root, "MiscLogoSuper", true);
		ui.menuMan_Dummy = Child(root, "MenuMan_Dummy", true);
		ui.menuMonster_Dummy = Child(root, "MenuMonster_Dummy", true);
		// The four money and coin labels sit under the main menu panel; StartMenu fills them, e.g.
		// 12500 becomes "$ 12,500".
		ui.manMoneyLabel = Child(ui.menuPanel, "ManMoney", true).AddComponent<UILabel>();
		ui.monsterMoneyLabel = Child(ui.menuPanel, "MonsterMoney", true).AddComponent<UILabel>();
		ui.manCoinsLabel = Child(ui.menuPanel, "ManCoins", true).AddComponent<UILabel>();
		ui.monsterCoinsLabel = Child(ui.menuPanel, "MonsterCoins", true).AddComponent<UILabel>();

		// Each dialog is a child of "Dialogs", which the Dialog helper looks up by the path
		// "Dialogs/" + name.
		ui.dialogPanel = Child(root, "DialogPanel", false);
		DialogPanelScript dialogs = ui.dialogPanel.AddComponent<DialogPanelScript>();
		Child(ui.dialogPanel, "Background", true);
		GameObject list = Child(ui.dialogPanel, "Dialogs", true);
		GameObject custom = Child(list, "Custom", true);
		dialogs.customHeaderTextComponent = Child(custom, "Header", true).AddComponent<UILabel>();
		dialogs.customDescriptionTextComponent = Child(custom, "Description", true).AddComponent<UILabel>();
		dialogs.customHeaderBackgroundSprite = Child(custom, "HeaderBackground", true).AddComponent<UISprite>();
		dialogs.customDialogOKButton = Button(custom, "CustomOKButton");
		foreach (string dialog in aDialogs)
		{
			// The OK button is created as the dialog's first child, which is why the queue test
			// can click it with GetChild(0).
			Button(Child(list, dialog, true), dialog + "OKButton");
		}

		// AboutPanel is created before the loop below, which finds each main menu panel by name;
		// built after it, Find would return null and the loop would throw.
		GameObject about = Child(root, "AboutPanel", false);
		about.AddComponent<AboutPanel>();
		Child(about, "VersionLabel", true).AddComponent<UILabel>();
		GameObject aboutCredits = Child(about, "Credits", true);
		// Each side gets an unlocked credits object, a locked placeholder and a button; the About
		// tests check that exactly one of button and placeholder is active per side.
		foreach (string side in new string[] { "Man", "Monster" })
		{
			Child(aboutCredits, "Credits" + side, true);
			Child(aboutCredits, "Credits" + side + "Locked", true);
			Button(aboutCredits, "Credits" + side + "Button");
		}

		CreditsPanel credits = ui.creditsPanel.AddComponent<CreditsPanel>();
		credits.credits = Child(ui.creditsPanel, "Credits", true);
		Credits scroller = credits.credits.AddComponent<Credits>();
		// The credit lines: the last one's bottom is 1000 + 50 + 32 below the top, so the scroll
		// ends at 1082 + 360.
		Child(credits.credits, "Line1", true).AddComponent<UILabel>();
		GameObject last = Child(credits.credits, "Line2", true);
		last.AddComponent<UILabel>();
		last.transform.localPosition = new Vector3(0f, -1000f, 0f);
		credits.congratulations = Child(ui.creditsPanel, "Congratulations", true);
		credits.manOrMonster = Child(ui.creditsPanel, "ManOrMonster", true);
		credits.manOrMonster.AddComponent<UILabel>();
		credits.theEnd = Child(ui.creditsPanel, "TheEnd", true);
		credits.thankYouForPlaying = Child(ui.creditsPanel, "ThankYouForPlaying", true);
		credits.thankYouForPlaying.AddComponent<UILabel>();
		credits.backButton = Button(ui.creditsPanel, "CreditsBackButton");

		// The main menu's buttons, each named after the panel it opens, and the panels' back buttons.
		foreach (string panel in mainMenuPanels)
		{
			// Each main menu button and its panel's back button follow the naming that Open and
			// the navigation test rely on.
			Button(ui.menuPanel, "Menu" + panel + "Button");
			Button(root.transform.Find(panel + "Panel").gameObject, panel + "BackButton");
		}
		Button(ui.menuPanel, "MenuQuitButton");
		// Activating the root is the point where the whole built hierarchy wakes up.
		root.SetActive(true);
		return ui;
	}

	/// <summary>
	/// Every name here needs a child named name + "Panel" directly under the UI root.
	/// </summary>
	internal static readonly string[] mainMenuPanels = { "Settings", "About", "SplitscreenSettings", "ManMission", "MonsterMission", "Achievements", "ManUpgrade", "MonsterCustomize" };

	/// <summary>
	/// Clicks the main menu's button that opens the panel named aPanel ("About").
	/// </summary>
	internal static void Open(InterfaceScript aUI, string aPanel)
	{
		// An unknown panel name makes Find return null, so .gameObject throws instead of silently
		// clicking nothing.
		Click(aUI.menuPanel.transform.Find("Menu" + aPanel + "Button").gameObject);
	}

	/// <summary>
	/// From the main menu through the About panel to aSide's end credits, which cheats unlock.
	/// </summary>
	private static void OpenCredits(InterfaceScript aUI, string aSide)
	{
		// With cheats on, both sides' credit buttons are available regardless of medals, so either
		// side can be opened.
		ProfileManager.settingsData.gameSettings.cheats = true;
		aUI.StartMenu();
		Open(aUI, "About");
		Click(aUI.transform.Find("AboutPanel/Credits/Credits" + aSide + "Button").gameObject);
	}

	internal static GameObject Child(GameObject aParent, string aName, bool anActive)
	{
		GameObject child = new GameObject(aName);
		// Parenting with worldPositionStays false keeps the default local transform; the active
		// flag is set afterwards so the child's state is explicit.
		child.transform.SetParent(aParent.transform, false);
		child.SetActive(anActive);
		return child;
	}

	internal static GameObject Button(GameObject aParent, string aName)
	{
		GameObject button = Child(aParent, aName, true);
		button.AddComponent<UIButton>();
		return button;
	}

	internal static void Click(GameObject aButton)
	{
		// Sends OnClick straight to the object, bypassing raycasts, so the built buttons need no
		// collider or camera to be clickable.
		UICamera.Notify(aButton, "OnClick", null);
	}

	private static GameObject Dialog(InterfaceScript aUI, string aName)
	{
		return aUI.dialogPanel.transform.Find("Dialogs/" + aName).gameObject;
	}

	[Fact]
	public void CustomDialogShowsItsTextsAndItsButtonClosesIt()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		GameObject before = Child(ui.menuPanel, "PlayButton", true);
		// Selecting a known object first lets the test check that closing the dialog hands
		// selection back to it.
		ui.SetSelectedGameObject(before);

		// The header argument is a localization key: "VersionText" is expected to appear as
		// "Version".
		ui.ShowCustomDialog(true, "VersionText", "Plain words", "orange");
		// Two frames let the dialog panel open and show its first dialog before the checks.
		GameHost.Frames(2);
		GameObject custom = Dialog(ui, "Custom");
		Assert.True(custom.activeInHierarchy);
		DialogPanelScript dialogs = ui.dialogPanel.GetComponent<DialogPanelScript>();
		Assert.Equal("Custom", dialogs.currentDialog);
		Assert.Equal("Version", dialogs.customHeaderTextComponent.text);
		Assert.Equal("Plain words", dialogs.customDescriptionTextComponent.text);
		Assert.Equal(new Color(1f, 0.5f, 0f), dialogs.customHeaderBackgroundSprite.color);

		Click(dialogs.customDialogOKButton);
		GameHost.Frames(2);
		Assert.False(ui.dialogPanel.activeSelf);
		Assert.Equal(before, UICamera.selectedObject);
	}

	[Fact]
	public void QueuedDialogsShowOneAfterAnotherAndANameQueuesOnce()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene("MonsterSelect", "ManShop");
		GameHost.Frames(1);
		DialogPanelScript dialogs = ui.dialogPanel.GetComponent<DialogPanelScript>();

		ui.ShowDialog("MonsterSelect", true);
		ui.ShowDialog("ManShop", true);
		// Asking again for a name already queued adds nothing: the queue stays MonsterSelect,
		// ManShop.
		ui.ShowDialog("MonsterSelect", true);
		GameHost.Frames(2);
		Assert.Equal(new[] { "MonsterSelect", "ManShop" }, dialogs.dialogQueue);
		Assert.True(Dialog(ui, "MonsterSelect").activeSelf);
		Assert.False(Dialog(ui, "ManShop").activeSelf);

		Click(Dialog(ui, "MonsterSelect").transform.GetChild(0).gameObject);
		// Waits up to one second for the next queued dialog to take over after the OK click.
		Assert.True(GameHost.RunUntil(() => dialogs.currentDialog == "ManShop", 1f));
		Assert.False(Dialog(ui, "MonsterSelect").activeSelf);

		// Closing the shown dialog with false, when nothing else is queued, hides the whole dialog
		// panel.
		ui.ShowDialog("ManShop", false);
		GameHost.Frames(2);
		Assert.False(ui.dialogPanel.activeSelf);
		Assert.Empty(dialogs.dialogQueue);

		// Where the scene makes the sequence skippable, Submit ends the whole queue.
		dialogs.sequenceSkippable = true;
		ui.ShowDialog("MonsterSelect", true);
		ui.ShowDialog("ManShop", true);
		GameHost.Frames(2);
		Input.SetButton("Submit", true);
		GameHost.Frames(2);
		Input.SetButton("Submit", false);
		Assert.False(ui.dialogPanel.activeSelf);
		Assert.Empty(dialogs.dialogQueue);
	}

	[Fact]
	public void TheBootGoesThroughLoadingAndTheSplashToTheMainMenu()
	{
		GameHost.Boot();
		// The Loading scene's object, as the scene holds it.
		new GameObject("LoadingScript").AddComponent<LoadingScript>();
		// A single frame is enough for LoadingScript to make "Menu" the active scene.
		GameHost.Frames(1);
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		InterfaceScript ui = BuildMenuScene();
		GameObject splash = new GameObject("SplashPanel");
		foreach (string child in new string[] { "Background", "BrandingBackground", "Branding", "BrandingWhite", "Crunch", "FadeInOut", "FadeOut", "Stars" })
		{
			Child(splash, child, true);
		}
		splash.transform.Find("Crunch").gameObject.AddComponent<UISprite>().gameObject.AddComponent<Crunch>();
		// The five stars start inactive, as the splash expects to turn them on itself.
		for (int i = 1; i <= 5; i++) Child(splash.transform.Find("Stars").gameObject, "Star" + i, false);
		splash.AddComponent<SplashPanel>();

		// Allows up to 15 seconds for the splash to run its course and hand over to the main menu.
		Assert.True(GameHost.RunUntil(() => ui.menuPanel.activeSelf, 15f));
		Assert.False(splash.activeSelf);
		Assert.Equal("Menu", Data.scene);
	}

	[Fact]
	public void MainMenuButtonsOpenTheirPanelsWhoseBackButtonsReturnAndQuitQuits()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		ui.StartMenu();

		foreach (string name in mainMenuPanels)
		{
			GameObject panel = ui.transform.Find(name + "Panel").gameObject;
			Open(ui, name);
			Assert.True(panel.activeSelf);
			// Opening a panel hides the main menu; its back button reverses both states.
			Assert.False(ui.menuPanel.activeSelf);
			Click(panel.transform.Find(name + "BackButton").gameObject);
			Assert.False(panel.activeSelf);
			Assert.True(ui.menuPanel.activeSelf);
		}

		// Quitting is observed through Application.quitRequested, which must be false before the
		// click.
		Assert.False(Application.quitRequested);
		Click(ui.menuPanel.transform.Find("MenuQuitButton").gameObject);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void StartMenuOpensTheSkipToPanelAndShowsTheMoney()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		GameData.manMoney = 12500;
		GameData.skipToPanel = "AchievementsPanel";

		ui.StartMenu();
		Assert.True(ui.achievementsPanel.activeSelf);
		Assert.False(ui.menuPanel.activeSelf);
		Assert.Equal("$ 12,500", ui.manMoneyLabel.text);

		// With an empty skip target, StartMenu falls back to the main menu panel.
		GameData.skipToPanel = string.Empty;
		ui.StartMenu();
		Assert.True(ui.menuPanel.activeSelf);
	}

	[Fact]
	public void AboutUnlocksTheCreditsOfAnObtainedMedalAndItsButtonOpensThem()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		// Progress of 10 on the StoodUpPostman medal is what, per the checks below, unlocks the
		// Man credits while Monster's stay locked.
		GameData.medalProgression["Medal" + (int)Data.Medals.StoodUpPostman] = 10;
		GameObject about = ui.transform.Find("AboutPanel").gameObject;
		Transform credits = about.transform.Find("Credits");

		ui.StartMenu();
		Open(ui, "About");
		Assert.Equal("Version " + Data.versionNumber, about.transform.Find("VersionLabel").GetComponent<UILabel>().text);
		Assert.True(credits.Find("CreditsManButton").gameObject.activeSelf);
		Assert.False(credits.Find("CreditsManLocked").gameObject.activeSelf);
		Assert.False(credits.Find("CreditsMonsterButton").gameObject.activeSelf);
		Assert.True(credits.Find("CreditsMonsterLocked").gameObject.activeSelf);

		GameData.manOrMonster = "Monster";
		// The Man credits button sets the side to Man even when Monster was the current side.
		Click(credits.Find("CreditsManButton").gameObject);
		Assert.Equal("Man", GameData.manOrMonster);
		Assert.False(about.activeSelf);
		Assert.True(ui.creditsPanel.activeSelf);
	}

	[Fact]
	public void CheatsUnlockBothCredits()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		ProfileManager.settingsData.gameSettings.cheats = true;
		GameObject about = ui.transform.Find("AboutPanel").gameObject;

		ui.StartMenu();
		Open(ui, "About");
		Assert.True(about.GetComponent<AboutPanel>().creditsManUnlocked);
		Assert.True(about.transform.Find("Credits/CreditsMonsterButton").gameObject.activeSelf);
	}

	[Fact]
	public void EndCreditsRollToTheEndAndBackReturnsToTheMenu()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		CreditsPanel panel = ui.creditsPanel.GetComponent<CreditsPanel>();
		Credits credits = panel.credits.GetComponent<Credits>();

		OpenCredits(ui, "Monster");
		// Monster's credits hide the menu logo and show only the Monster dummy.
		Assert.False(ui.menuLogo_Dummy.activeSelf);
		Assert.True(ui.menuMonster_Dummy.activeSelf);
		Assert.False(ui.menuMan_Dummy.activeSelf);
		Assert.Equal(Localization.Get("CreditsStartMonsterText").ToUpper(), panel.manOrMonster.GetComponent<UILabel>().text);

		// Waits up to 60 seconds for the roll to finish, signalled by the back button appearing.
		Assert.True(GameHost.RunUntil(() => panel.backButton.activeSelf, 60f));
		Assert.Equal(1082f + 360f, credits.maxOffset);
		// The scroll offset ends exactly at maxOffset rather than past it.
		Assert.Equal(credits.maxOffset, credits.offSet);
		Assert.True(panel.theEnd.activeSelf);
		Assert.True(panel.thankYouForPlaying.activeSelf);
		Assert.False(ui.background.activeSelf);
		Assert.True(panel.sequenceDone);

		Click(panel.backButton);
		Assert.False(ui.creditsPanel.activeSelf);
		Assert.True(ui.background.activeSelf);
		Assert.True(ui.menuLogo_Dummy.activeSelf);
		Assert.True(ui.menuPanel.activeSelf);
	}

	[Fact]
	public void SkipShowsTheBackButtonAndArrowKeysScrollWithinTheCredits()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameHost.Frames(1);
		CreditsPanel panel = ui.creditsPanel.GetComponent<CreditsPanel>();
		Credits credits = panel.credits.GetComponent<Credits>();
		OpenCredits(ui, "Man");

		// UISubmit on the system player skips the roll: the back button shows at once while "The
		// End" stays hidden.
		Rewired.ReInput.players.SystemPlayer.SetButton("UISubmit", true);
		GameHost.Frames(2);
		Assert.True(panel.backButton.activeSelf);
		Assert.False(panel.theEnd.activeSelf);

		// Arrow keys only act once the credits are scrolling.
		Assert.True(GameHost.RunUntil(() => credits.scroll, 20f));
		Input.SetKey(KeyCode.DownArrow, true);
		GameHost.Frames(60);
		// Sixty frames of Down move the offset by roughly 200; 120 frames of Up would move about
		// 400, so reaching exactly 0 shows the offset clamps at the top.
		Assert.InRange(credits.offSet, 190f, 210f);
		Input.SetKey(KeyCode.DownArrow, false);
		Input.SetKey(KeyCode.UpArrow, true);
		GameHost.Frames(120);
		Assert.Equal(0f, credits.offSet);
	}

	[Fact]
	public void PanelsScaleWithTheScreenWidthAndTheInterfaceFlagsTheChange()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		ResizePanels resize = ui.gameObject.AddComponent<ResizePanels>();
		resize.resizePanels = new UIPanel[] { ui.menuPanel.AddComponent<UIPanel>(), ui.dialogPanel.AddComponent<UIPanel>() };
		GameHost.Frames(1);
		// At the starting resolution the panels are scaled to 0.75.
		Assert.Equal(Vector3.one * 0.75f, ui.menuPanel.transform.localScale);

		Screen.SetResolution(800, 600, false);
		GameHost.Frames(1);
		// At 800x600 the scale drops to 0.35 and resolutionChange is set for that one frame,
		// cleared on the next.
		Assert.True(ui.resolutionChange);
		Assert.Equal(Vector3.one * 0.35f, ui.dialogPanel.transform.localScale);
		GameHost.Frames(1);
		Assert.False(ui.resolutionChange);

		// With allowUpdate off, the panels keep their 0.35 scale even at 2560x1440.
		resize.allowUpdate = false;
		Screen.SetResolution(2560, 1440, true);
		GameHost.Frames(1);
		Assert.Equal(Vector3.one * 0.35f, ui.menuPanel.transform.localScale);
		// Screen resolution is static state, so it is set back to 1920x1080 after the checks.
		Screen.SetResolution(1920, 1080, true);
	}

	[Fact]
	public void ControllerHintShowsOnTheSelectedButtonWhileAJoystickIsUsed()
	{
		GameHost.Boot();
		InterfaceScript ui = BuildMenuScene();
		GameObject play = Button(ui.menuPanel, "PlayButton");
		GameObject hint = Child(play, "Hint", true);
		UILabel label = hint.AddComponent<UILabel>();
		ControllerIcon icon = hint.AddComponent<ControllerIcon>();
		icon.iconText = "A";
		// The hint only shows while its parent button is the selected object.
		icon.onlyDisplayWhenSelected = true;
		ui.StartMenu();
		Rewired.Joystick pad = Rewired.ReInput.ConnectJoystick("Pad");
		Rewired.Player system = Rewired.ReInput.players.SystemPlayer;

		// Input from the keyboard keeps the hint empty even with Play selected.
		system.SetButton("UISubmit", true, Rewired.ReInput.controllers.Keyboard);
		UICamera.selectedObject = play;
		GameHost.Frames(2);
		Assert.Equal(string.Empty, label.text);

		// The same action from the joystick fills in the hint text "A"; moving selection away from
		// Play empties it again.
		system.SetButton("UISubmit", true, pad);
		GameHost.Frames(2);
		Assert.Equal("A", label.text);
		UICamera.selectedObject = ui.menuPanel;
		GameHost.Frames(2);
		Assert.Equal(string.Empty, label.text);
	}
}
