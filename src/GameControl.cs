/*
 * Runs one round of a ball-and-paddle game: drags the board with the pointer, spawns and removes
 * balls, stacks boxes and zooms the scene out each time a box is passed. NextBox adds a box twice
 * the size of the previous one, halves sceneScale and tweens sceneContent down and smaller, then
 * booms the passed box. ClearBox keeps at most six boxes and renormalizes child transforms.
 * ballCount, kept in step by AddBall and RemoveBall, drives IsOver, which FixedUpdate checks to
 * end the round. Trigger callbacks read the colliding object from the static ColliderMessage, and
 * power-ups arrive through the static AdBallType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last GameControl to wake is the one reached through this field.
    /// </summary>
    public static GameControl Instance;
    public Board board;//横板
    public GameObject bottomWall;//地面壁
    public GameObject slowZone;
    public Transform sceneContent;
    /// <summary>
    /// Raised in AddBall and lowered in RemoveBall; IsOver ends the round when it drops below one.
    /// </summary>
    public int ballCount;//ball总数
    public Text passCountText;
    /// <summary>
    /// Set in Start as the integer base-2 logarithm of GameData.SelectTheme, e.g. 8 gives 3 and 6
    /// gives 2.
    /// </summary>
    public int ballThemeIndex;//球主题


    public float boardStartY;//初始横板y值
    private bool onTouch;
    private float startMouseX;//起始鼠标x值
    private float startBoardX;//起始横板x值
    private float gameTime;

    /// <summary>
    /// Counts GameContinue calls; DoRevive leaves it unchanged.
    /// </summary>
    private int reliveCount;
    public static int Score;

    /// <summary>
    /// Chooses the ending path in FixedUpdate: false opens the settlement view directly, true goes
    /// through DoOver.
    /// </summary>
    public bool revived;//是否复活过

    public Box lastBox;
    public int passBoxCount;

    public List<Ball> balls = new List<Ball>();
    /// <summary>
    /// Boxes in creation order; once more than six are held, AddBox removes the oldest through
    /// ClearBox.
    /// </summary>
    Queue<Box> boxQueue = new Queue<Box>();

    /// <summary>
    /// Intended scale of sceneContent, halved by NextBox and doubled by ClearBox; new objects get
    /// its inverse as local scale so they appear at unit size.
    /// </summary>
    public Vector3 sceneScale = Vector3.one;

    /// <summary>
    /// Local y that sceneContent is tweened to; each NextBox lowers it.
    /// </summary>
    private float targetScenePosY;

    /// <summary>
    /// Kept so NextBox can kill a running tween before starting the next one.
    /// </summary>
    private Tween moveTween;
    private Tween scaleTween;

    /// <summary>
    /// Seconds left, counted down in FixedUpdate.
    /// </summary>
    public float slowZoneTime;
    public float powerTime;


    void OnDestroy()
    {
        TJSDK.ShowBanner2(false);
        TJGA.Event("FKMS_JS");//上报
        TJGA.PageEnd("FKMS");//离开页面统计页面时长
    }

    void Awake()
    {
        Instance = this;
        TJSDK.ShowBanner2(true);
        TJGA.Event("FKMS_KS");//上报
        TJGA.PageBegin("FKMS");//进入页面统计页面时长
    }

    // Use this for initialization
    void Start()
    {
        ballThemeIndex = (int)Mathf.Log(GameData.SelectTheme, 2);
        Debug.Log("board = " + board.transform.position);
        // Board y is pinned to this value on every physics step.
        boardStartY = board.transform.position.y;
        AddBox();
        AddBall(Vector3.zero, Ball.BallType.Normal , false);
    }



    void FixedUpdate()
    {
        gameTime += Time.fixedDeltaTime;

        float velocity = 0;

        if (Input.GetMouseButton(0))
        {//触屏时
            if (onTouch)
            {
                // The value is a horizontal offset from the drag's starting board x, not a speed:
                // pointer travel as a fraction of screen width, times 720*ScaleX, plus 10 percent.
                // With ScaleX 1 and a drag over half the screen, 720*0.5*1.1 = 396.
                velocity = ((720 * MyCanvas.Main.ScaleX) * (Input.mousePosition.x / Screen.width - startMouseX / Screen.width)) * 1.1f;
                // Past the ±360*ScaleX edge the anchor startBoardX is shifted so anchor plus
                // offset lands exactly on the edge, and dragging back moves the board at once.
                // With ScaleX 1, anchor -300 and offset -100 give -400, so the anchor becomes -260
                // and the board sits at -360.
                if (startBoardX + velocity < -360 * MyCanvas.Main.ScaleX)
                {
                    //越界处理
                    startBoardX = -360 * MyCanvas.Main.ScaleX - velocity;
                    velocity = -360 * MyCanvas.Main.ScaleX - startBoardX;
                }
                else if (startBoardX + velocity > 360 * MyCanvas.Main.ScaleX)
                {
                    //越界处理
                    startBoardX = 360 * MyCanvas.Main.ScaleX - velocity;
                    velocity = 360 * MyCanvas.Main.ScaleX - startBoardX;
                }
            }
            else
            {
                // The first frame of a press only records the anchors; the board moves from the
                // next step.
                onTouch = true;
                startMouseX = Input.mousePosition.x;
                startBoardX = board.transform.position.x;
            }
        }
        else
        {
            onTouch = false;
            startBoardX = board.transform.position.x;//放在此处是为了避免长按瞬移问题
        }
        // With no touch the offset is 0, so this holds the board at its last x.
        board.rb2D.position = new Vector3(startBoardX + velocity, boardStartY, 0);

        //减速区检测
        if (slowZoneTime > 0)
        {
            slowZoneTime -= Time.fixedDeltaTime;
            // On expiry the zone is hidden and every ball recorded by OnSlowZoneTrigger gets its
            // normal speed back.
            if (slowZoneTime <= 0)
            {
                slowZone.SetActive(false);
                foreach (Ball ball in SlowZoneBalls)
                {
                    ball.ToNormalSpeed(false);
                }
                SlowZoneBalls.Clear();
            }
        }

        //重球效果检测
        if (powerTime > 0)
        {
            powerTime -= Time.fixedDeltaTime;
        }


        if (IsOver)
        {
            // Disabling the component stops further FixedUpdate calls, so this end check runs once
            // per loss.
            this.enabled = false;
            Score = passBoxCount;
            if (revived)
            {
                DoOver();
            }
            else
            {
                View<GameSettlementView>.GetInstance();
            }
        }
    }

    public void GameOver()
    {
        // Ends the round through DoOver whatever the revive state.
        Score = passBoxCount;
        DoOver();
    }

    public void GamePause()
    {
        // Disabling stops FixedUpdate, freezing board input, timers and the end check.
        this.enabled = false;
        SoundManager.Play(SoundManager.SoundType.gameOver, 1f);
    }

    public void GameContinue()
    {
        reliveCount += 1;
        this.enabled = true;
        // Five balls are added at 0.1 s intervals by relive; unlike DoRevive, this counts the
        // relive but leaves revived unchanged.
        StartCoroutine(relive());
    }

    IEnumerator relive()
    {
        for (int i = 0; i < 5; i++)
        {
            AddBall(Vector3.zero, Ball.BallType.Normal);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void DoOver()
    {
        this.enabled = false;
        revived = true;
        ViewTransition.Fade(()=>View<GameSettlementView>.GetInstance());
        SoundManager.Play(SoundManager.SoundType.gameOver, 1f);
    }

    public void DoRevive()
    {
        StartCoroutine(relive());
        this.enabled = true;
        revived = true;
    }

    public bool IsOver
    {
        // A round cannot end while Box.Booming is set, which NextBox turns on for the zoom.
        get { return !Box.Booming && ballCount < 1; }
    }


    /// <summary>
    /// 移除球
    /// </summary>
    public void OnOutTrigger()
    {
        // Only objects with a Rigidbody2D count; balls go through RemoveBall so ballCount stays
        // correct, anything else is destroyed directly.
        if (ColliderMessage.TriggerCollider2D.gameObject.GetComponent<Rigidbody2D>() != null)
        {
            Debug.Log(ColliderMessage.TriggerCollider2D.gameObject.name + " is out!");
            Ball ball = ColliderMessage.TriggerCollider2D.gameObject.GetComponent<Ball>();
            if (ball != null)
            {
                RemoveBall(ball);
            }
            else
            {
                Destroy(ColliderMessage.TriggerCollider2D.gameObject);
            }
        }
    }

    /// <summary>
    /// 移除球
    /// </summary>
    public void OnBottomTrigger()
    {
        Ball ball = ColliderMessage.TriggerCollider2D.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            RemoveBall(ball);
        }
    }

    /// <summary>
    /// 对于特定球的处理
    /// </summary>
    void CheckBallType(Ball ball)
    {
        switch (ball.ballType)
        {
            case Ball.BallType.Normal:
                break;
            case Ball.BallType.Missile:
                GameControl.Instance.RemoveBall(ball);
                break;
        }
    }

    /// <summary>
    /// 小球的放大与缩小处理
    /// </summary>
    public void CheckBallScale(Ball ball)
    {
        // The effective scale is the ball's local scale times sceneScale, and the tween drives it
        // back to 1 over 0.9 s. With sceneScale 0.5 and local scale 1, the effective scale is 0.5,
        // so the target local scale is 2.
        Vector3 currentScale = new Vector3(sceneScale.x * ball.transform.localScale.x, sceneScale.y * ball.transform.localScale.y, sceneScale.z * ball.transform.localScale.z);
        if (currentScale != Vector3.one)
        {
            Vector3 rescale = new Vector3(1/currentScale.x, 1 / currentScale.y, 1 / currentScale.z);
            rescale = new Vector3(rescale.x * ball.transform.localScale.x, rescale.y * ball.transform.localScale.y, rescale.z * ball.transform.localScale.z);
            // Killing the old tween first keeps a single scale tween on the ball.
            if (ball.scaleTweener != null) ball.scaleTweener.Kill();
            ball.scaleTweener = ball.transform.DOScale(rescale, .9f);
        }
    }

    public void RemoveBall(Ball ball)
    {
        // ballCount is separate from balls.Count, so removal must go through here to keep IsOver
        // accurate.
        balls.Remove(ball);
        Destroy(ball.gameObject);
        ballCount--;
    }

    public Ball AddBall(Vector3 pos, Ball.BallType bt, bool pop = true)
    {
        ballCount++;
        Ball ball = Ball.Create(bt);
        balls.Add(ball);
        ball.transform.SetParent(sceneContent, false);
        // The inverse of sceneScale gives the ball unit size on screen; pos is then taken as a
        // world position.
        ball.transform.localScale = new Vector3(1 / sceneScale.x, 1 / sceneScale.y, 1 / sceneScale.z);
        ball.transform.position = pos;
        if (pop)
        {
            ball.RandomPop();
        }
        return ball;
    }

    /// <summary>
    /// 复制球
    /// </summary>
    public void CopyBall(Ball sb, float dir)
    {
        // The copy replaces AddBall's inverse scale with the source's local scale, then pops along
        // the source velocity turned by dir.
        Ball ball = AddBall(sb.transform.position, sb.ballType, false);
        ball.transform.localScale = sb.transform.localScale;
        ball.DirectionPop(sb.rb2D.velocity, dir);
    }

    public void AddBox()
    {
        Box box = PrefabManager.New("box").GetComponent<Box>();
        box.transform.SetParent(sceneContent, false);
        box.transform.SetAsFirstSibling();

        if (lastBox != null)
        {
            // Each box is twice the previous one and sits 850 local units, times the previous
            // scale, above it.
            box.transform.localScale = lastBox.transform.localScale * 2;

            box.transform.localPosition = new Vector3(0, lastBox.transform.localPosition.y + 850 * lastBox.transform.localScale.y, 0);
            // With hpDelta at 15, HP is 15*(passBoxCount+1): the first box added by NextBox, at
            // passBoxCount 0, gets 15, and the next gets 30.
            if (hpDelta < 2)
            {
                box.SetHP(passBoxCount + 2);
            }
            else
            {
                box.SetHP(hpDelta * (passBoxCount + 1));
            }
        }
        else
        {
            box.transform.localScale = Vector3.one;
            box.transform.localPosition = new Vector3(0, 280, 0);
            box.SetHP(1);
        }
        lastBox = box;
        boxQueue.Enqueue(box);
        if (boxQueue.Count > 6)
        {
            ClearBox();
        }
    }

    public void ClearBox()
    {
        Destroy(boxQueue.Dequeue().gameObject);
        for (int i = 0; i < sceneContent.childCount; i++)
        {
            Ball ball = sceneContent.GetChild(i).GetComponent<Ball>();
            if (ball != null)
            {
                // Balls under 0.3 scaleRatio fade out. Others have their scale tween killed, since
                // a running DOScale would overwrite the halved scale below with its old target.
                if (ball.scaleRatio < 0.3f)
                {
                    ball.FadeOut();
                }
                else
                {
                    if (ball.scaleTweener != null) ball.scaleTweener.Kill();
                }
            }
            // Halving each child's local scale and position while doubling sceneContent's scale
            // leaves every world transform unchanged, and it keeps the values from shrinking
            // toward zero over many zoom-outs.
            sceneContent.GetChild(i).localScale *= .5f;
            sceneContent.GetChild(i).localPosition *= .5f;
        }
        sceneScale *= 2;
        sceneContent.localScale *= 2;
    }

    public void NextBox(Box lb)
    {
        // Killing running tweens lets the new ones start from the current position and scale.
        if (moveTween != null) moveTween.Kill();
        if (scaleTween != null) scaleTween.Kill();

        AddBottomWall(false);
        AddBox();

        // The new box stays unbeatable until the passed box booms in the completion callback.
        Box.Booming = true;
        lastBox.Unbeatable = true;
        sceneScale *= .5f;
        
        //底部游戏区域暂停，上移被爆开的箱子让玩家看清

        targetScenePosY = targetScenePosY - 285*Mathf.Pow(.5f,passBoxCount);
        moveTween = sceneContent.DOLocalMoveY(targetScenePosY, .9f);
        scaleTween = sceneContent.DOScale(sceneScale, .9f).OnComplete(() =>
        {
            //缩小后开始爆炸
            lb.Boom();
            // lastBox is read when the callback runs, not when it is built.
            lastBox.Unbeatable = false;
        });
        board.DoSmall();
        // Incremented after AddBox, so the new box's HP used the old count.
        ++passBoxCount;
        passCountText.text = string.Empty + passBoxCount;
    }

    public void AddBottomWall(bool open = true)
    {
        bottomWall.SetActive(open);
    }

    public void AddFloatBoard()
    {
        FloatBoard fb = PrefabManager.New("FloatBoard").GetComponent<FloatBoard>();
        fb.transform.SetParent(sceneContent, false);
        fb.transform.position = new Vector2(transform.position.x - 2.4f, FloatBoard.boardStartY);
        fb.transform.localScale = new Vector3(1 / sceneScale.x, 1 / sceneScale.y, 1 / sceneScale.z);
    }

    public void AddSlowZone()
    {
        slowZone.SetActive(true);
        // FixedUpdate counts this down and hides the zone at zero.
        slowZoneTime = 6.6f;
    }

    /// <summary>
    /// Balls currently slowed, so FixedUpdate can restore them when the zone expires.
    /// </summary>
    List<Ball> SlowZoneBalls = new List<Ball>();
    public void OnSlowZoneTrigger()
    {
        Ball ball = ColliderMessage.TriggerCollider2D.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            // Gravity is zeroed on both enter and exit, before the message type is checked.
            ball.rb2D.gravityScale = 0;
            switch (ColliderMessage.messageType)
            {
                case ColliderMessage.MessageType.TriggerEnter2D:
                    ball.ToSlowSpeed(.5f);
                    SlowZoneBalls.Add(ball);
                    break;
                case ColliderMessage.MessageType.TriggerExit2D:
                    ball.ToNormalSpeed(false);
                    SlowZoneBalls.Remove(ball);
                    break;
            }
        }
    }

    public void AddPower()//重球
    {
        // Counted down in FixedUpdate; a new pickup restarts it at 10 s.
        powerTime = 10f;
    }

    /// <summary>
    /// Pending effect, applied once by ApplyAdBallEffect, which resets it to Normal.
    /// </summary>
    public static Ball.BallType AdBallType;
    public void ApplyAdBallEffect()
    {
        // Normal returns before RefreshUI; types without a case below are only reset and
        // refreshed.
        if (AdBallType == Ball.BallType.Normal) return;

        switch (AdBallType)
        {
            case Ball.BallType.Missile:
                board.GetMissile();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
            case Ball.BallType.BottomWall:
                AddBottomWall();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
            case Ball.BallType.FloatBoard:
                AddFloatBoard();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
            case Ball.BallType.SlowZone:
                AddSlowZone();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
            case Ball.BallType.Enlarge:
                board.DoLarge();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
            case Ball.BallType.Power:
                AddPower();
                GameView.Instance.AddSkillTag(AdBallType);
                break;
        }

        AdBallType = Ball.BallType.Normal;
        GameView.Instance.RefreshUI();
    }

    public void DoDivide()
    {
        // The snapshot is needed because CopyBall adds to balls, and changing a List during
        // foreach throws. Each ball gains two copies at ±45 degrees, so 3 balls become 9.
        var temp = new List<Ball>();
        foreach (var ball in balls)
        {
            if (isBall(ball.ballType))
            {
                temp.Add(ball);
            }
        }
        foreach (var ball in temp)
        {
            CopyBall(ball, 45f);
            CopyBall(ball, -45f);
        }
    }

    /// <summary>
    /// Types that DoDivide copies.
    /// </summary>
    public bool isBall(Ball.BallType bt)
    {
        switch (bt)
        {
            case Ball.BallType.Normal:
            case Ball.BallType.Expand:
            case Ball.BallType.Bomb:
            case Ball.BallType.Flash:
                return true;
            default:
                return false;
        }
    }

    public bool isEffect(Ball.BallType bt)
    {
        switch (bt)
        {
            case Ball.BallType.Missile:
            case Ball.BallType.BottomWall:
            case Ball.BallType.FloatBoard:
            case Ball.BallType.SlowZone:
            case Ball.BallType.Enlarge:
            case Ball.BallType.Power:
            case Ball.BallType.Divide:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Multiplier for box HP in AddBox; values below 2 switch HP to passBoxCount+2.
    /// </summary>
    static int hpDelta = 15;
}
