/*
 * Pause menu panel. On enable it shows the branding button, hides the retry button and its shadow
 * in local multiplayer, and gives the resume button focus through the interface script. It runs a
 * short sequence the first time it is shown and, with sequenceRunOnce defaulting to true, skips it
 * on later enables. Each frame it copies the input manager's cancel button into UICancel and
 * allowCancel.
 */
using UnityEngine;
using System.Collections;

public class PausePanel : MonoBehaviour
{
    [HideInInspector]
    public bool sequenceInProgress = false;
    [HideInInspector]
    public bool sequenceRanOnce = false;
    public GameObject brandingButton;
    public GameObject centerAnchor;
    public GameObject pauseResumeButton;
    public bool sequenceRunOnce = true;
    public bool sequenceSkippable = true;
    public bool UICancel = false;
    public bool allowCancel = false;

    void OnEnable()
    {
        Debug.Log("["+this+"] OnEnable called.");
        Init();
        sequenceInProgress = false;
        if (sequenceRanOnce && sequenceRunOnce) {
            SkipSequence();
        } else {
            StartCoroutine("Sequence");
        }
    }

    private void Init()
    {
        brandingButton.SetActive(true);
        // Found by child name under centerAnchor, replacing whatever was assigned in the
        // inspector.
        pauseResumeButton = centerAnchor.transform.Find("PauseResumeButton").gameObject;
        GameObject retryBtn = centerAnchor.transform.Find("PauseRetryButton").gameObject;
        retryBtn.SetActive(!GameData.localMultiplayer);
        GameObject retryBtnShadow = centerAnchor.transform.Find("PauseRetryButtonShadow").gameObject;
        retryBtnShadow.SetActive(!GameData.localMultiplayer);
        Scripts.interfaceScript.SetSelectedGameObject(pauseResumeButton);
        allowCancel = false;
    }

    IEnumerator Sequence()
    {
        sequenceInProgress = true;
        // About one frame before the sequence ends.
        yield return new WaitForSeconds(0.01f);

        SkipSequence();
    }

    void SkipSequence()
    {
        sequenceInProgress = false;
        sequenceRanOnce = true;
    }



    private void Update()
    {
        UICancel = Scripts.inputManager.UICancelButton;
        // Init resets allowCancel, but this overwrites it from the cancel button every frame.
        allowCancel = UICancel;
    }


    /// <summary>
    /// Sends release notifications for hover and press to this panel's object, then reports the
    /// resume button as pressed.
    /// </summary>
    private void ProcessEvent()
    {
        UICamera.Notify(gameObject, "OnHover", false);
        UICamera.Notify(gameObject, "OnPress", false);
        Scripts.interfaceScript.OnButton(pauseResumeButton);
    }

    private void DownState()
    {
        // Puts the resume button into its hovered and pressed look without triggering it.
        UICamera.Notify(pauseResumeButton, "OnHover", true);
        UICamera.Notify(pauseResumeButton, "OnPress", true);
    }
}
