/*
 * Copies the inspector-assigned palette into static GameData.palette in Awake, before any Start
 * runs.
 */
using UnityEngine;


public class PaletteScript : MonoBehaviour
{
    public Palette palette;
    
    void Awake()
    {
        GameData.palette = palette;
    }
}
