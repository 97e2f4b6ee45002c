/*
 * Checks how the UI language is chosen when the scene loads, from the device culture, the platform
 * or a saved "UI.Lang" preference, and how label fonts follow the language afterwards.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class LanguageTests : SceneTest
{
    [Fact]
    public void TheDeviceLanguageSetsTheUiLanguageAndFont()
    {
        // A Ukrainian device culture maps to "ru", and labels get the "Font ru" font.
        CultureInfo.CurrentCulture = new CultureInfo("uk-UA");
        MapScene scene = Load();
        Assert.Equal("ru", Localization.language);
        Assert.Equal("Font ru", scene.Labels[0].ambigiousFont.name);

        Host.Clear();
        // After Host.Clear, the same culture on the WindowsEditor platform gives "en".
        Application.platform = RuntimePlatform.WindowsEditor;
        Load();
        Assert.Equal("en", Localization.language);
    }

    [Fact]
    public void UnknownLanguagesFallBackAndAKnownSavedOneWins()
    {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Load();
        Assert.Equal("en", Localization.language);
        foreach (string saved in new[] { "ru", "xx" })
        {
            Host.Clear();
            // A saved "ru" wins over the German device culture; the unknown "xx" falls back to
            // "en".
            PlayerPrefs.SetString("UI.Lang", saved);
            Load();
            Assert.Equal(saved == "ru" ? "ru" : "en", Localization.language);
        }
    }

    [Fact]
    public void FontsFollowTheLanguageAndOneManagerLasts()
    {
        MapScene scene = Load();
        Localization.language = "ru";
        Assert.Equal("Font ru", scene.Labels[1].ambigiousFont.name);
        // Changing the language at run time swaps fonts; a language with no mapping gives "Font
        // default".
        Localization.language = "de";
        Assert.Equal("Font default", LocalisedFontManager.Current.name);
        UIFont fallback = new GameObject("Fallback").AddComponent<UIFont>();
        Assert.Same(fallback, LocalisedFontManager.PickFont(new LocalisedFontManager.FontMapping[0], fallback));

        // The first manager survives loading "Game"; a second one destroys its own GameObject, so
        // Unity's equality reports it as false.
        LocalisedFontManager first = UnityEngine.Object.FindObjectsOfType<LocalisedFontManager>()[0];
        Application.LoadLevel("Game");
        Assert.True(first);
        GameObject later = new GameObject("Later");
        later.AddComponent<LocalisedFontManager>();
        Assert.False(later);
    }
}
