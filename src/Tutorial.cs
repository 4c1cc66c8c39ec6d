/*
 * Runs the in-game tutorial as a timed sequence of numbered steps whose text comes from
 * localization keys built from the player's side (man or monster), the input suffix and the step
 * number. Awake caches the labels and the first character's input player, then Start launches
 * TutorialSequence, which advances tutorialScene through UpdateTutorialScene. Some steps wait only
 * on time and others on WaitForInput, which polls for a specific action. Update redraws the text
 * every frame and hides it while paused. Finishing the sequence or releasing the UI select button
 * both go through EndTutorial, which stops every coroutine and hands control back to the game
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class Tutorial : MonoBehaviour 
{
    /// <summary>
    /// Label on this object that shows the current step's text; both Update and UpdateTutorialScene
    /// write to it.
    /// </summary>
    private UILabel label;
    /// <summary>
    /// Current step number, which becomes part of the localization key; 0 means no step shown yet,
    /// and the sequence sets it to 1 through 16.
    /// </summary>
    public int tutorialScene;
    
    /// <summary>
    /// Picks the step script: true runs the man branch of TutorialSequence, false runs the monster
    /// branch.
    /// </summary>
    public bool manGame;
    /// <summary>
    /// Panel that stays visible for most of the tutorial; its "Label" and "Controls" children hold
    /// the in-progress and controls texts.
    /// </summary>
    public GameObject tutorialInProgress;
    private UILabel tutorialInProgressLabel;
    private UILabel tutorialControlsLabel;
    /// <summary>
    /// Input source polled by WaitForInput for both the man and the monster steps.
    /// </summary>
    private Player playerInput;

    private Player monsterPlayerInput;



    void Awake()
    {
        // Only the exact string "Man" selects the man steps; any other value, including empty,
        // selects the monster steps.
        manGame = GameData.manOrMonster == "Man" ? true : false;
        // Input always comes from character slot 0, whichever side is being taught.
        playerInput = CharacterManager.characters[0].player;
        Debug.Log("[Tutorial] manPlayerInput: " + playerInput);
        // Forces step 0 so the guard in Start launches the sequence, whatever value the inspector
        // held.
        tutorialScene = 0;
        label = transform.GetComponent<UILabel>();

        // Both children are looked up by name; if either is missing, Find returns null and
        // GetComponent throws here.
        tutorialInProgressLabel = tutorialInProgress.transform.Find("Label").GetComponent<UILabel>();
        tutorialControlsLabel = tutorialInProgress.transform.Find("Controls").GetComponent<UILabel>();
    }

    void Start()
    {
        if (tutorialScene == 0)
        {
            StartCoroutine(TutorialSequence());
        }
    }

    void Update()
    {
        // Texts are rebuilt every frame, so they follow a change of Data.inputSuffix partway
        // through the tutorial.
        tutorialInProgressLabel.text = Localization.Get("TutorialInProgress" + Data.inputSuffix + "Text");
        tutorialControlsLabel.text = Localization.Get("TutorialControls" + Data.inputSuffix + "Text");

        // The key is side + "Tutorial" + suffix + step + "Text"; for example, the man side at step
        // 3 reads "ManTutorial" + suffix + "3Text".
        label.text = Localization.Get(GameData.manOrMonster + "Tutorial" + Data.inputSuffix + tutorialScene + "Text"); ;
       
        // While paused, alpha hides the label instead of deactivating it, so the object and its
        // coroutine stay alive.
        if (Data.pause == true)
        {
            label.alpha = 0;
        }
        else
        {
            label.alpha = 1;
        }


        if (Data.pause == true)
        {
            tutorialInProgressLabel.alpha = 0;
            tutorialControlsLabel.alpha = 0;
        }
        else
        {
            tutorialInProgressLabel.alpha = 1;
            tutorialControlsLabel.alpha = 1;
        }


        // Releasing the UI select button when not paused skips the rest of the tutorial through
        // the same exit as a normal finish.
        if (Data.pause == false)
        {
            if (Scripts.inputManager.UISelectButtonUp == true)
            {
                Debug.Log("Skipping tutorial!");
                EndTutorial();
            }
        }
    }

    private IEnumerator TutorialSequence()
    {
        Debug.Log("TutorialSequence started for " + GameData.manOrMonster + " with timescale = " + Time.timeScale + " and scene: " + tutorialScene);
        // Hides the viewport message for the whole tutorial; EndTutorial shows it again.
        Scripts.interfaceScript.gamePanelScript.viewportPanel.message.SetActive(false);

        // Both branches follow the same rhythm. Odd steps from 3 to 13 show a prompt and wait for
        // the matching action, and the even step after each one confirms it with a pickup sound.
        // Steps 15 and 16 are timed only.
        if (manGame == true)
        {

            UpdateTutorialScene(1);
            transform.GetComponent<Blink>().enabled = false;
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            
            // Scaled-time waits, so they stretch if the game's time scale is lowered.
            yield return new WaitForSeconds(3f); 

            tutorialInProgress.SetActive(true);
            transform.GetComponent<Blink>().enabled = false;
        
            UpdateTutorialScene(2); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");

            yield return new WaitForSeconds(4f);

            UpdateTutorialScene(3); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");

            // Yielding the nested coroutine suspends this sequence until WaitForInput returns,
            // then a 1 second pause lets the player see the action land.
            yield return StartCoroutine(WaitForInput("Move Man"));
            Debug.Log("Waitforinput move received in sequence coroutine!");
            yield return new WaitForSeconds(1);

            UpdateTutorialScene(4); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp1");

            yield return new WaitForSeconds(3f); 

            UpdateTutorialScene(5); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Fire"));

            yield return new WaitForSeconds(1);

            UpdateTutorialScene(6); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp2");

            yield return new WaitForSeconds(3f); 

            UpdateTutorialScene(7); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Jetpack"));
            yield return new WaitForSeconds(1);

            UpdateTutorialScene(8); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp3");

            yield return new WaitForSeconds(3f); 

            UpdateTutorialScene(9); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Place Unit"));
            yield return new WaitForSeconds(1);

            UpdateTutorialScene(10); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp4");

            yield return new WaitForSeconds(3f); 

            UpdateTutorialScene(11);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            // Either the next or the previous inventory button counts.
            yield return StartCoroutine(WaitForInput("Inventory Next Or Previous Man"));
            yield return new WaitForSeconds(1);

            UpdateTutorialScene(12); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp5");

            yield return new WaitForSeconds(3f); 

            UpdateTutorialScene(13); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            // Waits on game state rather than a button: the man must actually be in a vehicle.
            yield return StartCoroutine(WaitForInput("Is In Vehicle"));
            yield return new WaitForSeconds(1);

            UpdateTutorialScene(14); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp4");

            yield return new WaitForSeconds(3f);

            // Steps 15 and 16 need no input; the man branch then plays the start sound before
            // EndTutorial runs.
            UpdateTutorialScene(15); 
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(16); 
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            yield return new WaitForSeconds(3f);

            Scripts.audioManager.PlaySFX("Interface/StartGame");
        }
        else
        {
            UpdateTutorialScene(1);
            // Unlike the man branch, the first monster step blinks; the blink is turned off when
            // step 2 starts.
            transform.GetComponent<Blink>().enabled = true;
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");

            yield return new WaitForSeconds(3f);

            tutorialInProgress.SetActive(true);
            transform.GetComponent<Blink>().enabled = false;

            UpdateTutorialScene(2);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");


            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(3);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");

            // The monster branch waits 3 seconds after each completed action, where the man branch
            // waits 1 second.
            yield return StartCoroutine(WaitForInput("Move Monster"));
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(4);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp1");

            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(5);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Primary"));
          
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(6);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp2");

            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(7);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Secondary"));
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(8);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp3");

            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(9);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Special"));
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(10);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp4");

            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(11);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Inventory Next Or Previous Monster"));
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(12);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp5");

            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(13);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return StartCoroutine(WaitForInput("Zoom Monster"));
            yield return new WaitForSeconds(3);

            UpdateTutorialScene(14);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            Scripts.audioManager.PlaySFX("Interface/PickUp4");
            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(15);
            Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
            yield return new WaitForSeconds(3f);

            UpdateTutorialScene(16);
            Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
            yield return new WaitForSeconds(3f);


            Debug.Log("TutorialSequence ended for " + GameData.manOrMonster);
        }
        // Reached only when every step has finished; a skip from Update ends the sequence through
        // StopAllCoroutines instead.
        EndTutorial();
    }

    public void EndTutorial()
    {
        // Stops TutorialSequence and any WaitForInput it is awaiting, so a skip mid-step does not
        // keep advancing steps.
        StopAllCoroutines();
        
        Scripts.audioManager.PlaySFX("Interface/StartGame");
        Scripts.interfaceScript.gamePanelScript.TutorialDone();
        tutorialInProgress.SetActive(false);
        Scripts.interfaceScript.gamePanelScript.viewportPanel.message.SetActive(true);
        // Deactivating this object also stops Update, so the skip check cannot run EndTutorial a
        // second time.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the step and writes its text at once instead of waiting for the next Update, making the
    /// new text visible the same frame its sound plays.
    /// </summary>
    void UpdateTutorialScene(int sceneNumber)
    {
        Debug.Log("UpdateTutorialScene to " + sceneNumber);
        tutorialScene = sceneNumber;
        gameObject.SetActive(true);
        label.text = Localization.Get(GameData.manOrMonster + "Tutorial" + Data.inputSuffix + tutorialScene + "Text");
        label.enabled = true;
        // Resets alpha to 1 so the new step is visible.
        label.alpha = 1;
    }
    
    /// <summary>
    /// Completes only when the requested action is seen; every loop also keeps waiting while the
    /// game is paused. A string with no matching branch finishes without waiting.
    /// </summary>
    private IEnumerator WaitForInput(string inputType)
    {
        Debug.Log("WaitForInput called: " + inputType);
        if (inputType == "Move Man")
        {
            // The parse is (no horizontal AND no vertical) OR paused, so any non-zero axis ends
            // the wait unless the game is paused.
            while (playerInput.GetAxis("Move Man Horizontal") == 0 && playerInput.GetAxis("Move Man Vertical") == 0 || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Fire")
        {
            while (playerInput.GetButton("Fire") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Jetpack")
        {
            while (playerInput.GetButton("Jetpack") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Place Unit")
        {
            // GetButtonDown is true only on the press frame, so holding the button from before the
            // prompt does not count; the held-button checks above accept it.
            while (playerInput.GetButtonDown("Place Unit") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Inventory Next Or Previous Man")
        {
            // Either button's release frame ends the wait; the pause check still takes priority.
            while (playerInput.GetButtonUp("Inventory Next Man") == false && playerInput.GetButtonUp("Inventory Previous Man") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Is In Vehicle")
        {
            // Polls the man unit's vehicle flag each frame, so it needs Scripts.manScript to exist
            // during the man tutorial.
            while (Scripts.manScript.manUnitData.isInVehicle == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Zoom Man")
        {
            while (playerInput.GetButtonDown("Zoom Man") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Move Monster")
        {
            while (playerInput.GetAxis("Move Monster Horizontal") == 0 && playerInput.GetAxis("Move Monster Vertical") == 0 || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Primary")
        {
            while (playerInput.GetButton("Primary") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Secondary")
        {
            while (playerInput.GetButton("Secondary") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Special")
        {
            while (playerInput.GetButton("Special") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Inventory Next Or Previous Monster")
        {
            while (playerInput.GetButtonUp("Inventory Next Monster") == false && playerInput.GetButtonUp("Inventory Previous Monster") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
        if (inputType == "Zoom Monster")
        {
            while (playerInput.GetButtonDown("Zoom Monster") == false || Data.pause == true)
            {
                yield return 0;
            }
        }
       

        Debug.Log("WaitForInput: " + inputType + "Done");
    }

    /// <summary>
    /// Waits a span of real time rather than scaled time, counting elapsed seconds one frame at a
    /// time.
    /// </summary>
    private IEnumerator WaitForSecondsRealTime(float timeToWait)
    {
        float timer = 0.0f;
        while (timer < timeToWait)
        {
            yield return 0;
            // The delta is added after each yielded frame; at 60 frames per second, 1 second takes
            // about 60 frames, and time spent paused or slowed still counts.
            timer += RealTime.deltaTime;
        }
    }
}
