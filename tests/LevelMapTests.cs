/*
 * Checks the level map built from saved progress: marker sprites, stars, clickability, the star
 * counter, centring, background music, level choice, gates, the lite edition's last level and a
 * map replaced by a zipped patch. Stars writes per-level star preferences before Load reads them.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelMapTests : SceneTest
{
    static string Sprite(Component component) => component.GetComponent<UISprite>().spriteName;
    static bool Clickable(LevelMarker marker) => marker.GetComponent<UIButton>().enabled;

    [Fact]
    public void MapShowsTheSavedProgress()
    {
        // Stars 3, 1 and 0 total 4; the first three markers are enabled, gate1 shows the lite
        // gate, and the fifth marker is disabled and not clickable.
        Stars(3, 1, 0);
        PlayerPrefs.SetString("LastSelectedLevel", "lvl2");
        MapScene scene = Load();
        LevelMarker[] markers = scene.Markers;
        Assert.Equal(13, markers.Length);
        Assert.Equal("2", markers[1].LevelLabel.text);
        Assert.Equal(new[] { "LevelEnabled", "LevelEnabled", "LevelEnabled", "LevelLiteGate", "LevelDisabled" }, markers.Take(5).Select(Sprite));
        Assert.Equal(new[] { "Star", "NoStar", "NoStar" }, markers[1].StarLabels.Select(Sprite));
        Assert.False(Clickable(markers[4]));
        // A saved zero still marks lvl3 as played, while gate1 with no saved entry is not.
        Assert.True(markers[2].Played);
        Assert.False(markers[3].Played);
        Assert.Equal("4", scene.Map.StarCounterLabel.text);
        // The map is centred on marker 1, the saved "lvl2".
        Assert.Equal(markers[1].transform.localPosition.x, scene.Map.DummyCenter.localPosition.x);
        Assert.True(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ChoosingALevel()
    {
        Stars(2);
        MapScene scene = Load();
        // SelectLevel alone loads nothing; only TapLevel loads "Game", saves the choice and
        // removes the music object.
        scene.Map.SelectLevel(2);
        Assert.Null(Application.loadedLevelName);
        scene.TapLevel(2);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(2, SavedGameState.SelectedLevelNumber);
        Assert.Equal("lvl2", SavedGameState.LastSelectedLevel);
        Assert.Null(GameObject.Find("BackgroundMusic"));
    }

    [Fact]
    public void InfiniteAndLockedLevelsStayOnTheMap()
    {
        // Twelve levels at one star each total 12 stars, checked against the gate's 6 on the
        // popup.
        Stars(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
        MapScene scene = Load();
        BuyFullVersion(scene);
        // TapLevel(13) reports true but opens no unlock popup, while tapping gate1 opens it and
        // still loads nothing.
        Assert.True(scene.TapLevel(13));
        Assert.False(scene.Map.UnlockConfirmationPopup.gameObject.activeSelf);
        scene.TapLevel(4);
        Assert.Equal("12/6", scene.Map.UnlockConfirmationPopup.StarsRequirement.Label.text);
        Assert.Null(Application.loadedLevelName);
    }

    [Fact]
    public void MusicIsMadeOnceAndOnlyPlaysWhenOn()
    {
        // With music off, loading the map twice still leaves only one BackgroundMusic source, and
        // it stays silent.
        PlayerPrefs.SetInt("Audio.Music", 0);
        Load();
        Application.LoadLevel("LevelMap");
        Load();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.name == "BackgroundMusic");
        Assert.False(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheLiteEditionEndsAtTheEleventhLevel()
    {
        Stars(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
        // The cheat makes markers clickable up to the eleventh; the twelfth stays closed, and the
        // thirteenth is played but not unlocked until the full version is bought.
        CheatManager.setActive(Cheat.ANYLEVEL, true);
        MapScene scene = Load();
        LevelMarker[] markers = scene.Markers;
        Assert.True(Clickable(markers[10]));
        Assert.False(Clickable(markers[11]));
        Assert.True(markers[6].Unlocked);
        Assert.False(markers[12].Unlocked);
        Assert.True(markers[12].Played);

        BuyFullVersion(scene);
        Assert.True(Clickable(markers[11]));
        Assert.True(markers[12].Unlocked);
    }

    [Fact]
    public void AValidPatchReplacesTheMapAndBadLinesAreSkipped()
    {
        using (ZipArchive zip = ZipFile.Open(Path.Combine(Data, "patch.zip"), ZipArchiveMode.Create))
        using (StreamWriter map = new StreamWriter(zip.CreateEntry("level_map.txt").Open()))
        {
            // The header line and the short p2 line are skipped, leaving p1 and p3, whose "2/20"
            // gives NeedGems 20.
            map.Write("# LevelId,X,Y,Category,NeedStars/NeedGems\r\np1,0.1,0.1,Normal,0/0\r\np2,0.2\r\np3,0.3,0.3,Boss,2/20\r\n");
        }
        LevelMarker[] markers = Load().Markers;
        Assert.Equal(new[] { "p1", "p3" }, markers.Select(m => m.MapEntry.LevelId));
        Assert.Equal(20, markers[1].MapEntry.NeedGems);

        Host.Clear();
        // A file that is not a zip is ignored and the default 13-marker map loads.
        File.WriteAllText(Path.Combine(Data, "patch.zip"), "not a zip");
        Assert.Equal(13, Load().Markers.Length);
    }
}
