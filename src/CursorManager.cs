/*
 * True shows and frees the cursor; false hides it and locks it to the screen.
 */
using UnityEngine;

public static class CursorManager
{
    public static bool state;

    public static void SetCursor(bool aState)
    {
        state = aState;
        Cursor.lockState = aState ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = aState;
    }
}
