/*
 * Drives one player's heads-up display inside a viewport: each frame Update reads shared static
 * state (MissionManager, GameData, CharacterManager) and this player's CharacterData, then
 * refreshes the score, health bars, crosshair, level-attack icons and man widgets, or switches to
 * the end-of-game screen once the mission ends. Activate runs Init, which caches components,
 * decides man or monster and fills the inventory window, then starts the Sequence coroutine, which
 * reveals the anchors in timed stages and starts the mission. Other systems push events through
 * public methods such as PickUp, MonsterHit, ManHit, ShowStatus and UpdateInventory. Most widgets
 * slide into view through Show, which replays their TweenPosition. In local multiplayer a
 * split-screen layout is chosen and each side sees only its own bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

/// <summary>
/// Component whose transform parent must carry a GamePanel, because Init reads it from there. Most
/// widget references are assigned in the inspector, while the private labels and tweens are fetched
/// in Init, so Update and the helpers depend on Init having run.
/// </summary>
public class ViewportPanel : MonoBehaviour
{
    #region PUBLC VARIABLES
    /// <summary>
    /// True only while the Sequence coroutine is running. UpdateVehicle reads it so that the
    /// inventory is not forced back on mid-sequence.
    /// </summary>
    public bool                 sequenceInProgress;
    /// <summary>
    /// Set by SkipSequence. Together with sequenceRunOnce it decides whether a later Activate
    /// replays the intro or jumps straight past it.
    /// </summary>
    public bool                 sequenceRanOnce;
    public bool                 sequenceRunOnce = true;
    public bool                 sequenceSkippable = true;
    public GamePanel            gamePanel;
    /// <summary>
    /// Written by SetViewportLayout and read by UpdateViewportSize to choose which GamePanel anchor
    /// the UIPanel uses.
    /// </summary>
    public ViewportPanel.viewportLayoutTypes viewportLayoutType;
    public UIPanel              uiPanel;
    public GameObject topAnchor, topLeftAnchor, topRightAnchor, centerRightAnchor, bottomAnchor, bottomRightAnchor, bottomLeftAnchor;
    public CharacterData        characterData;
    public ManData              manData;
    public MonsterData          monsterData;
    public Rewired.Player       playerInput;
    /// <summary>
    /// Holds the ControllerType name of the last active Rewired controller, or the initial
    /// placeholder until one has been used.
    /// </summary>
    public string               lastUsedController = "NoControllerUsed";
    /// <summary>
    /// "Controller" for a joystick and "Mouse" otherwise. It is appended to localization keys so
    /// that prompts name the right input.
    /// </summary>
    public string               inputSuffix = "Mouse";
    public bool                 isMan;
    private MissionData         missionData;
    public bool                 playTutorial = false;

    #region ITEMSELECTOR
    /// <summary>
    /// Window of at most eight item names shown in the eight inventory slots, in inventory order.
    /// UpdateInventory rebuilds it around the current item.
    /// </summary>
    public List<string>         itemsReference = new List<string>();
    #endregion
    
    #region UI COMPONENTS
    public GameObject area;
    
    public GameObject floaters, manFloater, monsterFloater;
    public GameObject city;
    public GameObject cityHealth;
    /// <summary>
    /// Last city health fraction seen. When it differs from the current value, the city bar slides
    /// in again.
    /// </summary>
    private float oldCityHealth;
    public GameObject cityName;
    public GameObject crosshair;
    public UISprite crosshairSprite;
    public GameObject hitOverlay;
    public Hit hitScript;

    public GameObject inventory, inventoryItems, manInventory, monsterInventory;
    public GameObject man, manCountdown, manGetReady, manMonsterDown, manScoreValue, manHealth;
    private float oldManHealth;
    public GameObject   manJetpackFuel, manLives;
    private int oldManLives;
    public GameObject   manWeapon, monsterGetReady, monsterCityDestroyed;
    public GameObject   monster, monsterHealth, monsterOldHealth;
    private float oldMonsterHealth;
    public GameObject   monsterName, monsterScoreValue;
    public GameObject   score;
    private int         oldScore;
    public GameObject   tutorial, message;
    public UILabel      messageLabel;
    private TweenAlpha  messageTween;
    public GameObject   status;
    private UILabel     statusLabel;
    private TweenAlpha  statusTween;
    private HelpPanel   helpPanelScript;
    public GameObject   controls;
    private UILabel     controlsLabel;
    private TweenAlpha  controlsTween;
    public float        cityHealthFloat, monsterHealthFloat;
    public GameObject pickUps, pickUpPrefab;
    #endregion
    
    #region PRIVATE VARIABLES
    private GameObject  pickUpBigPrefab;
    /// <summary>
    /// Only x is ever changed (to a health fraction); y and z stay 1, so the bar shrinks
    /// horizontally from its pivot.
    /// </summary>
    private Vector3     myCityHealthScaleVector = new Vector3(0f, 1f, 1f);
    private Vector3     myMonsterHealthScaleVector = new Vector3(0f, 1f, 1f);
    public UILabel      manScoreValueLabel;
    public UILabel      monsterScoreValueLabel;
    private string      currencyString;

    #region ITEMSELECTOR
    public int          selectedItemSlotNumber = 0;
    public int          selectedItemSlotLimit = 0;
    private int         oldSelectedItemSlotNumber;
    public GameObject   itemSelector;
    /// <summary>
    /// Added to a slot button's local position so the selector frame sits over that slot.
    /// </summary>
    private Vector3     itemSelectorOffset     = new Vector3(-7, 7, 0);
    private GameObject  inventoryLeft, inventoryRight;
    #endregion
    
    /// <summary>
    /// Neutral grey (200/255 on each channel) used as the default colour for the status and message
    /// labels.
    /// </summary>
    private Color       colorOffWhite = new Color(200f/255, 200f/255, 200f/255);
    /// <summary>
    /// Latches that make each low-health warning start once when health drops below its threshold
    /// and stop once when it rises above, rather than retriggering every frame.
    /// </summary>
    private bool        cityHealthWarning, monsterHealthWarning;
    private bool        manHealthWarning;
    private int         hearts;
    /// <summary>
    /// Fraction of full health or fuel that one visible icon represents. UpdateManHealth and
    /// UpdateManJetpackFuel set them, and UpdateManHealthBar reads them.
    /// </summary>
    private float       healthPerHeart, fuelPerContainer;
    private bool        canEnterVehicle, inVehicle;
    private string      inVehicleName;

    public GameObject   levelAttacks;
    public GameObject fade;
    #endregion

    #region INITIALIZATION
    /// <summary>
    /// Per-frame refresh. The order matters: the message is cleared first, the input suffix is
    /// updated, and then either the live HUD or the end-of-game screen is drawn.
    /// </summary>
    void Update()
    {
        // Clearing first means the message label shows only text written during this frame, such
        // as the end-game line or the vehicle prompt. It goes blank as soon as nothing writes it.
        ClearMessage();

        bool missionEnded = MissionManager.endGameActive;

        // Skips the controller check until Rewired is ready and this player has touched a
        // controller, so inputSuffix keeps its previous value until then.
        if(ReInput.isReady && playerInput.controllers.GetLastActiveController() != null)
        {
            ControllerType controllerType = playerInput.controllers.GetLastActiveController().type;
            lastUsedController = controllerType.ToString();
            // For example, a gamepad reports the type name "Joystick" and gives the suffix
            // "Controller"; a keyboard or mouse gives "Mouse".
            inputSuffix = (lastUsedController == "Joystick") ? "Controller" : "Mouse";
        }

        if(!missionEnded)
        {
            UpdateScore();
            UpdateHealthBars();
            UpdateCrosshair();

            // Level-attack icons update only while a mission is active, not during the intro or
            // countdown.
            if(MissionManager.missionActive)
            {
                UpdateLevelAttacks();
            }
        }

        // Once the mission has ended, the live widgets are hidden and the crosshair is reset on
        // every frame, so nothing the other branch showed stays visible.
        if(missionEnded)
        {
            score.SetActive(false);
            monsterHealth.SetActive(false);
            cityHealth.SetActive(false);
            monster.SetActive(false);
            man.SetActive(false);
            crosshairSprite.spriteName = "CrosshairManNormalNoUnits";
            crosshairSprite.color = Color.white;
            crosshair.transform.localScale = Vector3.one;
            inventory.SetActive(false);
            controls.SetActive(false);
            
            if(isMan)
            {
                // The active state of the end banner works as a one-shot flag: the tutorial end,
                // the jingle and the music stop run on the first ended frame only. The inventory
                // and message lines below repeat each frame.
                if(!manMonsterDown.activeSelf)
                {
                    if(tutorial.activeInHierarchy){tutorial.GetComponent<Tutorial>().EndTutorial();}

                    manMonsterDown.SetActive(true);
                    Scripts.audioManager.PlaySFX("Interface/EndGame");
                    Scripts.audioManager.StopAllMusic();
                }
                
                manInventory.SetActive(true);
                // Rewritten every frame because ClearMessage at the top of Update blanks it.
                ShowMessage(Localization.Get("ManPlantFlagText"));
            }
            else
            {
                if(!monsterCityDestroyed.activeSelf)
                {
                    if(tutorial.activeInHierarchy){tutorial.GetComponent<Tutorial>().EndTutorial();}

                    monsterCityDestroyed.SetActive(true);
                    Scripts.audioManager.PlaySFX("Interface/EndGame");
                    Scripts.audioManager.StopAllMusic();
                }
                
                monsterInventory.SetActive(true);
                ShowMessage(Localization.Get("MonsterRoarText"));
            }
        }
        else
        {
            if(isMan)
            {
                UpdateManWeapon();
                UpdateGunFire();
                UpdateManJetpackFuel();
                UpdateVehicle();

                // The countdown text is rebuilt each frame while the monster introduction runs.
                // When that is over, or the widget was never shown, the countdown is hidden.
                if(manCountdown.activeSelf && MissionManager.monsterIntroductionActive)
                {
                    // The remaining delay is rounded for display, so a delay of 4.6 seconds reads
                    // as 5.
                    int time = Mathf.RoundToInt(MissionManager.monsterIntroduction.delayToMonster);
                    string textString = Localization.Get("MonsterApproachingText") + "\n" + time + " " + Localization.Get("MonsterSecondsText");
                    manCountdown.transform.Find("Label").GetComponent<UILabel>().text = textString;
                    // The controls key uses the static Data.inputSuffix, not this panel's own
                    // inputSuffix field.
                    manCountdown.transform.Find("Controls").GetComponent<UILabel>().text = Localization.Get("ManCountdownControls" + Data.inputSuffix + "Text");
                }
                else
                {
                    manCountdown.SetActive(false);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Entry point that the owning panel calls to bring this viewport up. It always clears
    /// sequenceInProgress before deciding whether to replay the intro.
    /// </summary>
    public void Activate()
    {
        Debug.Log("[" + this + "] Activate() called.");
        sequenceInProgress = false;

        // The intro runs when it has never run, or when run-once is turned off. Otherwise only the
        // get-ready banners are hidden and the flags are set.
        if(!sequenceRanOnce || !sequenceRunOnce)
        {
            Init();
            // The coroutine is started by name, so it can also be stopped by the same string.
            StartCoroutine("Sequence");
        }
        else
        {
            SkipSequence();
        }
    }

    /// <summary>
    /// Resolves which side this panel serves and caches every component the per-frame code uses. It
    /// also resets the warning latches and old-value trackers so that a second Activate starts
    /// clean.
    /// </summary>
    private void Init()
    {
        gamePanel = transform.parent.GetComponent<GamePanel>();
        // Everything below branches on isMan, so it must be set before the layout, the inventory
        // and the currency are chosen.
        isMan = characterData.type == CharacterManager.Types.Man;

        if(isMan)
        {
            manData = characterData.manData;
            playerInput = characterData.man.controller.playerInput;
        }
        else
        {
            monsterData = characterData.monsterData;
            playerInput = characterData.monster.controller.playerInput;
        }

        // Must run after isMan and gamePanel are known, because the layout depends on the side and
        // the anchors come from the GamePanel.
        SetViewportLayout();

        missionData = MissionManager.missionData;
        myCityHealthScaleVector = new Vector3(0f, 1f, 1f);
        myMonsterHealthScaleVector = new Vector3(0f, 1f, 1f);
        cityHealthWarning   = false;
        // Starting from 1 means a monster that first appears below full health still triggers a
        // slide-in, without playing the gain effect.
        oldMonsterHealth    = 1f;
        monsterHealthWarning= false;
        manHealthWarning    = false;
        
        manScoreValue       = (GameObject)score.transform.Find("ManScoreValue").gameObject;
        monsterScoreValue   = (GameObject)score.transform.Find("MonsterScoreValue").gameObject;
        manScoreValueLabel  = manScoreValue.GetComponent<UILabel>();
        monsterScoreValueLabel = monsterScoreValue.GetComponent<UILabel>();
        currencyString = Localization.Get("ManCurrency");
        // The score prefix and the pick-up score text use the side's own currency label.
        if(!isMan){currencyString = Localization.Get("MonsterCurrency");}

        crosshairSprite     = crosshair.GetComponent<UISprite>();
        pickUpBigPrefab     = Resources.Load("Prefabs/2D/PickUpBig") as GameObject;
        
        if(pickUpBigPrefab == null)
        {
            Debug.Log("[GamePanel] PickUpBig not loaded!");
        }
        
        statusLabel     = status.GetComponent<UILabel>();
        statusTween     = status.GetComponent<TweenAlpha>();
        messageLabel    = message.GetComponent<UILabel>();
        messageTween    = message.GetComponent<TweenAlpha>();
        helpPanelScript = Scripts.interfaceScript.helpPanel.GetComponent<HelpPanel>();
        controlsLabel   = controls.GetComponent<UILabel>();
        // Starts empty so no stale controls text flashes when UpdateVehicle first enables the
        // controls widget.
        controlsLabel.text = string.Empty;
        controlsTween   = controls.GetComponent<TweenAlpha>();
        inventoryLeft   = inventory.transform.Find("Left").gameObject;
        inventoryRight  = inventory.transform.Find("Right").gameObject;
        
        manInventory.SetActive(false);
        monsterInventory.SetActive(false);
        
        ////Fill our items list:
        itemsReference = new List<string>();
        // For the man, the heart, life, fuel and weapon icons are set up first, which also
        // computes healthPerHeart and fuelPerContainer for the per-frame bars. Both sides then
        // copy up to the first eight inventory items into the slot window.
        if(isMan){UpdateManHealth(); UpdateManLives(); UpdateManJetpackFuel(); UpdateManWeapon(); for(int i = 0; i < Mathf.Min(8, characterData.man.manInventory.items.Count); i++){itemsReference.Add(characterData.man.manInventory.items[i]);}}
        else{for(int i = 0; i < Mathf.Min(8, characterData.monster.monsterInventory.items.Count); i++){itemsReference.Add(characterData.monster.monsterInventory.items[i]);}}
        // Called without force, so the window just filled is rebuilt only if the current item is
        // not in it.
        UpdateInventory();

        //Turn off all children to start:
        foreach(Transform child in levelAttacks.transform) 
        {
            child.gameObject.SetActive(false);
        }
        
        // Hides every direct child of the viewport; Sequence then turns the anchors back on stage
        // by stage.
        foreach(Transform child in transform) 
        {
            child.gameObject.SetActive(false);
        }
    }

    #region SEQUENCE
    /// <summary>
    /// Staged reveal: after 2 seconds the area and a get-ready banner appear; after 2 more, the
    /// anchors, score and bars; after 2 more, the music, overlays and crosshair; then the mission
    /// starts or the tutorial opens. SkipSequence closes it.
    /// </summary>
    private IEnumerator Sequence()
    {
        sequenceInProgress = true;
        yield return new WaitForSeconds(2);
        area.SetActive(true);
        // The banner matching this side is shown unless get-ready is skipped. The tween restart
        // below makes it animate again on every replay.
        manGetReady.SetActive(isMan && !GameData.skipGetReady);

        if(manGetReady.activeSelf)
        {
            manGetReady.GetComponent<TweenWidth>().ResetToBeginning();
            manGetReady.GetComponent<TweenWidth>().PlayForward();
        }

        monsterGetReady.SetActive(!isMan && !GameData.skipGetReady);

        if(monsterGetReady.activeSelf)
        {
            monsterGetReady.GetComponent<TweenWidth>().ResetToBeginning();
            monsterGetReady.GetComponent<TweenWidth>().PlayForward();
        }

        // In split screen only the man's panel plays the jingle, so two panels do not play it
        // twice. In single player it plays whenever get-ready is not skipped.
        if(GameData.localMultiplayer && isMan && !GameData.skipGetReady)
        {
            Scripts.audioManager.PlaySFX("Interface/GetReadyJingle");
        }
        else if(!GameData.localMultiplayer && !GameData.skipGetReady)
        {
            Scripts.audioManager.PlaySFX("Interface/GetReadyJingle");
        }

        // Unity's WaitForSeconds counts scaled time, so a scale of 100 turns each 2-second wait
        // into about 0.02 real seconds. The scale goes back to 1 at the end of the sequence.
        if (GameData.skipGetReady) 		{Time.timeScale = 100;}
        
        yield return new WaitForSeconds(2);
        // The integer overload of Random.Range excludes its upper bound, so this picks UnitSpawn1,
        // UnitSpawn2 or UnitSpawn3.
        if (isMan){Scripts.audioManager.PlaySFX("Effects/UnitSpawn" + Random.Range(1, 4));}
        topAnchor.SetActive(true);
        score.SetActive(true);
        // Only this side's score label is shown inside the shared score widget.
        manScoreValue.SetActive(isMan);
        monsterScoreValue.SetActive(!isMan);
        topLeftAnchor.SetActive(true);
        topRightAnchor.SetActive(true);
        
        ShowHealthBars();
        
        centerRightAnchor.SetActive(true);
        bottomLeftAnchor.SetActive(true);
        controls.SetActive(false);
        bottomRightAnchor.SetActive(true);
        man.SetActive(isMan);
        bottomAnchor.SetActive(true);
        inventory.SetActive(true);
        
        yield return new WaitForSeconds(2);
        gamePanel.StartMusic();
        hitOverlay.SetActive(true);
        
        statusLabel.text = string.Empty; status.SetActive(true);
        messageLabel.text = string.Empty; message.SetActive(true);
        
        // In split screen each panel shows the floater of the opposite character; in single player
        // the floaters are hidden.
        if(GameData.localMultiplayer)
        {
            floaters.SetActive(true);
            monsterFloater.SetActive(isMan);
            manFloater.SetActive(!isMan);
        }
        else
        {
            floaters.SetActive(false);
        }

        pickUps.SetActive(true);
        crosshair.SetActive(true);
        
        if(isMan)
        {
            crosshairSprite.spriteName = "CrosshairManNormal";
            crosshairSprite.color = Color.white;
        }
        else
        {
            crosshairSprite.spriteName = "CrosshairMonsterNormal";
            crosshairSprite.color = Color.red;
        }
        
        // The tutorial path needs the tutorial flag on this panel, tutorials enabled, single
        // player and mission 1. Every other case goes to the normal start.
        if(playTutorial && GameData.showTutorial && !GameData.localMultiplayer && GameData.mission == 1)
        {
            // On the tutorial path only the monster side starts the mission, while the man side
            // only gets input. Pausing is allowed only after the tutorial panel is shown 2 seconds
            // later.
            if(!isMan)
            {
                MissionManager.StartMission();
            }
            else
            {
                MissionManager.EnableInput();
            }
            
            yield return new WaitForSeconds(2);
            Scripts.interfaceScript.tutorialPanel.SetActive(true);
            tutorial.SetActive(true);
            Data.pausingAllowed = true;
        }
        else
        {
            MissionManager.StartMission();
            // The man's countdown widget is turned on here; Update then fills it while the monster
            // introduction runs and hides it afterwards.
            manCountdown.SetActive(isMan);
            Data.pausingAllowed = true;
        }

        if (GameData.skipGetReady) 		{Time.timeScale = 1;}
        // Ends the sequence the same way as the skip path, so the flags are identical whichever
        // way it finishes.
        SkipSequence();
    }

    /// <summary>
    /// Hides both get-ready banners and marks the intro as done. Both the Activate skip path and
    /// the end of Sequence use it.
    /// </summary>
    private void SkipSequence()
    {
        manGetReady.SetActive(false);
        monsterGetReady.SetActive(false);
        sequenceInProgress = false;
        sequenceRanOnce = true;
    }

    
    /// <summary>
    /// Rebuilds the attack icon row: every child is hidden, then the child whose name equals each
    /// available attack's type is shown.
    /// </summary>
    public void InitLevelAttacks()
    {
        //Loop through all the children turning them off, then we show the available ones:
        foreach (Transform child in levelAttacks.transform) 
        {
            child.gameObject.SetActive(false);
        }

        //Go through and turn on active attacks:
        foreach(LevelAttackData levelAttack in LevelAttackManager.availableAttacks)
        {
            levelAttacks.transform.Find(levelAttack.type).gameObject.SetActive(true);
        }

        // Enabling the UIGrid lets it lay out the children that are now visible.
        levelAttacks.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// Called each frame while a mission is active. Each available attack's icon is hidden, shown
    /// as cooling down, or filled by its countdown.
    /// </summary>
    public void UpdateLevelAttacks()
    {
        foreach(LevelAttackData levelAttack in LevelAttackManager.availableAttacks)
        {
            Transform levelAttackTransform = levelAttacks.transform.Find(levelAttack.type);
            
            // Attacks with no matching child are skipped instead of stopping the loop.
            if(levelAttackTransform == null){continue;}

            if(levelAttack.state == LevelAttackData.States.Deactivated)
            {
                levelAttackTransform.gameObject.SetActive(false);
            }
            else
            {
                if(!levelAttackTransform.gameObject.activeSelf)
                {
                    levelAttackTransform.gameObject.SetActive(true);
                }

                // During cooldown the fill is empty, the stroke is nearly transparent and the
                // timer text is cleared.
                if(levelAttack.state == LevelAttackData.States.CoolDown)
                {
                    levelAttackTransform.Find("IconFill").GetComponent<UISprite>().fillAmount = 0;
                    levelAttackTransform.Find("Stroke").GetComponent<UISprite>().alpha = 0.001f;
                    levelAttackTransform.Find("Label").GetComponent<UILabel>().text = string.Empty;
                }
                else
                {
                    // The fill follows countDownPercentage, and the label shows the remaining
                    // countDown formatted by ConvertTimeToStringMSS.
                    levelAttackTransform.Find("IconFill").GetComponent<UISprite>().fillAmount = levelAttack.countDownPercentage;
                    levelAttackTransform.Find("Label").GetComponent<UILabel>().text = GenericFunctionsScript.ConvertTimeToStringMSS(levelAttack.countDown);

                    // The stroke lights up only when the percentage is exactly 1, meaning the
                    // countdown is complete.
                    if(levelAttack.countDownPercentage == 1f)
                    {
                        levelAttackTransform.Find("Stroke").GetComponent<UISprite>().alpha = 1f;
                    }
                    else
                    {
                        levelAttackTransform.Find("Stroke").GetComponent<UISprite>().alpha = 0.001f;
                    }
                }
            }
        }

        // The row is activated lazily on the first update after Init hid it, and the grid is
        // re-enabled to lay it out.
        if(!levelAttacks.activeSelf)
        {
            levelAttacks.SetActive(true);
            levelAttacks.GetComponent<UIGrid>().enabled = true;
        }
    }
    #endregion

    #region HEALTH
    /// <summary>
    /// Called once from Sequence. It hides both top corners, then shows the monster panel and the
    /// city panel only where this viewport should see them.
    /// </summary>
    public void ShowHealthBars()
    {
        Scripts.audioManager.PlaySFX("Interface/LevelUp");
        //Clear The Top Right First!
        
        foreach(Transform child in topRightAnchor.transform) 
        {
            child.gameObject.SetActive(false);
        }

        // The monster bar appears in single player, or on the monster's own panel in split screen.
        if(!GameData.localMultiplayer || (GameData.localMultiplayer && !isMan))
        {
            monster.SetActive(true);
            monsterName.GetComponent<UILabel>().text = monsterData.displayName;
        }
        
        //now the top left;
        foreach(Transform child in topLeftAnchor.transform) 
        {
            child.gameObject.SetActive(false);
        }

        // The city bar appears in single player, or on the man's panel in split screen. Its title
        // comes from the mission's city key plus "Name".
        if(!GameData.localMultiplayer || (GameData.localMultiplayer && isMan))
        {
            city.SetActive(true);
            cityName.GetComponent<UILabel>().text = Localization.Get(missionData.city + "Name");
        }
    }

    /// <summary>
    /// In split screen the man sees the city and his own health, and the monster sees only its own
    /// bar. In single player both big bars update, plus the man's hearts when this side is the man.
    /// </summary>
    public void UpdateHealthBars()
    {
        if(GameData.localMultiplayer)
        {
            if(isMan)
            {
                UpdateCityHealthBar();
            }

            if(!isMan)
            {
                UpdateMonsterHealthBar();
            }
            
            if(isMan)
            {
                UpdateManHealthBar();
            }
        }
        else
        {
            UpdateCityHealthBar();
            UpdateMonsterHealthBar();
            
            if(isMan)
            {
                UpdateManHealthBar();
            }
        }
    }
    
    /// <summary>
    /// Scales the city bar to the buildings' health fraction, slides it in on change or while
    /// critical, and on the man's side drives a warning sound and colour pulse.
    /// </summary>
    private void UpdateCityHealthBar()
    {
        // Clamped to 0..1, so 1.2 draws as a full bar and -0.1 as an empty one.
        myCityHealthScaleVector.x = Mathf.Max(0, Mathf.Min(1, MissionManager.missionData.missionScore.buildingsHealthAsPercentage));
        cityHealth.transform.localScale = myCityHealthScaleVector;

        if(oldCityHealth != MissionManager.missionData.missionScore.buildingsHealthAsPercentage)
        {
            Show(city);
            oldCityHealth = MissionManager.missionData.missionScore.buildingsHealthAsPercentage;
        }
        
        // Below 25 percent the slide restarts every frame, so the bar stays pinned in view.
        if(MissionManager.missionData.missionScore.buildingsHealthAsPercentage < 0.25f)
        {
            Show(city);
        }

        if(isMan)
        {
            // The warning starts below 0.25 and stops above 0.25. At exactly 0.25 neither branch
            // runs, so the latch keeps whatever state it had.
            if(MissionManager.missionData.missionScore.buildingsHealthAsPercentage < 0.25f && !cityHealthWarning)
            {
                cityHealthWarning = true;
                
                Scripts.audioManager.PlaySFX("Interface/CityHealthWarning", 1f, -1);
                cityHealth.GetComponent<TweenColor>().enabled = true;
            }
        
            if(MissionManager.missionData.missionScore.buildingsHealthAsPercentage > 0.25f && cityHealthWarning)
            {
                cityHealthWarning = false;
                
                Scripts.audioManager.StopSFX("CityHealthWarning");
                cityHealth.GetComponent<TweenColor>().enabled = false;
                // Once the pulse stops, the sprite is set to the tween's end colour so it does not
                // freeze mid-pulse.
                cityHealth.GetComponent<UISprite>().color = cityHealth.GetComponent<TweenColor>().to;
            }
        }
    }

    /// <summary>
    /// Draws the monster bar. It may first adopt real monster data, then handles the low-health
    /// warning, slide-ins on change, and the gain effect when health rises.
    /// </summary>
    private void UpdateMonsterHealthBar()
    {
        // Outside local multiplayer, placeholder data named "None" is swapped for the data of the
        // first registered monster once one exists, and the name label is updated to match.
        if(missionData.type != MissionData.Types.LocalMultiplayer && monsterData.name == "None" && CharacterManager.monsters.Count > 0)
        {
            monsterData = CharacterManager.GetCharacter(CharacterManager.monsters[0].gameObject).monsterData;
            monsterName.GetComponent<UILabel>().text = monsterData.displayName;
        }
        
        // With no real monster the bar is hidden and nothing else runs.
        if(monsterData.name == "None")
        {
            monster.SetActive(false);
            return;
        }
        
        if(!monster.activeSelf)
        {
            Debug.Log("[ViewportPanel] UpdateMonsterHealthBar: MONSTER WAS NOT ACTIVE! SHOWING!");
            monster.SetActive(true);
            Scripts.audioManager.PlaySFX("Interface/LevelUp");
            Show(monster);
        }
        
        // Unlike the city bar, this fraction is not clamped before it scales the bar.
        myMonsterHealthScaleVector.x = monsterData.healthAsPercentage;
        monsterHealth.transform.localScale = myMonsterHealthScaleVector;

        if(monsterData.healthAsPercentage < 0.25f && !monsterHealthWarning)
        {
            monsterHealthWarning = true;
            // Loop style keeps the red pulse running for as long as the warning lasts. The gain
            // effect later switches it back to Once.
            monsterHealth.GetComponent<TweenColor>().style = UITweener.Style.Loop;
            monsterHealth.GetComponent<TweenColor>().enabled = true;
            monsterHealth.GetComponent<TweenColor>().ResetToBeginning();
            monsterHealth.GetComponent<TweenColor>().PlayForward();

            // Only the monster's own panel gets the hit overlay and the critical-health sound.
            if(!isMan)
            {
                hitScript.ActivateHit(-1);
                Scripts.audioManager.PlaySFX("Interface/HealthCritical", 0.5f, -1);
            }
        }

        if(monsterData.healthAsPercentage > 0.25f && monsterHealthWarning)
        {
            monsterHealthWarning = false;
            monsterHealth.GetComponent<TweenColor>().enabled = false;
            monsterHealth.GetComponent<UISprite>().color = monsterHealth.GetComponent<TweenColor>().to;

            if(!isMan)
            {
                hitScript.ActivateHit(0);
                Scripts.audioManager.StopSFX("HealthCritical");
            }
        }

        // Health changes animate the bar in single player or on the monster's panel. An increase
        // also plays the gain effect from the previous value: a rise from 0.4 to 0.7 starts the
        // ghost bar at 0.4.
        if(oldMonsterHealth != monsterData.healthAsPercentage)
        {
            if(!GameData.localMultiplayer)
            {
                Show(monster);
              
                if(oldMonsterHealth < monsterData.healthAsPercentage)
                {
                    MonsterGainHealthEffect(oldMonsterHealth);
                }
            }
            else if(!isMan)
            {
                Show(monster);
              
                if(oldMonsterHealth < monsterData.healthAsPercentage)
                {
                    MonsterGainHealthEffect(oldMonsterHealth);
                }
            }

            // Updated on every change, including on the man's split-screen panel, which skips the
            // animation.
            oldMonsterHealth = monsterData.healthAsPercentage;
        }
        
        if(monsterData.healthAsPercentage < 0.25f)
        {
            Show(monster);
        }
    }

    /// <summary>
    /// Sets the trailing bar to the old health width, then plays both bars' animations so the gain
    /// shows as growth. Style Once stops any looping warning pulse.
    /// </summary>
    private void MonsterGainHealthEffect(float oldHealth)
    {
        monsterHealth.GetComponent<TweenWidth>().duration = 0.1f;
        monsterHealth.GetComponent<TweenColor>().style = UITweener.Style.Once;
        
        Vector3 oldScale = Vector3.one;
        oldScale.x = oldHealth;
        monsterOldHealth.transform.localScale = oldScale;

        Scripts.interfaceScript.PlayAnimation(monsterOldHealth);
        Scripts.interfaceScript.PlayAnimation(monsterHealth);
    }

    /// <summary>
    /// Fills the man's heart icons and fuel icons from his health and fuel fractions, and runs the
    /// low-health warning and slide-ins.
    /// </summary>
    private void UpdateManHealthBar()
    {        
        float testHealth = 0f;
        float currentHealth = manData.healthAsPercentage;
        
        // Icon i is full when health exceeds (i - 1) × healthPerHeart. With 4 hearts (0.25 each)
        // and health 0.6, the thresholds 0, 0.25, 0.5 and 0.75 give three full hearts and one
        // empty. Icons above the heart count are inactive but still get a sprite.
        for(int i = 1; i < 21; i++)
        {
            if(currentHealth > testHealth)
            {
                manHealth.transform.Find("Icon" + i.ToString()).GetComponent<UISprite>().spriteName = "HealthContainerFull";
            }
            else
            {
                manHealth.transform.Find("Icon" + i.ToString()).GetComponent<UISprite>().spriteName = "HealthContainerEmpty";
            }
            testHealth += healthPerHeart;
        }

        // The man's warning uses 0.34 with the same latch scheme as the big bars: hit overlay,
        // looping beep and alpha pulse on entry, all undone on exit.
        if(manData.healthAsPercentage < 0.34f && !manHealthWarning)
        {
            manHealthWarning = true;
            hitScript.ActivateHit(-1);
            Scripts.audioManager.PlaySFX("Interface/WarningBeepNew", 1f, -1);
            manHealth.GetComponent<TweenAlpha>().enabled = true;
            manHealth.GetComponent<TweenAlpha>().ResetToBeginning();
            manHealth.GetComponent<TweenAlpha>().PlayForward();
        }

        if(manData.healthAsPercentage > 0.34f && manHealthWarning)
        {
            manHealthWarning = false;
            hitScript.ActivateHit(0);
            Scripts.audioManager.StopSFX("WarningBeepNew");
            manHealth.GetComponent<TweenAlpha>().enabled = false;
            // Alpha is restored to fully opaque because disabling the pulse leaves it wherever the
            // tween stopped.
            manHealth.GetComponent<UIWidget>().alpha = 1f;
        }
        
        if(oldManHealth != manData.healthAsPercentage)
        {
            Show(manHealth);
            oldManHealth = manData.healthAsPercentage;
        }
        
        if(manData.healthAsPercentage < 0.34f)
        {
            Show(manHealth);
        }

        //FUEL
        testHealth = 0f;
        // Fuel uses the same threshold rule over ten icons. At zero fuel every icon is empty,
        // because 0 > 0 is false.
        currentHealth = manData.fuelAsPercentage;
        
        for(int i = 1; i < 11; i++)
        {
            if(currentHealth > testHealth)
            {
                manJetpackFuel.transform.Find("Icon" + i.ToString()).GetComponent<UISprite>().spriteName = "JetPackContainerFull";
            }
            else
            {
                manJetpackFuel.transform.Find("Icon" + i.ToString()).GetComponent<UISprite>().spriteName = "JetPackContainerEmpty";
            }
            testHealth += fuelPerContainer;
        }
    }

    /// <summary>
    /// Thin wrappers that let other scripts slide a single widget into view.
    /// </summary>
    public void ShowManHealth()
    {
        Show(manHealth);
    }

    public void ShowManJetpack()
    {
        Show(manJetpackFuel);
    }

    public void ShowMonsterHealth()
    {
        Show(monster);
    }
    #endregion

    #region SCORE
    /// <summary>
    /// No score is shown in split screen. Otherwise this side's label is rebuilt each frame as the
    /// currency text plus the score formatted with a comma separator, and the widget slides in when
    /// the score changes.
    /// </summary>
    public void UpdateScore()
    {
        if(GameData.localMultiplayer){return;}

        if(isMan)
        {
            manScoreValueLabel.text = currencyString + string.Empty + GenericFunctionsScript.AddSeparatorInInt(GameData.manScore, ",");

            if(oldScore != GameData.manScore)
            {
                Show(score);
                oldScore = GameData.manScore;
            }
        }
        else
        {
            monsterScoreValueLabel.text = currencyString + string.Empty + GenericFunctionsScript.AddSeparatorInInt(GameData.monsterScore, ",");

            if(oldScore != GameData.monsterScore)
            {
                Show(score);
                oldScore = GameData.monsterScore;
            }
        }
    }
    #endregion

    #region MESSAGE
    public void ShowStatus(string aMessage)
    {
        // Default status duration is 2 seconds.
        ShowStatus(aMessage, 2f);
    }

    /// <summary>
    /// Writes only when the status widget is active. Strings that contain "Text" are treated as
    /// localization keys and shown red, and anything else is shown as given in off-white.
    /// Restarting the alpha tween with the given duration makes the text appear and fade again.
    /// </summary>
    public void ShowStatus(string aMessage, float aDuration)
    {
        if(status.activeSelf)
        {
            string messageText;
            
            if(aMessage.Contains("Text"))
            {
                messageText = Localization.Get(aMessage);
                statusLabel.color = Color.red;
            }
            else
            {
                messageText = aMessage;
                statusLabel.color = colorOffWhite;
            }
            
            statusLabel.text = messageText;
            statusTween.enabled = true;
            statusTween.duration = aDuration;
            statusTween.ResetToBeginning();
            statusTween.PlayForward();
        }
    }
    
    public void HideStatus()
    {
        statusLabel.text = string.Empty;
        statusLabel.color = colorOffWhite;
    }
    
    /// <summary>
    /// Same key-or-literal rule as ShowStatus, without colour or fade. Because Update clears the
    /// label at the start of each frame, callers must write it every frame for it to stay.
    /// </summary>
    public void ShowMessage(string aMessage)
    {
        if(message.activeSelf)
        {
            string messageText;
            
            if(aMessage.Contains("Text"))
            {
                messageText = Localization.Get(aMessage);
            }
            else
            {
                messageText = aMessage;
            }
            
            messageLabel.text = messageText;
        }
    }
    
    public void HideMessage()
    {
        message.SetActive(false);
    }
    
    public void ClearMessage()
    {
        messageLabel.text = string.Empty;
        messageLabel.color = colorOffWhite;
    }
    #endregion

    #region SHOW
    /// <summary>
    /// Requires a TweenPosition on the widget. Resetting before playing makes a repeated call
    /// restart the slide instead of being ignored mid-tween.
    /// </summary>
    public void Show(GameObject go)
    {
        go.GetComponent<TweenPosition>().enabled = true;
        go.GetComponent<TweenPosition>().ResetToBeginning();
        go.GetComponent<TweenPosition>().PlayForward();
    }
    #endregion


    #region ITEMSELECTOR & INVENTORY
    public void UpdateInventory()
    {
        UpdateInventory(false);
    }
    
    /// <summary>
    /// Rebuilds the eight-slot window over this side's inventory when needed, refreshes the slot
    /// sprites and counts, moves the selector, shows the item name as status, and sets the scroll
    /// arrows.
    /// </summary>
    public void UpdateInventory(bool aForceUpdate)
    {
        //We get the information on the current characters inventory
        List<string> characterItems     = isMan ? characterData.man.manInventory.items          : characterData.monster.monsterInventory.items;
        int characterCurrentItemIndex   = isMan ? characterData.man.manInventory.itemIndex      : characterData.monster.monsterInventory.itemIndex;
        string characterCurrentItem     = isMan ? characterData.man.manInventory.currentItem    : characterData.monster.monsterInventory.currentItem;
        
        //Make sure it's not null or empty:
        if(characterItems.Count > 0)
        {
            //We only want to update our visual references of items if there's a reason to, main exclusion being if the selected item is
            //not present in the references
            if(!itemsReference.Contains(characterCurrentItem) || aForceUpdate)
            {
                int[] info;
                string oldReference = itemsReference.Count > 0 ? itemsReference[itemsReference.Count -1] : string.Empty;
                
                // With fewer than eight items the bounds are 0 and Count. The inclusive loop below
                // breaks at Count, so every item is listed.
                if(characterItems.Count < 8)
                {
                    info = new int[]{ 0, characterItems.Count };
                }
                else
                {
                    // With eight or more items the window ends at the current index and starts
                    // seven before it. For index 10 the bounds are 3..10. For index 2 the start
                    // clamps to 0 and the end is pushed to 7, so eight slots stay filled.
                    int firstItemIndex = characterCurrentItemIndex;
                    int firstItemIndexOperation = firstItemIndex - 7;
                    int defaultIndex = Mathf.Max(0, firstItemIndexOperation);
                    //If firstItemIndex would've gone below zero, we're gonna add that value back in so that the currentItem will always be the last one.
                    if(firstItemIndexOperation < 0)
                    {
                        firstItemIndex += Mathf.Abs(firstItemIndexOperation);
                    }
                    
                    info = new int[]{ defaultIndex, firstItemIndex };
                }
                
                itemsReference = new List<string>();
                
                // The bounds are inclusive; the break stops at the list end when the upper bound
                // reaches Count.
                for (int i = info[0]; i <= info[1]; i++)
                {
                    if(i >= characterItems.Count){break;}
                    itemsReference.Add(characterItems[i]);
                }
            }
        }

        for(int i = 0; i < 8; i++)
        {
            // Slots are found by the names Item00Button to Item07Button. Each sprite is named
            // after its item, and empty slots get an empty sprite name and label.
            Transform child = inventoryItems.transform.Find("Item0" + i + "Button");
            string itemSlotString = string.Empty;
            int itemSlotInt = 0;
            UILabel label = (UILabel)child.transform.Find("Label").transform.GetComponent<UILabel>();
            
            if(i < itemsReference.Count)
            {
                itemSlotString = itemsReference[i];
                itemSlotInt = isMan ? characterData.man.manInventory.GetAmount(itemsReference[i]) : characterData.monster.monsterInventory.GetAmount(itemsReference[i]);
                // A negative amount from GetAmount is shown as the literal ":Infinity:" instead of
                // a number.
                label.text = ((itemSlotInt > -1) ? itemSlotInt.ToString() : ":Infinity:");
            }
            else
            {
                label.text = string.Empty;
            }
            
            child.GetComponent<UISprite>().spriteName = itemSlotString;
        }

        // A current item of "None" hides the selector. Otherwise the selector moves over the
        // current item's slot and the status shows that item's localized name.
        if(characterCurrentItem == "None")
        {
            itemSelector.SetActive(false);
        }
        else
        {
            if(!itemSelector.activeSelf)
            {
                itemSelector.SetActive(true);
            }

            int selectedItemSlot = itemsReference.IndexOf(characterCurrentItem);
            itemSelector.transform.localPosition = inventoryItems.transform.Find("Item0" + selectedItemSlot + "Button").transform.localPosition + itemSelectorOffset;
            ShowStatus(Localization.Get(inventoryItems.transform.Find("Item0" + selectedItemSlot + "Button").GetComponent<UISprite>().spriteName + "Name"));
        }

        //Turn on the inventory arrows.
        if(characterItems.Count <= 8)
        {
            inventoryLeft.SetActive(false);
            inventoryRight.SetActive(false);
        }
        else
        {
            inventoryLeft.SetActive(!itemsReference.Contains(characterItems[0]));
            inventoryRight.SetActive(!itemsReference.Contains(characterItems[characterItems.Count -1]));
        }

        Show(inventory);
    }
    #endregion

    #region PICKUP
    public void PickUp(string pickUp)
    {
        PickUp(pickUp, 0);
    }

    /// <summary>
    /// Turns a pick-up name into a popup. It normalises the name, picks header, description,
    /// colours and sound, updates mission progress and score effects, then may replace the previous
    /// popup with a new one.
    /// </summary>
    public void PickUp(string pickUpName, int score)
    {
        GameObject  spawnPrefab =       pickUpPrefab;
        string      spawnTag =          "PickUpDynamic";
        bool        spawn =             true;
        float       destructTime =      3f;
        string      header =            "HeaderText";
        string      description =       "DescriptionText";
        //2
        if(pickUpName.Contains("Civilian")) {pickUpName = "PickUp" + GameData.manOrMonster + "Civilian";}
        if(pickUpName.Contains("Misc")) {pickUpName = "PickUp" + GameData.manOrMonster + "Misc";}
        if(pickUpName.Contains("Building")) {pickUpName = "PickUp" + GameData.manOrMonster + "Building";}
        if(pickUpName.Contains("Unit")) {pickUpName = "PickUp" + GameData.manOrMonster + "Unit";}
        if(pickUpName.Contains("Foliage")) {pickUpName = "PickUp" + GameData.manOrMonster + "Foliage";}

        //3
        if(pickUpName.Contains("PickUp"))
            header = Localization.Get(pickUpName + "HeaderText");
        else
            header = Localization.Get(pickUpName + "Name");
        
        // If the lookup hands back the key unchanged, the header is blanked instead of showing the
        // raw key.
        if(header == pickUpName + "HeaderText")
        {header = string.Empty;}
        
        // A zero score shows the localized description. Otherwise the description is the currency
        // text and the score with comma separators.
        if(score == 0)
        {description = Localization.Get(pickUpName + "DescriptionText");}
        else
        {
            description = currencyString + " " + GenericFunctionsScript.AddSeparatorInInt(score, ",");
        }

        if(description == pickUpName + "DescriptionText")
        {description = string.Empty;}

        //4
        string  icon =                      "None";
        string  newPickUpSound =            "None";
        string  sound =                     "None";

        GameObject spawnPickUp;
        Transform spawnTransform;
        Color headerColor = GameData.palette.offWhite;
        Color headerStrokeColor = GameData.palette.Grey;
        Color descriptionColor = GameData.palette.offWhite;
        Color descriptionStrokeColor = GameData.palette.Grey;
        float scale = 1;

        // Picks the sound and header colours per pick-up. Unknown names fall to default, which
        // keeps the off-white and grey set above. Only the coin cases switch to the big prefab.
        switch(pickUpName)
        {
            case "PickUpManCivilian":
                newPickUpSound =  "PickUps/PickUpCivilian"; break;
            case "PickUpCoin":
                newPickUpSound =  "PickUps/PickUpCash"; break;
            case "PickUpCash":
                newPickUpSound =  "PickUps/PickUpCash"; break;
            case "PickUpManCashSmall":
                newPickUpSound =  "PickUps/PickUpCashSmall"; break;
            case "PickUpManCashMedium":
                newPickUpSound =  "PickUps/PickUpCashMedium"; break;
            case "PickUpManCashBig":
                newPickUpSound =  "PickUps/PickUpCashBig"; break;

            case "PickUpMonsterMisc":
                newPickUpSound =  "PickUps/PickUpCashSmall"; break;
            case "PickUpMonsterFoliage":
                newPickUpSound =  "PickUps/PickUpCashSmall"; break;

            case "PickUpMonsterUnit":
                newPickUpSound =  "PickUps/PickUpCashMedium"; break;
            case "PickUpMonsterBuilding":
                newPickUpSound =  "PickUps/PickUpCashBig"; break;

                //MonsterCash
            case "PickUpMonsterSilver":
            case "PickUpMonsterGold":
            case "PickUpMonsterSapphire":
            case "PickUpMonsterTopaz":
            case "PickUpMonsterOpal":
            case "PickUpMonsterAmber":
            case "PickUpMonsterEmerald":
            case "PickUpMonsterDiamond":
            case "PickUpMonsterRupee":
            case "PickUpMonsterPearl":
            case "PickUpMonsterCrystal":
            case "PickUpMonsterRuby":
            case "PickUpMonsterCup":
            case "PickUpMonsterCrown":
            case "PickUpMonsterEgg":
            case "PickUpMonsterTiara":
            case "PickUpMonsterCashSmall":
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.brown;
                newPickUpSound =  "PickUps/PickUpCashGold";
                break;
            case "PickUpMonsterCashMedium":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkRed;
                newPickUpSound =  "PickUps/PickUpCashDiamond";
                break;
            case "PickUpMonsterCashBig":
                headerColor = GameData.palette.lightPink;
                headerStrokeColor = GameData.palette.darkPink;
                newPickUpSound =  "PickUps/PickUpCashRuby";
                break;
            case "PickUpMonsterRestoreHealth":
                headerColor = GameData.palette.green;
                headerStrokeColor = GameData.palette.darkgreen;
                newPickUpSound =  "PickUps/PickUpHealthBig";
                break;
            case "PickUpOneUp":
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.orange;
                newPickUpSound = "PickUps/PickUpOneUp";
                break;
            case "PickUpHealthSmall":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkRed;
                newPickUpSound =  "PickUps/PickUpHealthSmall"; break;
            case "PickUpHealthBig":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkRed;
                newPickUpSound =  "PickUps/PickUpHealthBig"; break;
            case "PickUpArmor":
                headerColor = GameData.palette.offWhite;
                headerStrokeColor = GameData.palette.lightblue;
                newPickUpSound =  "PickUps/PickUpArmor";
                break;
                //Weapon Upgrade
            case "PickUpManHeavyGun":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkGrey;
                newPickUpSound =  "PickUps/PickUpArmor";
                break;
            case "PickUpManLaser":
                headerColor = GameData.palette.lightblue;
                headerStrokeColor = GameData.palette.blue;
                newPickUpSound =  "PickUps/PickUpArmor"; break;
            case "PickUpManRocketLauncher":
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.brown;
                newPickUpSound =  "PickUps/PickUpArmor"; break;
            case "PickUpManLightningGun":
                headerColor = GameData.palette.lightPink;
                headerStrokeColor = GameData.palette.purple;
                newPickUpSound =  "PickUps/PickUpArmor"; break;
            case "PickUpManShotgun":
                headerColor = GameData.palette.darkRed;
                headerStrokeColor = GameData.palette.darkestGrey;
                newPickUpSound =  "PickUps/PickUpArmor"; break;
            case "PickUpManMinigun":
                headerColor = GameData.palette.darkYellow;                
                headerStrokeColor = GameData.palette.lightyellow;
                newPickUpSound =  "PickUps/PickUpArmor"; break;
            case "PickUpManWeaponMax":
                headerColor = GameData.palette.yellow;  
                headerStrokeColor = GameData.palette.cream;
                newPickUpSound =  "PickUps/PickUpArmor";  break;
                //Health Upgrade
            case "PickUpManHealthMax":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.lightred;
                newPickUpSound =  "PickUps/PickUpArmor";                break;
                //Jetpack Upgrade
            case "PickUpManJetpackMax":
                headerColor = GameData.palette.blue;
                headerStrokeColor = GameData.palette.lightblue;
                newPickUpSound =  "PickUps/PickUpArmor";                break;
                //Crates
            case "PickUpParachuteFrenzy":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkGrey; 
                newPickUpSound =  "PickUps/PickUpCrate";                break;
            case "PickUpParachuteGrid":
                headerColor = GameData.palette.red;
                headerStrokeColor = GameData.palette.darkGrey;
                newPickUpSound =  "PickUps/PickUpCrate";                break;
            case "PickUpManItem":
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.darkGrey;
                newPickUpSound =  "PickUps/PickUpCrate";                break;
            case "PickUpMonsterItem":
                headerColor = GameData.palette.pink;
                headerStrokeColor = GameData.palette.darkGrey;  
                newPickUpSound =  "PickUps/PickUpCrateQuestionMark";    break;
            case "PickUpManCoin":
                spawnPrefab = pickUpBigPrefab;
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.orange;
                newPickUpSound =  "PickUps/PickUpHiddenPackage";  break;
            case "PickUpMonsterCoin":
                spawnPrefab = pickUpBigPrefab;
                headerColor = GameData.palette.pink;
                headerStrokeColor = GameData.palette.purple;
                newPickUpSound =  "PickUps/PickUpHiddenPackage";  break;
            default:
                headerColor = GameData.palette.offWhite;
                headerStrokeColor = GameData.palette.Grey;
                descriptionColor = GameData.palette.offWhite;
                descriptionStrokeColor = GameData.palette.Grey;
                break;
        }

        // Names containing ItemUnknown are split on '_'. Part 0 names the side and part 2 the
        // item, so "Monster_ItemUnknown_X" gives side "Monster" and item "X". The popup then shows
        // that item's icon, name and the score as a count, and the side picks the colour and crate
        // sound.
        if(pickUpName.Contains("ItemUnknown"))
        {
            string[] pickUpInfo = pickUpName.Split('_');
            string  character = pickUpInfo[0];
            string item = pickUpInfo[2];
            icon = item;
            header = Localization.Get("PickUp" + character + "ItemHeaderText");
            description = Localization.Get(item + "Name") + ": " + score;

            if(character == "Man")
            {
                headerColor = GameData.palette.yellow;
                headerStrokeColor = GameData.palette.darkGrey;
                newPickUpSound =  "PickUps/PickUpCrate";
            }
            else
            {
                headerColor = GameData.palette.pink;
                headerStrokeColor = GameData.palette.darkGrey;
                newPickUpSound =  "PickUps/PickUpCrateQuestionMark";
            }
            
            Debug.Log("[ViewportPanel] You have picked up an item that has rewarded you as " + character + " with " + score + " " + item + "(s)");
        }
        
        //5
        if(pickUpName.Contains("ManCoin") || pickUpName.Contains("MonsterCoin"))
        {
            Debug.Log("[GamePanel] Picked up coin: " + pickUpName + "for " + GameData.manOrMonster + "for mission: " + GameData.mission);
            MissionManager.UpdateMissionProgress("CoinFound", true);
        }

        // A cash pick-up with a non-zero score reaches ScoreUp twice; the second call restarts the
        // same scale tween.
        if(pickUpName.Contains("Cash"))
        {
            ScoreUp();
        }
        
        if(score != 0)
        {
            // In split screen, scored pick-ups show a popup only when the name mentions Item or
            // Health.
            if(GameData.localMultiplayer)
            {
                if(!pickUpName.Contains("Item") && !pickUpName.Contains("Health"))
                {
                    Debug.Log("[ViewportPanel] PickUp with a score called that is not an item. NOT spawning viewportpanel pickup.");
                    spawn = false;
                }
            }

            ScoreUp();
        }
        
        // Misc and Foliage pick-ups never spawn a popup, but their sound still plays.
        if(pickUpName.Contains("Misc") || pickUpName.Contains("Foliage"))
        {
            spawn = false;
        }
        
        //5b
        if(newPickUpSound != "None")
            Scripts.audioManager.PlaySFX(newPickUpSound);
        if(sound != "None")
            Scripts.audioManager.PlaySFX(sound);

        if(spawn && pickUps.gameObject.activeSelf)
        {
            //6
            //Remove previous objects
            GameObject[] go = GameObject.FindGameObjectsWithTag(spawnTag); 
            
            foreach(GameObject pickup in go) 
                Destroy(pickup);
            
            // The popup is created at this panel's position and parented under pickUps. Local
            // position and scale are set after parenting, so they are relative to that container.
            spawnPickUp = Instantiate(spawnPrefab, transform.position, transform.rotation) as GameObject;
            spawnTransform = spawnPickUp.GetComponent<Transform>();
            spawnTransform.parent = pickUps.transform;
            
            //Set the list position and scale
            if(spawnPrefab == pickUpPrefab)
            {
                // The small popup sits at the container origin. In split screen it is made to
                // slide up from 16 units below. The big coin popup sits 64 units higher.
                spawnPickUp.transform.localPosition = new Vector3(0, 0, 0);

                if(GameData.localMultiplayer)
                {
                    spawnPickUp.GetComponent<TweenPosition>().from = new Vector3(0, -16, 0);
                    spawnPickUp.GetComponent<TweenPosition>().to = new Vector3(0, 0, 0);
                }
            }
            else
            {
                spawnPickUp.transform.localPosition = new Vector3(0, 64, 0);
            }
            
            spawnPickUp.transform.localScale    = new Vector3(scale, scale, scale);

            // Only prefabs with no lifetime set get the default of 3 seconds.
            if(spawnPickUp.GetComponent<AutoDestruct>().time == 0)
            {
                spawnPickUp.GetComponent<AutoDestruct>().time = destructTime;
            }
            
            UILabel headerLabel = spawnPickUp.transform.Find("Header").GetComponent<UILabel>();
            headerLabel.text    = header;
            headerLabel.color   = headerColor;
            headerLabel.effectColor = headerStrokeColor;
            
            UILabel descriptionLabel = spawnPickUp.transform.Find("Description").GetComponent<UILabel>();
            descriptionLabel.text    = description;
            descriptionLabel.color = descriptionColor;
            descriptionLabel.effectColor = descriptionStrokeColor;
            
            // For the small prefab, a pick-up with no icon hides the icon and all backgrounds. One
            // with an icon shows it with the stroke for this side. The big prefab's icon parts are
            // left as authored.
            if(icon == "None" && spawnPrefab == pickUpPrefab)
            {                
                spawnPickUp.transform.Find("Icon").gameObject.SetActive(false);
                spawnPickUp.transform.Find("Background").gameObject.SetActive(false);
                spawnPickUp.transform.Find("MonsterBackgroundStroke").gameObject.SetActive(false);
                spawnPickUp.transform.Find("ManBackgroundStroke").gameObject.SetActive(false);
            }
            else if(spawnPrefab == pickUpPrefab)
            {
                spawnPickUp.transform.Find("Icon").GetComponent<UISprite>().spriteName = icon;
                spawnPickUp.transform.Find("MonsterBackgroundStroke").gameObject.SetActive(!isMan);
                spawnPickUp.transform.Find("ManBackgroundStroke").gameObject.SetActive(isMan);
            }
        }
    }
    #endregion


    #region HIT
    /// <summary>
    /// Maps damage to a hit level: up to 5 gives 0 (no effect), 6 to 9 gives 1, 10 to 19 gives 2,
    /// and 20 or more gives 3. For example, 12 gives level 2. The initial 3 is always overwritten
    /// by one of the ranges.
    /// </summary>
    public void MonsterHit(int amount)
    {
        int hitLevel = 3;
        
        if(amount <= 5)
        {
            hitLevel = 0;
        }

        if(amount > 5 && amount < 10)
        {
            hitLevel = 1;
        }
        
        if(amount >= 10 && amount < 20)
        {
            hitLevel = 2;
        }
        
        if(amount >= 20)
        {
            hitLevel = 3;
        }

        // Level 0 is skipped, and so is any hit while this panel's object is inactive.
        if(hitLevel > 0 && base.gameObject.activeSelf)
        {
            hitScript.ActivateHit(hitLevel);
        }
    }

    /// <summary>
    /// Unlike MonsterHit, the amount goes straight to the hit script as the level, and the hearts
    /// slide into view.
    /// </summary>
    public void ManHit(int amount)
    {
        int hitLevel = 3;
        hitLevel = amount;
        hitScript.ActivateHit(hitLevel);
        Show(manHealth);
    }
    #endregion

    #region ADDSCORE
    public void AddScore(int aScore)
    {
        Debug.Log("InterfacePanelScript AddScore received: " + aScore);
    }

    /// <summary>
    /// Pulses this side's score label with its scale tween. It does nothing in split screen, where
    /// the score is hidden.
    /// </summary>
    public void ScoreUp()
    {
        if(GameData.localMultiplayer){return;}

        if(isMan)
        {
            manScoreValue.GetComponent<TweenScale>().ResetToBeginning();
            manScoreValue.GetComponent<TweenScale>().PlayForward();
        }
        else
        {
            monsterScoreValue.GetComponent<TweenScale>().ResetToBeginning();
            monsterScoreValue.GetComponent<TweenScale>().PlayForward();
        }
    }
    #endregion

    #region UPDATE UNIT
    /// <summary>
    /// Reads the first registered man, not this panel's characterData. Icons 1 to the maximum
    /// upgrade count are visible up to the current upgrade level and use the weapon name plus
    /// "Full" as their sprite, so 3 of 5 upgrades shows icons 1 to 3.
    /// </summary>
    public void UpdateManWeapon()
    {
        int weaponUpgrades  = CharacterManager.men[0].manData.weaponUpgrades;
        int maxUpgrades     = GameData.manMaxWeaponUpgrades;
        string iconSpriteName = CharacterManager.men[0].manData.weapon + "Full";
        Transform child = null;

        for(int i = 1; i < (maxUpgrades + 1); i++)
        {
            child = manWeapon.transform.Find("Icon" + i);
            child.gameObject.SetActive(i <= weaponUpgrades);
            child.GetComponent<UISprite>().spriteName = iconSpriteName;
        }
    }

    /// <summary>
    /// Shows one heart per health upgrade, capped at 20 icons, and sets healthPerHeart to 1 divided
    /// by that count. Four upgrades give 0.25 per heart.
    /// </summary>
    public void UpdateManHealth()
    {
        hearts = 0;
        int healthUpgrades = CharacterManager.men[0].manData.healthUpgrades;

        for(int i = 1; i < 21; i++)
        {
            manHealth.transform.Find("Icon" + i.ToString()).gameObject.SetActive(i <= healthUpgrades);
            if(i <= healthUpgrades)
            {
                hearts++;
            }
        }

        healthPerHeart = 1f / hearts;
    }
    
    /// <summary>
    /// Same scheme as the hearts over ten containers, using this panel's man data. Update calls it
    /// every frame, so while the jetpack is on the fuel widget's slide restarts each frame and the
    /// widget stays in view.
    /// </summary>
    public void UpdateManJetpackFuel()
    {
        int containersAmount = 0;
        int jetpackUpgrades = characterData.manData.jetpackUpgrades;
        
        for(int i = 1; i < 11; i++)
        {
            manJetpackFuel.transform.Find("Icon" + i.ToString()).gameObject.SetActive(i <= jetpackUpgrades);
            if(i <= jetpackUpgrades){containersAmount++;}
        }

        fuelPerContainer = 1f / containersAmount;

        if(characterData.man.jetpackOn)
        {
            Show(manJetpackFuel);
        }
    }

    public void UpdateManLives()
    {
        // Reads lives from the first registered man. Icon i is shown when i ≤ lives − 1, so the
        // life in play is not drawn: 3 lives show icons 1 and 2, and at most six icons exist.
        int lives = CharacterManager.men[0].manData.lives;
        
        for(int i = 1; i < 7; i++)
        {
            manLives.transform.Find("Icon" + i.ToString()).gameObject.SetActive(i <= (lives - 1));
        }

        // The lives widget slides in only when the count changes.
        if(oldManLives != lives)
        {
            Show(manLives);
            oldManLives = lives;
        }
    }
    #endregion
    
    private void UpdateGunFire()
    {
        // While the man's fire input is held, the weapon widget keeps restarting its slide.
        if(characterData.man.controller.fire)
        {
            Show(manWeapon);
        }
    }

    #region CROSSHAIR
    /// <summary>
    /// Chooses the crosshair sprite, colour and scale from this side and the layer of the object
    /// under the cursor, then applies all three. Each value starts from white, unscaled and an
    /// empty sprite name.
    /// </summary>
    public void UpdateCrosshair()
    {
        GameObject objectUnderMouse     = null;
        string     layerObjectUnderMouse= string.Empty;

        if(characterData.currentObjectUnderMouse != null)
        {
            objectUnderMouse            = characterData.currentObjectUnderMouse;
            layerObjectUnderMouse       = LayerMask.LayerToName(objectUnderMouse.layer);
        }

        Color color = Color.white;
        string crosshairSpriteName = string.Empty;
        Vector3 scale = Vector3.one;
        Vector3 scaleChange = new Vector3(1.25f, 1.25f, 1.25f);

        if(isMan)
        {
            crosshairSpriteName = "CrosshairManNormal";
            // For the man, the sprite depends on whether the current item is available and whether
            // the cursor is on the Monster layer. Later assignments override earlier ones, so on
            // the monster with units the result is the deploy target sprite.
            bool unitsAvailable = characterData.man.manInventory.IsAvailable(characterData.man.manInventory.currentItem);
            if(!unitsAvailable){crosshairSpriteName = "CrosshairManNormalNoUnits";}
            if(layerObjectUnderMouse == "Monster" && unitsAvailable){crosshairSpriteName = "CrosshairManTargetCanDeploy";}
            if(layerObjectUnderMouse == "Monster" && !unitsAvailable){crosshairSpriteName = "CrosshairManTargetNoUnits";}
            // Hovering the monster turns the crosshair red. Otherwise, being able to build with
            // units available turns it green and scales it up by 1.25.
            if(layerObjectUnderMouse == "Monster")
            {
                color = Color.red;
            }
            else if(characterData.man.canBuild && unitsAvailable)
            {
                color = Color.green;
                scale = scaleChange;
            }

            // Inside a vehicle only the sprite is forced to the no-units version; colour and scale
            // keep what was chosen above.
            if(inVehicle)
            {
                crosshairSpriteName = "CrosshairManNormalNoUnits";
            }
        }
        else
        {
            crosshairSpriteName = "CrosshairMonsterNormal";
            // For the monster, buildings get the target sprite and units or civilians the grab
            // sprite at 1.25 scale. All three layers turn it red.
            if(layerObjectUnderMouse == "Buildings"){crosshairSpriteName = "CrosshairMonsterTarget";}
            if(layerObjectUnderMouse == "Units"  ||
               layerObjectUnderMouse == "Civilians"){crosshairSpriteName = "CrosshairMonsterTargetGrab"; scale = scaleChange;}

            if(layerObjectUnderMouse == "Units" ||
               layerObjectUnderMouse == "Civilians" ||
               layerObjectUnderMouse == "Buildings")
            {
                color = Color.red;
            }
        }
        
        crosshairSprite.spriteName  = crosshairSpriteName;
        crosshairSprite.color       = color;
        crosshair.transform.localScale  = scale;
    }
    #endregion

    #region VEHICLE
    /// <summary>
    /// Mirrors the man's unit vehicle flags. Near a vehicle it prompts to enter; inside one it
    /// swaps the inventory and status for the vehicle controls; outside it restores the inventory
    /// and hides the controls.
    /// </summary>
    private void UpdateVehicle()
    {
        ManUnitData unit        = characterData.man.manUnitData;
        canEnterVehicle         = unit.canEnterVehicle;
        inVehicle               = unit.isInVehicle;
        
        if(!inVehicle && canEnterVehicle)
        {
            inVehicleName   = unit.name;
            // The prompt key includes inputSuffix, and the vehicle name is appended. It is
            // rewritten each frame because Update clears the message first.
            ShowMessage(Localization.Get("PressToEnterVehicle" + inputSuffix + "Text") + " " + Localization.Get(inVehicleName + "Name"));
        }

        if(inVehicle)
        {
            inVehicleName   = unit.name;
            inventory.SetActive(false);
            HideStatus();
            
            // Controls text is fetched and slid in only on the first frame inside a vehicle, not
            // on every frame.
            if(!controls.activeSelf)
            {
                controls.SetActive(true);
                controlsLabel.text = helpPanelScript.GetControlsText(inVehicleName);
                Show(controls);
            }
        }
        else
        {
            // The inventory is brought back only outside the intro sequence, so it does not appear
            // before Sequence reveals it.
            if(!sequenceInProgress && !inventory.activeSelf)
            {
                Debug.Log("[GamePanel] UpdateVehicle called the inventory!");
                inventory.SetActive(true);
            }

            controls.SetActive(false);
        }
    }
    #endregion
    
    #region OTHER
    /// <summary>
    /// Blinks the man's model by toggling its ManBipBone child: off for 0.125 s and on for 0.25 s,
    /// three times, ending visible after 0.875 s in total.
    /// </summary>
    private IEnumerator BlinkPlayer()
    {
        GameObject playerObject = characterData.man.manObject.transform.Find("ManBipBone").gameObject;
        
        playerObject.SetActive(false);
        yield return new WaitForSeconds(0.125f);
        playerObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        playerObject.SetActive(false);
        yield return new WaitForSeconds(0.125f);
        playerObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        playerObject.SetActive(false);
        yield return new WaitForSeconds(0.125f);
        playerObject.SetActive(true);
    }
    
    /// <summary>
    /// When CursorManager.state is false and the cursor is not locked, it locks and hides the
    /// cursor again.
    /// </summary>
    public void UpdateCursor()
    {
        if(!CursorManager.state && Cursor.lockState != CursorLockMode.Locked)
        {
            Debug.Log("[GamePanelScript] CursorLockmode was not equal to Locked! Trying to set the cursor again...");
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    public void Fade()
    {
        Scripts.interfaceScript.PlayAnimation(fade);
    }

    /// <summary>
    /// In split screen, a splitScreenView setting of 0 stacks the panels with the man on top; any
    /// other value puts them side by side with the man on the left. Single player fills the screen.
    /// The anchor is then applied at once.
    /// </summary>
    public void SetViewportLayout()
    {
        if(GameData.localMultiplayer)
        {
            //Set Viewport to the correct splitscreen layout
            if((int)ProfileManager.settingsData.splitscreenSettings.splitScreenView == 0)
                viewportLayoutType = isMan ? viewportLayoutTypes.Top : viewportLayoutTypes.Bottom;
            else
                viewportLayoutType = isMan ? viewportLayoutTypes.Left : viewportLayoutTypes.Right;
        }
        else
        {
            viewportLayoutType = viewportLayoutTypes.Maximized;
        }

        UpdateViewportSize();
    }

    /// <summary>
    /// Applies the chosen layout by anchoring the UIPanel to the matching GamePanel layout. None
    /// only logs a warning and leaves the anchor unchanged, while Maximized and the four corner
    /// values all use the maximized layout.
    /// </summary>
    public void UpdateViewportSize()
    {
        Debug.Log("[VieportPanel] Updating viewport to: " + viewportLayoutType);
        switch(viewportLayoutType)
        {
            case viewportLayoutTypes.Top:
                uiPanel.SetAnchor(gamePanel.viewportLayoutTop);
                break;
            case viewportLayoutTypes.Bottom:
                uiPanel.SetAnchor(gamePanel.viewportLayoutBottom);
                break;
            case viewportLayoutTypes.Left:
                uiPanel.SetAnchor(gamePanel.viewportLayoutLeft);
                break;
            case viewportLayoutTypes.Right:
                uiPanel.SetAnchor(gamePanel.viewportLayoutRight);
                break;
            case viewportLayoutTypes.None:
                Debug.LogWarning("[VieportPanel] ViewportLayout was None");
                break;
            default:
                uiPanel.SetAnchor(gamePanel.viewportLayoutMaximized);
                break;
        }
    }

    /// <summary>
    /// Layout choices. SetViewportLayout assigns only Maximized, Top, Bottom, Left and Right; the
    /// corner values reach the maximized anchor through the default case.
    /// </summary>
    public enum viewportLayoutTypes{None,Maximized,Top,Bottom,Left,Right,TopLeft,TopRight,BottomLeft,BottomRight}
    #endregion
    #endregion
}
