/*
 * Controls a ball for the mode run by GameControl2. It takes its look from the ball theme, keeps a
 * constant speed of 9 after bounces, and fades out and destroys itself when told. Hitting a box
 * tilts its path slightly toward horizontal, while any other contact restores full speed and
 * passes the ball to GameControl2.CheckAddScatter. As with Ball, Create relies on Awake setting
 * Instance during instantiation, and Awake needs GameControl2.Instance to exist already.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Ball2 : MonoBehaviour
{
    public static Ball2 Instance = null;
    /// <summary>
    /// Recorded on every FixedUpdate, so during a collision callback it still holds the velocity
    /// from before the physics step.
    /// </summary>
    public Vector2 lastVelocity = Vector2.zero;
    public const float Speed = 9f;
    /// <summary>
    /// Used as the force magnitude in RandomizeDirectionSpeed.
    /// </summary>
    public float maxSpeed = .09f;
    public Rigidbody2D rb2D;

    public bool popUp = false;
    public bool isFaker = false;

    public Image ballImage;

    public bool isPower = false;

    GameObject burningGO = null;

    public int DamageValue
    {
        get { return 1; }
    }

    void Awake()
    {
        Instance = this;
        Refresh();
    }

    public void Refresh()
    {
        // Theme indices 6 to 17 use untinted sprite skins numbered one higher, so index 6 loads
        // skin 7. Any other index clears the override and tints the image with the theme colour.
        switch (GameControl2.Instance.ballThemeIndex)
        {
            default:
                ballImage.overrideSprite = null;
                ballImage.color = GameData.GetThemeColor(GameControl2.Instance.ballThemeIndex);
                break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                ballImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (GameControl2.Instance.ballThemeIndex + 1));
                ballImage.color =Color.white;
                break;
        }
    }

    void FixedUpdate()
    {
        lastVelocity = rb2D.velocity;
    }

    public void ToPower()
    {
        if (isPower)
            return;
        isPower = true;
        burningGO = new GameObject("boom");
        // Parented under ballImage so the effect follows the ball image; it is scaled to 0.4 and
        // raised 6.5 units above it.
        burningGO.transform.SetParent(ballImage.transform, false);
        Image image = burningGO.AddComponent<Image>();
        image.sprite = SpriteManager.Load("Ball/0_0010_图层-12");
        image.SetNativeSize();
        burningGO.transform.localScale = Vector3.one * .4f;
        burningGO.transform.localPosition = Vector3.up * 6.5f;
        // Moves the ball image after its siblings in draw order.
        ballImage.transform.SetAsLastSibling();
    }

    public void EndPower()
    {
        if (!isPower)
            return;
        isPower = false;
        Destroy(burningGO);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Box2>() != null)//碰撞的是盒子
        {
            // When the path is more than 1 degree off horizontal, it is turned exactly 1 degree
            // toward horizontal and reset to Speed, e.g. 45 degrees up-right becomes 44. The sign
            // flips with the vertical direction, so the turn always heads toward the horizontal
            // axis.
            float angle;
            if (rb2D.velocity.x > 0)
            {
                angle = Vector2.Angle(rb2D.velocity, Vector2.right);
                if (angle > 1)
                {
                    angle = Mathf.Min(1, angle);
                    rb2D.velocity = Quaternion.Euler(0, 0, rb2D.velocity.y > 0 ? -angle : angle) * rb2D.velocity.normalized * Speed;
                }
            }
            else
            {
                // A velocity with x of zero or less is measured against the left axis, mirroring
                // the branch above.
                angle = Vector2.Angle(rb2D.velocity, Vector2.left);
                if (angle > 1)
                {
                    angle = Mathf.Min(1, angle);
                    rb2D.velocity = Quaternion.Euler(0, 0, rb2D.velocity.y > 0 ? angle : -angle) * rb2D.velocity.normalized * Speed;
                }

            }
        }
        else
        {
            // Walls and other non-box contacts restore speed 9 with a 0.04 downward bias before
            // GameControl2 is told about the ball.
            rb2D.velocity = rb2D.velocity.normalized * Speed + Vector2.down * .04f;
            GameControl2.Instance.CheckAddScatter(this);
        }
    }

    public static Ball2 Create()
    {
        PrefabManager.New("Ball2");
        return Instance;
    }

    public void RandomizeDirectionSpeed()
    {
        rb2D.velocity = Vector2.zero;
        // An x from -2.5 to 2.5 with y at 1 aims anywhere from straight up to about 68 degrees to
        // either side. The push is a force, so the resulting speed depends on the body's mass and
        // the time step.
        Vector3 dir = new Vector3(Random.Range(-2.5f, 2.5f), 1, 0);
        Vector2 vel = dir.normalized * maxSpeed;
        rb2D.AddForce(vel);
    }

    public void FadeOut()
    {
        if (!enabled)
            return;
        enabled = false;
        rb2D.velocity = Vector2.zero;
        GetComponent<CircleCollider2D>().enabled = false;
        CanvasGroup cg = gameObject.AddComponent<CanvasGroup>();
        // The object is destroyed directly after a 1.2-second fade, with no controller callback.
        cg.DOFade(0, 1.2f).OnComplete(
            () =>
            {
                Destroy(gameObject);
            });
    }
}
