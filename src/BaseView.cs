/*
 * Base screen view whose show, hide and refresh hooks do nothing by default; going back fades and
 * pops one view from the main canvas, while removal pops without fading.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{

    protected void Awake()
    {
    }

    public virtual void ReturnLastView()
    {
        ViewTransition.Fade(() => {
            MyCanvas.Main.ReturnLastView(1);
        });
    }

    public virtual void Remove()
    {
        MyCanvas.Main.RemoveCurrentView();
    }

    /// <summary>
    /// 页面显示时的刷新
    /// </summary>
    public virtual void Show()
    {
    }

    // 页面被隐藏时调用
    public virtual void Hide()
    {
    }

    /// <summary>
    /// 普通刷新
    /// </summary>
    public virtual void Refresh() { }


}
