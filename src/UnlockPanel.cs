/*
 * Shows an unlock announcement for the item named in item. OnEnable classifies the item through
 * the three unlocked lists and picks the matching dialog child and icon suffix. It fills the
 * header, name and icon, hides every child, then starts UnlockPanelSequence. The sequence reveals
 * the parts in stages over about 4.2 seconds and ends with the OK button. OnDisable clears the
 * description and removes the typewriter component the sequence added, so the next enable starts
 * fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Rewired;

public class UnlockPanel : MonoBehaviour
{
    public string item;
    public string itemType;

    public GameObject dialog;
    public string dialogName;
    public string iconSpriteNameSuffix;


    public UILabel headerLabel;
    public UILabel nameLabel;
    public UILabel nameLabelStroke;
    public UISprite iconSprite;
    public UILabel descriptionLabel;
    public TweenScale dialogTween;
    public TypewriterEffect typeWriterEffect;
    

    public GameObject UnlockOKButton;
    public GameObject buttonShadow;

    private GameObject manBackground;
    private UISprite manBackgroundSprite;
    private TweenScale manBackgroundTween;

    private GameObject monsterBackground;
    private UISprite monsterBackgroundSprite;
    private TweenScale monsterBackgroundTween;

    void OnEnable()
    {
        // Defaults cover an item found in none of the lists: the generic "Dialog" child, no icon
        // suffix, and header key "UnlockedHeaderText".
        itemType = string.Empty;
        iconSpriteNameSuffix = string.Empty;
        dialogName = "Dialog";

        // Lists are checked in this order and the first match wins, so an item in several lists
        // counts as a monster before a unit.
        if (GameData.unlockedMonsters.IndexOf(item) > -1)
        {
            itemType = "Monster";
        }
        else if (GameData.unlockedUnits.IndexOf(item) > -1)
        {
            itemType = "Unit";
        }
        else if (GameData.unlockedSpecialAttacks.IndexOf(item) > -1)
        {
            itemType = "SpecialAttack";
        }

        switch (itemType)
        {
            case "Unit":
                dialogName = "DialogUnit";
                iconSpriteNameSuffix = "Big";
                break;
            case "Monster":
                dialogName = "DialogMonster";
                iconSpriteNameSuffix = "Front";
                break;
            case "SpecialAttack":
                dialogName = "DialogSpecialAttack";
                iconSpriteNameSuffix = "Big";
                break;
            default:
                break;
        }

        // Find looks among this panel's own children, so the dialog is a direct child of this
        // object.
        dialog = transform.Find(dialogName).gameObject;

        dialogTween = dialog.GetComponent<TweenScale>();

        headerLabel = dialog.transform.Find("Header").GetComponent<UILabel>();
        headerLabel.text = Localization.Get(itemType + "UnlockedHeaderText");
        nameLabel = dialog.transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = Localization.Get(item + "Name");
        nameLabelStroke = dialog.transform.Find("NameStroke").GetComponent<UILabel>();
        nameLabelStroke.text = Localization.Get(item + "Name");


        iconSprite = dialog.transform.Find("Icon").GetComponent<UISprite>();
        // For example, an item "X" gives "XFront" for a monster and "XBig" for a unit or special
        // attack.
        iconSprite.spriteName = item + iconSpriteNameSuffix;
        UISpriteData spriteData = iconSprite.GetAtlasSprite();
        if (spriteData == null)
        {
            Debug.Log("[UnlockPanel] Could not find unlock icon!");
            // Only monsters fall back to "UnknownFront"; units and special attacks keep the
            // missing name.
            if (iconSpriteNameSuffix == "Front")
            {
                iconSprite.spriteName = "UnknownFront";
            }
        }
        descriptionLabel = dialog.transform.Find("Description").GetComponent<UILabel>();

        foreach(Transform child in dialog.transform)
        {
            child.gameObject.SetActive(false);
        }

        // This also hides the dialog itself, so nothing shows until the sequence turns it back on.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
       
        // Started by name, so it can also be stopped by that name.
        StartCoroutine("UnlockPanelSequence");
    }

    IEnumerator UnlockPanelSequence()
    {
        Debug.Log("[UnlockPanel] UnlockPanelSequence started.");

        dialog.SetActive(true);
        // Restarts the scale tween from its start, so each unlock plays the pop-in again.
        dialogTween.ResetToBeginning();
        dialogTween.enabled = true;

        dialog.transform.Find("DialogBackground").gameObject.SetActive(true);
        dialog.transform.Find("DialogStroke").gameObject.SetActive(true);
        dialog.transform.Find("HeaderBackground").gameObject.SetActive(true);
        dialog.transform.Find("Header").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        Scripts.audioManager.PlaySFX("Interface/Unlock");

        yield return new WaitForSeconds(2.5f);
        Scripts.audioManager.PlaySFX("Interface/PickUp1");
       
        nameLabel.gameObject.SetActive(true);
        nameLabelStroke.gameObject.SetActive(true);

        iconSprite.gameObject.SetActive(true);
        dialog.transform.Find("IconBackground").gameObject.SetActive(true);


        descriptionLabel.text = Localization.Get(item + "Description");
        // A new typewriter is added on each run; OnDisable destroys it, so components do not pile
        // up across unlocks.
        typeWriterEffect = descriptionLabel.gameObject.AddComponent<TypewriterEffect>();
        typeWriterEffect.delayOnPeriod = 0.5f;

        yield return new WaitForSeconds(0.1f);

        // The label is activated disabled and re-enabled 0.1 seconds later, so the typewriter
        // starts revealing from the new text.
        descriptionLabel.enabled = false;
        descriptionLabel.gameObject.SetActive(true);

        dialog.transform.Find("DescriptionBackground").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        descriptionLabel.enabled = true;
        yield return new WaitForSeconds(1f);
        // The OK button appears last, after 0.5 + 2.5 + 0.1 + 0.1 + 1 = 4.2 seconds.
        UnlockOKButton.SetActive(true);
        buttonShadow.SetActive(true);


        Debug.Log("[UnlockPanel] UnlockPanelSequence ended.");
    }

    void OnDisable()
    {
        descriptionLabel.text = string.Empty;
        // Looks the typewriter up again rather than trusting the field, so a run disabled before
        // reaching the add step causes no error.
        typeWriterEffect = descriptionLabel.gameObject.GetComponent<TypewriterEffect>();
        if (typeWriterEffect != null)
        {
            Destroy(typeWriterEffect);
        }
    }
}
