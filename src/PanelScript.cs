/*
 * Base behaviour for UI panels. On each enable it collects the child buttons and input fields,
 * gives each button a pointer-up trigger that hands the button to
 * Scripts.interfaceScript.OnButton, and makes the controls interactable. It then either runs or
 * skips an intro sequence. Subclasses hook in through InitializeSpecific, override Sequence to
 * animate, and override OnButton(string) to react to presses. The sequence flags persist across
 * enables; when the panel is disabled, ShutDown removes the buttons' EventTriggers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelScript : MonoBehaviour
{
    /// <summary>
    /// When true, a panel whose sequence has already finished once skips it on later enables.
    /// </summary>
    public bool sequenceRunOnce = false;
    /// <summary>
    /// Lets a held Submit button cut short a running sequence in Update.
    /// </summary>
    public bool sequenceSkippable = false;
    /// <summary>
    /// True from StartSequence until SkipSequence; Update checks for a skip only while it is set.
    /// </summary>
    public bool sequenceInProgress = false;
    /// <summary>
    /// Set by SkipSequence and never cleared in this class, so it survives disable and enable.
    /// </summary>
    public bool sequenceRanOnce = false;
    /// <summary>
    /// Forces SkipSequence on enable whatever the run-once flags say.
    /// </summary>
    public bool sequenceSkip = false;

    /// <summary>
    /// Filled in Initialize from all children, inactive ones included; the button helpers return
    /// early while it is still null.
    /// </summary>
    protected Button[] buttons;
    protected InputField[] inputFields;
    /// <summary>
    /// Recreated empty on each Initialize and filled only by GetAllSelectableObjects.
    /// </summary>
    protected List<GameObject> selectableObjects;

    // Use this for initialization
    protected virtual void OnEnable()
    {
        Debug.Log("[" + GetType().Name + "] OnEnable().");
        // Runs before the sequence choice, so buttons are wired even when the sequence is skipped.
        Initialize();

        // Cleared so a sequence interrupted before reaching SkipSequence does not leave the flag
        // set.
        sequenceInProgress = false;
        // && binds tighter than ||, so this reads (ran once and run-once) or forced skip; e.g.
        // ranOnce true, runOnce false, skip false starts the sequence again.
        if (sequenceRanOnce && sequenceRunOnce || sequenceSkip) SkipSequence();
        else StartSequence();
    }

    // Uninitialize when the component is disabled
    protected virtual void OnDisable()
    {
        Debug.Log("[" + GetType().Name + "] OnDisable().");
        ShutDown();
    }

    // Use this for initialization
    protected virtual void Awake()
    {
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Input.GetButton is true on every frame the button is held, but the first SkipSequence
        // clears sequenceInProgress, so the skip fires once.
        if (sequenceInProgress && sequenceSkippable)
        {
            if (Input.GetButton("Submit"))
            {
                SkipSequence();
            }
        }
    }

    public virtual void Initialize()
    {
        // Find all buttons in the panel
        buttons = transform.GetComponentsInChildren<Button>(true);
        // Must come after the search above, since it iterates the buttons array.
        SetButtons();
        EnableButtons();

        // Find all input fields in the panel
        inputFields = transform.GetComponentsInChildren<InputField>(true);

        selectableObjects = new List<GameObject>();

        // Subclass hook runs last, so overrides can use both arrays.
        InitializeSpecific();
    }

    protected virtual void InitializeSpecific()
    {

    }

    // Clean up of code
    public virtual void ShutDown()
    {
        // Only triggers are removed; interactable state is left as is until EnableButtons runs in
        // the next Initialize.
        ClearButtons();
    }

    // Cleaning up of specific code
    protected virtual void ShutDownSpecific()
    {

    }

    public virtual void StartSequence()
    {
        Debug.Log("[" + GetType().Name + "] StartSequence().");
        sequenceInProgress = true;
        // Started by string name, which resolves to the most derived Sequence override.
        StartCoroutine("Sequence");
    }

    // Run the visual guide routine
    protected virtual IEnumerator Sequence()
    {
        Debug.Log("[" + GetType().Name + "] Sequence().");
        // Roughly one frame at 60 fps, so the default sequence ends almost at once.
        yield return new WaitForSeconds(0.01667f);
        SkipSequence();
    }

    public virtual void SkipSequence()
    {
        Debug.Log("[" + GetType().Name + "] SkipSequence().");
        // Also the end point of a normal run; setting sequenceRanOnce here is what lets a run-once
        // panel skip on its next enable.
        sequenceInProgress = false;
        sequenceRanOnce = true;
    }

    public virtual void SetButtons()
    {
        Debug.Log("[" + GetType().Name + "] SetButtons().");
        if (buttons == null) return;

        foreach (Button aButton in buttons)
        {
            GameObject buttonGo = aButton.gameObject;
            // A button that already has any EventTrigger is left untouched and gets no OnButton
            // listener from here.
            EventTrigger trigger = aButton.gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = aButton.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entryPoint = new EventTrigger.Entry();
                entryPoint.eventID = EventTriggerType.PointerUp;
                trigger.triggers.Add(entryPoint);
                // buttonGo is declared inside the loop, so each listener passes its own button's
                // GameObject.
                entryPoint.callback.AddListener((eventData) => { Scripts.interfaceScript.OnButton(buttonGo); });
            }
        }
    }

    /// <summary>
    /// Same wiring as SetButtons for one object, which need not be in the buttons array.
    /// </summary>
    public virtual void SetButton(GameObject go)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<EventTrigger>();
            EventTrigger.Entry entryPoint = new EventTrigger.Entry();
            entryPoint.eventID = EventTriggerType.PointerUp;
            trigger.triggers.Add(entryPoint);
            entryPoint.callback.AddListener((eventData) => { Scripts.interfaceScript.OnButton(go); });
        }
        else return;
    }

    /// <summary>
    /// Destroys every EventTrigger on the buttons, including ones not added by SetButtons; Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    public virtual void ClearButtons()
    {
        if (buttons == null) return;

        foreach (Button aButton in buttons)
        {
            EventTrigger trigger = aButton.gameObject.GetComponent<EventTrigger>();
            if (trigger != null) Destroy(trigger);
        }
    }

    public virtual void ClearButton(GameObject go)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        if (trigger != null) Destroy(trigger);
    }

    public virtual void EnableButtons()
    {
        if (buttons == null) return;

        foreach (Button aButton in buttons)
        {
            aButton.interactable = true;
            GameObject go = aButton.gameObject;
            Image image = go.GetComponent<Image>();
            // Raycast targets are switched along with interactable, so the button's own Image or
            // Text catches pointer events only while it is enabled.
            if (image != null) image.raycastTarget = true;
            Text text = go.GetComponent<Text>();
            if (text != null) text.raycastTarget = true;
        }

        // Returning here skips only the field loop; the buttons are already done.
        if (inputFields == null) return;

        foreach (InputField field in inputFields)
        {
            field.interactable = true;
            // Each input field needs a child named Text with a Text component; enabled fields show
            // white text, disabled ones grey.
            field.transform.Find("Text").GetComponent<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// Single-object form of EnableButtons; every component is optional, so it works on a button,
    /// an input field or a plain Image or Text.
    /// </summary>
    public virtual void EnableButton(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button != null) button.interactable = true;

        Image image = go.GetComponent<Image>();
        if (image != null) image.raycastTarget = true;

        Text text = go.GetComponent<Text>();
        if (text != null) text.raycastTarget = true;

        InputField field = go.GetComponent<InputField>();
        if (field == null) return;

        field.interactable = true;
        field.transform.Find("Text").GetComponent<Text>().color = Color.white;
    }

    /// <summary>
    /// Mirror of EnableButtons; Initialize re-enables everything on the next enable.
    /// </summary>
    public virtual void DisableButtons()
    {
        if (buttons == null) return;

        foreach (Button aButton in buttons)
        {
            aButton.interactable = false;
            GameObject go = aButton.gameObject;
            Image image = go.GetComponent<Image>();
            if (image != null) image.raycastTarget = false;
            Text text = go.GetComponent<Text>();
            if (text != null) text.raycastTarget = false;
        }

        if (inputFields == null) return;

        foreach (InputField field in inputFields)
        {
            field.interactable = false;
            field.transform.Find("Text").GetComponent<Text>().color = Color.grey;
        }
    }

    public virtual void DisableButton(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button != null) button.interactable = false;

        Image image = go.GetComponent<Image>();
        if (image != null) image.raycastTarget = false;

        Text text = go.GetComponent<Text>();
        if (text != null) text.raycastTarget = false;

        InputField field = go.GetComponent<InputField>();
        if (field == null) return;

        field.interactable = false;
        field.transform.Find("Text").GetComponent<Text>().color = Color.grey;
    }

    /// <summary>
    /// Wires and enables one object; ButtonOff removes its trigger and disables it.
    /// </summary>
    public virtual void ButtonOn(GameObject go)
    {
        SetButton(go);
        EnableButton(go);
    }

    public virtual void ButtonOff(GameObject go)
    {
        ClearButton(go);
        DisableButton(go);
    }

    /// <summary>
    /// Rebuilds the list from currently interactable items, input fields first and then buttons,
    /// each in GetComponentsInChildren order. It iterates both arrays directly, so Initialize must
    /// have run first.
    /// </summary>
    public virtual void GetAllSelectableObjects()
    {
        selectableObjects.Clear();
        foreach (InputField field in inputFields)
        {
            if (field.IsInteractable()) selectableObjects.Add(field.gameObject);
        }
        foreach (Button aButton in buttons)
        {
            if (aButton.IsInteractable()) selectableObjects.Add(aButton.gameObject);
        }
    }

    // Function called when button is pressed
    public virtual void OnButton(GameObject aButtonObject)
    {
        // Forwards by name, so subclasses need only override the string overload.
        OnButton(aButtonObject.name);
    }

    // Function called when button is pressed
    public virtual void OnButton(string aButtonName)
    {
        Debug.Log("[" + GetType().Name + "] OnButton(). Button was " + aButtonName);
    }
}
