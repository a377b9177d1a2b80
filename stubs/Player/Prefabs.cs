// Stands in for the editor's prefabs: each prefab and view the game loads, under the name it loads it by, with just the
// components and field references its scripts bind, blank art, and colliders wired to their handlers.
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    static bool registered;

    public static void Register()
    {
        // A second call returns here, so each name is registered once. Prefabs saved in a Unity
        // project can be found by Resources.Load from the start, but these exist only after
        // Register has run.
        if (registered)
            return;
        registered = true;
        Screens();
        PaddleMode();
        ShootingMode();
    }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Image>();
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // A collider object whose physics messages reach handler.method through ColliderMessage.
    static GameObject Wire(GameObject parent, string name, Object handler, string method, bool trigger, float y = 0)
    {
        var go = Child(parent, name, 0, y);
        go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        go.AddComponent<ColliderMessage>().onMessage.AddPersistentListener(handler, method);
        return go;
    }

    static void Screens()
    {
        Resources.Register("MainMenuView", go =>
        {
            go.AddComponent<MainMenuView>();
            var soundSwitch = Child(go, "SoundSwitchButton");
            soundSwitch.AddComponent<SoundSwitchButton>().icon = soundSwitch.AddComponent<Image>();
        });
        Resources.Register("ShopView", go =>
        {
            go.AddComponent<ShopView>().coinText = Label(go, "coin");
            var scroll = Child(go, "scroll", 0, -100).AddComponent<MyScrollView>();
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(720, 1000);
            scroll.horizontal = false;
            scroll.padding = new RectOffset();
            scroll.rowCount = 5;
            scroll.content = (RectTransform)Child(scroll.gameObject, "content").transform;
            scroll.content.sizeDelta = new Vector2(720, 1400);
            for (int i = 0; i <= (int)ShopThemeItem.ShopThemeType.random; i++)
            {
                var type = (ShopThemeItem.ShopThemeType)i;
                var item = Child(scroll.content.gameObject, type.ToString(), (i % 3 - 1) * 220, 600 - i / 3 * 200).AddComponent<ShopThemeItem>();
                item.shopThemeType = type;
                item.iconImage = Picture(item.gameObject, "icon");
                item.selectBGImage = Picture(item.gameObject, "selectBG");
                item.icon2Image = Picture(item.gameObject, "icon2");
                item.buyGO = Child(item.gameObject, "buy");
                item.priceText = Label(item.buyGO, "price");
                item.selectGO = Child(item.gameObject, "select");
            }
        });
    }

    static void PaddleMode()
    {
        Resources.Register("GameView", go =>
        {
            go.AddComponent<GameView>().skillTagContent = Child(go, "SkillTags", 0, 500).transform;
            var control = Child(go, "GameControl").AddComponent<GameControl>();
            control.sceneContent = Child(control.gameObject, "SceneContent").transform;
            control.board = Child(control.gameObject, "Board", 0, -400).AddComponent<Board>();
            control.board.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            control.board.gameObject.AddComponent<Image>();
            Wire(control.board.gameObject, "Top", control.board, "OnTopCollisionEnter", false);
            Wire(control.board.gameObject, "Bottom", control.board, "OnBottomCollisionEnter", false);
            control.bottomWall = Hidden(Child(control.gameObject, "BottomWall", 0, -560));
            control.bottomWall.AddComponent<BoxCollider2D>();
            control.slowZone = Hidden(Wire(control.gameObject, "SlowZone", control, "OnSlowZoneTrigger", true, -200));
            control.passCountText = Label(control.gameObject, "passCount", "0");
            Wire(control.gameObject, "Out", control, "OnOutTrigger", true);
            Wire(control.gameObject, "BottomTrigger", control, "OnBottomTrigger", true, -640);
        });
        foreach (Ball.BallType type in System.Enum.GetValues(typeof(Ball.BallType)))
        {
            Resources.Register("Ball" + type, go =>
            {
                var ball = go.AddComponent<Ball>();
                ball.ballType = type;
                ball.ballImage = go.AddComponent<Image>();
                ball.rb2D = go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>();
                ball.numText = Label(go, "num");
            });
        }
        Resources.Register("box", go =>
        {
            var box = go.AddComponent<Box>();
            box.boxImage = go.AddComponent<Image>();
            go.AddComponent<BoxCollider2D>();
            box.numText = Label(go, "hp");
            box.coliders = Child(go, "coliders");
        });
        foreach (var effect in new[] { "burning", "Boom", "BoxBoom" })
            Resources.Register(effect, go => go.AddComponent<Image>());
        Resources.Register("bullet", go =>
        {
            go.AddComponent<Bullet>();
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            go.AddComponent<BoxCollider2D>();
        });
        Resources.Register("FloatBoard", go =>
        {
            go.AddComponent<FloatBoard>();
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Image>();
        });
        Resources.Register("HPTag", go => go.AddComponent<HPTag>().numText = go.AddComponent<Text>());
        Resources.Register("SkillTag", go =>
        {
            var tag = go.AddComponent<SkillTag>();
            tag.canvasGroup = go.AddComponent<CanvasGroup>();
            tag.iconImage = Picture(go, "icon");
            tag.nameText = Label(go, "skill");
        });
        Resources.Register("GamePauseView", go =>
        {
            var view = go.AddComponent<GamePauseView>();
            view.musicClose = Child(go, "musicClose");
            view.soundClose = Child(go, "soundClose");
        });
        Resources.Register("GameSettlementView", go =>
        {
            var view = go.AddComponent<GameSettlementView>();
            view.scoreText = Label(go, "score");
            view.maxScoreText = Label(go, "best");
            view.tapInfo = go.AddComponent<CanvasGroup>();
            view.reviveGO = Child(go, "revive");
            view.timeImage = Picture(view.reviveGO, "time");
            view.reviveTimeText = Label(view.reviveGO, "reviveTime");
            view.buttonsGO = Child(go, "buttons");
            view.shareGO = Child(view.buttonsGO, "share");
        });
        Resources.Register("GameReliveView", go => go.AddComponent<GameReliveView>());
        Resources.Register("ConfirmAd2BallView", go => go.AddComponent<ConfirmAd2BallView>());
    }

    static void ShootingMode()
    {
        Resources.Register("GameView2", go =>
        {
            go.AddComponent<GameView2>().rewardButton = Child(go, "RewardButton");
            var control = Child(go, "GameControl").AddComponent<GameControl2>();
            control.ballContent = (RectTransform)Child(control.gameObject, "BallContent").transform;
            control.boxContent = (RectTransform)Child(control.gameObject, "BoxContent").transform;
            control.propContent = (RectTransform)Child(control.boxContent.gameObject, "PropContent").transform;
            control.shotPointer = Child(control.gameObject, "ShotPointer").AddComponent<ShotPointer>();
            control.shotPointer.image = control.shotPointer.gameObject.AddComponent<Image>();
            control.ballNumText = Label(control.gameObject, "ballNum");
            control.ballNumText.gameObject.SetActive(false);
            control.flashImage = Picture(control.gameObject, "Flash");
            control.flashImage.color = Color.clear;
            control.flashImage.gameObject.SetActive(false);
            Wire(control.gameObject, "Bottom", control, "OnBallBottomTrigger", false, -400);
            var tutorial = Child(go, "NewPlay").AddComponent<NewPlayControl>();
            tutorial.Course1 = Child(tutorial.gameObject, "Course1");
            tutorial.Course2 = Child(tutorial.gameObject, "Course2");
            tutorial.hand = Child(tutorial.Course1, "hand").transform;
        });
        Resources.Register("Ball2", go =>
        {
            var ball = go.AddComponent<Ball2>();
            ball.rb2D = go.AddComponent<Rigidbody2D>();
            ball.rb2D.gravityScale = 0;
            go.AddComponent<CircleCollider2D>();
            ball.ballImage = Picture(go, "Image");
        });
        Resources.Register("Box2", go =>
        {
            var box = go.AddComponent<Box2>();
            box.boxImage = go.AddComponent<Image>();
            go.AddComponent<BoxCollider2D>();
            box.numText = Label(go, "hp");
        });
        Resources.Register("TempBall", go =>
        {
            var ball = go.AddComponent<TempBall>();
            ball.rb2D = go.AddComponent<Rigidbody2D>();
            ball.colorImage = go.AddComponent<Image>();
            go.AddComponent<CircleCollider2D>();
        });
        Resources.Register("Prop", go =>
        {
            go.AddComponent<Prop>().image = go.AddComponent<Image>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
        });
        Resources.Register("AddBallTag", go => go.AddComponent<AddBallTag>().numText = go.AddComponent<Text>());
        Resources.Register("EvaluateTag", go => go.AddComponent<EvaluateTag>().numText = go.AddComponent<Text>());
        Resources.Register("ComboTag", go => go.AddComponent<ComboTag>().numText = go.AddComponent<Text>());
        Resources.Register("GamePauseView2", go => go.AddComponent<GamePauseView2>());
        Resources.Register("GameSettlementView2", go =>
        {
            var view = go.AddComponent<GameSettlementView2>();
            view.scoreText = Label(go, "score");
            view.roundText = Label(go, "round");
            view.comboText = Label(go, "combo");
            view.maxScoreText = Label(go, "bestScore");
            view.maxRoundText = Label(go, "bestRound");
            view.maxComboText = Label(go, "bestCombo");
            view.reviveGO = Child(go, "revive");
            view.buttonsGO = Child(go, "buttons");
        });
    }
}
