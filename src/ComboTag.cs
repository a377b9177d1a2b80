/*
 * The combo count label over the game view. A new one replaces the last; it grows with the combo
 * per ball, fades and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ComboTag : MonoBehaviour
{
    public static ComboTag Instance = null;
    public Text numText;
    Sequence sequence;

    void OnDestroy()
    {
        if (sequence != null)
            sequence.Kill();
    }

    public static ComboTag Create(int combo, float scale)
    {
        if (Instance != null)
            Destroy(Instance.gameObject);
        ComboTag tag = PrefabManager.New("ComboTag").GetComponent<ComboTag>();
        Instance = tag;
        tag.transform.SetParent(View<GameView2>.Current.transform, false);
        tag.numText.text = "COMBO x" + combo;
        float size = 1 + Mathf.Clamp(scale, 0, 1);
        tag.transform.localScale = Vector3.one * size * 1.2f;
        tag.sequence = DOTween.Sequence()
            .Append(tag.transform.DOScale(size, 0.15f))
            .Append(tag.numText.DOFade(0, 0.6f));
        Destroy(tag.gameObject, 0.8f);
        return tag;
    }
}
