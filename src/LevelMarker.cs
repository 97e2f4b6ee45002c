/*
 * One button on the level map. SetLevel stores its index, map entry and previous marker, then
 * RefreshAppearance works out the sprite, stars, label, gate icons and button state from saved
 * progress, the version flag and the ANYLEVEL cheat. Unlocked, Played and ReachedThisLevel read
 * saved state on every access, so RefreshAppearance has to run again after that state changes. A
 * tap forwards the index to LevelMapManager.SelectLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMarker : MonoBehaviour
{
    /// <summary>
    /// Unlocked compares the zero-based LevelNum to this value with a less-than test, while
    /// ReachedThisLevel uses less-than-or-equal.
    /// </summary>
    const int MAX_LITE_LEVEL = 10;

    public int LevelNum;
    public LevelMapEntry MapEntry;
    public LevelMapManager MapManager;
    public LevelMarkerStar[] StarLabels;
    public GameObject GateIcons;
    public UILabel LevelLabel;
    public GameObject DisabledExtraIcon;
    public string DisabledSpriteName;
    public string EnabledSpriteName;
    public string GateSpriteName;
    public string LiteGateSpriteName;
    private LevelMarker PreviousLevel;
    private List<GameObject> m_playerPortraits = new List<GameObject>();

    public virtual bool Unlocked
    {
        get {
            bool unlockedOrLite = SavedGameState.FullVersion || LevelNum < MAX_LITE_LEVEL;
            // A Normal level is always unlocked. Any other category needs a saved unlock, or the
            // cheat together with either the full version or an index under the lite limit.
            return MapEntry.Category == LevelMapEntry.LevelCategory.Normal ||
                SavedGameState.LevelIsUnlocked(MapEntry.LevelId) ||
                (CheatManager.isActive(Cheat.ANYLEVEL) && unlockedOrLite);
        }
    }
    
    public bool Played
    {
        get {
            // A saved count of zero stars still counts as played, and the cheat marks every level
            // as played.
            return SavedGameState.GetNumStarsForLevel(MapEntry.LevelId) >= 0
                || CheatManager.isActive(Cheat.ANYLEVEL);
        }
    }

    public void SetLevel(int levelNum, LevelMapEntry entry, LevelMarker previousLevel)
    {
        LevelNum = levelNum;
        MapEntry = entry;

        if (LevelLabel != null)
        {
            LevelLabel.text = (levelNum + 1).ToString();
        }

        PreviousLevel = previousLevel;
        RefreshAppearance();
    }

    public void OnLevelSelected()
    {
        MapManager.SelectLevel(LevelNum);
    }

    protected virtual bool ReachedThisLevel {
        get {
            // The first marker has no predecessor and counts as reached. In the lite version,
            // reach also stops after index 10.
            return (PreviousLevel == null || PreviousLevel.Played) &&
            (SavedGameState.FullVersion || LevelNum <= MAX_LITE_LEVEL);
        }
    }
    
    private void ShowStars()
    {
        bool[] stars = SavedGameState.GetStarsForLevel(MapEntry.LevelId);
        // Runs only up to the shorter of the star widgets and the saved star flags.
        for (int i = 0; i < StarLabels.Length && i < stars.Length; i++)
        {
            StarLabels[i].gameObject.SetActive(true);
            StarLabels[i].Show(stars[i]);
        }
    }
    
    private void HideStars()
    {
        for (int i = 0; i < StarLabels.Length; i++)
        {
            StarLabels[i].gameObject.SetActive(false);
        }
    }

    public void AddPortraits(GameObject prefab, List<FaceBookProfile> profiles)
    {

        float multiplier = 1.0f;
        // Screen heights below 800 use a scale of 1, heights from 800 to 1200 use 1.5, and taller
        // screens use 2.
        if (Screen.height >= 800)
        {
            multiplier = 1.5f;
        }
        if (Screen.height > 1200)
        {
            multiplier = 2.0f;
        }

        // First destroy existing portraits
        for(int i=0; i<m_playerPortraits.Count; ++i)
        {
            Destroy(m_playerPortraits[i]);
        }
        m_playerPortraits.Clear();

        // This centres the row over the marker: three profiles at multiplier 1 give an offset of
        // 60 and x positions -60, 0 and 60.
        float xOffset = (profiles.Count - 1) * 30 * multiplier;

        for(int i=0; i<profiles.Count; ++i)
        {
            GameObject obj = (GameObject)Instantiate(prefab);
            obj.transform.parent = gameObject.transform;
            obj.transform.localPosition = new Vector3(-xOffset + i * 60 * multiplier, 60 * multiplier, 0);
            obj.transform.localScale = Vector3.one * multiplier;
            PlayerPortrait portrait = obj.GetComponent<PlayerPortrait>();
            portrait.setup(profiles[i].Image, profiles[i].Name);
            m_playerPortraits.Add(obj);
        }
    }

    // Change appearance based on unlocked status
    public virtual void RefreshAppearance()
    {
        // A gated level in the lite version stays clickable with the lite gate sprite and no
        // label. In the full version, a gated level that has not been reached shows the extra
        // disabled icon and cannot be clicked. One that has been reached but not unlocked shows
        // the gate icons and gate sprite and hides its stars. Markers that cannot be clicked keep
        // DisabledSpriteName.
        string sprite = DisabledSpriteName;
        bool isGated = (MapEntry.Category == LevelMapEntry.LevelCategory.Gated);
        bool showLabel = !isGated || (SavedGameState.FullVersion && ReachedThisLevel);
        bool showExtraDisabled = isGated && SavedGameState.FullVersion && !ReachedThisLevel;
        bool showDisabled = isGated && SavedGameState.FullVersion && ReachedThisLevel && !Unlocked;
        bool clickable = ReachedThisLevel || (isGated && !SavedGameState.FullVersion);
        bool showStars = !showDisabled;

        if (clickable)
        {
            if (!Unlocked)
            {
                if (SavedGameState.FullVersion)
                {
                    sprite = GateSpriteName;
                }
                else
                {
                    sprite = LiteGateSpriteName;
                }
            }
            else
            {
                sprite = EnabledSpriteName;
            }
        }

        GateIcons.SetActive(showDisabled);

        if (showStars)
        {
            ShowStars();
        }
        else
        {
            HideStars();
        }
        
        if (LevelLabel != null)
        {
            LevelLabel.gameObject.SetActive(showLabel);
        }
        
        if (DisabledExtraIcon != null)
        {
            DisabledExtraIcon.SetActive(showExtraDisabled);
        }
        
        UISprite sp = gameObject.GetComponent<UISprite>();
        if (sp != null)
        {
            sp.spriteName = sprite;
        }
        UIButton b = gameObject.GetComponent<UIButton>();
        if (b != null)
        {
            // A disabled UIButton stops reacting to taps, and normalSprite keeps its idle look in
            // step with the sprite.
            b.enabled = clickable;
            b.normalSprite = sprite;
        }
    }

}
