/*
 * Drives the menu, pause, shop and settings screens through simulated presses, touches and frame
 * runs. It then checks the views on the canvas, the time scale, the audio volumes and the values
 * written through PlayerPrefs. Tests begin on the main menu, and each press relies on the view
 * that the press before it opened. Static helpers read back the prefs file, find the looping music
 * source and assert that navigation has returned to a single root view with time running. A nested
 * component records a colour flash that is too brief to catch by checking only after the press.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    // Notes whether a text turned red on any frame (the shop's DoCoin flash lasts 0.2 s).
    class RedWatch : MonoBehaviour
    {
        public Text text;
        public bool seen;

        /// <summary>
        /// Runs each frame and ORs into seen, so one red frame keeps it true even after the flash
        /// has ended before the assertion.
        /// </summary>
        void Update()
        {
            seen |= text.color == Color.red;
        }
    }

    /// <summary>
    /// Reads the raw PlayerPrefs text file, so tests can check that values were written out as
    /// key=value text and not only held in memory.
    /// </summary>
    static string PrefsFile()
    {
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
    }

    /// <summary>
    /// The background music is taken as the first AudioSource under the canvas with loop set.
    /// Array.Find returns null if none loops, so .volume would then throw.
    /// </summary>
    static AudioSource Bgm()
    {
        return Array.Find(MyCanvas.Main.GetComponentsInChildren<AudioSource>(), a => a.loop);
    }

    /// <summary>
    /// Catches pause or game views left stacked and a timeScale left at 0: T must be current,
    /// history and live views must each hold exactly one entry, and time must run at 1.
    /// </summary>
    static void AtRoot<T>() where T : BaseView
    {
        Assert.NotNull(Current<T>());
        Assert.Single(MyCanvas.Main.History);
        Assert.Single(MyCanvas.Main.Views);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MainMenuLeadsToEachModeAndShopAndBack()
    {
        // The classic mode's pause stops time, and Home must unwind both game and pause views back
        // to the menu, clearing GameView.Current too.
        Scene.Press("StartGame");
        Assert.NotNull(Current<GameView>());
        Scene.Press("Pause");
        Assert.NotNull(Current<GamePauseView>());
        Assert.Equal(0f, Time.timeScale);
        Scene.Press("Home");
        AtRoot<MainMenuView>();
        Assert.Null(GameView.Current);

        Scene.Press("StartGame2");
        Assert.NotNull(Current<GameView2>());
        Scene.Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        // The second mode's pause returns through a MainMenu button instead of Home, with the same
        // end state.
        Scene.Press("MainMenu");
        AtRoot<MainMenuView>();

        Scene.Press("Shop");
        Assert.NotNull(Current<ShopView>());
        Scene.Press("ReturnLastView");
        AtRoot<MainMenuView>();
    }

    [Fact]
    public void PauseViewsResumeTheirGame()
    {
        Scene.Press("StartGame");
        Scene.Press("Pause");
        Scene.Press("GoOn");
        Assert.NotNull(Current<GameView>());
        // Resuming drops the pause view, leaving history at two entries, menu plus game, with time
        // running again.
        Assert.Equal(2, MyCanvas.Main.History.Count);
        Assert.Equal(1f, Time.timeScale);

        Scene.Press("Pause");
        Scene.Press("Home");
        Scene.Press("StartGame2");
        Scene.Press("Pause");
        Assert.Equal(0f, Time.timeScale);
        // GameView2's pause names its resume button Resume, not GoOn.
        Scene.Press("Resume");
        Assert.NotNull(Current<GameView2>());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BoughtThemeColorsBallsOfBothModes()
    {
        GameData.Coin = 100;
        Scene.Press("Shop");
        Scene.Press("ball2/Buy");
        // 100 coins minus 25 left means ball2 costs 75 here, and the label must update at once.
        Assert.Equal(25, GameData.Coin);
        Assert.Equal("25", Current<ShopView>().coinText.text);
        // ThemeList is a bit mask of owned themes: bit 0 (value 1) is owned from the start and
        // buying ball2 sets bit 2 (value 4). SelectTheme holds the chosen theme's bit, not its
        // index.
        Assert.Equal(1 | 4, GameData.ThemeList);
        Assert.Equal(4, GameData.SelectTheme);
        var item = Array.Find(Current<ShopView>().GetComponentsInChildren<ShopThemeItem>(), i => i.name == "ball2");
        // The bought item hides its Buy control and shows its Select state.
        Assert.False(item.buyGO.activeSelf);
        Assert.True(item.selectGO.activeSelf);

        // GetThemeColor takes index 2, while SelectTheme stored 1 << 2. The colour must differ
        // from white so the ball checks below prove the theme was applied.
        Color green = GameData.GetThemeColor(2);
        Assert.NotEqual(Color.white, green);
        Scene.Press("ReturnLastView");
        Scene.Press("StartGame");
        Assert.Equal(green, Current<GameView>().GetComponentInChildren<Ball>().ballImage.color);
        Scene.Press("Pause");
        Scene.Press("Home");
        Scene.Press("StartGame2");
        Assert.Equal(green, Current<GameView2>().GetComponentInChildren<Ball2>().ballImage.color);
    }

    [Fact]
    public void ShopRefusesShortCoinsAndSelectsOnlyOwnedThemes()
    {
        // 40 coins is short of ball1's price, so the buy must be refused and the coin text must
        // flash red while coins and themes stay unchanged.
        GameData.Coin = 40;
        Scene.Press("Shop");
        // Added to the live shop object so it updates on every frame of the flash.
        var watch = Current<ShopView>().gameObject.AddComponent<RedWatch>();
        watch.text = Current<ShopView>().coinText;
        Scene.Press("ball1/Buy");
        Assert.True(watch.seen);
        Assert.Equal(40, GameData.Coin);
        Assert.Equal("40", watch.text.text);
        Assert.Equal(1, GameData.ThemeList);
        Assert.Equal(1, GameData.SelectTheme);

        // Selecting an unowned theme (bit 3 clear) leaves the selection at 1. After bit 3 is set
        // by hand, the same press selects 1 << 3.
        Scene.Press("ball3/Select");
        Assert.Equal(1, GameData.SelectTheme);
        GameData.ThemeList |= 1 << 3;
        Scene.Press("ball3/Select");
        Assert.Equal(1 << 3, GameData.SelectTheme);
    }

    [Fact]
    public void SoundSwitchesLastBetweenRuns()
    {
        // The main menu's sound toggle is pressed as OnClick. Turning effects off leaves music at
        // its full volume of 0.8.
        Scene.Press("OnClick");
        Assert.False(SoundManager.SoundState);
        Assert.Equal(0.8f, Bgm().volume, 3);

        Scene.Press("StartGame");
        Scene.Press("Pause");
        // In the pause view, Music turns music off and Sound turns effects back on, and each close
        // overlay mirrors its state.
        Scene.Press("Music");
        Scene.Press("Sound");
        Assert.False(SoundManager.MusicState);
        Assert.True(SoundManager.SoundState);
        Assert.True(Current<GamePauseView>().musicClose.activeSelf);
        Assert.False(Current<GamePauseView>().soundClose.activeSelf);
        Assert.Equal(0f, Bgm().volume);
        // Both switches are written to the prefs file straight away as 0/1 ints.
        Assert.Contains("MusicState=0", PrefsFile());
        Assert.Contains("SoundState=1", PrefsFile());

        // After a scene restart the music state is read back: volume is 0 at once and the pause
        // view shows music closed, until Music restores 0.8.
        Scene.Start();
        Assert.Equal(0f, Bgm().volume);
        Scene.Press("StartGame");
        Scene.Press("Pause");
        Assert.True(Current<GamePauseView>().musicClose.activeSelf);
        Scene.Press("Music");
        Assert.Equal(0.8f, Bgm().volume, 3);
    }

    [Fact]
    public void ShopDragMovesContentAndSnapsToSlot()
    {
        Scene.Press("Shop");
        var scroll = Current<ShopView>().GetComponentInChildren<MyScrollView>();
        // The shop opens snapped to vertical slot 2.
        Assert.Equal(2, scroll.currentVerticalId);
        Scene.Touch(new Vector2(360, 600));
        Scene.Touch(new Vector2(360, 610));
        // While the finger is still down, a 10-pixel drag moves the content between 1 and 50
        // units.
        Host.Run(0.1f);
        float y = scroll.content.localPosition.y;
        Assert.InRange(y, 1f, 50f);
        Scene.Release();
        // After release and 2 s of settling, the content snaps to slot 3, which rests at y = 100.
        Host.Run(2);
        Assert.Equal(3, scroll.currentVerticalId);
        Assert.Equal(100f, scroll.content.localPosition.y, 1);
    }

    [Fact]
    public void SettingsAndRecordsLastInPlayerPrefs()
    {
        GameData.MaxScore = 12;
        GameData.BBTMaxRound = 7;
        GameData.Coin = 30;
        GameData.NoAds = true;
        // Each setter writes through to PlayerPrefs at once; the bool NoAds is stored as 1.
        foreach (var line in new[] { "MaxScore=12", "BBTMaxRound=7", "Coin=30", "NoAds=1" })
            Assert.Contains(line, PrefsFile());
        Assert.True(GameData.NoAds);
        // A raw stored 5 also reads as true, so the getter does not require exactly 1.
        PlayerPrefs.SetInt("NoAds", 5);
        Assert.True(GameData.NoAds);
        GameData.NoAds = false;
        Assert.False(GameData.NoAds);

        // Unset, Difficulty is a fresh 20..40 at each read and is not stored
        Assert.InRange(GameData.Difficulty, 20, 40);
        Assert.DoesNotContain("Difficulty", PrefsFile());
        GameData.Difficulty = 3;
        Assert.Equal(3, GameData.Difficulty);
    }

    /// <summary>
    /// Compares colours channel by channel to 3 places, since a byte-based channel such as 128/255
    /// is 0.50196, not 0.502 exactly.
    /// </summary>
    static void Same(Color expected, Color actual)
    {
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
        Assert.Equal(expected.a, actual.a, 3);
    }

    [Fact]
    public void ColorHelpersFollowTheirDocs()
    {
        // H2C turns each #RRGGBB byte into byte/255, so 0x80 gives 0.502. C2H writes upper-case
        // #RRGGBB without alpha, and 0.2 × 255 = 51 becomes 33.
        Same(new Color(1, 0.502f, 0), GameData.H2C("#FF8000"));
        Assert.Equal("#FF8000", GameData.C2H(GameData.H2C("#FF8000")));
        Assert.Equal("#00FF33", GameData.C2H(new Color(0, 1, 0.2f, 0.5f)));
        // Channels outside 0..1 make C2H throw OverflowException rather than clamp.
        Assert.Throws<OverflowException>(() => GameData.C2H(new Color(1.1f, 0, 0)));
        Assert.Throws<OverflowException>(() => GameData.C2H(new Color(0, 0, -0.1f)));

        // The extra arguments map channels into a range: with 0.2 and 0.8, the plain (0.5, 1, 0)
        // at 0.25 becomes (0.5, 0.8, 0.2). With 0.8 above 0.3, the result here is a flat 0.8 grey.
        Same(new Color(0.5f, 1, 0), GameData.GradientColor(0.25f));
        Same(new Color(0.5f, 0, 1), GameData.GradientColor(-0.25f));
        Same(Color.red, GameData.GradientColor(2f));
        Same(new Color(0.5f, 0.8f, 0.2f), GameData.GradientColor(0.25f, 0.2f, 0.8f));
        Same(new Color(0.8f, 0.8f, 0.8f), GameData.GradientColor(0.5f, 0.8f, 0.3f));
    }

    [Fact]
    public void ShareRewardTwiceADayAndAgainNextDay()
    {
        // Two share rewards are granted per day; the third check that day fails, and the stored
        // date is today.
        Assert.True(GameData.CheckShareRewardState());
        Assert.True(GameData.CheckShareRewardState());
        Assert.False(GameData.CheckShareRewardState());
        Assert.Equal(DateTime.Now.Date, GameData.ShareRewardDate.Date);

        // Moving the date to yesterday starts a new day: the check passes again and the count
        // restarts at 1.
        GameData.ShareRewardDate = DateTime.Now.AddDays(-1);
        Assert.True(GameData.CheckShareRewardState());
        Assert.Equal(1, GameData.ShareRewardCount);
        Assert.Equal(DateTime.Now.Date, GameData.ShareRewardDate.Date);
    }
}
