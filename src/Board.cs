/*
 * Runs the player's board. It receives balls touching its top or bottom, applies each ball's
 * effect by kind, and keeps a target scale that other code reads through scaleRatio. The contact
 * arrives through ColliderMessage.TriggerCollision2D, so the two handlers must be called while
 * that field holds the current ball. While a missile timer is set, FixedUpdate fires bullet
 * volleys every 0.9 seconds, but only while the game view is showing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
    public static Board Instance;
    public Rigidbody2D rb2D;
    /// <summary>
    /// Seconds of missile fire left; each volley spends 0.9.
    /// </summary>
    float missileTime = 0;
    float shotCD = 0;

    /// <summary>
    /// Scale the board is tweening toward. scaleRatio reports its x, so callers see the final size
    /// before the tween ends.
    /// </summary>
    Vector3 targetScale = Vector3.one;
    public Tweener scaleTweener;
    public float scaleRatio
    {
        get
        {
            return targetScale.x;
        }
    }

    void Awake()
    {
        Instance = this;
        rb2D = GetComponent<Rigidbody2D>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        if (MyCanvas.Main.CurrentView as GameView == null)
            return;
        if (missileTime > 0)
        {
            shotCD -= Time.fixedDeltaTime;
            if (shotCD <= 0)
            {
                // Adding rather than resetting keeps a 0.9-second cadence when a step overshoots;
                // shotCD starts at 0, so the first volley fires at once.
                shotCD += .9f;
                missileTime -= .9f;
                // One extra bullet per ten passed boxes, capped at three: 0 to 9 boxes give 1, 10
                // to 19 give 2, and 20 or more give 3.
                int c = Mathf.Min(2, GameControl.Instance.passBoxCount / 10) + 1;
                int t = c;
                for (; c > 0; c--)
                {
                    GameObject bulletGO = PrefabManager.New("bullet");
                    bulletGO.transform.SetParent(GameControl.Instance.transform, false);
                    // Spaces the t bullets 0.5 apart, centred on the board and one unit above it;
                    // for t = 3 the x offsets are -0.5, 0 and 0.5.
                    bulletGO.transform.position = transform.position + Vector3.up + Vector3.right * (t + 1) * .5f / 2 + Vector3.left * .5f * c;
                }
            }
        }
    }

    public void OnTopCollisionEnter()
    {
        Ball ball = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            ball.rb2D.gravityScale = 0;
            // Adds horizontal speed of 5 times the ball's offset from the board centre, e.g. 0.4
            // to the right adds 2 to x.
            ball.rb2D.velocity += new Vector2((ball.transform.position - transform.position).x * 5, 0);
            GameControl.Instance.CheckBallScale(ball);
            CheckBallType(ball);
        }
    }

    public void OnBottomCollisionEnter()
    {
        Ball ball = ColliderMessage.TriggerCollision2D.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            GameControl.Instance.CheckBallScale(ball);
            CheckBallType(ball);
        }
    }

    public void GetMissile()
    {
        // E.g. 2 passed boxes give 20 seconds, which at 0.9 seconds per volley is 23 volleys.
        missileTime = 10 + 5 * GameControl.Instance.passBoxCount;
    }

    public void GetEnlarge()
    {
        // Tweens to double the current scale plus 0.5 divided by the scene scale, and leaves
        // targetScale, and so scaleRatio, unchanged.
        scaleTweener = transform.DOScale(transform.localScale*2 + Vector3.one * .5f / GameControl.Instance.sceneScale.x, 0.9f);

    }

    void CheckBallType(Ball ball)
    {
        // popCount feeds Ball.DamageValue for Expand balls and the sideways nudge after seven
        // pops; Refresh updates the Expand number.
        ball.popCount++;
        ball.Refresh();
        switch (ball.ballType)
        {
            case Ball.BallType.Normal:
                GameControl.Instance.CheckBallScale(ball);
                if (GameControl.Instance.powerTime > 0)
                    ball.ToPower();
                break;
            // Pickup kinds are used up: the ball is removed and its effect applied.
            case Ball.BallType.Missile:
                GameControl.Instance.RemoveBall(ball);
                GetMissile();
                break;
            case Ball.BallType.BottomWall:
                GameControl.Instance.RemoveBall(ball);
                GameControl.Instance.AddBottomWall(true);
                break;
            case Ball.BallType.Expand:
                // Starts from the current scale, even mid-tween. Each touch adds 0.5 in scene
                // terms, up to 2.5, so at scene scale 1 a ball of size 1 becomes 1.5.
                if (ball.scaleTweener != null)
                    ball.scaleTweener.Kill();
                ball.scaleEnd = Vector3.one * Mathf.Min(2.5f, ball.transform.localScale.x * GameControl.Instance.sceneScale.x + .5f) / GameControl.Instance.sceneScale.x;
                ball.scaleTweener = ball.transform.DOScale(ball.scaleEnd, 0.9f);
                break;
            case Ball.BallType.FloatBoard:
                GameControl.Instance.RemoveBall(ball);
                GameControl.Instance.AddFloatBoard();
                break;
            case Ball.BallType.SlowZone:
                GameControl.Instance.RemoveBall(ball);
                GameControl.Instance.AddSlowZone();
                break;
            case Ball.BallType.Enlarge:
                GameControl.Instance.RemoveBall(ball);
                DoLarge();
                break;
            case Ball.BallType.Power:
                GameControl.Instance.RemoveBall(ball);
                GameControl.Instance.AddPower();
                break;
            case Ball.BallType.Divide:
                GameControl.Instance.RemoveBall(ball);
                GameControl.Instance.DoDivide();
                break;

        }
        // Runs for every kind, Normal included.
        GameView.Instance.AddSkillTag(ball.ballType);
    }
    public void DoSmall()
    {
        if (scaleTweener != null)
            scaleTweener.Kill();
        // Halves the target with a floor of 0.3, so 1 goes to 0.5 and then to 0.3; killing the old
        // tween first lets the newest target win.
        float x = Mathf.Max(.3f, scaleRatio * .5f);
        targetScale =Vector3.one * x;
        scaleTweener = transform.DOScale(targetScale, 0.9f);
    }

    public void DoLarge()
    {
        if (scaleTweener != null)
            scaleTweener.Kill();
        // Doubles and adds 0.5, so 1 goes to 2.5 and 0.3 goes to 1.1.
        targetScale = targetScale * 2 + Vector3.one * .5f;
        scaleTweener = transform.DOScale(targetScale, 0.9f);
    }
}
