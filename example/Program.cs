// The start: loads the map scene on the player's data folder, prints the map, then applies each tap
// given on the command line and prints what follows it. See the README for its arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The list is edited in place: Option removes each option and its value, so only the taps
        // are left.
        List<string> taps = args.ToList();
        // Without --data the folder is "data". friend is declared here for the loop below.
        string data = Option(taps, "--data") ?? "data", friend;
        List<FaceBookProfile> friends = null;
        // Every --friend pair is taken out in turn, until Option returns null.
        while ((friend = Option(taps, "--friend")) != null)
        {
            // The value has the form name:level. For example "x:3" gives Name "x", Level 3 and a
            // texture named "x.png". A value without a colon throws IndexOutOfRangeException, and
            // a non-numeric level throws FormatException.
            string name = friend.Split(':')[0];
            // friends stays null when no --friend is given. Load then builds no FacebookManager.
            friends = friends ?? new List<FaceBookProfile>();
            friends.Add(new FaceBookProfile { Name = name, Level = int.Parse(friend.Split(':')[1]), Image = new Texture { name = name + ".png" } });
        }

        MapScene scene = MapScene.Load(data, friends);
        // The avatars swim first, so the first avatar is on stage when the map is printed.
        scene.SwimAll();
        PrintMap(scene);
        LevelUnlockPopup popup = scene.Map.UnlockConfirmationPopup;
        foreach (string tap in taps)
        {
            Console.WriteLine("\n> " + tap);
            int number;
            // A tap that is not a number stops at TryParse and never calls TapLevel. A number that
            // TapLevel accepts matches none of the later branches.
            if (int.TryParse(tap, out number) && !scene.TapLevel(number))
            {
                Console.WriteLine("level " + number + " is not clickable");
            }
            else if ((tap == "yes" || tap == "no") && popup.gameObject.activeSelf)
            {
                (tap == "yes" ? (Action)popup.Confirm : popup.Cancel)();
            }
            else if (tap == "unlock")
            {
                scene.Unlock();
            }
            else if (tap == "fairy")
            {
                scene.OnStage.OnTapped();
                scene.SwimAll();
            }
            // One frame runs after every tap, so Update reactions to it take effect before
            // printing.
            Host.RunFrame(MapScene.FrameTime);
            // loadedLevelName is set only by LoadLevel. After a load the program prints the
            // outcome and stops, skipping any remaining taps.
            if (Application.loadedLevelName != null)
            {
                Console.WriteLine("loaded {0}: level {1} ({2}), music {3}", Application.loadedLevelName, SavedGameState.SelectedLevelNumber,
                    SavedGameState.LastSelectedLevel, GameObject.Find("BackgroundMusic") ? "on" : "destroyed");
                return;
            }
            if (popup.gameObject.activeSelf)
            {
                // The active view is used if there is one. Otherwise it falls back to
                // BitsMissingUI.
                GameObject view = popup.EverythingReadyUI.activeSelf ? popup.EverythingReadyUI : popup.BitsMissingUI;
                Console.WriteLine("unlock popup {0}: stars {1}, gems {2}, {3} gems {4}", popup.GetComponent<UISprite>().spriteName,
                    Shown(popup.StarsRequirement), Shown(popup.GemsRequirement), view.name, view.transform.FindChild("Gems").GetComponent<UILabel>().text);
            }
            if (scene.Map.LiteUnlockPopup.gameObject.activeSelf)
            {
                Console.WriteLine("lite unlock panel: " + scene.Map.LiteUnlockPopup.PriceLabel.text);
            }
            Console.WriteLine("shop " + (scene.Shop.activeSelf ? "open" : "closed") + ", celebration " + (scene.Map.UnlockCelebration.activeSelf ? "on" : "off"));
            // The map is printed again only after taps that can change it.
            if (tap == "yes" || tap == "unlock" || tap == "fairy")
            {
                PrintMap(scene);
            }
        }
    }

    // Takes an option and its value out of the arguments.
    static string Option(List<string> args, string name)
    {
        // An absent option gives at = -1, so value is null and RemoveRange(0, 0) removes nothing.
        // For ["3", "--data", "d", "yes"], at is 1, value is "d", and the list becomes ["3",
        // "yes"]. An option given last, with no value after it, throws
        // ArgumentOutOfRangeException.
        int at = args.IndexOf(name);
        string value = at < 0 ? null : args[at + 1];
        args.RemoveRange(System.Math.Max(at, 0), at < 0 ? 0 : 2);
        return value;
    }

    static string Shown(UnlockRequirement requirement) =>
        requirement.Label.text + (requirement.Label.color.Equals(requirement.MetColour) ? " (met)" : " (missing)");

    /// <summary>
    /// An inactive slot prints as a space. A sprite slot counts as a star when its sprite is
    /// "Star". A label slot counts as a star when its colour's red channel is 1.
    /// </summary>
    static string Star(LevelMarkerStar star) => !star.gameObject.activeSelf ? " " :
        (star is LevelMarkerStarSprite ? star.GetComponent<UISprite>().spriteName == "Star" : star.GetComponent<UILabel>().color.r == 1) ? "*" : "-";

    static void PrintMap(MapScene scene)
    {
        Console.WriteLine((SavedGameState.FullVersion ? "full version" : "lite edition") + ", gems " + SavedGameState.Balance);
        foreach (LevelMarker marker in scene.Markers)
        {
            // The columns are the number, id, category, sprite, clickability, the three star
            // marks, gate icons, and any friend portraits under the marker.
            Console.WriteLine("{0,3} {1,-8} {2,-8} {3,-14} {4,-13} stars {5}{6}{7}", marker.LevelLabel.text, marker.MapEntry.LevelId,
                marker.MapEntry.Category, marker.GetComponent<UISprite>().spriteName,
                marker.GetComponent<UIButton>().enabled ? "clickable" : "not clickable", string.Concat(marker.StarLabels.Select(Star)),
                marker.GateIcons.activeSelf ? " gate icons" : "", string.Concat(marker.GetComponentsInChildren<PlayerPortrait>().Select(p =>
                    " friend " + p.NameLabel.text + " (" + p.Picture.mainTexture.name + ")")));
        }
        Console.WriteLine("stars: {0}, music {1}, centred on {2} for {3}", scene.Map.StarCounterLabel.text,
            GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying ? "playing" : "off",
            scene.Map.LevelsContainer.GetComponent<UICenterOnChild>().centeredObject.transform.localPosition, SavedGameState.LastSelectedLevel);
        Console.WriteLine("language: " + Localization.language + ", fonts " + string.Join(", ", scene.Labels.Select(l => l.name + " " + l.ambigiousFont.name)));
        Console.WriteLine("achievements: " + string.Join(", ", Social.Reported));
        MainMenuAvatar avatar = scene.OnStage;
        Console.WriteLine("on stage: {0}, idle {1}", avatar.WhoAmI, avatar.GetComponent<Animator>().GetBool("Idle"));
    }
}
