/*
 * Checks unlocking the first gate: the popup's stars and gem price, a doubled price when stars
 * fall short, the shop when gems fall short, and that the full version comes only through a paid
 * purchase. AtTheFirstGate sets stars, 150 gems and the full version, then opens the gate's popup.
 */
using UnityEngine;
using Xunit;

public class UnlockTests : SceneTest
{
    /// <summary>
    /// Reads the text of the "Gems" label under the given view.
    /// </summary>
    static string Gems(GameObject view) => view.transform.FindChild("Gems").GetComponent<UILabel>().text;

    // The full version with 150 gems, the first gate's popup open.
    MapScene AtTheFirstGate(int thirdLevelStars)
    {
        // Third-level stars of 2 give 6 stars, meeting the requirement; 1 gives 5, falling short.
        Stars(2, 2, thirdLevelStars);
        PlayerPrefs.SetInt("Gems", 150);
        MapScene scene = Load();
        BuyFullVersion(scene);
        scene.TapLevel(4);
        return scene;
    }

    [Fact]
    public void UnlockingAGatedLevel()
    {
        MapScene scene = AtTheFirstGate(2);
        LevelUnlockPopup popup = scene.Map.UnlockConfirmationPopup;
        // Cancel hides the popup, and tapping the gate again reopens it.
        popup.Cancel();
        Assert.False(popup.gameObject.activeSelf);
        scene.TapLevel(4);
        Assert.Equal("UnlockGatedLevelPanel2HD", popup.GetComponent<UISprite>().spriteName);
        Assert.Equal("6/6", popup.StarsRequirement.Label.text);
        // Meeting the stars costs 100 gems, so confirming leaves 150 - 100 = 50, enables the
        // marker and shows the celebration.
        Assert.Equal("100", Gems(popup.EverythingReadyUI));
        popup.Confirm();
        Assert.Equal(50, SavedGameState.Balance);
        Assert.Equal("LevelEnabled", scene.Markers[3].GetComponent<UISprite>().spriteName);
        Assert.True(scene.Map.UnlockCelebration.activeSelf);
    }

    [Fact]
    public void TooFewStarsDoubleThePriceAndTooFewGemsOpenTheShop()
    {
        MapScene scene = AtTheFirstGate(1);
        LevelUnlockPopup popup = scene.Map.UnlockConfirmationPopup;
        // One star short doubles the price to 200, above the 150 held, so the missing-gems view
        // shows it and Confirm opens the shop without spending.
        Assert.Equal("200", Gems(popup.BitsMissingUI));
        popup.Confirm();
        Assert.True(scene.Shop.activeSelf);
        Assert.Equal(150, SavedGameState.Balance);
        PlayerPrefs.SetInt("Gems", 250);
        scene.TapLevel(4);
        // With 250 gems the same 200 price leaves 50.
        popup.Confirm();
        Assert.Equal(50, SavedGameState.Balance);
    }

    [Fact]
    public void TheFullVersionComesOnlyWithAPaidPurchase()
    {
        Stars(2, 2, 2);
        PlayerPrefs.SetInt("Gems", 500);
        MapScene scene = Load();
        // Without the full version, confirming at the gate opens the shop and spends none of the
        // 500 gems.
        scene.TapLevel(4);
        scene.Map.UnlockConfirmationPopup.Confirm();
        Assert.True(scene.Shop.activeSelf);
        Assert.Equal(500, SavedGameState.Balance);
        LiteUnlockPanel panel = scene.Map.LiteUnlockPopup;
        GameObject liteOnly = new GameObject("LiteOnly");
        liteOnly.AddComponent<LiteOnly>();
        liteOnly.SetActive(true);
        Assert.True(liteOnly.activeSelf);
        // An unpaid Unlock shows the price but grants nothing, and the gate keeps its lite sprite.
        scene.Unlock();
        Assert.Equal("$2.99", panel.PriceLabel.text);
        Assert.False(SavedGameState.FullVersion);
        Assert.Equal("LevelLiteGate", scene.Markers[3].GetComponent<UISprite>().spriteName);

        int raised = 0;
        System.Action count = () => raised++;
        SavedGameState.UnlockedFullVersion += count;
        // A paid purchase raises UnlockedFullVersion exactly once and shows the gate icons.
        BuyFullVersion(scene);
        SavedGameState.UnlockedFullVersion -= count;
        Assert.Equal(1, raised);
        Assert.True(scene.Markers[3].GateIcons.activeSelf);
        panel.Open();
        Assert.False(panel.gameObject.activeSelf);
        // Once the full version is owned, the lite panel stays closed and a LiteOnly object
        // deactivates itself when re-enabled.
        liteOnly.SetActive(false);
        liteOnly.SetActive(true);
        Assert.False(liteOnly.activeSelf);

        // The full version survives clearing Unibiller, so the panel still stays closed.
        Unibiller.Clear();
        panel.Open();
        Assert.False(panel.gameObject.activeSelf);
    }
}
