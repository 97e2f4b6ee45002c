/*
 * Keeps one font table alive across scenes: the first Awake registers itself and is kept across
 * loads, and later copies destroy themselves. PickFont returns the first font whose language
 * equals Localization.language, otherwise the given default or the instance's DefaultFont. Current
 * applies this to the instance's own table, so it needs a manager that has already run Awake.
 */
using UnityEngine;

public class LocalisedFontManager : MonoBehaviour
{
    [System.Serializable]
    public struct FontMapping
    {
        public string language;
        public UIFont font;
    }

    private static LocalisedFontManager instance;
    public UIFont DefaultFont;
    public FontMapping[] LanguageFonts;

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // DestroyImmediate removes the duplicate right away instead of at the end of the
            // frame.
            DestroyImmediate(gameObject);
        }
    }

    public static UIFont Current
    {
        get
        {
            return PickFont(instance.LanguageFonts);
        }
    }

    // Find the font for a given set of mappings for the current language
    public static UIFont PickFont(FontMapping[] fonts, UIFont defaultFont = null)
    {
        foreach (var f in fonts)
        {
            if (Localization.language == f.language)
            {
                return f.font;
            }
        }
        return defaultFont == null ? instance.DefaultFont : defaultFont;
    }

}
