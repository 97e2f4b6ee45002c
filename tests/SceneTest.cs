/*
 * Base for every scene test: xUnit builds a new instance per test, so the constructor resets
 * shared state and makes a private data folder, and Dispose deletes it. Parallel runs are turned
 * off because tests share static state such as Host, Unibiller, CheatManager and the current
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a clean slate: no objects, an empty data folder, nothing bought, no cheat.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// The GUID gives each test instance its own folder, so patch files never leak between tests.
    /// </summary>
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "mapscene-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Host.Clear();
        Unibiller.Clear();
        CheatManager.setActive(Cheat.ANYLEVEL, false);
        // A height of 1280 puts portraits in the largest scale band, above 1200.
        Screen.height = 1280;
        Directory.CreateDirectory(Data);
        Application.persistentDataPath = Data;
        // A fixed culture gives the language tests a known starting point.
        CultureInfo.CurrentCulture = new CultureInfo("en-GB");
    }

    protected MapScene Load(List<FaceBookProfile> friends = null)
    {
        MapScene scene = MapScene.Load(Data, friends);
        // Finishing the opening swims here lets each test start from a settled stage.
        scene.SwimAll();
        return scene;
    }

    protected static void Stars(params int[] stars)
    {
        // Value i goes to ids[i], so gate1 is level 4 and boss1 level 7; at most twelve values
        // fit.
        string[] ids = { "lvl1", "lvl2", "lvl3", "gate1", "lvl5", "lvl6", "boss1", "lvl8", "lvl9", "gate2", "lvl11", "lvl12" };
        for (int i = 0; i < stars.Length; i++)
        {
            PlayerPrefs.SetInt("Stars." + ids[i], stars[i]);
        }
    }

    // Only a test's own call makes the billing stand-in pay.
    protected static void BuyFullVersion(MapScene scene)
    {
        // Unlock grants the full version only while PaysForPurchases is true.
        Unibiller.PaysForPurchases = true;
        scene.Unlock();
    }

    public void Dispose()
    {
        // The recursive delete also removes any patch.zip a test wrote.
        Directory.Delete(Data, true);
    }
}
