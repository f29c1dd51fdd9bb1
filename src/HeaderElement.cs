/*
 * Sets a header Text either directly or through the localization system, using keyPrefix plus the
 * lowercased name as the lookup key. Localized text is uppercased and applied again whenever the
 * language changes, through a subscription made while the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class HeaderElement : MonoBehaviour
{

    public Text textUIObject;
    public bool useLocalizationSystem = true;
    /// <summary>
    /// Stays empty until text is first assigned, so a language change before then only finds a
    /// match if the table has an empty key.
    /// </summary>
    private string currentKey = string.Empty;
    public string keyPrefix = "menu.selection.";

    public string text
    {
        get
        {
            return textUIObject.text;
        }
        set
        {
            Change(value);
        }
    }

    // Use this for initialization
    void Awake()
    {
        if (textUIObject == null)
        {
            textUIObject = GetComponentInChildren<Text>();
        }
    }

    public void StartUpHeader(string name)
    {
        text = name;
    }

    void OnChange(Dictionary<string, string> languageValues)
    {
        if (languageValues.ContainsKey(currentKey))
            textUIObject.text = languageValues[currentKey].ToUpper();
    }

    void Change(string keyFragment)
    {
        if (useLocalizationSystem)
        {
            // Key example: "Chapter1" becomes "menu.selection.chapter1". A missing key leaves the
            // text unchanged.
            currentKey = keyPrefix + keyFragment.ToLower();
            if (LanguageSystem.Instance.languageValues.ContainsKey(currentKey))
            {
                textUIObject.text = LanguageSystem.Instance.languageValues[currentKey].ToUpper();
            }
        }
        else
        {
            textUIObject.text = keyFragment;
        }
    }

    void OnEnable()
    {
        // Without localization the object never subscribes, and OnDisable skips the unsubscribe to
        // match.
        if (!useLocalizationSystem)
        {
            return;
        }
        LanguageSystem.Instance.OnChange += OnChange;
    }

    void OnDisable()
    {
        if (!useLocalizationSystem)
        {
            return;
        }
        // Skips the unsubscribe when the language system instance is already gone, so there is
        // nothing to detach from.
        if (LanguageSystem.Instance == null)
        {
            return;
        }
        LanguageSystem.Instance.OnChange -= OnChange;
    }
}
