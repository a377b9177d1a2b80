/*
 * The GOOD! to UNBELIEVABLE! label: it pops up over the game view, fades and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Create builds the label from its prefab under GameView2's current view and sets its text. Start
/// then grows it from half size to 1.2 in 0.2 s, settles it at 1 in 0.1 s and fades it over 0.6 s,
/// so the sequence ends at 0.9 s, before the Destroy at 1 s. OnDestroy kills the sequence in case
/// the object goes sooner.
/// </summary>
public class EvaluateTag : MonoBehaviour
{
    public Text numText;
    Sequence sequence;

    void OnDestroy()
    {
        if (sequence != null)
            sequence.Kill();
    }

    void Start()
    {
        transform.localScale = Vector3.one * 0.5f;
        sequence = DOTween.Sequence()
            .Append(transform.DOScale(1.2f, 0.2f))
            .Append(transform.DOScale(1f, 0.1f))
            .Append(numText.DOFade(0, 0.6f));
        Destroy(gameObject, 1f);
    }

    public static EvaluateTag Create(string text)
    {
        EvaluateTag tag = PrefabManager.New("EvaluateTag").GetComponent<EvaluateTag>();
        tag.transform.SetParent(View<GameView2>.Current.transform, false);
        tag.numText.text = text;
        return tag;
    }
}
