/*
 * Builds a settings menu by reflection: a row of category tabs under "Navigation" and, for the
 * chosen category, one row under "Window" for each public property of that category's settings
 * object that is not in its ignoreItems list. Each row shows a localized header and a value.
 * Clicks, or Left/Right input while hovering a row, step the value through a list built from the
 * property type (On/Off for bool, enum names, ten-percent steps for float, preset lists for some
 * strings). The new value is written back by reflection and the profile is saved.
 * BuildSettingsItems sets settingClass and settingsCategory, and UpdateItem and the value helpers
 * read them, so rows must be built before they are updated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Defines the settings panel instance script.
/// </summary>
public class SettingsPanel : MonoBehaviour
{
	/// <summary>
	/// Parent of the category tabs; each tab is named after its category so Find(category) can
	/// locate it.
	/// </summary>
	GameObject navigation;
	/// <summary>
	/// Parent of the setting rows; Update and OnButton check for this parent to tell a row from
	/// other buttons.
	/// </summary>
	GameObject window;
	GameObject backButton;
	/// <summary>
	/// Given focus after each build and used as the Down target of every tab.
	/// </summary>
	GameObject topSettingsItemButton;
	/// <summary>
	/// Reselected after a language change so focus returns to the rows.
	/// </summary>
	GameObject bottomSettingsItemButton;
    GameObject currentCategoryButton;

	/// <summary>
	/// List order sets tab order (x = 161 * index) and the Previous/Next stepping; the names must
	/// match the switch cases in BuildSettingsItems and SetStringValue.
	/// </summary>
	List<string> settingsCategories = new List<string>()
	{ "Game", "Controls", "Audio", "Video", "Graphics" };
	GameObject settingsCategoryPrefab;
	/// <summary>
	/// BuildSettingsItems switches on this field rather than on its parameter, so it must be set
	/// before rows are built.
	/// </summary>
	string settingsCategory = "Game";
    /// <summary>
    /// 16/255 in each channel gives a near-black tint for unselected tabs.
    /// </summary>
    Color darkColor = new Color(16.0f / 255.0f, 16.0f / 255.0f, 16.0f / 255.0f, 1);
    /// <summary>
    /// (255, 155, 50)/255 gives about (1.0, 0.61, 0.20), an orange tint for the current tab.
    /// </summary>
    Color selectedColor = new Color(255.0f / 255.0f, 155.0f / 255.0f, 50.0f / 255.0f, 1);

    int categoryIndex;
	/// <summary>
	/// Current category's settings object held as object; every reflection read and write goes
	/// through it.
	/// </summary>
	object settingClass;
	PropertyInfo[] settingProperties;
	GameObject settingsItemPrefab;

    GameObject aButton;
	GameObject item;
	string itemName;
    GameObject tempItemGameObject;
    /// <summary>
    /// Read by SetStringValue to skip the language rebuild when the action is "Reset".
    /// </summary>
    string itemAction;
	/// <summary>
	/// OnEnable runs before Start on the first enable, when no tabs exist yet; this flag keeps it
	/// from building rows that need a tab to highlight.
	/// </summary>
	bool firstBuild = true;

	#region Standard Methods

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		// Assign Objects
		navigation = transform.Find("Navigation").gameObject;
		window = transform.Find("Window").gameObject;
        // Looked up by name across the whole scene, not under this panel.
        backButton = GameObject.Find("SettingsBackButton");

        // Get Resources
        settingsItemPrefab = Resources.Load("Prefabs/2D/SettingsItem_Prefab") as GameObject;
        // A missing prefab is only logged; building continues and fails later at instantiation.
        if (settingsItemPrefab == null) Debug.Log("[SettingsPanel] SettingsItem_Prefab not loaded!");
        settingsCategoryPrefab = Resources.Load("Prefabs/2D/SettingsCategory_Prefab") as GameObject;
		if (settingsCategoryPrefab == null) Debug.Log("[GamePanel] SettingsCategory_Prefab not loaded!");
        settingsCategory = "Game";
	}

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    void OnEnable()
    {
        if (!firstBuild)
        {
            // Later re-enables rebuild only the rows, keeping the last category and showing values
            // changed elsewhere.
            BuildSettingsItems(settingsCategory);
        }
    }

	/// <summary>
	/// Start is called on the frame when a script is enabled just before
	/// any of the Update methods is called the first time.
	/// </summary>
	void Start()
	{
		Build();
		firstBuild = false;
	}

	#endregion

	/// <summary>
	/// Build this instance.
	/// </summary>
	public void Build()
	{
		// Tabs must exist first: BuildSettingsItems finds the tab named after the category to
		// highlight it and to link the top row's Up to it.
		BuildSettingsCategoryButtons();
		BuildSettingsItems(settingsCategory);
	}

	/// <summary>
	///  Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update()
	{
		// Acts only while the hovered UI object is a direct child of the window, which means a
		// setting row; hovering a tab is ignored.
		if (Scripts.interfaceScript.uiHoverObject != null && Scripts.interfaceScript.uiHoverObject.transform.parent == window.transform)
		{
			if (Scripts.inputManager.UINavigateLeftButtonDown == true)
			{
				// Steps the hovered row's value backward, wrapping from the first entry to the
				// last.
				UpdateItem(Scripts.interfaceScript.uiHoverObject, "Left");
				Scripts.audioManager.PlaySFX("Interface/Select");
			}
			if (Scripts.inputManager.UINavigateRightButtonDown == true)
			{
				UpdateItem(Scripts.interfaceScript.uiHoverObject, "Right");
				Scripts.audioManager.PlaySFX("Interface/Select");
			}
		}
	}

	#region Button Handling Methods

	/// <summary>
	/// Raises the button event. (Not in the base class to avoid UI Messages)
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnButton(GameObject go)
	{
        // The string overload reads this field's parent for "Header", "Value" and the default
        // case, so it must hold the clicked object before that overload runs.
        aButton = go;
		if (go != null) OnButton(go.name);
	}

	/// <summary>
	/// Raises the button event.
	/// </summary>
	/// <param name="aButtonName">A button name.</param>
	public void OnButton(string aButtonName)
	{
        Debug.Log("[SettingsPanel] OnButton received: " + aButtonName);

        switch (aButtonName)
        {
			case "SettingsCategoryPreviousButton":
	            // Clamped, not wrapped: from "Game" (index 0) Max(0, -1) stays at 0.
	            categoryIndex = settingsCategories.IndexOf(settingsCategory);
	            categoryIndex = Mathf.Max(0, categoryIndex - 1);
	            settingsCategory = settingsCategories[categoryIndex];
				BuildSettingsItems(settingsCategory);
                break;

        	case "SettingsCategoryNextButton":
	            categoryIndex = settingsCategories.IndexOf(settingsCategory);
	            // From "Graphics" (index 4), Min(4, 5) stays at 4.
	            categoryIndex = Mathf.Min(settingsCategories.Count - 1, categoryIndex + 1);
	            settingsCategory = settingsCategories[categoryIndex];
				BuildSettingsItems(settingsCategory);
                break;

            // Used after a language change: the tabs are rebuilt too because their labels are
            // localized, and the index round trip leaves the category unchanged.
            case "SettingsCategorySameButton":
                categoryIndex = settingsCategories.IndexOf(settingsCategory);
                settingsCategory = settingsCategories[categoryIndex];
                BuildSettingsCategoryButtons();
                BuildSettingsItems(settingsCategory);
                break;

            case "Header":
            case "Value":
                // The clicked object is the row's Header or Value child, so its parent is the row;
                // the action steps the value forward.
                tempItemGameObject = aButton.transform.parent.gameObject;
                itemAction = aButtonName;
                UpdateItem(tempItemGameObject, itemAction);
                break;

            default:
                // A click on a child of Header or Value climbs two levels to reach the row. The
                // child's own name becomes the action; a name that matches no case in UpdateItem
                // rewrites the current value without saving.
                if (aButton.transform.parent.name == "Header" || aButton.transform.parent.name == "Value")
                {
                    Transform aParentTransform = aButton.transform.parent;
                    tempItemGameObject = aParentTransform.parent.gameObject;
                    itemAction = aButtonName;
                    UpdateItem(tempItemGameObject, itemAction);
                }
                else if (aButton.transform.parent == window.transform)
				{
                    // A click on the row itself steps the value forward as "Item".
                    tempItemGameObject = aButton;
                    itemAction = "Item";
                    UpdateItem(tempItemGameObject, itemAction);
				}
                else if (aButton.transform.parent == navigation.transform)
				{
	            	// A tab's name is its category, so clicking a tab switches directly to that
	            	// category.
	            	settingsCategory = aButtonName;
					BuildSettingsItems(settingsCategory);
				}
                break;
        }

        // Plays for every name, including names that match no case.
        Scripts.audioManager.PlaySFX("Interface/Select");
	}

	#endregion

	#region Settings Builder

	/// <summary>
	/// Builds the settings category buttons.
	/// </summary>
	void BuildSettingsCategoryButtons()
	{
        Debug.Log("[SettingsPanel] BuildCategoryButtons received.");
        // Remove Buttons
        foreach (Transform child in navigation.transform)
		{
			// Destroy is deferred until the end of the frame, so these children stay in the
			// hierarchy this frame; blanking the name keeps Find(category) from returning them.
			child.name = string.Empty;
			Destroy(child.gameObject);
		}

		// Add Button
		GameObject aButtonPrefab = settingsCategoryPrefab;
		GameObject go;
		Transform t;
		int i=0;
		foreach (string aString in settingsCategories)
		{
			// Get GameObject
			go = Instantiate(aButtonPrefab, transform.position, transform.rotation) as GameObject;

			// Get Transform
			t = go.GetComponent<Transform>();
			// The tab is reparented after being spawned at the panel's pose, then its local scale
			// and position are reset so it is laid out in navigation space: Game at x 0, Controls
			// at 161, up to Graphics at 644.
			t.parent = navigation.transform;

			// Scale Buttons to be Child Size
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			// Reposition GameObject
			go.transform.localPosition = new Vector3(
				(161.0f*i), //x
				0, //y
				0); //z;

			// Name
			go.name = aString;

			// Set Labels
            go.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("Settings" + aString + "HeaderText");

			// Navigation Left/Right
			if (i == 0) Scripts.interfaceScript.SetUIKeyNavigation(go, "Left", go, true);
            // Every tab's Up goes to the back button; the first tab's Left and the last tab's
            // Right point back at the tab itself.
            Scripts.interfaceScript.SetUIKeyNavigation(go, "Up", backButton);
            if (i == settingsCategories.Count - 1) Scripts.interfaceScript.SetUIKeyNavigation(go, "Right", go, false);

			i++;
		}

		// Setup Buttons
		Scripts.interfaceScript.SetUpButtonsInHierarchy(navigation.gameObject);
	}

	/// <summary>
	/// Build the settings items for this category
	/// </summary>
	/// <param name="category">ProfileGameData Category.</param>
	public void BuildSettingsItems(string category)
	{
        Debug.Log("[SettingsPanel] BuildSettingsItems received for category: " + category);
		// Show Category Selection
		foreach (Transform child in navigation.transform)
		{
            // Old tabs pending destruction still get recolored; they have lost their names, so Find
            // below returns the new tab with the category's name.
            child.GetComponent<UISprite>().color = darkColor;
		}
        // Throws if no child has this name, because .gameObject is read on a null Transform.
        currentCategoryButton = navigation.transform.Find(category).gameObject;
        currentCategoryButton.GetComponent<UISprite>().color = selectedColor;

		// Remove Current Items
		foreach (Transform child in window.transform)
		{
			// These rows also survive until the end of the frame, alongside the new rows added
			// below.
			Destroy(child.gameObject);
		}

		// Get Class
		switch (settingsCategory)
        {
            // UpdateIgnoreList is called before the object is read, so ignoreItems is current for
            // this build.
            case "Game":
                ProfileManager.settingsData.gameSettings.UpdateIgnoreList();
                settingClass = ProfileManager.settingsData.gameSettings;
                break;
            case "Controls":
                ProfileManager.settingsData.controlsSettings.UpdateIgnoreList();
                settingClass = ProfileManager.settingsData.controlsSettings;
                break;
            case "Audio":
                ProfileManager.settingsData.audioSettings.UpdateIgnoreList();
                settingClass = ProfileManager.settingsData.audioSettings;
                break;
            case "Video":
                ProfileManager.settingsData.videoSettings.UpdateIgnoreList();
                settingClass = ProfileManager.settingsData.videoSettings;
                break;
            case "Graphics":
                ProfileManager.settingsData.graphicsSettings.UpdateIgnoreList();
                settingClass = ProfileManager.settingsData.graphicsSettings;
                break;
        }
		// Each settings type must expose a public List<string> field named "ignoreItems" holding
		// property names as declared.
		List<string> ignoreItems = (List<string>)settingClass.GetType().GetField("ignoreItems").GetValue(settingClass);

		// Get Properties
		settingProperties = settingClass.GetType().GetProperties();

		// Add Button
		GameObject aButtonPrefab = settingsItemPrefab;
		GameObject go;
		Transform t;
		int i = 0;
		string aPropInfoName = string.Empty;
		string UIName = string.Empty;
		foreach (PropertyInfo aPropInfo in settingProperties)
		{
			// Ignore List
			aPropInfoName = aPropInfo.Name;
			// Skipped properties do not advance i, so the shown rows have no gaps: the first is at
			// y -36, the second at y -72.
			if (ignoreItems.Contains(aPropInfoName)) continue;

			// Get UITitle
			UIName = aPropInfo.Name.FirstCharToUpper();

			// Get GameObject
			go = Instantiate(aButtonPrefab, transform.position, transform.rotation) as GameObject;

			// Get Transform
			t = go.GetComponent<Transform>();
			t.parent = window.transform;

			// Scale Buttons to be Child Size
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			// Reposition GameObject
			go.transform.localPosition = new Vector3(
				0, //x
				-36.0f * (i+1), //y
				0); //z;

			// Name
			go.name = UIName;

			// Up Down Left Right
			if (go.GetComponent<UIButton>() != null)
			{
				// First() and Last() are taken over all properties, ignored ones included, so
				// these links and the top and bottom fields are set only when the first or last
				// property in GetProperties order is itself shown.
				if (aPropInfo == settingProperties.First())
				{
                    Scripts.interfaceScript.SetUIKeyNavigation(go, "Up", currentCategoryButton);
					Scripts.interfaceScript.SetUIKeyNavigation(backButton, "Down", go, false, "Vertical");
                    topSettingsItemButton = go;
				}
                // Left input on a row is used by Update to step its value, so every row's Left
                // target is cleared; the last row's Left is then pointed back at itself.
                Scripts.interfaceScript.SetUIKeyNavigation(go, "Left", null, false, "Vertical");
				if (aPropInfo == settingProperties.Last())
				{
                    // Links the last row and the back button both ways, and gives the back button
                    // a Right target of the last row.
                    Scripts.interfaceScript.SetUIKeyNavigation(go, "Down", backButton, false, "Vertical");
                    Scripts.interfaceScript.SetUIKeyNavigation(go, "Left", go, false, "Vertical");
                    Scripts.interfaceScript.SetUIKeyNavigation(backButton, "Up", go, false, "Vertical");
                    Scripts.interfaceScript.SetUIKeyNavigation(backButton, "Right", go, false, "Vertical");
                    bottomSettingsItemButton = go;
				}
			}

			// Update
			UpdateItem(go, "Reset");

			i ++;
		}

		// Set Down on Navigation
		foreach (Transform child in navigation.transform)
		{
            // Runs after the loop so every tab's Down points at the new top row.
            Scripts.interfaceScript.SetUIKeyNavigation(child.gameObject, "Down", topSettingsItemButton);
		}

		// Set Current
        Scripts.interfaceScript.SetSelectedGameObject(topSettingsItemButton);

		// Setup Buttons
		Scripts.interfaceScript.SetUpButtonsInHierarchy(window.gameObject);
	}

	/// <summary>
	/// Updates the item.
	/// </summary>
	/// <param name="itemGameObject">Item.</param>
	public void UpdateItem(GameObject itemGameObject, string action)
	{
        item = itemGameObject;
        itemName = itemGameObject.name;
        itemAction = action;

        GameObject headerGameObject = item.transform.Find("Header").gameObject;
        UILabel headerLabel = headerGameObject.transform.Find("Label").GetComponent<UILabel>();
        // The header key is "Settings" + row name + "Text".
        headerLabel.text = Localization.Get("Settings" + itemName + "Text");

        // Values
        List<string> stringValues = GetStringValues(itemName);
        // "Custom" is left out of the Quality cycle. If the current value is Custom, the index is
        // -1: Right moves to index 0 and Left wraps to the last entry.
        if (itemName == "Quality") stringValues.Remove("Custom");

        // Single Value
        bool singleValue = true;

        // Get Value
        GameObject valueGameObject = item.transform.Find("Value").gameObject;
        UILabel valueLabel = valueGameObject.transform.Find("Label").GetComponent<UILabel>();
        string aPropInfoValue = GetStringValue(itemName);
        // The index is -1 when the current text is not in the list.
        int aPropInfoValueIndex = stringValues.IndexOf(aPropInfoValue);

        // Actions
        bool save = false;
        bool update = true;

        switch (action)
        {
                case "Item":
                case "Header":
                case "Value":
                case "Right":
                    // Only the assignment right after else belongs to that else; the value lookup
                    // and save = true run in both branches. For floats, "100%" (index 10 of 11)
                    // wraps to "0%", and "30%" moves to "40%". An empty list makes the lookup
                    // throw.
                    if (singleValue == true && aPropInfoValueIndex + 1 > stringValues.Count - 1)
                        aPropInfoValueIndex = 0;
                    else
                        aPropInfoValueIndex = Mathf.Min(stringValues.Count - 1, aPropInfoValueIndex + 1);
                        aPropInfoValue = stringValues[aPropInfoValueIndex];
                        save = true;
                    break;

                // For bool, "On" (index 0) wraps back to "Off".
                case "Left":
                    if (singleValue == true && aPropInfoValueIndex - 1 < 0)
                        aPropInfoValueIndex = stringValues.Count - 1;
                    else
                        aPropInfoValueIndex = Mathf.Max(0, aPropInfoValueIndex - 1);
                        aPropInfoValue = stringValues[aPropInfoValueIndex];
                        save = true;
                    break;

                case "Reset":
                    update = false;
                    break;
        }

        // "Reset" skips the write. Actions that match no case write the unchanged value with save
        // false.
        if (update == true) SetStringValue(itemName, aPropInfoValue, save);

        // Localize
        string localizedString = "Settings" + aPropInfoValue + "Text";

        string textValue = string.Empty;
        // Keys containing % and the Language row are not looked up, so textValue stays equal to
        // the key.
        if (!localizedString.Contains("%") && itemName != "Language")
        {
            textValue = Localization.Get(localizedString);
        }
        else
        {
            textValue = localizedString;
        }

        // The Language row shows the localized "Language" entry in upper case.
        if (itemName == "Language") textValue = Localization.Get("Language").ToUpper();

        // Whenever the text still equals the key, the raw value is shown in upper case instead,
        // for example "50%".
        if (textValue == localizedString) textValue = aPropInfoValue.ToUpper();

        // Set Text
        valueLabel.text = textValue;
	}

	/// <summary>
	/// Get The Possible String Values 
	/// </summary>
	/// <returns>The string values.</returns>
	/// <param name="itemName">Item name.</param>
	List<string> GetStringValues(string itemName)
	{
		// Stays empty for property types not handled below, such as int.
		List<string> stringValues = new List<string>();

		// Get PropertyInfo
		PropertyInfo aPropertyInfo = settingClass.GetType().GetProperty(itemName.FirstCharToLower());

		// If Bool
		if (aPropertyInfo.PropertyType == typeof(bool))
		{
			stringValues = new List<string>() { "On", "Off"};
		}

		// If Enum
		if (aPropertyInfo.PropertyType.IsEnum)
		{
            if (aPropertyInfo.Name == "retroMode")
            {
                // Only unlocked retro modes are offered; the list is copied, so removals here
                // leave the profile's list untouched.
                stringValues = new List<string>(ProfileManager.profileData.profileGameData.unlockedRetroModes);
            }
            else
            {
                stringValues = System.Enum.GetNames(aPropertyInfo.PropertyType).ToList<string>();
            }
            // "Ultra" water quality is offered only while Data.cheats is set.
            if (aPropertyInfo.Name == "waterQuality" && !Data.cheats) stringValues.Remove("Ultra");
		}

		// If float
		if (aPropertyInfo.PropertyType == typeof(float))
		{
			// Eleven fixed steps. A stored value such as 0.35 appears as "35%", which is not in
			// this list, so Right moves to "0%" and Left to "100%".
			stringValues = new List<string>() { "0%", "10%", "20%", "30%", "40%", "50%", "60%", "70%", "80%", "90%", "100%" };
		}

		// If string
		if (aPropertyInfo.PropertyType == typeof(string))
		{
			if (aPropertyInfo.Name == "language")
			{
                stringValues = new List<string>(Languages.availableLanguages);
			}
			else if (aPropertyInfo.Name == "resolution")
			{
				stringValues = new List<string>(ProfileManager.settingsData.videoSettings.resolutions);
			}
			else if (aPropertyInfo.Name == "framerate")
			{
				stringValues = new List<string>(ProfileManager.settingsData.videoSettings.framerates);
			}
			else
			{
				// Any other string property gets a one-entry list holding its current value, so
				// stepping keeps it unchanged.
				stringValues = new List<string>() { aPropertyInfo.GetValue(settingClass, null).ToString() };
			}
		}

		return stringValues;
	}

	/// <summary>
	/// Gets the settings string value.
	/// </summary>
	/// <returns>The settings string value.</returns>
	/// <param name="itemName">Item name.</param>
	string GetStringValue(string itemName)
	{
		string stringValue = string.Empty;

		// Get PropertyInfo
		PropertyInfo aPropertyInfo = settingClass.GetType().GetProperty(itemName.FirstCharToLower());

		// Get Value
		object aPropertyInfoValue = aPropertyInfo.GetValue(settingClass, null);

		// If Bool
		if (aPropertyInfo.PropertyType == typeof(bool))
		{
			// Produces "On" or "Off" to match the entries of the bool list.
			stringValue = ((bool)System.Convert.ChangeType(aPropertyInfoValue, aPropertyInfo.PropertyType) == true ? "On" : "Off");
		}

		// If Enum
		if (aPropertyInfo.PropertyType.IsEnum)
		{
			stringValue = aPropertyInfoValue.ToString();
		}

		// If float
		if (aPropertyInfo.PropertyType == typeof(float))
		{
			// Scaled by 100 and rounded up: 0.5 gives "50%", and 0.501 gives "51%".
			stringValue = Mathf.CeilToInt( ((float)aPropertyInfoValue) * 100.0f).ToString() + "%";
		}

		// If string
		if (aPropertyInfo.PropertyType == typeof(string))
		{
			stringValue = aPropertyInfoValue.ToString();
		}

		return stringValue;
	}

	/// <summary>
	/// Sets the string value.
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="value">Value.</param>
	/// <param name="save">If set to <c>true</c> save.</param>
	void SetStringValue(string itemName, string value, bool save)
	{
        Debug.Log("[SettingsPanel] SetStringValue(). ItemName: " + itemName + ". ItemValue: " + value);

        // Get PropertyInfo
        PropertyInfo aPropertyInfo = settingClass.GetType().GetProperty(itemName.FirstCharToLower());

		// Set Value
		// If Bool
		if (aPropertyInfo.PropertyType == typeof(bool))
		{
			// "On" becomes true; any other text becomes false.
			aPropertyInfo.SetValue(settingClass, System.Convert.ChangeType((value == "On" ? true : false), aPropertyInfo.PropertyType), null);
		}

		// If Enum
		if (aPropertyInfo.PropertyType.IsEnum)
		{
			// Enum.Parse throws if the value is not a name in the enum.
			aPropertyInfo.SetValue(settingClass, System.Enum.Parse(aPropertyInfo.PropertyType, value), null);
		}

		// If float
		if (aPropertyInfo.PropertyType == typeof(float))
		{
			// Drops the % and scales down: "70%" becomes 70 * 0.01 = 0.7. Text without % throws,
			// because Substring gets a length of -1.
			aPropertyInfo.SetValue(settingClass, float.Parse(value.Substring(0, value.IndexOf("%"))) * 0.01f, null);
		}

		// If string
		if (aPropertyInfo.PropertyType == typeof(string))
		{
			aPropertyInfo.SetValue(settingClass, value, null);
		}

		// Stores the updated object back on ProfileManager.settingsData under the current
		// category.
		switch (settingsCategory)
        {
            case "Game":
                ProfileManager.settingsData.gameSettings = (GameSettings)settingClass;
                break;
            case "Controls":
                ProfileManager.settingsData.controlsSettings = (ControlsSettings)settingClass;
                break;
            case "Audio":
                ProfileManager.settingsData.audioSettings = (AudioGameSettings)settingClass;
                break;
            case "Video":
                ProfileManager.settingsData.videoSettings = (VideoSettings)settingClass;
                break;
            case "Graphics":
                ProfileManager.settingsData.graphicsSettings = (GraphicsSettings)settingClass;
                break;
        }
        // Only the step actions set save. Changes in the Game category save all profile data;
        // other categories save only the settings.
        if (save)
        {
            if (settingsCategory == "Game")
            {
                ProfileManager.SaveAll();
            }
            else
            {
                ProfileManager.SaveSettings();
            }
        }
        // Runs on every write, including writes that are not saved.
        ProfileManager.UpdateVisualizer();

		// Language Special, force Header to show
		if (itemName == "Language" && itemAction != "Reset")
        {
            OnButton("SettingsCategorySameButton");
            Scripts.interfaceScript.SetSelectedGameObject(bottomSettingsItemButton);
		}
	}

#endregion


}
