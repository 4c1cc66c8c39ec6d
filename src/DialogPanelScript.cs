/*
 * Shows named dialogs, the children of "Dialogs", one at a time from a queue. Show adds a name to
 * dialogQueue and activates the panel; Sequence walks the queue, activating each dialog through
 * DialogSetActive and waiting until currentDialog changes, which a button press or Close causes.
 * After the last dialog, SkipSequence clears the queue, hides everything, calls
 * Scripts.interfaceScript.DialogPanelDone and deactivates the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogPanelScript : PanelScript {

    public string currentDialog;
    public GameObject dialogBackground;
    public Transform dialogsTransform;
    public GameObject tempDialogGameObject;
    public UILabel customHeaderTextComponent;
    public string customHeaderText;
	public UILabel customDescriptionTextComponent;
    public string customDescriptionText;
	public UISprite customHeaderBackgroundSprite;
    public GameObject customDialogOKButton;
    public GameObject customDialogYesButton;
    public GameObject customDialogNoButton;
    public List<string> dialogQueue = new List<string>();

    /// <summary>
    /// Leaves the background and the Dialogs container active with every individual dialog hidden.
    /// </summary>
    protected override void InitializeSpecific() {
        Debug.Log("[" + GetType().Name + "] InitializeSpecific().");
        dialogBackground = transform.Find("Background").gameObject;
        dialogsTransform = transform.Find("Dialogs");
        foreach (Transform child in dialogsTransform) {
            child.gameObject.SetActive(false);
        }
        dialogBackground.SetActive(true);
        foreach (Transform child in dialogsTransform) {
            child.gameObject.SetActive(false);
        }
        dialogsTransform.gameObject.SetActive(true);
    }

    protected override IEnumerator Sequence() {
        Debug.Log("[" + GetType().Name + "] Sequence().");
        sequenceInProgress = true;
        // Count is re-read on each pass, so a dialog queued by Show while the sequence runs is
        // still shown in this run.
        for (int i = 0; i < dialogQueue.Count; i++) {
            string dialog = dialogQueue[i];
            DialogSetActive(dialog, true);
            // Returns immediately if the dialog was not found, since currentDialog then differs
            // from its name.
            yield return StartCoroutine(WaitForDialogDone(dialog));
            //Not last dialog gets a small pause.
            if (i != dialogQueue.Count - 1) {
                yield return new WaitForSecondsRealtime(0.2f);
            }
        }
        //Queue is empty, sequence is over.
        SkipSequence();
    }
    
    public override void SkipSequence() {
        Debug.Log("[" + GetType().Name + "] SkipSequence().");
        sequenceInProgress = false;
        sequenceRanOnce = true;
        // The queue is only emptied here, so Show's duplicate check blocks re-queuing a name until
        // the whole run ends.
        dialogQueue.Clear();
        dialogBackground.SetActive(false);
        foreach (Transform child in dialogsTransform) {
            child.gameObject.SetActive(false);
        }
        dialogsTransform.gameObject.SetActive(false);
        Scripts.interfaceScript.DialogPanelDone();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// For "Custom", a header or description containing "Text" is treated as a localization key and
    /// anything else is shown literally; the header colour is looked up in the palette by name.
    /// </summary>
    public void Show(string dialogName, string dialogHeader, string dialogDescription, string dialogBackgroundColor) {
        Debug.Log("[" + GetType().Name + "] Show: " + dialogName + ", " + dialogHeader + ", " + dialogDescription + ", " + dialogBackgroundColor);
        if (dialogName == "Custom") {
            customHeaderTextComponent.text = dialogHeader.Contains("Text") ? Localization.Get(dialogHeader) : dialogHeader;
            customHeaderBackgroundSprite.color = GameData.palette.GetColor(dialogBackgroundColor);
            customDescriptionTextComponent.text = dialogDescription.Contains("Text") ? Localization.Get(dialogDescription) : dialogDescription;
        }
        // A name already queued is ignored, so each dialog appears at most once per run.
        if (!dialogQueue.Contains(dialogName)) {
            dialogQueue.Add(dialogName);
        } else {
            Debug.Log("[" + GetType().Name + "] Show(): Dialog was already in the queue: " + dialogName);
        }
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
    }

    public void Close(string dialogName) {
        Debug.Log("[" + GetType().Name + "] Close: " + dialogName);
        // "Current" closes whichever dialog is showing.
        if(dialogName == "Current") {
            DialogSetActive(currentDialog, false);
        } else {
            DialogSetActive(dialogName, false);
        }
    }

    /// <summary>
    /// Activating hides every sibling dialog before animating the new one; deactivating only clears
    /// currentDialog, leaving the object visible until the next dialog or SkipSequence hides it.
    /// </summary>
    private void DialogSetActive(string dialogName, bool state) {
        Debug.Log("[" + GetType().Name + "] DialogSetActive called: " + dialogName + ", state: " + state);
        Transform dialogTransform = dialogsTransform.Find(dialogName);
        tempDialogGameObject = dialogTransform != null ? dialogTransform.gameObject : null;
        if (tempDialogGameObject != null) {
            if (state) {
                foreach (Transform child in dialogsTransform) {
                    child.gameObject.SetActive(false);
                }
                Scripts.interfaceScript.PlayAnimation(tempDialogGameObject);
                Scripts.interfaceScript.SetUpButtonsInHierarchy(tempDialogGameObject);
                Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
                currentDialog = dialogName;
            } else {
                currentDialog = string.Empty;
            }
        } else {
            Debug.Log("[" + GetType().Name + "] ShowDialog could not find dialog: " + dialogName);
        }
    }

    private IEnumerator WaitForDialogDone(string dialogName) {
        Debug.Log("[" + GetType().Name + "] WaitForDialogDone called: " + dialogName);
        // Checks once per frame and ends as soon as currentDialog no longer equals the name.
        while (currentDialog == dialogName) {
            yield return 0;
        }
    }

    public override void OnButton(GameObject aButtonObject) {
        OnButton(aButtonObject.name);
    }

    public override void OnButton(string aButtonName) {
        Debug.Log("[" + GetType().Name + "] OnButton(). Button was " + aButtonName);
        // No case is handled, so every button just closes the current dialog.
        switch(aButtonName) {
            default:
                break;
        }
        DialogSetActive(currentDialog, false);
        Scripts.audioManager.PlaySFX("Interface/Select");
    }
}
