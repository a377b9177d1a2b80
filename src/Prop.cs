/*
 * A pickup in the shooting mode's rows, set off when a Ball2 enters its trigger. Ball and Coin
 * props report to GameControl2.OnPropTrigger and vanish at once. The other types apply their
 * effect through GameControl2 for each ball that passes, stay in place and count the passes in
 * hitCount. Each prop joins GameControl2.Instance.props in Awake and leaves in OnDestroy. Create
 * sets propType before Start runs, so Start loads the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Prop : RowItem
{
    public enum PropType
    {
        Ball = 0,
        Coin = 1,
        Scatter,
        ClearRow,
        ClearCol,
        ClearCross,
        PopUp,
        Split,
    }

    public PropType propType;
    public int hitCount = 0;
    public Image image;
    /// <summary>
    /// Stops a second trigger or FadeOut from acting while Destroy waits for the end of the frame.
    /// </summary>
    bool gone = false;

    public static Prop Create(PropType pt)
    {
        Prop prop = PrefabManager.New("Prop").GetComponent<Prop>();
        prop.propType = pt;
        return prop;
    }

    void Awake()
    {
        GameControl2.Instance.props.Add(this);
    }

    void OnDestroy()
    {
        if (GameControl2.Instance != null)
            GameControl2.Instance.props.Remove(this);
    }

    void Start()
    {
        // The type's name forms the path, so a ClearRow prop loads Prop/ClearRow.
        image.sprite = SpriteManager.Load("Prop/" + propType);
    }

    public void FadeOut()
    {
        if (gone)
            return;
        gone = true;
        // Turning the collider off stops balls still in flight from setting the prop off again.
        GetComponent<CircleCollider2D>().enabled = false;
        // the prop leaves props at the frame's end (before the round is saved); a copy of its icon fades
        GameObject go = new GameObject("PropFade");
        go.transform.SetParent(transform.parent, false);
        go.transform.localPosition = transform.localPosition;
        Image icon = go.AddComponent<Image>();
        icon.sprite = image.sprite;
        icon.color = image.color;
        CanvasGroup cg = go.AddComponent<CanvasGroup>();
        cg.DOFade(0, 0.3f).OnComplete(() => { Destroy(go); });
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (gone)
            return;
        Ball2 ball = other.gameObject.GetComponent<Ball2>();
        if (ball == null)
            return;

        switch (propType)
        {
            case PropType.Ball:
            case PropType.Coin:
                GameControl2.Instance.OnPropTrigger(propType, transform.localPosition);
                SoundManager.Play(propType == PropType.Ball ? SoundManager.SoundType.newball : SoundManager.SoundType.newcoin);
                gone = true;
                Destroy(gameObject);
                return;
            case PropType.Scatter:
                GameControl2.Instance.Scatter(ball);
                SoundManager.Play(SoundManager.SoundType.scatter);
                break;
            case PropType.ClearRow:
                GameControl2.Instance.ClearRow(Y);
                SoundManager.Play(SoundManager.SoundType.clear);
                break;
            case PropType.ClearCol:
                GameControl2.Instance.ClearCol(X);
                SoundManager.Play(SoundManager.SoundType.clear);
                break;
            case PropType.ClearCross:
                // ClearCross clears both lines through the prop's own cell: row Y first, then
                // column X.
                GameControl2.Instance.ClearRow(Y);
                GameControl2.Instance.ClearCol(X);
                SoundManager.Play(SoundManager.SoundType.clear);
                break;
            case PropType.PopUp:
                GameControl2.Instance.PopUp(ball);
                SoundManager.Play(SoundManager.SoundType.popup);
                break;
            case PropType.Split:
                // a split ball starts inside the prop: only a real ball splits
                if (!ball.isFaker)
                    GameControl2.Instance.Split(ball, this);
                SoundManager.Play(SoundManager.SoundType.split);
                break;
        }
        // Ball and Coin return earlier, so hitCount grows only for props that stay. A fake ball
        // passing a Split still counts.
        hitCount++;
    }
}
