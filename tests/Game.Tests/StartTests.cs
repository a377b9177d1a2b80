/*
 * Checks the opening state with no input: main menu current, looping BGM playing, and the guard
 * image disabled.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SceneOpensMainMenuWithMusicAndReleasesGuard()
    {
        Assert.NotNull(Current<MainMenuView>());
        Assert.Contains(MyCanvas.Main.GetComponentsInChildren<AudioSource>(), a => a.loop && a.isPlaying && a.clip.name == "AudioClip/BGM");
        Assert.False(ProtectImage.Instance.image.enabled);
    }
}
