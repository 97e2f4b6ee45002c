/*
 * Picks the UI language once on Awake. It starts from EditorTestLanguage, replaces it with the
 * system locale's language code on Android, maps the codes uk, kk and be to ru, and falls back to
 * en when the result is not in Localization.knownLanguages. A saved UI.Lang preference then wins
 * only if it is also a known language.
 */
using UnityEngine;

public class InitLocalisation : MonoBehaviour
{
    public string EditorTestLanguage = "en";
    
    void Awake()
    {
        string deviceLanguage = EditorTestLanguage;
        
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jclass = new AndroidJavaClass("java.util.Locale"))
            using (AndroidJavaObject locale = jclass.CallStatic<AndroidJavaObject>("getDefault"))
            {
                deviceLanguage = locale.Call<string>("getLanguage");
            }
        }

        if (deviceLanguage == "uk" || deviceLanguage == "kk" || deviceLanguage == "be")
        {
            deviceLanguage = "ru";
        }
        
        bool knownLang = TextUtils.Contains(Localization.knownLanguages, deviceLanguage);
        if (!knownLang)
        {
            deviceLanguage = "en";
        }
        
        string lang = PlayerPrefs.GetString("UI.Lang", deviceLanguage);
        // A saved code that is not known is ignored in favour of the device-derived code, which is
        // known by this point.
        if (!TextUtils.Contains(Localization.knownLanguages, lang))
        {
            lang = deviceLanguage;
        }
        
        Localization.language = lang;
    }

}
