/*
 * Builds the scrollable level map. Start sizes the map to the screen, reads the level list, spawns
 * one marker per entry and centres the view, in that order, because centring indexes the markers
 * and spawning reads the parsed levels. The levels and markers lists stay index-aligned.
 * maxPlayedLevelIndex and totalStars, computed while spawning, drive the lock rules in
 * SelectLevel. Selecting a locked level opens the unlock popup, and its answer returns through
 * OnUnlockResponse, which spends gems and refreshes every marker.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System;

public class LevelMapManager : MonoBehaviour
{
    const string DEFAULT_LEVEL_MAP_FILENAME = "level_map.txt";

    public UIScrollView ScrollView;
    public Transform LevelsContainer;
    public GameObject LevelButtonPrefab;
    public GameObject InfiniteRunnerButtonPrefab;
    public GameObject BossButtonPrefab;
    public GameObject PlayerPortraitPrefab;
    public Transform DummyCenter;
    public LevelUnlockPopup UnlockConfirmationPopup;
    public GameObject UnlockCelebration;
    public LiteUnlockPanel LiteUnlockPopup;
    public UILabel StarCounterLabel;
    public string LevelMapFileName = DEFAULT_LEVEL_MAP_FILENAME;
	public float ScreenRelativeMapScale = 2f;
    public Vector2 MapOffset = new Vector2(0,0);
    /// <summary>
    /// Local units per grid unit, set in Start to Screen.width times ScreenRelativeMapScale; for
    /// example, 1080 pixels times 2 gives 2160.
    /// </summary>
    private float MapScale;

    /// <summary>
    /// The marker whose unlock popup is currently open, read back by OnUnlockResponse when the
    /// player answers.
    /// </summary>
    private LevelMarker LevelMarkerToUnlock;

    // Metadata from the map file
    private List<LevelMapEntry> levels;
    // Spawned markers corresponding to the levels list
    private List<LevelMarker> markers;

    // For determining unlock state
    private int maxPlayedLevelIndex;
    private int totalStars;

    void Start()
    {
		// Set the map scale and offset depending on the screen resolution
		MapScale = Screen.width * ScreenRelativeMapScale;
        UIWidget levelmapwidget = LevelsContainer.GetComponent<UIWidget>();
        // Replaces any inspector value with minus half the container size, so grid (0,0) lands at
        // the widget's lower-left corner when its pivot is centred; a 2000x4000 widget gives
        // (-1000,-2000).
        MapOffset = new Vector2(levelmapwidget.width, levelmapwidget.height) * -0.5f;
       
        ParseMapFile();
        InstantiateMarkers();
		CentreSelectedLevel();
        if (UnlockConfirmationPopup != null)
        {
            UnlockConfirmationPopup.OnConfirmEvent += OnUnlockResponse;
        }
        
        // Here we attempt to embody singleton behaviour for the music manager
        // Ideally this should be a singleton GameObject but ...
        GameObject bg = GameObject.Find("BackgroundMusic");
        // The object is named and kept across scene loads, so returning to this scene finds it and
        // does not spawn a second copy; SelectLevel destroys it before loading Game.
        if (bg == null)
        {
            bg = (GameObject) Instantiate(Resources.Load<GameObject>("BackgroundMusic"));
            bg.name = "BackgroundMusic";
            if (AudioManager.MusicOn) {
                bg.GetComponent<AudioSource>().Play();
            }
        }
		
		// Setup dragged finished call
		if (ScrollView != null) {
            ScrollView.onDragFinished = null;
		}
        
        DontDestroyOnLoad(bg);
    }
    
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static event from calling a
        // disabled or destroyed manager.
        SavedGameState.UnlockedFullVersion += RefreshAllMarkers;
    }
    
    void OnDisable()
    {
        SavedGameState.UnlockedFullVersion -= RefreshAllMarkers;
    }
    
    /// <summary>
    /// levelNum is a zero-based index into levels and markers. A level more than one past the
    /// furthest played index is refused unless the ANYLEVEL cheat is on or specialLevel is set;
    /// with maxPlayedLevelIndex 4, indices 0 to 5 are selectable.
    /// </summary>
    public void SelectLevel(int levelNum, bool specialLevel=false)
    {
        bool alwaysUnlocked = CheatManager.isActive(Cheat.ANYLEVEL);
        // Centres on the saved LastSelectedLevel, not on the tapped marker.
        CentreSelectedLevel();
        
        string levelId = levels[levelNum].LevelId;
        LevelMarker marker = markers[levelNum];
        
        if (levelNum > maxPlayedLevelIndex + 1 && !alwaysUnlocked && !specialLevel)
        {
            Common.logDebug("Not unlocked yet: " + levelId);
            return;
        }

        // return early on for infinite markers since there's no info in the marker modal besides a launch button
        if (marker.MapEntry.Category == LevelMapEntry.LevelCategory.Infinite)
        {
            return;
        }

        if (!marker.Unlocked)
        {
            // With the cheat off, any marker that is not unlocked opens the popup; with the cheat
            // on, the popup appears only in the lite version.
            if (!alwaysUnlocked || !SavedGameState.FullVersion)
            {
                // Need to confirm unlock
                LevelMarkerToUnlock = marker;
                UnlockConfirmationPopup.Open(marker.MapEntry.NeedStars, totalStars, marker.MapEntry.NeedGems);
                return;
            }
        }

        Common.logDebug("Now play: " + levelId + " (" + (levelNum + 1) + ")");
        // Stored one-based, while the saved LevelId identifies the level independently of its
        // position.
        SavedGameState.SelectedLevelNumber = levelNum + 1;
        SavedGameState.LastSelectedLevel = levelId;
        GameObject bg = GameObject.Find("BackgroundMusic");
        if (bg != null) {
            Destroy(bg);
        }
        
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// A declined popup does nothing. The price is NeedGems, doubled when stars are short, matching
    /// the figure the popup showed: NeedGems 50, NeedStars 30 and 20 stars give 100. If the balance
    /// is too low or the game is the lite version, the shop opens instead of spending.
    /// </summary>
    void OnUnlockResponse(bool confirmed)
    {
        if (confirmed)
        {
            int price = LevelMarkerToUnlock.MapEntry.NeedGems;
            if (LevelMarkerToUnlock.MapEntry.NeedStars > totalStars)
            {
                price *= 2;
            }
            if (price > SavedGameState.Balance || !SavedGameState.FullVersion)
            {
                // They can't afford it yet
                ShopPanel.SetShopActive(true);
                return;
            }
            bool unlocked = SavedGameState.UnlockLevel(
                LevelMarkerToUnlock.MapEntry.LevelId, price);
            if (unlocked)
            {
                Common.logDebug("Unlocked " + LevelMarkerToUnlock.MapEntry.LevelId);
                RefreshAllMarkers();
                if (UnlockCelebration != null)
                {
                    // Turning the object off and then on restarts its enable-time effects even
                    // when it was already active.
                    UnlockCelebration.SetActive(false);
                    UnlockCelebration.SetActive(true);
                }
            }
            else
            {
                Debug.LogError("Level " + LevelMarkerToUnlock.MapEntry.LevelId + " not unlocked for " + price);
            }
        }
    }

    /// <summary>
    /// Splits the text on newline characters only and skips empty lines and lines starting with #.
    /// Any line that does not have exactly five comma-separated fields is logged and dropped. Each
    /// accepted line's position among accepted lines becomes its level index.
    /// </summary>
    void ParseMapFile()
    {
        levels = new List<LevelMapEntry>();
        string[] lines;
        
        if (Patcher.IsPatched && Patcher.IsPatchValid)
        {
            MemoryStream map = Patcher.getPatchedFileStream(DEFAULT_LEVEL_MAP_FILENAME);
            string text = Encoding.UTF8.GetString(map.ToArray());
            lines = text.Split('\n');
        }
        else
        {
            // Resources.Load takes a path without an extension, so a name such as level_map.txt is
            // reduced to level_map.
            TextAsset mapfile = Resources.Load<TextAsset>(Path.ChangeExtension(LevelMapFileName, null));
            lines = mapfile.ToString().Split('\n');
        }
        
        foreach(string line in lines)
        {
            if (line.StartsWith("#") || line.Length == 0) {
                continue;
            }
            string[] fields = line.Split(',');
            if (fields.Length != 5) {
                Debug.LogWarning("ParseMapFile invalid line: " + line);
            }
            else {
                levels.Add(new LevelMapEntry(fields));
            }
        }
    }

    private void InstantiateMarkers()
    {
        // A value of -1 means nothing has been played, so the +1 rule in SelectLevel allows only
        // index 0.
        maxPlayedLevelIndex = -1;
        markers = new List<LevelMarker>();
        LevelMarker prev = null;
        totalStars = 0;

        FacebookManager facebookManager = null;
        GameObject wsObject = GameObject.Find("WebServiceManager");
        if (wsObject != null) {
            facebookManager = wsObject.GetComponent<FacebookManager>();
        }
        
        for (int i = 0; i < levels.Count; ++i)
        {
            LevelMapEntry entry = levels[i];
            GameObject obj;
            if (entry.Category == LevelMapEntry.LevelCategory.Infinite) {
                obj = Place(InfiniteRunnerButtonPrefab, entry.Position, -0.1f);
            }
            else if (entry.Category == LevelMapEntry.LevelCategory.Boss) {
                obj = Place(BossButtonPrefab, entry.Position, -0.1f);
            }
            else {
                obj = Place(LevelButtonPrefab, entry.Position, -0.1f);
            }
            
            // Automatically allow drags to bubble to the scroll view whenever
            // the button is touched
            UIDragScrollView drag = obj.AddComponent<UIDragScrollView>();
            drag.scrollView = ScrollView;
            
            // Refresh state of marker
            LevelMarker marker = obj.GetComponent<LevelMarker>();
            markers.Add(marker);
            marker.MapManager = this;
            // Passing the previous marker lets each marker check whether the level before it was
            // played.
            marker.SetLevel(i, entry, prev);
            int numStars = SavedGameState.GetNumStarsForLevel(entry.LevelId);
            // A negative count means the level was never played, because Played treats any value
            // of 0 or more as played, so only positive counts add to the total.
            if (numStars > 0) {
                totalStars += numStars;
            }
            // Entries are visited in order, so this ends as the highest played index even when
            // earlier levels were skipped.
            if (marker.Played) {
                maxPlayedLevelIndex = i;
            }

            prev = marker;

            if(facebookManager != null)
            {
                // Profile lists are requested by one-based level number.
                List<FaceBookProfile> profiles = facebookManager.getPlayerList(i+1);
                marker.AddPortraits(PlayerPortraitPrefab, profiles);
            }
        }

        if(SocialSyncManager.instance != null)
        {
            // These are checked every time the markers are built, at totals of 150, 225 and 300
            // stars.
            GiveAchievementForStars(Abyss.Achievement.Star_50, 150);
            GiveAchievementForStars(Abyss.Achievement.Star_75, 225);
            GiveAchievementForStars(Abyss.Achievement.Star_100, 300);
        }

        if (StarCounterLabel != null)
        {
            StarCounterLabel.text = totalStars.ToString();
        }
    }
    
    // Call this whenever the full version has been unlocked
    private void RefreshAllMarkers()
    {
        foreach (LevelMarker marker in markers)
        {
            marker.RefreshAppearance();
        }
    }

    /// <summary>
    /// Can be called repeatedly, because AddPortraits destroys a marker's earlier portraits before
    /// adding new ones.
    /// </summary>
    public void RefreshPortraits()
    {
        FacebookManager facebookManager = null;
        GameObject wsObject = GameObject.Find("WebServiceManager");
        if (wsObject != null)
        {
            facebookManager = wsObject.GetComponent<FacebookManager>();
        }

        if (facebookManager != null)
        {
            for (int i = 0; i < markers.Count; ++i)
            {
                List<FaceBookProfile> profiles = facebookManager.getPlayerList(i + 1);
                markers[i].AddPortraits(PlayerPortraitPrefab, profiles);
            }
        }
    }

    private void GiveAchievementForStars(Abyss.Achievement achievement, int numStars)
    {
        if (totalStars >= numStars)
        {
            SocialSyncManager.instance.GiveAchievement(achievement);
        }
    }

    private Vector2 LocalCoords(Vector2 gridCoords)
    {
        // With MapScale 2160 and offset (-1000,-2000), grid (0.5,0.25) maps to (80,-1460).
        return gridCoords * MapScale + MapOffset;
    }

    private GameObject Place(GameObject prefab, Vector2 gridCoords, float z, float rz = 0)
    {
        GameObject obj = Instantiate(prefab) as GameObject;
        Vector2 local = LocalCoords(gridCoords);
        obj.transform.parent = LevelsContainer;
        obj.transform.localPosition = new Vector3(local.x, local.y, z);
        // Assigning parent keeps the world transform, so local scale and rotation are reset
        // afterwards.
        obj.transform.localScale = Vector3.one;
        obj.transform.localEulerAngles = new Vector3(0, 0, rz);
        return obj;
    }
	
	private void CentreSelectedLevel()
	{
		// Index 0 is used when LastSelectedLevel matches no entry.
		int index = 0;
		for (int i = 0; i < levels.Count; i++ ) {
			if (levels[i].LevelId == SavedGameState.LastSelectedLevel) {
				index = i;
				break;
			}
		}
		Zoomer zoomer = LevelsContainer.GetComponent<Zoomer>();
		if (zoomer != null) {
			// The Zoomer stays off while the view animates and is switched back on by
			// ResetScrollViewWithinBounds through onFinished.
			zoomer.enabled = false;
		}

        UICenterOnChild centerer = LevelsContainer.GetComponent<UICenterOnChild>();

        if (centerer != null)
        {
            Transform target = markers[index].transform;
            // These bounds keep the centring target at least half a screen inside the map edges.
            // With MapOffset.x -1000 and a 1080-wide screen, originMaxX is -460, so x is clamped
            // to between -460 and 460.
            float originMinY = MapOffset.y + (Screen.height * 0.5f);
            float originMaxX = MapOffset.x + (Screen.width * 0.5f);
            DummyCenter.localPosition = new Vector3(
                Mathf.Clamp(target.localPosition.x, originMaxX, -originMaxX),
                Mathf.Clamp(target.localPosition.y, originMinY, -originMinY),
                target.localPosition.z);
            // The callback is assigned before CenterOn so it is in place when the move finishes.
            centerer.onFinished = ResetScrollViewWithinBounds;
            centerer.CenterOn(DummyCenter);

        }
        else
        {
            Debug.LogError("no centerer");
        }
	}
	
	private void ResetScrollViewWithinBounds()
	{
		if (ScrollView) {
			
			ScrollView.UpdateScrollbars(true);
			ScrollView.RestrictWithinBounds(true, true, true);
		}
		Zoomer zoomer = LevelsContainer.GetComponent<Zoomer>();
		if (zoomer != null) {
			zoomer.enabled = true;
		}
	}

}
