/*
 * A black full-screen overlay that fades in, runs the action, fades out, runs the OnEnd callback
 * and destroys itself. Its tweens run on unscaled time, so it also works while Time.timeScale is 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewTransition : MonoBehaviour
{
    const float halfTime = 0.15f;
    Action onEnd;

    public static ViewTransition Fade(Action action)
    {
        GameObject go = new GameObject("ViewTransition");
        go.transform.SetParent(MyCanvas.Main.transform, false);
        go.transform.SetAsLastSibling();
        CanvasGroup cg = go.AddComponent<CanvasGroup>();
        cg.alpha = 0;
        go.AddComponent<Image>().color = Color.black;
        ViewTransition vt = go.AddComponent<ViewTransition>();

        cg.DOFade(1, halfTime).SetUpdate(true).OnComplete(() =>
        {
            action();
            cg.DOFade(0, halfTime).SetUpdate(true).OnComplete(() =>
            {
                if (vt.onEnd != null)
                {
                    vt.onEnd();
                }
                Destroy(go);
            });
        });
        return vt;
    }

    public void OnEnd(Action action)
    {
        onEnd = action;
    }
}
