/*
 * Checks friend portraits on level markers and the star-total achievements reported at load.
 * Friend builds a profile with a new texture so picture identity can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests : SceneTest
{
    static FaceBookProfile Friend(string name, int level) => new FaceBookProfile { Name = name, Level = level, Image = new Texture() };

    static PlayerPortrait[] Row(LevelMarker marker) => marker.GetComponentsInChildren<PlayerPortrait>();

    [Fact]
    public void FriendsShowOnTheirLevels()
    {
        // Ann and Bob, both on level 2, appear under marker 1 in list order, the first at (-60,
        // 120, 0).
        List<FaceBookProfile> friends = new List<FaceBookProfile> { Friend("Ann", 2), Friend("Bob", 2), Friend("Cy", 4) };
        MapScene scene = Load(friends);
        PlayerPortrait[] row = Row(scene.Markers[1]);
        Assert.Equal(new[] { "Ann", "Bob" }, row.Select(p => p.NameLabel.text));
        Assert.Same(friends[0].Image, row[0].Picture.mainTexture);
        Assert.Equal(new Vector3(-60, 120, 0), row[0].transform.localPosition);

        friends.RemoveAt(0);
        // Refreshing re-reads the same list, so removing Ann drops her portrait.
        scene.Map.RefreshPortraits();
        Assert.Equal(new[] { "Bob" }, Row(scene.Markers[1]).Select(p => p.NameLabel.text));

        Host.Clear();
        // Loading without friends leaves every marker without portraits.
        Assert.Empty(Load().Markers.SelectMany(Row));
    }

    [Fact]
    public void PortraitsScaleWithTheScreenHeight()
    {
        MapScene scene = Load();
        LevelMarker marker = scene.Markers[0];
        foreach (int height in new[] { 799, 800, 1200, 1201 })
        {
            Screen.height = height;
            marker.AddPortraits(scene.Map.PlayerPortraitPrefab, new List<FaceBookProfile> { Friend("Ann", 1) });
            // 799 gives scale 1, 800 and 1200 give 1.5, 1201 gives 2; Single also shows each call
            // replaces the previous row.
            Assert.Equal(height < 800 ? 1 : height <= 1200 ? 1.5f : 2, Row(marker).Single().transform.localScale.x);
        }
    }

    [Fact]
    public void StarTotalsReportTheirAchievements()
    {
        foreach (int stars in new[] { 149, 150, 225, 300 })
        {
            Host.Clear();
            Stars(stars);
            Load();
            // All stars go to lvl1; stars / 75 - 1 reports count: 149 gives 0, 150 gives Star_50,
            // 225 adds Star_75, 300 adds Star_100.
            Assert.Equal(new[] { "Star_50 100", "Star_75 100", "Star_100 100" }.Take(stars / 75 - 1), Social.Reported);
        }
    }
}
