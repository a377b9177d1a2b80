using UnityEngine;

public class View<T> : BaseView where T : View<T>
{
    // One ViewInfo per T, so MyCanvas.ReturnTo can compare it with ==
    public static ViewInfo Info = new ViewInfo(typeof(T).Name);
    public static T Current;

    protected new void Awake()
    {
        Current = (T)this;
    }

    protected void Start()
    {
        Show();
    }

    protected void OnDestroy()
    {
        if (Current == this)
        {
            Current = null;
        }
    }

    /// <summary>
    /// Opens T over the current view.
    /// </summary>
    public static T GetInstance()
    {
        return (T)Info.GetInstance();
    }
}
