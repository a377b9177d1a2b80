/*
 * Runs one round of a ball-shooting brick game. Pointer input aims at the shot position, and
 * releasing fires every ball in sequence. Balls that reach the bottom trigger are collected, and
 * the first real ball to land sets the next shot position. When the ready count matches the ball
 * count, balls won from props are added, then a new shuffled row of boxes and props is generated,
 * or the game-over sequence runs. `passRow` is the shared row counter: row Y values, on-screen
 * placement, difficulty and saving all depend on it. Call order per shot is `OnPointerDown`, then
 * `FixedUpdate`/`CheckPointerGO`, then `OnPointerUp`/`doShot`, then `OnBallBottomTrigger`, then
 * `delayAddBall`, then `AddLineBox`.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class GameControl2 : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static GameControl2 Instance = null;
    public RectTransform ballContent;
    public RectTransform boxContent;
    public RectTransform propContent;
    public ShotPointer shotPointer;
    public Text ballNumText;
    public Image flashImage;

    /// <summary>
    /// Set by doShot and cleared by the first non-faker ball to reach the bottom, whose landing
    /// spot becomes the next shotPosition.
    /// </summary>
    private bool shotted = false;//发射中
    /// <summary>
    /// True from the start of doShot until delayAddBall finishes; it blocks aiming and firing for
    /// the whole shot.
    /// </summary>
    private bool shotting = false;//一次发射阶段
    /// <summary>
    /// Reset to 3 for a new game; each GetRewardProp call consumes one.
    /// </summary>
    public int ADRewardCount = 0;//广告奖励剩余数量
    public int ADRewardType = 0;//广告奖励类型
    public int ADRewardCD = 70;//广告奖励CD
    public int ballThemeIndex = 0;//小球颜色
    private int difficulty = 1;//难度系数

    static Color BallColor = Color.red;
    /// <summary>
    /// Code here reads boxes[0].Y as the lowest occupied row (BoxHeightDelta, DoOverAnimation,
    /// DoRevive).
    /// </summary>
    public List<Box2> boxes = new List<Box2>();
    public List<Prop> props = new List<Prop>();
    public List<Ball2> balls = new List<Ball2>();
    /// <summary>
    /// Balls resting at the shot position. A shot is over when this list matches balls in size;
    /// faker balls are added only to balls and removed from it on landing.
    /// </summary>
    public List<Ball2> readyBalls = new List<Ball2>();

    private GameObject pointerCenter;//液晶盘背景
    private Vector2 onTouchPosition;//指针按下位置
    private bool onTouch;//指针按下状态
    private float shotTime;//发射计时
    private Vector3 shotPower;//发射力量
    /// <summary>
    /// In ballContent local space; every ready ball tweens here after the first one lands.
    /// </summary>
    public Vector2 shotPosition = Vector2.down * 385;//发射位置

    /// <summary>
    /// TempBalls from Ball props that have reached the bottom; delayAddBall waits until this count
    /// equals delayAddCount.
    /// </summary>
    private List<TempBall> tempBallList = new List<TempBall>();//临时球（加新球时用）
    private int delayAddCount = 0;//延时获得小球的数量

    public static int Round = 0;//已经获得的，即回合数
    public bool revived = false;//已经复活过


    private Box2[] tempRowBoxes;
    /// <summary>
    /// A permutation of columns 0-6; slot i of tempRowItems holds the item placed in column
    /// tempRowBoxesPos[i].
    /// </summary>
    private int[] tempRowBoxesPos;//一行箱子的顺序
    private RowItem[] tempRowItems;
    public int[] usedUpnums;//用过的随机数
    /// <summary>
    /// Write index into usedUpnums for ReturnUniqueNum; SetItems resets it to 0.
    /// </summary>
    private int position;
    private int uniqueNum;

    public static int Score = 0;//最终分数
    public static int Combo = 0;//最终连击数

    /// <summary>
    /// Row counter incremented by AddLineBox; new boxes and props take it as their Y.
    /// </summary>
    public int passRow = 0;
    /// <summary>
    /// Post-incremented once per row, so the first box slot alternates between 1 and 0 from row to
    /// row.
    /// </summary>
    int diffNum = 1;
    public int round = 0;
    public int score = 0;
    public int combo = 0;//连击
    bool nextMu = false;

    /// <summary>
    /// Cell size in local units for both axes.
    /// </summary>
    const float SpacingX = 100;
    const float SpacingY = 100;
    private static System.Action br = null;
    private static System.Action bs = null;

    void OnDestroy()
    {
        // Undoes the banner and tracking calls that Awake started.
        TJSDK.ShowBanner2(false);

        // Game-数据打点
        TJGA.Event("PTMS_JS");

        // Page-数据打点
        TJGA.PageEnd("PTMS");
    }
    void Awake()
    {
        // Set before any Start runs so other components can reach the controller through Instance.
        Instance = this;
        TJSDK.ShowBanner2(true);

        // Game-数据打点
        TJGA.Event("PTMS_KS");
        // Page-数据打点
        TJGA.PageBegin("PTMS");
    }

    // Use this for initialization
    void Start()
    {
        difficulty = GameData.Difficulty;
        Debug.Log("difficulty = " + difficulty);

        // Treats SelectTheme as a power of two and takes its base-2 exponent; for example, 8 gives
        // index 3.
        ballThemeIndex = (int)Mathf.Log(GameData.SelectTheme, 2);
        Box2.GetDefaultGradeColor();

        GameData.LoadGameProgress();//加载数据
        // A positive passRow here moves the box container down by passRow rows, the same offset
        // that the per-row moves in AddLineBox build up. Otherwise a new game starts with one
        // ball, one row and three ad rewards.
        if (passRow > 0)
        {
            boxContent.localPosition = Vector2.down * passRow * SpacingY;
            View<GameView2>.Current.ShowRewardButton();
        }
        else
        {
            AddBall(shotPosition);
            AddLineBox();
            ADRewardCount = 3;
            Combo = 0;//a new game's own best combo
        }
        // NewPlayControl stays open only until more than one row has passed.
        if (passRow > 1)
            NewPlayControl.Close();
        else
            NewPlayControl.Open();
    }

    //检查指针的有效范围
    bool pointerRange { get { return (Input.mousePosition.y / Screen.height - 0.5f) * 1280 < 530; } }


    /// <summary>
    /// Escape opens the pause view only while the game view is current.
    /// </summary>
    void Update()
    {
        if (MyCanvas.Main.CurrentView is GameView2)
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                View<GamePauseView2>.GetInstance();
            }
    }
    void FixedUpdate()
    {

        if (MyCanvas.Main.CurrentView is GameView2)
        {

            if (shotting)//发射阶段，监听持续时间，做特效
            {
                // Shot time counts in fixed steps. After 13 seconds, the flash turns opaque white,
                // which is what lets FlashSpeed switch to 5x time.
                shotTime += Time.fixedDeltaTime;
                if (shotTime > 13)
                {
                    flashImage.color = Color.white;
                }
            }
            // While the pointer is held inside the range and no shot is running, the aim is
            // recomputed every fixed step; otherwise the pointer is hidden.
            if (onTouch && Input.GetMouseButton(0) && pointerRange && !shotting)//射击响应
            {
                if (shotting) return;
                CheckPointerGO();
            }
            else
                shotPointer.gameObject.SetActive(false);
        }
    }

    bool CheckPointerGO()
    {
        // Maps the screen to a 720x1280 reference space centred on 0. For example, the screen
        // centre gives (0,0) and the top edge gives y=640; anything above 530 is ignored.
        Vector2 pointerPosition = new Vector2((Input.mousePosition.x / Screen.width - 0.5f) * 720, (Input.mousePosition.y / Screen.height - 0.5f) * 1280);
        if (pointerPosition.y > 530) return false;
        Vector3 shotDir = Vector3.up;
        // The direction always points upward. A pointer below the shot position is mirrored, so
        // dragging down aims up. An equal y keeps Vector3.up.
        if (shotPosition.y > pointerPosition.y)
        {
            shotDir = shotPosition - pointerPosition;//使用指针拖出液晶盘
        }
        else if (shotPosition.y < pointerPosition.y)
        {
            shotDir = pointerPosition - shotPosition;//使用指针拖出液晶盘
        }

        // Aiming needs a direction within 85 degrees of straight up and a drag longer than 30
        // units. A false return also stops OnPointerUp from firing.
        if (Vector3.Angle(Vector3.up, shotDir) < 85 && shotDir.magnitude > 30)
        {
            // Launch speed is always 9, whatever the drag length.
            shotPower = shotDir.normalized * 9;

            shotPointer.gameObject.SetActive(true);
            shotPointer.transform.localPosition = shotPosition;
            // Atan2 measures from +x, and subtracting 90 turns the pointer's up axis toward the
            // shot. Straight up gives 90 - 90 = 0.
            shotPointer.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(shotDir.y, shotDir.x) * Mathf.Rad2Deg - 90);

            // With the magnitude fixed at 9, this passes (9 - 6) / 3 = 1.
            shotPointer.Set((shotPower.magnitude - 6) / 3);
            ShowBallNum();
            return true;
        }
        else
        {
            shotPointer.gameObject.SetActive(false);
            ballNumText.gameObject.SetActive(false);
            return false;
        }
    }
    void ShowBallNum()
    {
        ballNumText.gameObject.SetActive(true);
        // Places the ball count label 50 units above the launch point.
        ballNumText.transform.localPosition = shotPosition + Vector2.up * 50;

        ballNumText.text = "x" + readyBalls.Count;
    }

    /// <summary>
    /// Launches balls 0.1 s apart and counts the label down. It iterates a copy of balls so that
    /// list changes made during the waits cannot break enumeration.
    /// </summary>
    IEnumerator doShot(Vector3 dir)
    {
        NewPlayControl.OnOneShotStart();
        View<GameView2>.Current.HideRewardButton();
        shotted = true;
        shotting = true;
        shotTime = 0;
        int count = balls.Count;
        foreach (var item in balls.ToArray())
        {
            item.rb2D.velocity = dir;
            readyBalls.Remove(item);
            ballNumText.text = "x" + (--count);
            yield return new WaitForSeconds(0.1f);//发射球体间隔
        }

        ballNumText.gameObject.SetActive(false);
        // Enables the flash image that FixedUpdate turns white after 13 seconds.
        flashImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Quintuples game speed only once the flash is fully opaque; the end of the shot resets
    /// timeScale to 1.
    /// </summary>
    public void FlashSpeed()
    {
        if (flashImage.color.a >= 1)
        {
            Time.timeScale = 5;
        }
    }

    public void OnBallBottomTrigger()//小球还原
    {
        // The colliding object comes from ColliderMessage.TriggerCollision2D, and a ball already
        // in readyBalls is ignored.
        var ball = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<Ball2>();
        if (ball != null && !readyBalls.Contains(ball))
        {
            // A pop-up ball bounces back up once by reflecting its last velocity about the up
            // axis, then loses the flag.
            if (ball.popUp)
            {
                ball.popUp = false;
                ball.Refresh();
                ball.rb2D.velocity = Vector2.Reflect(ball.lastVelocity, Vector2.up);
            }
            else
            {
                // Faker balls leave balls entirely, so the end-of-shot count no longer waits for
                // them.
                if (ball.isFaker)
                {
                    balls.Remove(ball);
                    ball.FadeOut();
                }
                else
                {
                    if (shotted)
                    {
                        shotPosition = ball.transform.localPosition;
                        shotted = false;
                    }
                    else
                        ball.transform.DOLocalMove(shotPosition, 0.3f);

                    ball.rb2D.velocity = Vector2.zero;
                    readyBalls.Add(ball);
                }

                //一次发射结束
                if (readyBalls.Count == balls.Count)//计算是否一次发射结束
                {
                    StartCoroutine(delayAddBall());
                    Time.timeScale = 1;
                    flashImage.color = Color.clear;
                    flashImage.gameObject.SetActive(false);
                }

            }
        }
        TempBall temp = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<TempBall>();
        // Each temp ball is stopped and recorded only once.
        if (temp != null && tempBallList.IndexOf(temp) < 0)
        {
            temp.rb2D.velocity = Vector2.zero;
            tempBallList.Add(temp);
        }
    }

    //道具触发！！
    public void OnPropTrigger(Prop.PropType pt, Vector3 pos)
    {
        switch (pt)
        {
            case Prop.PropType.Ball:
                delayAddCount++;
                // The prop position is offset by boxContent's current position so the temp ball
                // spawns in the same visual place.
                AddTempBall(boxContent.localPosition + pos);
                break;
            case Prop.PropType.Coin:
                GameData.Coin = GameData.Coin + 1;
                break;
        }
    }

    /// <summary>
    /// Polls every frame until every temp ball from Ball props has landed, moves them to the shot
    /// position, and replaces each with a real ball after 0.3 s. When delayAddCount is 0, the loop
    /// is skipped.
    /// </summary>
    IEnumerator delayAddBall()
    {
        while (delayAddCount > 0)
        {

            yield return 1;
            if (delayAddCount == tempBallList.Count)
            {
                foreach (TempBall item in tempBallList)
                {
                    item.transform.DOLocalMove(shotPosition, 0.3f);
                }
                yield return new WaitForSeconds(0.3f);//等待归位
                foreach (TempBall item in tempBallList)
                {
                    AddBall(shotPosition);
                    Destroy(item.gameObject);
                }
                PrefabManager.New("AddBallTag").GetComponent<AddBallTag>().Set(this.transform,
                    shotPosition + Vector2.up * 50, "+" + delayAddCount);
                tempBallList.Clear();

                delayAddCount = 0;
            }
        }
        shotting = false;
        shotTime = 0;
        NewPlayControl.OnOneShotEnd();
        // Keeps the highest per-shot combo in the static Combo before resetting the running count.
        if (combo > Combo)
            Combo = combo;
        combo = 0;
        // Game over when the lowest box row is 6 or more rows behind passRow. For example, passRow
        // 10 with lowest row 4 gives 6 and ends the game.
        if (BoxHeightDelta < 6)
        {
            AddLineBox();
        }
        else
        {
            //GAME OVER
            Debug.Log("game over!");
            this.enabled = false;
            Score = score;
            StartCoroutine(DoOverAnimation());
        }

    }

    IEnumerator DoOverAnimation()
    {
        // boxes cannot be empty here: BoxHeightDelta returns 0 for an empty list, so game over is
        // never reached with no boxes.
        int h = boxes[0].Y;//找到最下边一行
        List<Box2> ground = new List<Box2>();
        foreach (Box2 item in boxes)
        {
            if (item.Y == h)
            {
                item.Enable = false;
                ground.Add(item);
            }
        }
        // The new row is added after the bottom row is disabled, so that row sinks 20 units and is
        // not played.
        AddLineBox();//在顶端增加新一行，将满屏的块顶下去
        View<GameView2>.Current.HideRewardButton();
        yield return new WaitForSeconds(0.5f);

        foreach (Box2 item in ground)//消除最下一层方块
        {
            item.transform.DOLocalMoveY(item.transform.localPosition.y - 20, 0.3f);
        }
        Timer.DelayToDo(this, () =>
        {
            SoundManager.Play(SoundManager.SoundType.gameover2);
        }, 0.3f);
        yield return new WaitForSeconds(0.5f);

        // If no rewarded ad is ready, the game is marked as already revived.
        if (!Polymer.PolyADSDK.isRewardReady())
        {
            revived = true;
        }

        View<GameSettlementView2>.GetInstance();

        // Clears saved progress once the settlement view is open, so this run is not restored.
        GameData.ClearGameProgress();//结算界面后清除记录
    }

    /// <summary>
    /// Ends the game at once: it sinks the boxes 50 units, bombs every box, then opens the
    /// settlement view after 0.5 s.
    /// </summary>
    public void DoOver()
    {
        this.enabled = false;
        revived = true;
        boxContent.DOLocalMoveY(boxContent.localPosition.y - 50, 0.2f).OnComplete(() =>
        {
            foreach (Box2 item in boxes)
            {
                item.Bomb();
            }
            SoundManager.Play(SoundManager.SoundType.fall);
            Timer.DelayToDo(() =>
            {
                View<GameSettlementView2>.GetInstance();
            }, 0.5f);
        });

    }
    /// <summary>
    /// Bombs every box below boxes[0].Y + 2, which is the lowest row and the row above it if Y
    /// values are whole rows, then saves one frame later.
    /// </summary>
    public void DoRevive()
    {
        this.enabled = true;
        revived = true;
        int y = boxes[0].Y;
        foreach (Box2 item in boxes)
        {
            if (item.Y < y + 2)
            {
                item.Bomb();
            }
        }

        StartCoroutine(delaySave());
    }

    /// <summary>
    /// Tiers compare hits divided by ball count, so more balls need more hits. With 5 balls, going
    /// from 14 to 15 hits moves the value from 2 to 3 and shows GOOD once; each tier fires only
    /// when it is crossed.
    /// </summary>
    public void AddCombo()
    {
        int oldCombo = combo / balls.Count;
        combo++;
        int newCombo = combo / balls.Count;
        if (oldCombo < 3 && newCombo >= 3)
        {
            SoundManager.Play(SoundManager.SoundType.good1);
            EvaluateTag.Create("GOOD!");
        }

        if (oldCombo < 6 && newCombo >= 6)
        {
            SoundManager.Play(SoundManager.SoundType.good2);
            EvaluateTag.Create("GREAT!");
        }
        if (oldCombo < 9 && newCombo >= 9)
        {
            SoundManager.Play(SoundManager.SoundType.good3);
            EvaluateTag.Create("EXCELLENT!");
        }

        if (oldCombo < 12 && newCombo >= 12)
        {
            SoundManager.Play(SoundManager.SoundType.good4);
            EvaluateTag.Create("AMAZING!");
        }

        if (oldCombo < 15 && newCombo >= 15)
        {
            SoundManager.Play(SoundManager.SoundType.good5);
            EvaluateTag.Create("UNBELIEVABLE!");
        }
        if (combo > 1)
            ComboTag.Create(combo, combo / 15f / balls.Count);
    }


    public void AddTempBall(Vector3 pos)
    {
        var ball = PrefabManager.New("TempBall").GetComponent<TempBall>();
        ball.transform.SetParent(ballContent, false);
        ball.transform.localPosition = pos;
        // Temp balls are launched upward at speed 3 and later stopped by the bottom trigger.
        ball.rb2D.velocity = Vector2.up * 3;
    }

    /// <summary>
    /// A new ball starts at rest, so it goes into both balls and readyBalls.
    /// </summary>
    public void AddBall(Vector3 pos)
    {
        Ball2 ball = Ball2.Create();
        balls.Add(ball);
        readyBalls.Add(ball);
        ball.transform.SetParent(ballContent, false);
        ball.transform.localPosition = pos;
    }

    /// <summary>
    /// Runs only while passRow exceeds the ball count. It puts one Ball prop in the first empty
    /// slot, scanning from the front (values 6-9 of 0-9) or from the back. It then has a 50% chance
    /// of a Coin placed the same way. Nothing is placed when no slot is empty.
    /// </summary>
    public void SetItems()
    {
        if (passRow > balls.Count)
        {
            if (UnityEngine.Random.Range(0, 10) > 5)
            {
                for (int i = 0; i < tempRowItems.Length; i++)
                {
                    if (tempRowItems[i] == null)
                    {
                        tempRowItems[i] = AddProp(tempRowBoxesPos[i], Prop.PropType.Ball);
                        break;
                    }
                }
            }
            else
            {
                for (int i = tempRowItems.Length - 1; i >= 0; i--)
                {
                    if (tempRowItems[i] == null)
                    {
                        tempRowItems[i] = AddProp(tempRowBoxesPos[i], Prop.PropType.Ball);
                        break;
                    }
                }
            }


            if (UnityEngine.Random.Range(0, 10) >= 5)
            {
                if (UnityEngine.Random.Range(0, 10) >= 5)
                {
                    for (int i = 0; i < tempRowItems.Length; i++)
                    {
                        if (tempRowItems[i] == null)
                        {
                            tempRowItems[i] = AddProp(tempRowBoxesPos[i], Prop.PropType.Coin);
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = tempRowItems.Length - 1; i >= 0; i--)
                    {
                        if (tempRowItems[i] == null)
                        {
                            tempRowItems[i] = AddProp(tempRowBoxesPos[i], Prop.PropType.Coin);
                            break;
                        }
                    }
                }
            }
        }
        // From row 3 on, with a 60% chance, it fills any empty slot among the first three with a
        // box of hp passRow.
        if (passRow > 2 && UnityEngine.Random.Range(0, 10) >= 4)
        {
            position = 0;
            for (int i = 0; i < 3; i++)
            {
                if (tempRowItems[i] == null)
                {
                    tempRowItems[i] = AddBox(tempRowBoxesPos[i], passRow);
                }
            }
        }

    }

    //难度控制
    private void ManageDifficulty()
    {
        // Range's upper bound is exclusive: 60% of rows get 4-6 removal tries, the rest 1-5.
        int num = 0;
        if (UnityEngine.Random.Range(0, 10) >= 4)
        {
            num = UnityEngine.Random.Range(4, 7);
        }
        else
        {
            num = UnityEngine.Random.Range(1, 6);
        }

        for (int i = 0; i < num; i++)
        {
            // Each try picks a random slot and retries once if it is empty. Repeated picks mean
            // fewer boxes may be removed than tries. Only boxes occupy slots before SetItems runs,
            // which makes the cast hold.
            int idx = UnityEngine.Random.Range(0, tempRowItems.Length);
            if (tempRowItems[idx] != null)
            {
                ((Box2)tempRowItems[idx]).Remove();
                tempRowItems[idx] = null;
            }
            else
            {
                idx = UnityEngine.Random.Range(0, tempRowItems.Length);
                if (tempRowItems[idx] != null)
                {
                    ((Box2)tempRowItems[idx]).Remove();
                    tempRowItems[idx] = null;
                }
            }
        }

        SetItems();//道具事件产生
    }

    /// <summary>
    /// Redraws until the value differs from the first three entries of usedUpnums, then records it
    /// at position. usedUpnums needs at least three entries and room at position.
    /// </summary>
    public int ReturnUniqueNum(int min, int max)
    {
        uniqueNum = UnityEngine.Random.Range(min, max);
        while (uniqueNum == usedUpnums[0] || uniqueNum == usedUpnums[1] || uniqueNum == usedUpnums[2])
        {
            uniqueNum = UnityEngine.Random.Range(min, max);
        }
        usedUpnums[position] = uniqueNum;
        position++;

        return uniqueNum;

    }

    //！！！！！新增一行
    public void AddLineBox()
    {
        // Fresh slots each row: index i holds the item in column tempRowBoxesPos[i].
        tempRowItems = new RowItem[7];
        passRow++;

        Round = passRow;
        List<int> boxXPositions = new List<int>() { 0, 1, 2, 3, 4, 5, 6 };//7个箱子
        // Swaps each index with a random one, which yields a permutation of the seven columns.
        for (int i = 0; i < boxXPositions.Count; i++)
        {
            int index = UnityEngine.Random.Range(0, boxXPositions.Count);
            int temp = boxXPositions[i];
            boxXPositions[i] = boxXPositions[index];
            boxXPositions[index] = temp;
        }
        tempRowBoxesPos = boxXPositions.ToArray();

        // Fills slots from 0 or 1 to 6. Values 8-9 of 0-9 (20%) give the box double hp.
        for (int i = diffNum++ % 2; i < tempRowItems.Length; i++)
        {
            if (UnityEngine.Random.Range(0, 10) > 7)
                tempRowItems[i] = AddBox(tempRowBoxesPos[i], passRow * 2);
            else
                tempRowItems[i] = AddBox(tempRowBoxesPos[i], passRow);
        }

        var minusOne = 0;
        var blankPos = UnityEngine.Random.Range(0, 2) > 0 ? 1 : 0;

        var count = 6 - blankPos;
        for (int i = 0; i < count; i++)
        {
            if (UnityEngine.Random.Range(0, 10) > 7)
                minusOne++;
        }
        count = count - minusOne;

        int startPos = 0;
        // Rows are placed at local y 100*(4+passRow), and the container drops 100 per row. With
        // passRow 5 that is 900 - 500 = 400, so new rows always enter at the same height.
        boxContent.DOLocalMoveY(boxContent.localPosition.y - SpacingY, 0.5f);
        foreach (Box2 item in boxes)
        {
            item.ColorDown();
        }
        foreach (Prop item in props)
        {
            // Props fade out once they are more than 7 rows old or have been hit.
            if (passRow - item.Y > 7 || item.hitCount > 0)
                item.FadeOut();
        }
        // Puts the prop layer last among its siblings so it is drawn above the boxes.
        propContent.transform.SetAsLastSibling();

        if (passRow > 1)
        {
            SoundManager.Play(SoundManager.SoundType.marimba);
        }

        // Boxes are placed first, then thinned out and given props by ManageDifficulty, and the
        // save happens a frame later.
        ManageDifficulty();//难度调整
        StartCoroutine(delaySave());//保存数据
        View<GameView2>.Current.ShowRewardButton();//看广告按钮显示
    }

    IEnumerator delaySave()
    {
        // Waits one frame before writing the save.
        yield return 1;
        GameData.SaveGameProgress();
    }


    public Prop AddProp(int pos, Prop.PropType pt)
    {
        Prop prop = Prop.Create(pt);
        prop.transform.SetParent(propContent, false);
        // Column c sits at x = 100*(3 - c), so column 0 is at +300 and column 6 at -300.
        prop.transform.localPosition = Vector3.up * SpacingY * (4 + passRow) + Vector3.right * SpacingX * (3 - pos);
        prop.X = pos;
        prop.Y = passRow;
        return prop;
    }
    public Box2 AddBox(int pos, int hp)
    {
        Box2 box = PrefabManager.New("Box2").GetComponent<Box2>();
        box.transform.SetParent(boxContent, false);
        box.transform.localPosition = Vector3.up * SpacingY * (4 + passRow) + Vector3.right * SpacingX * (3 - pos);
        box.Y = passRow;
        box.X = pos;

        box.SetHP(hp);

        return box;
    }
    public void OnPointerDown(PointerEventData eventData)
    {

        if (pointerRange && !shotting)
        {
            onTouch = true;
            if (readyBalls.Count > 0)
                shotPosition = readyBalls[0].transform.localPosition;
            CheckPointerGO();
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!shotting && readyBalls.Count == balls.Count)
            if (pointerRange && onTouch && CheckPointerGO())
            {
                StartCoroutine(doShot(shotPower));
            }
        Destroy(pointerCenter);
        onTouch = false;

    }

    /// <summary>
    /// 箱子最低到达的行的距离
    /// </summary>
    public int BoxHeightDelta
    {
        get
        {
            if (boxes.Count > 0)
                return passRow - boxes[0].Y;
            else
                return 0;
        }
    }

    /// <summary>
    /// Inverts the placement formula, rounding half away from zero. y=700 gives 7.5, truncated to
    /// 7, minus 4 is row 3; y=-130 gives -1.8, truncated to -1, minus 4 is -5.
    /// </summary>
    public static int Pos2Row(Vector2 pos)
    {
        return (int)(pos.y / SpacingY + ((pos.y > 0) ? 0.5f : -0.5f)) - 4;
    }
    /// <summary>
    /// x=300 gives 3.5, truncated to 3, so column 0; x=-300 gives -3, so column 6.
    /// </summary>
    public static int Pos2Col(Vector2 pos)
    {
        return 3 - (int)(pos.x / SpacingX + ((pos.x > 0) ? 0.5f : -0.5f));
    }
    /// <summary>
    /// Deals 1 damage to every box whose Y equals the row; ClearCol does the same by column.
    /// </summary>
    public void ClearRow(int y)
    {
        Debug.Log("ClearRow = " + y);

        foreach (Box2 item in boxes)
        {
            if (item.Y == y)
            {
                item.DoDamage(1);
            }
        }
    }

    public void ClearCol(int x)
    {
        Debug.Log("ClearCol = " + x);

        foreach (Box2 item in boxes)
        {
            if (item.X == x)
            {
                item.DoDamage(1);
            }
        }
    }

    public void Scatter(Ball2 ball)
    {
        // Sends the ball upward within ±30 degrees of vertical at its current speed.
        ball.rb2D.velocity = Quaternion.Euler(0, 0, (UnityEngine.Random.value - 0.5f) * 60) * Vector2.up * ball.rb2D.velocity.magnitude;
    }

    public void PopUp(Ball2 ball)
    {
        // The green colour marks a ball that will bounce back once from the bottom trigger.
        ball.ballImage.color = Color.green;
        ball.popUp = true;
    }

    /// <summary>
    /// The faker joins balls but not readyBalls, so the shot cannot end until it lands and is
    /// removed. It starts at the prop and turns by 0-29 degrees either way.
    /// </summary>
    public void Split(Ball2 ball, Prop prop)
    {
        var faker = Ball2.Create();
        balls.Add(faker);
        faker.isFaker = true;
        faker.transform.SetParent(ballContent, false);
        faker.transform.position = prop.transform.position;
        faker.ballImage.color = Color.red;
        var degree = UnityEngine.Random.Range(0, 30) * (UnityEngine.Random.Range(0, 2) * 2 - 1);
        faker.rb2D.velocity = Quaternion.Euler(0, 0, degree) * ball.rb2D.velocity;
    }

    public void CheckAddScatter(Ball2 ball)
    {
        // A nearly horizontal ball (|vy| < 0.6) gets a Scatter prop in its row, in column 6 when
        // moving in +x and column 0 otherwise. The prop is placed only above row -8, and only if
        // no prop already holds that cell.
        if (Mathf.Abs(ball.rb2D.velocity.y) < 0.6f)
        {
            var y = Pos2Row(ball.transform.localPosition);
            var rpos = passRow + y;
            var x = ball.rb2D.velocity.x > 0 ? 6 : 0;
            if (y > -8 && !props.Find(item => item.X == x && item.Y == rpos))
            {
                var prop = Prop.Create(Prop.PropType.Scatter);
                prop.transform.SetParent(propContent, false);
                prop.transform.localPosition = Vector3.up * SpacingY * (4 + rpos) + Vector3.right * SpacingX * (3 - x);
                prop.X = x;
                prop.Y = rpos;
            }
        }
    }




    /// <summary>
    /// Same placement as the other AddProp, but with an explicit row instead of passRow.
    /// </summary>
    public Prop AddProp(int x, int y, Prop.PropType pt)
    {
        Prop prop = Prop.Create(pt);
        prop.transform.SetParent(propContent, false);
        prop.transform.localPosition = Vector3.up * SpacingY * (4 + y) + Vector3.right * SpacingX * (3 - x);
        prop.X = x;
        prop.Y = y;
        return prop;
    }
    public void ADRewardProp()
    {
        // With more than 2 rewards left (the 3 a new game starts with), the reward is given
        // directly. With 1 or 2 left, a rewarded ad must finish first. With 0, nothing happens.
        if (ADRewardCount > 2)
            GetRewardProp();
        else
            if (ADRewardCount > 0)
        {
            CallBackInfo cbi = new CallBackInfo();
            cbi.Add(CallBackManager.ADResult.发放奖励.ToString(), () =>
            {
                GetRewardProp();
            });
            cbi.Add(CallBackManager.ADResult.没有广告.ToString(), () =>
            {
                TJSDK.ShowMessage("No ADS!");
            });
            TJSDK.ShowIncentivized(cbi, "game_skip");
        }
    }

    void GetRewardProp()
    {
        // Consumes one reward and resets ADRewardCD to 0.
        if (ADRewardCount > 0)
        {
            ADRewardCD = 0;
            ADRewardCount--;

            switch (ADRewardType)
            {
                case 0:
                    // For each of the last seven rows that still holds a box, it shuffles the
                    // columns and puts one random prop type (enum values 3-7) in the first cell
                    // with neither a prop nor a box.
                    for (int i = passRow - 6; i <= passRow; i++)
                    {
                        if (boxes.Find(item => item.Y == i) != null)
                        {
                            int[] pos = new int[] { 0, 1, 2, 3, 4, 5, 6 };
                            for (int j = 0; j < pos.Length; j++)
                            {
                                int index = UnityEngine.Random.Range(0, pos.Length);
                                int num = pos[index];
                                pos[index] = pos[j];
                                pos[j] = num;
                            }

                            for (int j = 0; j < pos.Length; j++)
                            {
                                if (props.Find(item => item.Y == i && item.X == pos[j]) == null &&
                                    boxes.Find(item => item.Y == i && item.X == pos[j]) == null
                                    )
                                {
                                    AddProp(pos[j], i, (Prop.PropType)(UnityEngine.Random.Range(0, 5) + 3));
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case 1:
                    // Type 1 affects only the first ball in balls.
                    balls[0].ToPower();
                    break;
            }
            View<GameView2>.Current.HideRewardButton();
        }

    }
}
