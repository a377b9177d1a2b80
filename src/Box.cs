/*
 * Runs one breakable box in the main mode. Balls and bullets that hit it lower its hp, and its
 * colour moves from red toward a light orange as hp falls. At hp 0 the box turns light, disables
 * its collider and hands itself to GameControl.NextBox. Boom spawns an effect and, a tenth of a
 * second later, releases a burst of balls whose size and mix grow with the number of passed boxes;
 * RandomDrop draws one kind from the same mix. Hits only count while the game view is showing and
 * the box isn't Unbeatable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Box : MonoBehaviour
{
    public Text numText;
    public Image boxImage;
    public GameObject coliders;
    BoxCollider2D boxCollider2D;

    public int hp;
    public int maxHP;

    public bool Unbeatable = false;
    public bool ColliderEnable
    {
        get { return boxCollider2D.enabled; }
        set { boxCollider2D.enabled = value; }
    }
    /// <summary>
    /// Static flag shared by all boxes; delayBoom clears it once its burst has been spawned.
    /// </summary>
    public static bool Booming = false;
    void Awake()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
    }
    // Use this for initialization
    void Start()
    {
        RefreshUI();
    }

    public void SetHP(int hp)
    {
        // Sets both values so the box starts at full colour.
        this.hp = this.maxHP = hp;
    }

    void RefreshUI()
    {
        numText.text = hp + "";
        if (hp > 0)
        {
            // Blends from red at full hp toward (255,193,65) by a factor of 1 - hp/maxHP, so half
            // hp gives the midpoint colour.
            var color = Color.red - (Color.red - new Color32(255, 193, 65, 255)) * (1 - 1f * hp / maxHP);
            numText.color = color;
            boxImage.color = color;
        }
        else
        {
            var lightColor = new Color32(255, 193, 65, 255);
            boxImage.color = lightColor;
            numText.color = lightColor;
            // Turning the collider off stops further collisions with this box.
            ColliderEnable = false;
            GameControl.Instance.NextBox(this);
        }
    }

    public void Boom()
    {
        GameObject go = PrefabManager.New("BoxBoom");
        go.transform.SetParent(GameControl.Instance.sceneContent, false);
        go.transform.position = transform.position + Vector3.back;
        // The effect object lives for 5 seconds, while the ball burst waits in delayBoom.
        Destroy(go, 5);
        StartCoroutine(delayBoom());
    }

    IEnumerator delayBoom()
    {
        yield return new WaitForSeconds(.1f);
        numText.gameObject.SetActive(false);
        boxImage.color = new Color32(72, 72, 72, 128);
        int total = 0;
        // Burst size by passed boxes p: 10 below 3; then 0.4·(p-2)²+10 plus 0 to 2, so p = 7 gives
        // 20 to 22; from 13 on, 40 to 45.
        if (GameControl.Instance.passBoxCount < 3)
            total = 10;
        else if (GameControl.Instance.passBoxCount < 13)
            total = (int)(.4f * Mathf.Pow(GameControl.Instance.passBoxCount - 2, 2) + 10) + Random.Range(0, 3);
        else
            total = 40 + Random.Range(0, 6);
        // 30% of the burst are special balls and the rest are Normal, so a total of 20 gives 6
        // special and 14 Normal.
        int effect = (int)(total * .3f);
        for (int i = total - effect; i > 0; i--)
        {
            GameControl.Instance.AddBall(transform.position + (Vector3)Random.insideUnitCircle * .1f, Ball.BallType.Normal, true);
        }
        // One or two pickups come from the front of GetRandomTypes. Zero is possible only when
        // Random.value exceeds the board's scaleRatio, so never at scale 1 or above.
        int type1 = Random.Range(Random.value > Board.Instance.scaleRatio ? 0 : 1, 3);
        int type2 = effect - type1;
        var bts = Ball.GetRandomTypes();
        for (int i = 0; i < type1; i++)
        {
            GameControl.Instance.AddBall(transform.position + (Vector3)Random.insideUnitCircle * .1f, bts[i], true);
        }
        // The total is at least 10, so effect is at least 3 and type2 at least 1. Random.Range
        // with int bounds excludes the max, giving 0 to min(4,type2)-1 Expand balls.
        int expands = Random.Range(0, Mathf.Min(4, type2));
        for (int i = 0; i < expands; i++)
        {
            GameControl.Instance.AddBall(transform.position + (Vector3)Random.insideUnitCircle * .1f, Ball.BallType.Expand, true);
        }
        for (int i = type2 - expands; i > 0; i--)
        {
            // The remaining balls are Flash two times in three, and otherwise Bomb.
            if (Random.Range(0, 3) > 0)
                GameControl.Instance.AddBall(transform.position + (Vector3)Random.insideUnitCircle * .1f, Ball.BallType.Flash, true);
            else
                GameControl.Instance.AddBall(transform.position + (Vector3)Random.insideUnitCircle * .1f, Ball.BallType.Bomb, true);
        }
        Booming = false;
    }

    public Ball.BallType RandomDrop
    {
        get
        {
            // Builds the same weighted list as delayBoom, reshuffles it and returns its first
            // entry, so each kind's chance follows its share of a burst.
            List<Ball.BallType> types = new List<Ball.BallType>();
            int total = 0;
            if (GameControl.Instance.passBoxCount < 3)
                total = 10;
            else if (GameControl.Instance.passBoxCount < 13)
                total = (int)(.4f * Mathf.Pow(GameControl.Instance.passBoxCount - 2, 2) + 10) + Random.Range(0, 3);
            else
                total = 40 + Random.Range(0, 6);
            int effect = (int)(total * .3f);
            for (int i = total - effect; i > 0; i--)
            {
                types.Add(Ball.BallType.Normal);
            }
            int type1 = Random.Range(Random.value > Board.Instance.scaleRatio ? 0 : 1, 3);
            int type2 = effect - type1;
            var bts = Ball.GetRandomTypes();
            for (int i = 0; i < type1; i++)
            {
                types.Add(bts[i]);
            }
            int expands = Random.Range(0, Mathf.Min(4, type2));
            for (int i = 0; i < expands; i++)
            {
                types.Add(Ball.BallType.Expand);
            }
            for (int i = type2 - expands; i > 0; i--)
            {
                if (Random.Range(0, 3) > 0)
                    types.Add(Ball.BallType.Flash);
                else
                    types.Add(Ball.BallType.Bomb);
            }
            // Moves the head to a random index among the others, once per entry; after removal
            // Count is one less, so the moved item never lands at the very end.
            for (int i = 0; i < types.Count; i++)
            {
                var t = types[0];
                types.RemoveAt(0);
                types.Insert(Random.Range(0, types.Count), t);
            }

            return types[0];
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (MyCanvas.Main.CurrentView as GameView == null)
            return;
        if (Unbeatable)
            return;
        Ball ball = collision.gameObject.GetComponent<Ball>();
        if (ball != null)
        {
            // Color.clear marks kinds that show no hp tag, play no sound and cause no flash;
            // Missile and the pickup kinds leave it clear.
            Color color = Color.clear;
            int damage = ball.DamageValue;//a bomb's value follows the hp it lowers
            DoDamage(damage, ball.transform.position, ball.rb2D.velocity);
            switch (ball.ballType)
            {
                case Ball.BallType.Normal:
                    if (ball.isPower)
                        color = Color.yellow;
                    else
                        color = Color.red;
                    break;
                case Ball.BallType.Missile:
                    break;
                case Ball.BallType.Expand:
                    color = Color.green;
                    break;
                case Ball.BallType.Flash:
                    color = Color.red;
                    break;
                case Ball.BallType.Bomb:
                    // A bomb explodes and is taken out of play on its first box hit.
                    ball.Boom();
                    GameControl.Instance.RemoveBall(ball);
                    color = Color.red;
                    break;
            }
            if (color != Color.clear)
            {
                HPTag.Create(color, "-" + damage).SetLocalPosition(transform, Vector3.up * 70);
                SoundManager.Play(SoundManager.SoundType.ball);

                StartCoroutine(DoSplash());
            }
        }
        else
        {
            Bullet bullet = collision.gameObject.GetComponent<Bullet>();
            if (bullet != null)
            {
                // A bullet removes 1 hp, floored at 0, while the tag text comes from
                // bullet.DamageValue.
                hp = Mathf.Max(0, hp - 1);
                HPTag.Create(Color.yellow, "-" + bullet.DamageValue).SetLocalPosition(transform, Vector3.up * 70);
            }
        }
        // Runs after every collision, walls and other objects included, so hp reaching 0 is
        // handled here.
        RefreshUI();
    }

    /// <summary>
    /// Countdown starting at 2; DoDamage decrements it on each hit and reloads it when a hit finds
    /// it at 0.
    /// </summary>
    int dropDamageCount = 2;
    void DoDamage(int value, Vector3 pos, Vector3 dir)
    {
        hp = Mathf.Max(0, hp - value);
        if (dropDamageCount > 0)
            dropDamageCount--;
        else
        {
            // The reload depends on box size: 3 below 120 max hp, 4 below 300, otherwise maxHP/50
            // - 1, e.g. 500 gives 9.
            if (maxHP < 120)
                dropDamageCount = 3;
            else if (maxHP < 300)
                dropDamageCount = 4;
            else
                dropDamageCount = maxHP / 50 - 1;
        }
    }

    IEnumerator DoSplash()
    {
        // Returning a plain value from a Unity coroutine waits one frame; the box then goes fully
        // transparent for 0.05 seconds.
        yield return 1;
        boxImage.color = new Color(boxImage.color.r, boxImage.color.g, boxImage.color.b, 0);
        yield return new WaitForSeconds(.05f);
        if (gameObject.activeSelf)
            boxImage.color = new Color(boxImage.color.r, boxImage.color.g, boxImage.color.b, 1);
    }
}
