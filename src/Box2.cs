/*
 * A numbered box of the shooting mode: each Ball2 hit takes the ball's damage off hp, adds it to
 * the score and counts a combo, and at zero hp the box bursts. Each box joins
 * GameControl2.Instance.boxes in Awake and leaves in OnDestroy. Its tint comes from the shared
 * GradeColors, which GetDefaultGradeColor must fill before any box runs RefreshUI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Box2 : RowItem
{
    public Text numText;
    public Image boxImage;
    BoxCollider2D boxCollider2D;

    public int hp;
    public int maxHP;

    static Color[] GradeColors;
    /// <summary>
    /// Set by Bomb and Remove so that later hits and damage are ignored while Destroy waits for the
    /// end of the frame.
    /// </summary>
    bool broken = false;

    public bool Enable
    {
        get { return boxCollider2D.enabled; }
        set { boxCollider2D.enabled = value; }
    }

    void Awake()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        GameControl2.Instance.boxes.Add(this);
    }

    void OnDestroy()
    {
        if (GameControl2.Instance != null)
            GameControl2.Instance.boxes.Remove(this);
    }

    void Start()
    {
        RefreshUI();
    }

    public static void GetDefaultGradeColor()
    {
        // from cyan at the top row down to red near the bottom
        GradeColors = new Color[8];
        for (int i = 0; i < GradeColors.Length; i++)
        {
            // The first argument falls by 0.07 a row, so row 0 gets 0.5 and row 7 gets 0.01.
            GradeColors[i] = GameData.GradientColor(0.5f - i * 0.07f, 0.15f, 1);
        }
    }

    public void SetHP(int hp)
    {
        this.hp = this.maxHP = hp;
    }

    public void RefreshUI()
    {
        numText.text = hp + "";
        // the grade is the number of rows the box has come down
        int grade = Mathf.Clamp(GameControl2.Instance.passRow - Y, 0, GradeColors.Length - 1);
        // The grade color's share is 0.4 plus 0.6 times the fraction of hp left, so hp 5 of 10
        // gives 0.7. Max(1, maxHP) keeps a zero maxHP from dividing by zero.
        boxImage.color = Color.Lerp(Color.white, GradeColors[grade], 0.4f + 0.6f * hp / Mathf.Max(1, maxHP));
    }

    public void ColorDown()
    {
        RefreshUI();
    }

    public void DoDamage(int value)
    {
        if (broken)
            return;
        hp = Mathf.Max(0, hp - value);
        // The score gains the whole value, even when it is more than the hp that was left.
        GameControl2.Instance.score += value;
        RefreshUI();
        if (hp == 0)
            Bomb();
    }

    public void Bomb()
    {
        if (broken)
            return;
        broken = true;
        // the box leaves at the frame's end; a plain copy of its look shrinks away
        GameObject go = new GameObject("Box2Bomb");
        go.transform.SetParent(transform.parent, false);
        go.transform.localPosition = transform.localPosition;
        go.AddComponent<Image>().color = boxImage.color;
        go.transform.DOScale(0f, 0.3f).OnComplete(() => { Destroy(go); });
        Destroy(gameObject);
    }

    public void Remove()
    {
        broken = true;
        Destroy(gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Ball2 ball = collision.gameObject.GetComponent<Ball2>();
        // The broken check also stops a bursting box from adding to the combo or playing the
        // sound.
        if (ball != null && !broken)
        {
            DoDamage(ball.DamageValue);
            GameControl2.Instance.AddCombo();
            SoundManager.Play(SoundManager.SoundType.Plop);
        }
    }
}
