/*
 * The "+N" label for the balls won in a round: it rises 60 local units while fading out over
 * 0.8 seconds, then destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AddBallTag : MonoBehaviour
{
    public Text numText;

    public void Set(Transform parent, Vector3 localPosition, string text)
    {
        transform.SetParent(parent, false);
        transform.localPosition = localPosition;
        numText.text = text;
        numText.DOFade(0, 0.8f);
        transform.DOLocalMoveY(localPosition.y + 60, 0.8f).OnComplete(() => { Destroy(gameObject); });
    }
}
