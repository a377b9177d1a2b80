/*
 * Plays the paddle mode end to end: Scene commands, touches and contacts stand in for the player,
 * and Host.Run and Host.Frame move time on before the checks on GameControl, its views, TJSDK and
 * GameData. The helpers build on one another. Part finds a named collider part of the game, Hit
 * reports a contact, Land hits the board's top, and LoseAll sends every ball into a leaving
 * trigger. Game reads GameControl.Instance on each use, so after Replay or Revive the helpers
 * reach whatever game is current.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = Ball.BallType;

// The paddle mode (GameControl in GameView), started from the main menu's StartGame.
public class PaddleModeTests : GameTest
{
    static GameControl Game
    {
        get { return GameControl.Instance; }
    }

    // A contact as the player reports it: to the object hit and to the other one.
    static void Hit(Component hit, Component other)
    {
        Scene.Contact(hit.gameObject, other.gameObject);
    }

    static Component Part(string name)
    {
        // Inactive objects are searched too, so a part that is switched off can still be found.
        // First throws InvalidOperationException when no part has that name.
        return Game.GetComponentsInChildren<ColliderMessage>(true).First(c => c.name == name);
    }

    // The ball lands on the board's top.
    static void Land(Ball ball)
    {
        Hit(Part("Top"), ball);
    }

    static Ball Add(T type)
    {
        return Game.AddBall(Vector3.zero, type, false);
    }

    static string[] Tags()
    {
        // One frame runs before the read. Only tags on objects active in the hierarchy are
        // counted, in hierarchy order, and the tests compare that order exactly.
        Host.Frame();
        return GameView.Instance.GetComponentsInChildren<SkillTag>().Select(t => t.nameText.text).ToArray();
    }

    static float BoardX()
    {
        return Game.board.transform.position.x;
    }

    static void Drag(float x)
    {
        // Each call touches at screen y 600 and then plays 0.1 s. The tests treat calls in a row
        // as one drag and end it with Scene.Release.
        Scene.Touch(new Vector2(x, 600));
        Host.Run(0.1f);
    }

    // Every ball leaves: odd ones through the out trigger, the others through the bottom trigger.
    static void LoseAll()
    {
        int i = 0;
        // ToArray copies the list first, because balls that leave can drop out of Game.balls
        // during the loop.
        foreach (var ball in Game.balls.ToArray())
            Hit(Part(i++ % 2 == 0 ? "Out" : "BottomTrigger"), ball);
        Host.Run(0.1f);
    }

    [Fact]
    public void NewGameHasOneBoxOneBallAndDragMovesBoardWithinScreen()
    {
        Scene.Command("StartGame");
        Assert.Equal("1", Game.lastBox.numText.text);
        Assert.Single(Game.sceneContent.GetComponentsInChildren<Box>());
        Assert.Single(Game.balls);
        // The board is expected to follow finger movement, not position. 100 px moves it 1.1
        // units. Going on to 720 would reach 3.96, but the board stops at 3.6, so 100 px back
        // gives 2.5 rather than the 2.86 an absolute mapping would give.
        Drag(360);
        Drag(460);
        Assert.Equal(1.1f, BoardX(), 3);
        Drag(720);
        Assert.Equal(3.6f, BoardX(), 3);
        Drag(620);
        Assert.Equal(2.5f, BoardX(), 3);
        Scene.Release();
        // After Release, 720 only starts a new drag. The move to 0 is -720 px, about -7.9 units
        // from 2.5, so the board clamps at -3.6.
        Drag(720);
        Drag(0);
        Assert.Equal(-3.6f, BoardX(), 3);
    }

    [Fact]
    public void BallBreakingBoxBringsBiggerBoxZoomsOutAndBursts()
    {
        Scene.Command("StartGame");
        var box = Game.lastBox;
        // The first box has 1 HP, so one hit shows -1, leaves 0 and counts one passed box.
        Hit(box, Game.balls[0]);
        Assert.Equal("-1", box.GetComponentInChildren<HPTag>().numText.text);
        Assert.Equal("0", box.numText.text);
        Assert.Equal("1", Game.passCountText.text);
        // 1.2 s covers the burst and zoom. The second box is expected to hold 15 HP at twice the
        // scale, with the scene at half scale and 11 balls of more than two kinds.
        Host.Run(1.2f);
        Assert.Equal("15", Game.lastBox.numText.text);
        Assert.Equal(2, Game.lastBox.transform.localScale.x);
        Assert.Equal(0.5f, Game.sceneContent.localScale.x, 3);
        Assert.Equal(11, Game.balls.Count);
        Assert.True(Game.balls.Select(b => b.ballType).Distinct().Count() > 2);
    }

    [Fact]
    public void EffectBallsOnBoardTakeEffectAndShowSkillTagsThatFade()
    {
        Scene.Command("StartGame");
        // Missile comes twice, yet six tags are expected, one per effect. Each landed effect ball
        // is expected to leave Game.balls, so only the first ball stays.
        foreach (var type in new[] { T.Missile, T.BottomWall, T.FloatBoard, T.SlowZone, T.Enlarge, T.Power, T.Missile })
            Land(Add(type));
        Assert.Equal(new[] { "MISSILE", "FLOOR BAR", "SUB BAR", "SLOW", "BAR SIZE UP", "POWER BALL" }, Tags());
        Assert.Single(Game.balls);
        Assert.True(Game.bottomWall.activeSelf);
        Assert.True(Game.slowZone.activeSelf);
        Assert.Equal(FloatBoard.boardStartY, Game.sceneContent.GetComponentInChildren<FloatBoard>().transform.position.y);
        // Timeline: the board is enlarged by 1 s. One tag is mid-fade at 2.5 s. Only SLOW and
        // POWER BALL remain at 3.5 s, and by 11 s every tag and the slow zone are gone.
        Host.Run(1);
        Assert.Equal(2.5f, Game.board.transform.localScale.x, 3);
        Assert.NotEmpty(Game.GetComponentsInChildren<Bullet>());
        Host.Run(1.5f);
        Assert.InRange(GameView.Instance.GetComponentInChildren<SkillTag>().canvasGroup.alpha, 0.1f, 0.9f);
        Host.Run(1);
        Assert.Equal(new[] { "SLOW", "POWER BALL" }, Tags());
        Host.Run(7.5f);
        Assert.Empty(Tags());
        Assert.False(Game.slowZone.activeSelf);
    }

    [Fact]
    public void MissilePowerDivideExpandAndSlowZoneChangePlay()
    {
        Scene.Command("StartGame");
        Land(Add(T.Missile));
        Host.Run(0.1f);
        var bullet = Game.GetComponentInChildren<Bullet>();
        Hit(Game.lastBox, bullet);
        Host.Frame();
        // A destroyed bullet compares equal to null, so its bool conversion is false.
        Assert.False(bullet);
        Assert.Equal("1", Game.passCountText.text);
        Host.Run(1.2f);
        var ball = Game.balls[0];
        // With power on, one hit from the landed ball is expected to take the 15-HP box to 13.
        Land(Add(T.Power));
        Land(ball);
        Hit(Game.lastBox, ball);
        Assert.Equal("13", Game.lastBox.numText.text);
        int balls = Game.balls.Count(b => Game.isBall(b.ballType));
        // Divide is expected to triple the count of real balls, which isBall separates from effect
        // balls.
        Land(Add(T.Divide));
        Assert.Equal(balls * 3, Game.balls.Count(b => Game.isBall(b.ballType)));
        var expand = Add(T.Expand);
        Land(expand);
        Host.Run(1);
        Assert.Equal("4", expand.numText.text);
        Assert.Equal(1.5f * 2, expand.transform.localScale.x, 3);
        Land(Add(T.SlowZone));
        var slow = Add(T.Normal);
        // An upward speed of 6 is expected to drop to 2 in the slow zone.
        slow.rb2D.velocity = new Vector2(0, 6);
        Hit(Part("SlowZone"), slow);
        Assert.Equal(2, slow.rb2D.velocity.y, 3);
        // Counting the 1 s run above, the slow zone has to end within 7.7 s of landing.
        Host.Run(6.7f);
        Assert.False(Game.slowZone.activeSelf);
    }

    [Fact]
    public void LosingAllBallsEndsGameWithReviveReplayShareAndMainMenu()
    {
        Scene.Command("StartGame");
        Hit(Game.lastBox, Game.balls[0]);
        Host.Run(1.2f);
        LoseAll();
        var view = Current<GameSettlementView>();
        // After 1.3 s the revive offer shows with its timer fill between 0.6 and 0.8.
        Host.Run(1.3f);
        Assert.Equal("1", view.scoreText.text);
        Assert.Equal("1", view.maxScoreText.text);
        Assert.True(view.reviveGO.activeSelf);
        Assert.InRange(view.timeImage.fillAmount, 0.6f, 0.8f);
        Scene.Command("Revive");
        Host.Run(0.2f);
        Assert.NotNull(Current<GameView>());
        Assert.Equal(5, Game.balls.Count);
        // A second loss after a revive is expected to go straight to the buttons, without another
        // revive offer.
        LoseAll();
        Host.Run(0.3f);
        view = Current<GameSettlementView>();
        Assert.True(view.buttonsGO.activeSelf);
        int coins = GameData.Coin;
        // Three shares are expected to add 10 coins in all.
        for (int i = 0; i < 3; i++)
            Scene.Command("Share");
        Assert.Equal(coins + 10, GameData.Coin);
        Assert.Equal("Share\u00A0Success", TJSDK.LastMessage);
        Scene.Command("Replay");
        Assert.Equal("0", Game.passCountText.text);
        LoseAll();
        Host.Run(5);
        view = Current<GameSettlementView>();
        Assert.Equal("0", view.scoreText.text);
        // Best score keeps the earlier 1 while this round scores 0.
        Assert.Equal("1", view.maxScoreText.text);
        Assert.True(view.buttonsGO.activeSelf);
        // with no ad, Revive goes on to the buttons
        Scene.Command("Replay");
        LoseAll();
        TJSDK.RewardReady = false;
        Scene.Command("Revive");
        view = Current<GameSettlementView>();
        Assert.Equal("No ADS!", TJSDK.LastMessage);
        Assert.True(view.buttonsGO.activeSelf);
        Scene.Command("MainMenu");
        Assert.NotNull(Current<MainMenuView>());
    }

    [Fact]
    public void PauseStopsPlayAndPauseViewGoesOnTogglesSoundAndGoesHome()
    {
        Scene.Command("StartGame");
        Scene.Command("Pause");
        Assert.Equal(0, Time.timeScale);
        Drag(360);
        Drag(460);
        Assert.Equal(0, BoardX());
        Scene.Release();
        var view = Current<GamePauseView>();
        Scene.Command("Music");
        Scene.Command("Sound");
        Assert.False(SoundManager.MusicState || SoundManager.SoundState);
        Assert.True(view.musicClose.activeSelf && view.soundClose.activeSelf);
        Scene.Command("GoOn");
        Assert.NotNull(Current<GameView>());
        Assert.Equal(1, Time.timeScale);
        Scene.Command("Pause");
        Scene.Command("Home");
        Assert.NotNull(Current<MainMenuView>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AdBallDialogAppliesEffectAndReliveDialogRevivesOrEnds()
    {
        Scene.Command("StartGame");
        // Sets the dialog's ball type before Yes, so Yes applies Enlarge as if that ball had
        // landed.
        View<ConfirmAd2BallView>.GetInstance().ballType = T.Enlarge;
        Scene.Command("Yes");
        Assert.NotNull(Current<GameView>());
        Assert.Equal(new[] { "BAR SIZE UP" }, Tags());
        Host.Run(1);
        Assert.Equal(2.5f, Game.board.transform.localScale.x, 3);
        View<ConfirmAd2BallView>.GetInstance();
        Scene.Command("No");
        Assert.NotNull(Current<GameView>());
        View<GameReliveView>.GetInstance();
        Scene.Command("Yes");
        Host.Run(0.2f);
        // Reviving from the relive dialog is expected to bring 5 balls on top of the one in play.
        Assert.Equal(6, Game.balls.Count);
        Hit(Game.lastBox, Game.balls[0]);
        View<GameReliveView>.GetInstance();
        Scene.Command("No");
        var view = Current<GameSettlementView>();
        Host.Run(1.3f);
        Assert.True(view.buttonsGO.activeSelf);
        Assert.Equal("1", view.scoreText.text);
    }

    [Fact]
    public void BallsDamageBoxByTypeAndNextBoxHpFollowsPassedBoxes()
    {
        Scene.Command("StartGame");
        Hit(Game.lastBox, Game.balls[0]);
        Host.Run(1.2f);
        var box = Game.lastBox;
        var expand = Add(T.Expand);
        Land(expand);
        Land(expand);
        Hit(box, expand);
        var bomb = Add(T.Bomb);
        Hit(box, bomb);
        Hit(box, Add(T.Flash));
        // Expected damage by type: the expand ball, landed twice, does 7, the bomb 3 and the flash
        // 10. The total of 20 beats the box's 15 HP, and the bomb is expected to leave Game.balls
        // after its hit.
        Assert.Equal(new[] { "-7", "-3", "-10" }, box.GetComponentsInChildren<HPTag>().Select(t => t.numText.text));
        Assert.DoesNotContain(bomb, Game.balls);
        Host.Run(1.2f);
        // Box HP is expected to follow passed boxes: 1 for the first, 15 after one pass, 30 after
        // two.
        Assert.Equal("30", Game.lastBox.numText.text);
        Assert.Equal("2", Game.passCountText.text);
    }

    [Fact]
    public void BoxIgnoresHitsWhileZoomingOrPausedAndGameWaitsForBurst()
    {
        Scene.Command("StartGame");
        Hit(Game.lastBox, Game.balls[0]);
        Hit(Game.lastBox, Add(T.Flash));
        // The new box is already lastBox right after the break, but while the scene zooms it is
        // expected to ignore the flash hit.
        Assert.Equal(15, Game.lastBox.hp);
        LoseAll();
        Assert.NotNull(Current<GameView>());
        Host.Run(1.2f);
        // The first ball was lost before the burst, so 10 balls are expected instead of the 11
        // above. The game stays running, which shows it waits for the burst before ending.
        Assert.Equal(10, Game.balls.Count);
        Scene.Command("Pause");
        Hit(Game.lastBox, Game.balls[0]);
        Assert.Equal(15, Game.lastBox.hp);
    }

    [Fact]
    public void WithoutAnAdDialogsSayNoAdsAndChangeNothing()
    {
        Scene.Command("StartGame");
        TJSDK.RewardReady = false;
        View<ConfirmAd2BallView>.GetInstance().ballType = T.Power;
        Scene.Command("Yes");
        Assert.Equal("No ADS!", TJSDK.LastMessage);
        // Without an ad the power effect must not start, so powerTime stays 0.
        Assert.Equal(0, Game.powerTime);
        Scene.Command("No");
        View<GameReliveView>.GetInstance();
        TJSDK.LastMessage = null;
        Scene.Command("Yes");
        Assert.Equal("No ADS!", TJSDK.LastMessage);
        // A failed relive keeps the dialog up and the one ball in play.
        Assert.NotNull(Current<GameReliveView>());
        Assert.Single(Game.balls);
    }
}
