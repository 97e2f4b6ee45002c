// The engine's part of the start: builds in code what the level-map scene and the main menu hold
// (Unity's scenes and prefabs are not files here), brings it up as a scene load does, and taps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapScene
{
    /// <summary>
    /// One frame's length in seconds. SwimAll's limit of 60 / FrameTime gives 1800 frames, which is
    /// one minute at this rate.
    /// </summary>
    public const float FrameTime = 1f / 30;

    public LevelMapManager Map;
    public GameObject Shop, PaymentChooser;
    public UILabel[] Labels;
    public MainMenuAvatar[] Avatars;
    public Transform Stage;
    /// <summary>
    /// Load switches these roots on in the order they were added. That order is the order in which
    /// their behaviours get Awake and OnEnable.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// The object starts as an active root, then moves under its parent. Under an inactive root or
    /// under Prefabs, it is not active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj;
    }

    /// <summary>
    /// The component is added only after the object is parented. Under an inactive parent it
    /// therefore gets no Awake until that parent comes up.
    /// </summary>
    static T Make<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    // A root that stays inactive until the scene comes up.
    Transform Root(string name)
    {
        // Each root is switched off while it is still empty. Nothing added to it during Load wakes
        // early.
        roots.Add(new GameObject(name));
        roots.Last().SetActive(false);
        return roots.Last().transform;
    }

    // The friends are what the social login would fill in; without them there is no WebServiceManager.
    public static MapScene Load(string dataFolder, List<FaceBookProfile> friends)
    {
        // The data folder is set before anything reads PlayerPrefs. PlayerPrefs reloads its values
        // whenever this folder changes.
        Application.persistentDataPath = dataFolder;
        MapScene scene = new MapScene();
        // Prefabs is never put in roots, so it stays inactive and its components never wake. A
        // clone made from one of them with Instantiate has no parent and is active, so the clone
        // does wake.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        LocalisedFontManager fonts = scene.Root("LocalisedFontManager").gameObject.AddComponent<LocalisedFontManager>();
        fonts.DefaultFont = Make<UIFont>("Font default", prefabs);
        // One font per language, "en" and "ru", plus the default font above. All of them sit under
        // the inactive Prefabs.
        fonts.LanguageFonts = new[] { "en", "ru" }.Select(language => new LocalisedFontManager.FontMapping {
            language = language, font = Make<UIFont>("Font " + language, prefabs) }).ToArray();
        scene.Root("InitLocalisation").gameObject.AddComponent<InitLocalisation>();
        scene.Root("Camera").gameObject.AddComponent<Camera>().transform.localPosition = new Vector3(0, 1, -10);
        // Registering the object here makes Resources.Load("BackgroundMusic") return this object.
        Resources.Prefabs["BackgroundMusic"] = Make<AudioSource>("BackgroundMusic", prefabs).gameObject;
        if (friends != null)
        {
            scene.Root("WebServiceManager").gameObject.AddComponent<FacebookManager>().Friends = friends;
        }
        // SocialSyncManager sets its static instance in Awake. That happens only when this root
        // comes up at the end of Load.
        scene.Root("SocialSyncManager").gameObject.AddComponent<SocialSyncManager>();

        Transform ui = scene.Root("UI Root");
        LevelMapManager map = scene.Map = Make<LevelMapManager>("LevelMapManager", ui);
        map.ScrollView = Make<UIScrollView>("ScrollView", ui);
        UIWidget levels = Make<UIWidget>("Levels", map.ScrollView.transform);
        levels.width = 2000;
        levels.height = 4000;
        levels.gameObject.AddComponent<UICenterOnChild>();
        levels.gameObject.AddComponent<Zoomer>();
        map.LevelsContainer = levels.transform;
        map.DummyCenter = Make("DummyCenter", levels.transform).transform;
        // Level and infinite-runner markers get sprite stars. Boss markers get label stars.
        map.LevelButtonPrefab = Marker("LevelButton", prefabs, true);
        map.BossButtonPrefab = Marker("BossButton", prefabs, false);
        map.InfiniteRunnerButtonPrefab = Marker("InfiniteRunnerButton", prefabs, true);
        // The portrait is built as a prefab with a picture and a name child. PrintMap later finds
        // copies of it under markers.
        PlayerPortrait portrait = Make<PlayerPortrait>("PlayerPortrait", prefabs);
        portrait.Picture = Make<UITexture>("Picture", portrait.transform);
        portrait.NameLabel = Make<UILabel>("Name", portrait.transform);
        map.PlayerPortraitPrefab = portrait.gameObject;

        LevelUnlockPopup popup = map.UnlockConfirmationPopup = Make<LevelUnlockPopup>("UnlockPopup", ui);
        popup.gameObject.AddComponent<UISprite>();
        popup.EverythingReadyUI = Make("EverythingReady", popup.transform);
        popup.BitsMissingUI = Make("BitsMissing", popup.transform);
        // Each popup view gets its own child named "Gems". Program reads it with FindChild from
        // whichever view is active.
        Make<UILabel>("Gems", popup.EverythingReadyUI.transform);
        Make<UILabel>("Gems", popup.BitsMissingUI.transform);
        popup.StarsRequirement = Requirement("Stars", popup.transform);
        popup.GemsRequirement = Requirement("GemsHeld", popup.transform);
        map.UnlockCelebration = Make("UnlockCelebration", ui);
        map.LiteUnlockPopup = Make<LiteUnlockPanel>("LiteUnlockPanel", ui);
        map.LiteUnlockPopup.PriceLabel = Make<UILabel>("Price", map.LiteUnlockPopup.transform);
        // These objects are switched off on their own flag, so activating UI Root leaves them
        // inactive. Their Awake waits until they are shown.
        foreach (GameObject hidden in new[] { popup.gameObject, map.UnlockCelebration, map.LiteUnlockPopup.gameObject })
        {
            hidden.SetActive(false);
        }
        // The store item uses the panel's own ProductId, so a lookup by that id finds it with the
        // fixed price string.
        Unibiller.StoreItems.Add(new PurchasableItem { Id = map.LiteUnlockPopup.ProductId, localizedPriceString = "$2.99" });
        // ShopPanel hides itself in Awake once UI Root is activated.
        scene.Shop = Make<ShopPanel>("ShopPanel", ui).gameObject;
        map.StarCounterLabel = Make<UILabel>("StarCounter", ui);
        // Each label object carries LocalizeFont first and then UILabel. Labels keeps the UILabel
        // components, which are named by their objects.
        scene.Labels = new[] { "Title", "PlayButton" }.Select(name => Make<LocalizeFont>(name, ui).gameObject.AddComponent<UILabel>()).ToArray();
        // The chain under UI Root is MainMenuUI, then FairyCashPrice, then imgChoosePayment. Only
        // the innermost object is switched off.
        scene.PaymentChooser = Make("imgChoosePayment", Make("FairyCashPrice", Make("MainMenuUI", ui).transform).transform);
        scene.PaymentChooser.SetActive(false);

        MenuAvatarSelecter selecter = Make<MenuAvatarSelecter>("MenuAvatarSelecter", scene.Root("Avatars"));
        // Stage sits at the local origin of a selecter that is itself at the origin. Since
        // positions here are sums of local ones, Stage.position is (0, 0, 0).
        selecter.Stage = scene.Stage = Make("Stage", selecter.transform).transform;
        selecter.Avatars = scene.Avatars = System.Enum.GetValues(typeof(WinxFairy)).Cast<WinxFairy>().Select(fairy => {
            MainMenuAvatar avatar = Make<MainMenuAvatar>(fairy.ToString(), selecter.transform);
            // x is -3 + 3 × the enum's value. Coral gets -3, Pearl 0 and Kelp 3, all at z = 6.
            avatar.transform.localPosition = new Vector3(-3 + 3 * (int)fairy, 0, 6);
            avatar.WhoAmI = fairy;
            avatar.Selecter = selecter;
            avatar.IdleSound = avatar.gameObject.AddComponent<AudioSource>();
            avatar.gameObject.AddComponent<Animator>();
            Make<ParticleSystem>(fairy + "_Aura_ParticleClump", avatar.transform);
            return avatar;
        }).ToArray();

        // The scene comes up, the fonts and the language first, and its first frame runs.
        scene.roots.ForEach(root => root.SetActive(true));
        // In this first frame Start runs for every enabled behaviour. MenuAvatarSelecter.Start
        // sends Avatars[0] swimming to the Stage.
        Host.RunFrame(FrameTime);
        return scene;
    }

    static UnlockRequirement Requirement(string name, Transform parent)
    {
        UnlockRequirement requirement = Make<UnlockRequirement>(name, parent);
        requirement.Label = requirement.gameObject.AddComponent<UILabel>();
        // Green when the need is met and red when it is missing. Program's Shown compares the
        // label colour against MetColour.
        requirement.MetColour = new Color(0, 1, 0);
        requirement.MissingColour = new Color(1, 0, 0);
        return requirement;
    }

    // A marker prefab with a number label, gate icons and three star slots, sprites or labels.
    static GameObject Marker(string name, Transform prefabs, bool spriteStars)
    {
        LevelMarker marker = Make<LevelMarker>(name, prefabs);
        marker.gameObject.AddComponent<UISprite>();
        marker.gameObject.AddComponent<UIButton>();
        marker.DisabledSpriteName = "LevelDisabled";
        marker.EnabledSpriteName = "LevelEnabled";
        marker.GateSpriteName = "LevelGate";
        marker.LiteGateSpriteName = "LevelLiteGate";
        marker.LevelLabel = Make<UILabel>("Number", marker.transform);
        marker.GateIcons = Make("GateIcons", marker.transform);
        marker.DisabledExtraIcon = Make("DisabledExtraIcon", marker.transform);
        // Exactly three slots are made, named Star0 to Star2. Each becomes either a UILabel star
        // or a UISprite star, depending on spriteStars.
        marker.StarLabels = Enumerable.Range(0, 3).Select(i => {
            GameObject slot = Make("Star" + i, marker.transform);
            if (!spriteStars)
            {
                slot.AddComponent<UILabel>();
                LevelMarkerStarLabel label = slot.AddComponent<LevelMarkerStarLabel>();
                label.StarColour = new Color(1, 1, 0);
                // The cast gives both lambda branches the base type LevelMarkerStar, so Select can
                // infer one element type.
                return (LevelMarkerStar)label;
            }
            slot.AddComponent<UISprite>();
            LevelMarkerStarSprite sprite = slot.AddComponent<LevelMarkerStarSprite>();
            sprite.StarSpriteName = "Star";
            sprite.NoStarSpriteName = "NoStar";
            return sprite;
        }).ToArray();
        return marker.gameObject;
    }

    // The map's markers in level order; none once another scene has loaded.
    public LevelMarker[] Markers =>
        Map ? Map.LevelsContainer.GetComponentsInChildren<LevelMarker>().OrderBy(m => m.LevelNum).ToArray() : new LevelMarker[0];

    // A tap reaches a marker only while its button is enabled. number is one-based.
    public bool TapLevel(int number)
    {
        // A number of 0, or one above the marker count, throws IndexOutOfRangeException.
        LevelMarker marker = Markers[number - 1];
        if (marker.GetComponent<UIButton>().enabled)
        {
            marker.OnLevelSelected();
        }
        // The button state is read again after the tap. The result is what the button shows once
        // OnLevelSelected has run.
        return marker.GetComponent<UIButton>().enabled;
    }

    // Opens the lite unlock panel and, when it stays open, taps its Unlock button.
    public void Unlock()
    {
        Map.LiteUnlockPopup.Open();
        // Open may leave the panel inactive. The purchase is started only if the panel is still
        // active after Open.
        if (Map.LiteUnlockPopup.gameObject.activeSelf)
        {
            Map.LiteUnlockPopup.InitiatePurchase();
        }
    }

    /// <summary>
    /// Positions are compared exactly. The result is null while no active avatar stands exactly at
    /// the Stage position.
    /// </summary>
    public MainMenuAvatar OnStage => Avatars.FirstOrDefault(a => a.gameObject.activeSelf && a.transform.position.Equals(Stage.position));

    // Runs frames while an avatar is out swimming, a minute at most.
    public void SwimAll()
    {
        // The loop stops as soon as no active avatar is away from the Stage, or after 1800 frames.
        for (int i = 0; i < 60 / FrameTime && Avatars.Any(a => a.gameObject.activeSelf && !a.transform.position.Equals(Stage.position)); i++)
        {
            Host.RunFrame(FrameTime);
        }
    }
}
