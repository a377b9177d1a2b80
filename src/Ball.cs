/*
 * Drives one physics ball in the main mode. Its kind decides how much damage it deals to boxes,
 * whether it can carry the power effect, and what target speed FixedUpdate pulls it toward. A ball
 * falls under gravity until its first contact, after which gravity stays off. From then on, one
 * physics step in six eases its velocity toward the target and checks whether it has stopped
 * moving; a stopped ball fades out and is handed to GameControl.RemoveBall. Create relies on Awake
 * running during prefab instantiation, so that Instance points at the new ball.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// The integer values are explicit, and GetRandomTypes treats 0 (Normal) as the not-found
    /// result of List.Find, so Normal has to stay 0 and stay out of the pickup pool.
    /// </summary>
    public enum BallType
    {
        Normal = 0,
        Missile = 1,
        BottomWall = 2,
        Expand = 3,
        FloatBoard = 4,
        SlowZone = 5,
        Bomb = 6,
        Flash = 7,
        Enlarge = 8,
        Power = 9,
        Divide = 10,
        All=11
    }

    /// <summary>
    /// Set by the Awake of the most recently created ball, and read by Create right after
    /// instantiating.
    /// </summary>
    public static Ball Instance = null;
    public const float NormalSpeed = 5f;
    /// <summary>
    /// Target speed that FixedUpdate eases the velocity toward; it stays 0 until Start calls
    /// ToNormalSpeed.
    /// </summary>
    float speed = 0;
    public Rigidbody2D rb2D;
    public Image ballImage;
    public Text numText;
    public BallType ballType;

    public Vector3 scaleEnd = Vector3.one;
    public Tweener scaleTweener;
    Vector3 lastPosition;

    public int popCount = 0;
    public bool isPower = false;
    GameObject burningGO = null;

    public int DamageValue
    {
        get
        {
            int dv = 0;
            // Only Normal, Expand, Bomb and Flash deal damage, and every other kind returns 0.
            // Expand gains 3 per pop for up to four pops, so popCount 2 gives 7 and the cap is 13.
            // Bomb uses 30% of the last box's hp plus one, so hp 50 gives 16.
            switch (ballType)
            {
                case BallType.Normal:
                    if (isPower)
                        dv = 2;
                    else
                        dv = 1;
                    break;
                case BallType.Expand:
                    dv = Mathf.Min(popCount, 4) * 3 + 1;
                    break;
                case BallType.Bomb:
                    dv = (int)(GameControl.Instance.lastBox.hp * .3f) + 1;
                    break;
                case BallType.Flash:
                    dv = 10;
                    break;
                default:
                    break;
            }
            return dv;
        }
    }
    public void Refresh()
    {
        // Only Expand shows a number, since its damage changes with popCount.
        if (ballType == BallType.Expand)
            numText.text = DamageValue.ToString();
    }
    public void ToPower()
    {
        if (isPower)
            return;
        // Power applies only to Normal balls, and only while GameControl's power timer is running.
        if (ballType == BallType.Normal && GameControl.Instance.powerTime > 0)
        {
            isPower = true;
            GetComponent<Image>().color = new Color32(255, 255, 118, 255);
            burningGO = PrefabManager.New("burning");
            burningGO.transform.SetParent(transform, false);
            burningGO.transform.localPosition = Vector3.back;
        }
    }
    public void EndPower()
    {
        if (!isPower)
            return;
        if (ballType == BallType.Normal)
        {
            isPower = false;
            // Restores the theme colour on ballImage, the same colour Start gives Normal balls.
            ballImage.color = GameData.GetThemeColor(GameControl.Instance.ballThemeIndex);
            Destroy(burningGO);
        }
    }

    public void ToSlowSpeed(float k = 1)
    {
        // With the default k, only the target changes and FixedUpdate eases toward 2 over time.
        // With k below 1, the current excess over 2 is also scaled at once, e.g. magnitude 5 and k
        // 0.5 give 1.5.
        speed = 2f;
        if (k < 1)
        {
            float sp = rb2D.velocity.magnitude - speed;
            if (sp > 0)
                rb2D.velocity = rb2D.velocity.normalized * sp * k;
        }

    }
    public void ToNormalSpeed(bool atonce = false)
    {
        // This only ever raises the speed, so a ball already at or above NormalSpeed keeps its
        // target; Flash balls get twice the normal speed, 10.
        if (speed < NormalSpeed)
        {
            switch (ballType)
            {
                default:
                    speed = NormalSpeed;
                    break;
                case BallType.Flash:
                    speed = NormalSpeed * 2;
                    break;
            }
            if (atonce)
                rb2D.velocity = rb2D.velocity.normalized * speed;
        }
    }

    public float scaleRatio
    {
        get { return GameControl.Instance.sceneScale.x * transform.localScale.x; }
    }

    public void FadeOut()
    {
        // The enabled flag works as a done marker: clearing it stops FixedUpdate and makes a
        // second call return, so only one CanvasGroup and one RemoveBall are queued.
        if (!enabled)
            return;
        enabled = false;
        rb2D.velocity = Vector2.zero;
        GetComponent<CircleCollider2D>().enabled = false;
        CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
        // The ball goes to GameControl.RemoveBall only once the 2-second fade has completed.
        cg.DOFade(0, 2f).OnComplete(
            () =>
            {
                GameControl.Instance.RemoveBall(this);
            });
    }

    public void Boom()
    {
        // Spawns the effect at -1 on z, destroys it after one second and plays the bomb sound;
        // taking the ball out of play is left to the caller.
        GameObject go = PrefabManager.New("Boom");
        go.transform.SetParent(GameControl.Instance.sceneContent, false);
        go.transform.position = transform.position + Vector3.back;
        Destroy(go, 1);
        SoundManager.Play(SoundManager.SoundType.bomb);
    }

    /// <summary>
    /// Weighted pickup pool of 18 entries: Enlarge and Power 5 each; FloatBoard, Missile and Divide
    /// 2 each; BottomWall and SlowZone 1 each. It is shuffled in place, so its order carries over
    /// between calls.
    /// </summary>
    static BallType[] ballTypes = new BallType[] {
        BallType.Enlarge,BallType.Enlarge,BallType.Enlarge,BallType.Enlarge, BallType.Enlarge,
        BallType.Power,BallType.Power,BallType.Power,BallType.Power,BallType.Power,
        BallType.FloatBoard,BallType.FloatBoard,
        BallType.Missile,BallType.Missile,
        BallType.Divide,BallType.Divide,BallType.BottomWall,
        BallType.SlowZone
    };

    public static BallType[] GetRandomTypes()
    {
        // Makes half as many swaps as there are entries (9), each exchanging slot 0 with a random
        // slot.
        for (int i = 0; i < ballTypes.Length / 2; i++)
        {
            int t = Random.Range(0, ballTypes.Length);
            BallType temp= ballTypes[0];
            ballTypes[0] = ballTypes[t];
            ballTypes[t] = temp;
        }
        List<BallType> result = new List<BallType>();
        // Enlarge is forced to the front half the time, and always while the board is below half
        // size.
        if (Random.Range(0, 2) < 1 || Board.Instance.scaleRatio < .5f)
            result.Add(BallType.Enlarge);
        for (int i = 0; i < ballTypes.Length; i++)
        {
            // Find returns default(BallType), which is Normal, when nothing matches. This keeps
            // only the first occurrence of each kind, giving the 7 distinct kinds in shuffled
            // order.
            if (result.Find(item => { return item == ballTypes[i]; }) == 0)
                result.Add(ballTypes[i]);
        }
        // A large board pushes a leading Enlarge to the back. At scaleRatio 1.25 this happens when
        // Random.value exceeds 0.25, about three times in four; at 1.5 or above it happens nearly
        // always.
        if (Board.Instance.scaleRatio > 1 && result[0] == BallType.Enlarge && Random.value > 1.5f - Board.Instance.scaleRatio)
        {
            result.Add(result[0]);
            result.RemoveAt(0);
        }
        return result.ToArray();
    }

    void Awake()
    {
        Instance = this;
        rb2D = GetComponent<Rigidbody2D>();
    }
    // Use this for initialization
    void Start()
    {
        // Seeds lastPosition so that the first FixedUpdate measures real movement.
        lastPosition = transform.position;
        ToNormalSpeed();
        Refresh();
        if (ballType == BallType.Normal)
            ballImage.color = GameData.GetThemeColor(GameControl.Instance.ballThemeIndex);
    }

    public void RandomPop()
    {
        // An upward boost of 0 to 3, plus a vector tilted up to 60 degrees either side of vertical
        // and scaled by 1 to 1.5.
        rb2D.velocity = Vector3.up * Random.Range(0, 3f) + Quaternion.Euler(0, 0, Random.Range(-60, 60)) * Vector2.up * Random.Range(1, 1.5f);
    }

    public void DirectionPop(Vector2 vel, float dir)
    {
        rb2D.velocity = Quaternion.Euler(0, 0, dir) * vel;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The first contact of any kind switches gravity off for good, and that is also what
        // enables the speed control in FixedUpdate.
        rb2D.gravityScale = 0;
        //避免反复半斜着撞击
        if (Mathf.Abs(Vector2.Angle(rb2D.velocity, Vector2.up) - 90f) < 15)
        {
            // An angle to vertical between 75 and 105 degrees means the ball is moving almost
            // horizontally, e.g. (5,0) becomes (5,10).
            rb2D.velocity += 10 * Vector2.up;
        }
        // After more than seven pops, a ball moving exactly vertically gets a sideways kick of 2
        // in a random direction, taking it off the straight vertical path.
        if (popCount > 7)
        {
            if (rb2D.velocity.x == 0)
            {
                rb2D.velocity += 2 * Vector2.left * (Random.Range(0, 2) * 2 - 1);
            }
        }
    }

    /// <summary>
    /// Counts down skipped physics steps; the control logic runs on one step in six.
    /// </summary>
    int fixedOptimize = 0;
    /// <summary>
    /// Distance travelled since the last check. It keeps growing while gravity is on, and is only
    /// read and reset once gravity is off.
    /// </summary>
    float moveDelta = 0;
    void FixedUpdate()
    {
        moveDelta += (transform.position - lastPosition).magnitude;
        lastPosition = transform.position;
        if (rb2D.gravityScale == 0)
        {
            if (fixedOptimize > 0)
            {
                fixedOptimize--;
                return;
            }
            else
            {
                fixedOptimize = 5;
                // Moves 20% of the way toward the target speed per check, e.g. magnitude 10 with
                // speed 5 becomes 9. A zero velocity stays zero, because its normalized vector is
                // zero.
                rb2D.velocity = Vector2.Lerp(rb2D.velocity, rb2D.velocity.normalized * speed, .2f);
                if (isPower && GameControl.Instance.powerTime <= 0)
                    EndPower();
            }
            // Moving less than 0.001 units over the six-step window counts as stuck, and the ball
            // fades out.
            if (moveDelta < .001f)
            {
                Debug.Log("moveDelta = " + moveDelta);
                FadeOut();
            }
            moveDelta = 0;
        }
    }

    public static Ball Create(BallType bt)
    {
        // Instantiating runs the prefab's Awake, which sets Instance to the new ball; the prefab
        // name is "Ball" followed by the enum name, e.g. BallFlash.
        PrefabManager.New("Ball" + bt);
        return Instance;
    }
}
