/*
 * Plays the shooting mode as a player would. Touches aim and fire, balls landing on the bottom
 * collider end a round, and contacts between balls, boxes and props are injected directly. The
 * helpers build on each other: Shoot fires every ball, Land pushes one ball onto the bottom and
 * reports the contact, PlayRound lands them all and waits, and GameOver repeats rounds until the
 * settlement view is current. Assertions read the shared GameControl2 state (boxes, props, balls,
 * pass row, ad rewards left), along with coins, saved progress files and the canvas views.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The ball-shooting mode (GameView2), played through the player's scene
public class ShootingModeTests : GameTest
{
    /// <summary>
    /// Read afresh on each use, so after a restart or reopen a test sees whatever instance is
    /// current, not one cached earlier.
    /// </summary>
    static GameControl2 Gc
    {
        get { return GameControl2.Instance; }
    }

    /// <summary>
    /// Null while no settlement view is current; GameOver uses that as its loop condition.
    /// </summary>
    static GameSettlementView2 Settlement
    {
        get { return Current<GameSettlementView2>(); }
    }

    // a touch over the ball, dragged to (x, y) pixels and released: every ball leaves
    static void Shoot(float x = 460, float y = 500)
    {
        // The press starts at (360, 400), over the ball's resting spot. The default release point
        // aims up and to the right.
        Scene.Touch(new Vector2(360, 400));
        Scene.Touch(new Vector2(x, y));
        Scene.Release();
        // Waits 0.1 s per ball plus 0.1 s so that every ball has left before returning; with 3
        // balls that is 0.4 s.
        Host.Run(0.1f * Gc.balls.Count + 0.1f);
    }

    // a ball coming down on the Bottom collider: the player tells both sides
    static void Land(Component ball)
    {
        // The first ColliderMessage under the control is taken as the bottom.
        var bottom = Gc.GetComponentInChildren<ColliderMessage>().gameObject;
        var rb = ball.GetComponent<Rigidbody2D>();
        // Keeps the horizontal speed but forces the vertical speed downward. The ball is placed at
        // y = -385, its launch height, so the landing reads as a real descent.
        rb.velocity = new Vector2(rb.velocity.x, -Mathf.Abs(rb.velocity.y));
        ball.transform.localPosition = new Vector3(ball.transform.localPosition.x, -385, 0);
        // A short run lets physics settle at the new position before the contact is reported.
        Host.Run(0.05f);
        Scene.Contact(ball.gameObject, bottom);
    }

    static void PlayRound()
    {
        Shoot();
        // Iterates a copy so that changes to Gc.balls caused by landings cannot break the loop.
        foreach (var ball in Gc.balls.ToArray())
            Land(ball);
        Host.Run(1.2f);
    }

    static void GameOver()
    {
        // Capped at 12 rounds, so a game that never ends fails its caller's assertions instead of
        // looping forever.
        for (int i = 0; i < 12 && Settlement == null; i++)
            PlayRound();
    }

    static void Hit(Box2 box, Ball2 ball)
    {
        // One frame after the contact lets the hit's effects show before the caller asserts.
        Scene.Contact(box.gameObject, ball.gameObject);
        Host.Frame();
    }

    static Prop Enter(Prop prop, Ball2 ball)
    {
        Scene.Contact(prop.gameObject, ball.gameObject);
        Host.Frame();
        // Returned so callers can keep checking the prop after it has acted.
        return prop;
    }

    static string Snapshot()
    {
        // Packs every box's row, column, hp, max hp and label, every prop's row, column and type,
        // plus pass row, ball count, rewards left and board offset into one string. A saved game
        // and its reload can then be compared in a single assert.
        return string.Join(",", Gc.boxes.Select(b => b.Y + "/" + b.X + "/" + b.hp + "/" + b.maxHP + "/" + b.numText.text))
            + ";" + string.Join(",", Gc.props.Select(p => p.Y + "/" + p.X + "/" + p.propType))
            + ";" + Gc.passRow + ";" + Gc.balls.Count + ";" + Gc.ADRewardCount + ";" + Gc.boxContent.localPosition.y;
    }

    [Fact]
    public void NewGameShowsTheFirstRowOneBallAndTheTutorial()
    {
        Scene.Command("StartGame2");
        Assert.NotNull(Current<GameView2>());
        Assert.NotEmpty(Gc.boxes);
        // Every first-row box has 1 or 2 hp, and its label shows that hp.
        Assert.All(Gc.boxes, b => Assert.True(b.Y == 1 && (b.hp == 1 || b.hp == 2) && b.numText.text == b.hp + ""));
        Assert.Single(Gc.balls);
        Assert.Equal(3, Gc.ADRewardCount);
        Assert.True(NewPlayControl.Instance.Course1.activeInHierarchy);
    }

    [Fact]
    public void TouchDragAndReleaseAimsAndShootsEveryBall()
    {
        Scene.Command("StartGame2");
        Scene.Touch(new Vector2(360, 400));
        Scene.Touch(new Vector2(460, 500));
        // While the finger is down after a valid drag, the pointer shows and the label counts the
        // balls ready to fire.
        Assert.True(Gc.shotPointer.gameObject.activeSelf);
        Assert.Equal("x1", Gc.ballNumText.text);
        Scene.Release();
        // The launch speed is 9 whatever the drag length; only the direction comes from the touch.
        Host.Run(0.2f);
        // aimed from the ball at (0, -385) to the touch at (100, -140)
        Assert.Equal(new Vector2(100, 245).normalized * 9, Gc.balls[0].rb2D.velocity);
        Assert.Empty(Gc.readyBalls);
        Assert.False(Gc.ballNumText.gameObject.activeSelf);
        Assert.False(Gc.shotPointer.gameObject.activeSelf);
        Assert.True(NewPlayControl.Instance.Course2.activeSelf);
    }

    [Fact]
    public void TouchesThatDoNotAimDoNotShoot()
    {
        Scene.Command("StartGame2");
        // over the top bar, too short a drag, too flat
        foreach (var p in new[] { new Vector2(360, 1200), new Vector2(360, 265), new Vector2(660, 260) })
        {
            Scene.Touch(p);
            // None of these shows the pointer, so the release must not fire.
            Assert.False(Gc.shotPointer.gameObject.activeSelf);
            Scene.Release();
        }
        Assert.Single(Gc.readyBalls);
        // a second shot while the balls fly
        Shoot();
        var v = Gc.balls[0].rb2D.velocity;
        // Aiming again while balls fly must leave the first shot's velocity unchanged.
        Shoot(260, 500);
        Assert.Equal(v, Gc.balls[0].rb2D.velocity);
    }

    [Fact]
    public void HitsLowerHpBreakBoxesAndShowCombos()
    {
        Scene.Command("StartGame2");
        Shoot();
        var ball = Gc.balls[0];
        // The test relies on a new game's first row holding boxes of both 1 and 2 hp.
        var weak = Gc.boxes.First(b => b.hp == 1);
        var strong = Gc.boxes.First(b => b.hp == 2);
        int count = Gc.boxes.Count;
        Hit(strong, ball);
        Assert.Equal("1", strong.numText.text);
        Hit(weak, ball);
        // A broken box is destroyed, so Unity's bool check on it is false.
        Assert.False(weak);
        Assert.Equal(count - 1, Gc.boxes.Count);
        Assert.Equal("COMBO x2", ComboTag.Instance.numText.text);
        Hit(strong, ball);
        Assert.Equal("GOOD!", View<GameView2>.Current.GetComponentInChildren<EvaluateTag>().numText.text);
        Assert.Equal("COMBO x3", ComboTag.Instance.numText.text);
        // Each hit in one shot raises the combo, and the score here equals the three hits.
        Assert.Equal(3, Gc.score);
    }

    [Fact]
    public void BallAndCoinPropsGiveABallAtRoundEndAndACoin()
    {
        Scene.Command("StartGame2");
        Shoot();
        var ball = Gc.balls[0];
        // AddProp takes column then row. The ball prop adds nothing yet, the coin prop pays at
        // once, and both leave the prop list.
        Enter(Gc.AddProp(0, 1, Prop.PropType.Ball), ball);
        Enter(Gc.AddProp(2, 1, Prop.PropType.Coin), ball);
        Assert.Equal(1, GameData.Coin);
        Assert.Empty(Gc.props);
        Land(ball);
        Host.Run(0.5f);
        Assert.Equal(1, Gc.passRow);
        // the round waits for the new ball to come down too
        Land(Gc.ballContent.GetComponentInChildren<TempBall>());
        Host.Run(0.5f);
        // Only once the extra TempBall lands does the round end: the +1 tag shows, there are 2
        // balls and the pass row is 2.
        Assert.Equal("+1", Gc.GetComponentInChildren<AddBallTag>().numText.text);
        Assert.Equal(2, Gc.balls.Count);
        Assert.Equal(2, Gc.passRow);
    }

    // an effect prop at (x, y): every box in its row and/or column loses 1 hp
    static void AssertClears(Prop.PropType type, int x, int y, Ball2 ball)
    {
        // Each box's hp before the prop acts, to work out its expected loss.
        var before = Gc.boxes.ToDictionary(b => b, b => b.hp);
        var prop = Enter(Gc.AddProp(x, y, type), ball);
        // ClearCross hits both lines, so a 2 hp box at (4, 1) ends at 0. The expectation clamps at
        // 0.
        bool row = type != Prop.PropType.ClearCol, col = type != Prop.PropType.ClearRow;
        foreach (var pair in before)
            Assert.Equal(Mathf.Max(0, pair.Value - (row && pair.Key.Y == y ? 1 : 0) - (col && pair.Key.X == x ? 1 : 0)), pair.Key.hp);
        // The prop counts exactly one hit from the ball.
        Assert.Equal(1, prop.hitCount);
    }

    [Fact]
    public void ClearPropsDamageTheirRowColumnOrBoth()
    {
        Scene.Command("StartGame2");
        // One round first, so a second row exists for the row-2 clear.
        PlayRound();
        Shoot();
        var ball = Gc.balls[0];
        AssertClears(Prop.PropType.ClearRow, 0, 2, ball);
        AssertClears(Prop.PropType.ClearCol, 6, 0, ball);
        AssertClears(Prop.PropType.ClearCross, 4, 1, ball);
    }

    [Fact]
    public void ScatterPopUpAndSplitPropsActOnTheBall()
    {
        Scene.Command("StartGame2");
        Shoot();
        var ball = Gc.balls[0];
        // a nearly level ball off a wall drops one Scatter prop at that wall's column
        ball.transform.localPosition = new Vector3(300, 0, 0);
        ball.rb2D.velocity = new Vector2(9, 0.3f);
        var wall = new GameObject("Wall");
        // It takes two near-level hits on the same wall; the Scatter prop then appears in column
        // 6, on that wall's side.
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        var scatter = Assert.Single(Gc.props);
        Assert.Equal(Prop.PropType.Scatter, scatter.propType);
        Assert.Equal(6, scatter.X);
        Enter(scatter, ball);
        // The scatter turns the ball to within 30° of straight up and keeps its speed near 9.
        Assert.InRange(Vector2.Angle(Vector2.up, ball.rb2D.velocity), 0, 30);
        Assert.InRange(ball.rb2D.velocity.magnitude, 8.9f, 9.1f);
        // a popped-up ball bounces off the bottom once
        Enter(Gc.AddProp(0, 1, Prop.PropType.PopUp), ball);
        // The popped-up ball turns green, and landing bounces it up instead of making it ready.
        Assert.Equal(Color.green, ball.ballImage.color);
        Land(ball);
        Assert.True(ball.rb2D.velocity.y > 0);
        Assert.Empty(Gc.readyBalls);
        // a split gives a fake ball that does not split again and fades at the bottom
        var split = Enter(Gc.AddProp(2, 1, Prop.PropType.Split), ball);
        var faker = Assert.Single(Gc.balls, b => b.isFaker);
        // The faker passing the same split makes no new ball, so there are still 2 balls.
        Enter(split, faker);
        Assert.Equal(2, Gc.balls.Count);
        // The faker fades after landing without ending the round. Only the real ball's landing
        // moves the pass row to 2 and leaves one ball.
        Land(faker);
        Host.Run(1.5f);
        Assert.False(faker);
        Assert.Equal(1, Gc.passRow);
        Land(ball);
        Host.Run(0.5f);
        Assert.Equal(2, Gc.passRow);
        Assert.Single(Gc.balls);
    }

    [Fact]
    public void RoundEndBringsARowFadesUsedPropsSavesAndCanSpeedUp()
    {
        Scene.Command("StartGame2");
        Shoot();
        // A prop the ball has entered counts as used and fades at round end; the untouched coin
        // prop must survive.
        var used = Enter(Gc.AddProp(0, 1, Prop.PropType.Scatter), Gc.balls[0]);
        var fresh = Gc.AddProp(2, 1, Prop.PropType.Coin);
        Land(Gc.balls[0]);
        Host.Run(1);
        Assert.Equal(2, Gc.passRow);
        Assert.Contains(Gc.boxes, b => b.Y == 2 && (b.hp == 2 || b.hp == 4));
        Assert.Equal(-200, Gc.boxContent.localPosition.y, 1);
        Assert.False(used);
        Assert.True(fresh);
        // Saved at round end: GameProgress starts with the pass row, and GameProgressProp has one
        // line per prop.
        Assert.Equal("2", File.ReadLines(Application.persistentDataPath + "/GameProgress").First());
        Assert.Equal(Gc.props.Count, File.ReadLines(Application.persistentDataPath + "/GameProgressProp").Count());
        // Finishing a round clears the new-player flag.
        Assert.False(NewPlayControl.NewPlayer);
        // the flash speeds a round up only after 13 s
        Shoot();
        // Before 13 s the command leaves timeScale at 1. Afterwards the flash image is white and
        // the command sets 5, and a landing restores 1 and hides the flash.
        Scene.Command("FlashSpeed");
        Assert.Equal(1, Time.timeScale);
        Host.Run(13);
        Assert.Equal(Color.white, Gc.flashImage.color);
        Scene.Command("FlashSpeed");
        Assert.Equal(5, Time.timeScale);
        Land(Gc.balls[0]);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Gc.flashImage.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingAndReopeningResumesAndRestartStartsAfresh()
    {
        Scene.Command("StartGame2");
        Shoot();
        Hit(Gc.boxes.First(b => b.hp == 2), Gc.balls[0]);
        Land(Gc.balls[0]);
        Host.Run(1);
        // The free reward puts its props and the lowered count into the save.
        Scene.Command("ADRewardProp");
        PlayRound();
        string saved = Snapshot();
        Scene.Command("Pause");
        Scene.Command("MainMenu");
        Scene.Command("StartGame2");
        // Leaving through the menu and starting the mode again must restore the snapshot exactly.
        Assert.Equal(saved, Snapshot());
        // A resumed game shows no tutorial: the NewPlayControl object is gone.
        Assert.False(NewPlayControl.Instance);
        Assert.False(NewPlayControl.NewPlayer);
        Scene.Command("Pause");
        // Restart drops the save: pass row 1, one ball, three rewards and first-row boxes only.
        Scene.Command("Restart");
        Assert.NotNull(Current<GameView2>());
        Assert.Equal(1, Gc.passRow);
        Assert.Single(Gc.balls);
        Assert.Equal(3, Gc.ADRewardCount);
        Assert.All(Gc.boxes, b => Assert.Equal(1, b.Y));
    }

    [Fact]
    public void RowAtTheBottomEndsTheGameAndAnAdRevivesIt()
    {
        Scene.Command("StartGame2");
        GameOver();
        // With no hits, the game ends at round 8. Score, combo and their bests are 0, and the
        // round best becomes 8 and is stored.
        Assert.Equal(new[] { "0", "8", "0", "0", "8", "0" }, new[] { Settlement.scoreText, Settlement.roundText,
            Settlement.comboText, Settlement.maxScoreText, Settlement.maxRoundText, Settlement.maxComboText }.Select(t => t.text));
        Assert.Equal(8, GameData.BBTMaxRound);
        // With an ad ready, the revive offer shows and the replay buttons stay hidden.
        Assert.True(Settlement.reviveGO.activeSelf);
        Assert.False(Settlement.buttonsGO.activeSelf);
        int low = Gc.boxes[0].Y;
        Scene.Command("Revive");
        Assert.NotNull(Current<GameView2>());
        // Reviving pushes every box at least two rows past the lowest one, so one more round
        // reaches pass row 9 without ending.
        Assert.All(Gc.boxes, b => Assert.True(b.Y >= low + 2));
        PlayRound();
        Assert.Equal(9, Gc.passRow);
        Assert.Null(Settlement);
    }

    [Fact]
    public void DeclineNoAdReplayAndMainMenuAfterGameOver()
    {
        // A stored best of 99 must show as the best instead of this game's score.
        GameData.BBTMaxScore = 99;
        Scene.Command("StartGame2");
        Shoot();
        foreach (var box in Gc.boxes.Where(b => b.hp == 1).ToArray())
            Hit(box, Gc.balls[0]);
        GameOver();
        Assert.Equal("2", Settlement.comboText.text);
        Assert.Equal("99", Settlement.maxScoreText.text);
        // Declining the revive clears the board after a second and swaps the revive panel for the
        // buttons.
        Scene.Command("No");
        Host.Run(1);
        Assert.Empty(Gc.boxes);
        Assert.False(Settlement.reviveGO.activeSelf);
        Assert.True(Settlement.buttonsGO.activeSelf);
        Scene.Command("Replay");
        Assert.Equal(1, Gc.passRow);
        // no ad ready: no revive offered; the new game's combo is its own
        TJSDK.RewardReady = false;
        GameOver();
        Assert.False(Settlement.reviveGO.activeSelf);
        Assert.True(Settlement.buttonsGO.activeSelf);
        Assert.Equal("0", Settlement.comboText.text);
        Scene.Command("MainMenu");
        Assert.NotNull(Current<MainMenuView>());
    }

    [Fact]
    public void RewardButtonIsFreeOnceThenNeedsAnAd()
    {
        Scene.Command("StartGame2");
        PlayRound();
        var button = View<GameView2>.Current.rewardButton;
        Assert.True(button.activeSelf);
        // The first use is free: the count drops from 3 to 2 and the button hides.
        Scene.Command("ADRewardProp");
        Assert.Equal(2, Gc.ADRewardCount);
        Assert.False(button.activeSelf);
        // It gives one effect prop (ClearRow or a later type) per box row, each on a cell without
        // a box.
        var given = Gc.props.Where(p => p.propType >= Prop.PropType.ClearRow).ToList();
        Assert.Equal(Gc.boxes.Select(b => b.Y).Distinct().Count(), given.Count);
        Assert.All(given, p => Assert.DoesNotContain(Gc.boxes, b => b.X == p.X && b.Y == p.Y));
        PlayRound();
        TJSDK.RewardReady = false;
        Scene.Command("ADRewardProp");
        // With no ad ready, only the message shows; once one is ready, each use spends a reward,
        // down to 0.
        Assert.Equal("No ADS!", TJSDK.LastMessage);
        Assert.Equal(2, Gc.ADRewardCount);
        TJSDK.RewardReady = true;
        Scene.Command("ADRewardProp");
        PlayRound();
        Scene.Command("ADRewardProp");
        Assert.Equal(0, Gc.ADRewardCount);
        PlayRound();
        // With no rewards left, the button stays hidden after a round.
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void EscapeOrPauseButtonStopsTimeAndItsButtonsLeadOn()
    {
        Scene.Command("StartGame2");
        Scene.Command("key Escape");
        Assert.NotNull(Current<GamePauseView2>());
        int views = MyCanvas.Main.Views.Count;
        // A second Escape neither closes the pause view nor adds a view, and time stays stopped
        // while frames run.
        Scene.Command("key Escape");
        float t = Time.time;
        Host.Run(1);
        Assert.Equal(t, Time.time);
        Assert.Equal(views, MyCanvas.Main.Views.Count);
        // Both buttons return to the running game at normal speed; each pass pauses again for the
        // next button.
        foreach (var button in new[] { "Resume", "Continue" })
        {
            Scene.Command(button);
            Assert.NotNull(Current<GameView2>());
            Assert.Equal(1, Time.timeScale);
            Scene.Command("Pause");
        }
        Scene.Command("MainMenu");
        Assert.NotNull(Current<MainMenuView>());
        Scene.Command("StartGame2");
        Scene.Command("Pause");
        // BackToTitle is a second way from this pause view to the menu.
        Scene.Command("BackToTitle");
        Assert.NotNull(Current<MainMenuView>());
    }
}
