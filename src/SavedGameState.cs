using UnityEngine;

/// <summary>
/// The saved game, in PlayerPrefs. Stars, gems, unlocked levels and fairies are written by the
/// parts of the game that earn them. The full version is the billing's word, not a saved key.
/// </summary>
public static class SavedGameState
{
    const int STAR_SLOTS = 3;

    // The lite edition's unlock product, as the unlock panel names it.
    static readonly string FullVersionProductId = new LiteUnlockPanel().ProductId;

    public static event System.Action UnlockedFullVersion;

    static SavedGameState()
    {
        Unibiller.onPurchaseComplete += item => {
            if (item.Id == FullVersionProductId && UnlockedFullVersion != null)
            {
                UnlockedFullVersion();
            }
        };
    }

    public static bool FullVersion
    {
        get { return Unibiller.GetPurchaseCount(FullVersionProductId) > 0; }
    }

    // -1 while the level is unplayed, else the stars earned.
    public static int GetNumStarsForLevel(string levelId)
    {
        return PlayerPrefs.GetInt("Stars." + levelId, -1);
    }

    // One entry per star slot, true where the star was earned.
    public static bool[] GetStarsForLevel(string levelId)
    {
        int numStars = GetNumStarsForLevel(levelId);
        bool[] stars = new bool[STAR_SLOTS];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = i < numStars;
        }
        return stars;
    }

    public static bool LevelIsUnlocked(string levelId)
    {
        return PlayerPrefs.GetInt("Unlocked." + levelId) == 1;
    }

    // Takes the price and unlocks the level, or changes nothing when the gems fall short.
    public static bool UnlockLevel(string levelId, int price)
    {
        if (price > Balance)
        {
            return false;
        }
        PlayerPrefs.SetInt("Gems", Balance - price);
        PlayerPrefs.SetInt("Unlocked." + levelId, 1);
        return true;
    }

    public static int Balance
    {
        get { return PlayerPrefs.GetInt("Gems"); }
    }

    // One-based
    public static int SelectedLevelNumber
    {
        get { return PlayerPrefs.GetInt("SelectedLevelNumber", 1); }
        set { PlayerPrefs.SetInt("SelectedLevelNumber", value); }
    }

    public static string LastSelectedLevel
    {
        get { return PlayerPrefs.GetString("LastSelectedLevel"); }
        set { PlayerPrefs.SetString("LastSelectedLevel", value); }
    }

    public static bool FairyIsUnlocked(WinxFairy fairy)
    {
        return PlayerPrefs.GetInt("Fairy." + fairy) == 1;
    }
}
