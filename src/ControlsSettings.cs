/*
 * Holds per-character input preferences (sensitivity, Y-axis inversion, vibration) and the control
 * scheme of each player as serialized fields behind properties. The sensitivity and inversion
 * setters mirror their value into static GameData. The scheme setters store the value and then
 * call InputManager.AssignControllers. The constructor fills two name lists whose entries match
 * property names. Vibration and viewControls setters only store.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ControlsSettings {
    /// <summary>
    /// Player 1 defaults to Auto and player 2 to Keyboard.
    /// </summary>
    public enum ControlSchemes {Auto, Keyboard, Joystick}

    [HideInInspector]
    public List<string> ignoreItems;
    [HideInInspector]
    public List<string> selectedItems;

    [SerializeField, ReadOnly]
    float ManSensitivity = 0.5f;
    [SerializeField, ReadOnly]
    float MonsterSensitivity = 0.5f;

    [SerializeField, ReadOnly]
    bool InvertYAxisMan = false;
    [SerializeField, ReadOnly]
    bool InvertYAxisMonster = false;

    [SerializeField, ReadOnly]
    bool VibrationMan = true;
    [SerializeField, ReadOnly]
    bool VibrationMonster = true;

    [SerializeField, ReadOnly]
    ControlSchemes ControlsPlayer1 = ControlSchemes.Auto;
    [SerializeField, ReadOnly]
    ControlSchemes ControlsPlayer2 = ControlSchemes.Keyboard;

    [SerializeField, ReadOnly]
    string ViewControls = "View";

    /// <summary>
    /// ignoreItems receives "viewControls", and selectedItems receives "controlsPlayer1" and
    /// "controlsPlayer2". Each string matches a property name on this class.
    /// </summary>
    public ControlsSettings() {
        List<string> _ignoreItems = new List<string>();
        _ignoreItems.Add("viewControls");
        ignoreItems = _ignoreItems;

        // A new list is created before the variable is reused. Without it, both fields would
        // reference one list and all three names would appear in each.
        _ignoreItems = new List<string>();
        _ignoreItems.Add("controlsPlayer1");
        _ignoreItems.Add("controlsPlayer2");
        selectedItems = _ignoreItems;
    }

    public float manSensitivity {
        get {
            return ManSensitivity;
        }
        set {
            ManSensitivity = value;
            // The value is copied to GameData unchanged, with no clamping. The default is 0.5.
            GameData.manSensitivity = ManSensitivity;
        }
    }

    public float monsterSensitivity {
        get {
            return MonsterSensitivity;
        }
        set {
            MonsterSensitivity = value;
            GameData.monsterSensitivity = MonsterSensitivity;
        }
    }

    public bool invertYAxisMan {
        get {
            return InvertYAxisMan;
        }
        set {
            InvertYAxisMan = value;
            // The property is named for the Y axis, but it is stored in GameData under the mouse
            // inversion name.
            GameData.invertMouseMan = InvertYAxisMan;
        }
    }

    public bool invertYAxisMonster {
        get {
            return InvertYAxisMonster;
        }
        set {
            InvertYAxisMonster = value;
            GameData.invertMouseMonster = InvertYAxisMonster;
        }
    }

    public bool vibrationMan {
        get { 
            return VibrationMan; 
        }
        set {
            VibrationMan = value;
        }
    }

    public bool vibrationMonster {
        get {
            return VibrationMonster;
        }
        set {
            VibrationMonster = value;
        }
    }

    public ControlSchemes controlsPlayer1 {
        get {
            return ControlsPlayer1;
        }
        set {
            // The field is set before AssignControllers runs, so reading this property during that
            // call returns the new scheme.
            ControlsPlayer1 = value;
            InputManager.AssignControllers();
        }
    }

    public ControlSchemes controlsPlayer2 {
        get {
            return ControlsPlayer2;
        }
        set {
            ControlsPlayer2 = value;
            InputManager.AssignControllers();
        }
    }

    public string viewControls {
        get {
            return ViewControls;
        }
        set {
            ViewControls = value;
        }
    }

    public void UpdateIgnoreList() {
    }
}
