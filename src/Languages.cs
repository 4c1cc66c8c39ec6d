/*
 * Sets the localization language from Data.branding, falling back to English (US) with a logged
 * error for any branding it does not know, and then fills the list of languages on offer.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Languages
{
    public static List<string> availableLanguages;

    public static void Init() 
    {
        Debug.Log("[Languages] Branding is: " + Data.branding);

        string language = "English (US)";
        switch (Data.branding)
        {
            case "None":
                language = "English (US)";
                break;
            case "Xform":
                language = "English (US) Xform";
                break;
            default:
                Debug.LogError("Unknown branding! Using language: English (US)");
                language = "English (US)";
                break;
        }

        Localization.language = language;

        // This list is built anew on each Init call, so earlier contents are replaced.
        availableLanguages = new List<string> 
        {
            "English (US)",
            "Dutch"
        };
    }
} // Languages
