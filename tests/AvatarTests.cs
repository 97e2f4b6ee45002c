/*
 * Exercises the main-menu avatars on the map scene: tapping the avatar on stage swims the next one
 * in, taps are dropped in some states, and a swim's length and end point follow its distance and
 * speed. Each test loads through the base class, which has already finished the opening swims,
 * then advances time with Host.RunFrame for single frames or scene.SwimAll to finish swims.
 */
using UnityEngine;
using Xunit;

public class AvatarTests : SceneTest
{
    /// <summary>
    /// The true argument includes inactive children, so the aura's particle system is found even
    /// while hidden, and its own active flag is what gets reported.
    /// </summary>
    static bool Aura(MainMenuAvatar avatar) => avatar.GetComponentsInChildren<ParticleSystem>(true)[0].gameObject.activeSelf;

    [Fact]
    public void TappingTheAvatarOnStageBringsTheNext()
    {
        // The preference is written before Load so the scene reads it while it is built.
        PlayerPrefs.SetInt("Fairy.Pearl", 1);
        MapScene scene = Load();
        MainMenuAvatar coral = scene.Avatars[0], pearl = scene.Avatars[1];
        Assert.Same(coral, scene.OnStage);
        Assert.False(Aura(coral));
        // The tap only starts the swim, so SwimAll has to run it to the end before anything is
        // checked.
        coral.OnTapped();
        scene.SwimAll();
        Assert.True(Aura(pearl));

        Assert.Same(pearl, scene.OnStage);
        Assert.False(coral.gameObject.activeSelf);
        // The avatar that left the stage is hidden and parked at (-3, 0, 6).
        Assert.Equal(new Vector3(-3, 0, 6), coral.transform.position);
        Assert.True(pearl.GetComponent<Animator>().GetBool("Idle"));
        Assert.Equal(180, pearl.transform.localEulerAngles.y);
        Assert.True(pearl.IdleSound.isPlaying);
    }

    [Fact]
    public void TapsAreIgnoredWhileLockedSwimmingOrPaying()
    {
        MapScene scene = Load();
        MainMenuAvatar coral = scene.Avatars[0];
        // Neither the tap while Locked nor the one while the payment chooser is shown may move
        // coral off stage.
        coral.Locked = true;
        coral.OnTapped();
        coral.Locked = false;
        scene.PaymentChooser.SetActive(true);
        coral.OnTapped();
        Assert.Same(coral, scene.OnStage);

        scene.PaymentChooser.SetActive(false);
        coral.OnTapped();
        // One frame later the first swim is still running, so the next tap must be dropped; after
        // SwimAll the second avatar, not a later one, is on stage.
        Host.RunFrame(MapScene.FrameTime);
        coral.OnTapped();
        scene.SwimAll();
        Assert.Same(scene.Avatars[1], scene.OnStage);
    }

    [Fact]
    public void ASwimLastsDistanceOverSpeedAndEndsOnItsDestination()
    {
        MapScene scene = Load();
        MainMenuAvatar pearl = scene.Avatars[1];
        Vector3? seen = null;
        pearl.Arrived += () => seen = pearl.transform.position;
        scene.Avatars[0].OnTapped();
        // 6 units at 1.5 a second: 120 frames of a thirtieth.
        for (int i = 0; i < 121; i++)
        {
            Host.RunFrame(MapScene.FrameTime);
            // Frames 0 to 117 must not raise Arrived, frames 118 and 119 are not checked, and by
            // frame 120 pearl must have arrived exactly on the stage position.
            Assert.True(i < 118 ? seen == null : i < 120 || seen.Equals(scene.Stage.position));
        }

        // Holding S for one frame sets the animator's Spin flag on the avatar on stage.
        Host.HeldKeys.Add(KeyCode.S);
        Host.RunFrame(MapScene.FrameTime);
        Assert.True(pearl.GetComponent<Animator>().GetBool("Spin"));
    }
}
