/*
 * Shows a short floating label that fades in and out over 0.6 seconds while rising 30 local units,
 * then destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HPTag : MonoBehaviour
{
    public Text numText;

    // Use this for initialization
    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(numText.DOFade(1, 0.3f)).Append(numText.DOFade(0,0.3f));
        transform.DOLocalMoveY(transform.localPosition.y + 30, 0.6f).OnComplete(() => { Destroy(gameObject); });

    }

    public void SetContent(Color c, string s)
    {
        numText.color = c;
        numText.text = s;
    }
    public void SetLocalPosition(Transform par, Vector3 pos)
    {
        if (par != null)
            transform.SetParent(par, false);
        transform.localPosition = pos;
    }

    /// <summary>
    /// Start runs after Create returns, so a SetLocalPosition call made straight away sets where
    /// the rise begins.
    /// </summary>
    public static HPTag Create(Color c, string s)
    {
        HPTag tag = PrefabManager.New("HPTag").GetComponent<HPTag>();
        tag.SetContent(c, s);
        return tag;
    }
}
