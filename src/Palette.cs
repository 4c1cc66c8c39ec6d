/*
 * Holds the game's named colors and finds them by string through reflection, so a color name
 * stored as text can be resolved without a switch over every field. GetAllColors lists the public
 * field names in capitalized form, and GetColor accepts such a name back.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Reflection;

[System.Serializable]
public class Palette
{
    public Color lightred, red, darkRed;
    public Color lightGreen, green, darkgreen;
    public Color lightblue, blue, darkblue;
    public Color lightyellow, yellow, darkYellow;
    public Color lightPink, pink, darkPink;
    public Color lightPurple, purple, darkPurple;
    public Color cream;
    public Color orange;
    public Color brown;
    public Color white;
    public Color offWhite;
    public Color lightGrey, Grey, darkGrey, darkestGrey;
    public Color black;
    /// <summary>
    /// Magenta returned by GetColor when no field matches; it is private, so GetFields does not
    /// list it.
    /// </summary>
    Color noColor = new Color(1, 0, 1);


    public Color GetColor(string aColorName)
    {
        Debug.Log("GetColor: " + aColorName);
        // GetFields returns public fields only; each field is tested against the name as given and
        // again after FirstCharToLower, so "Red" reaches the field red.
        FieldInfo[] lFields = GetType().GetFields();
        foreach (FieldInfo lField in lFields)
        {
            if (lField.Name == aColorName)
                return (Color)lField.GetValue(this);
            if (lField.Name == aColorName.FirstCharToLower())
                return (Color)lField.GetValue(this);
        }

        return noColor;
    }

    public List<string> GetAllColors()
    {
        List<string> lReturn = new List<string>();
        FieldInfo[] lFields = GetType().GetFields();
        foreach (FieldInfo lField in lFields)
        {
            if (lField.Name == "noColor")
                continue;
            // Names are capitalized here; GetColor's second comparison maps them back to fields
            // written in lowercase.
            lReturn.Add(lField.Name.FirstCharToUpper());
        }
        return lReturn;
    }
}
