using UnityEngine;

public class ViewInfo
{
    public string Path;

    public ViewInfo(string path)
    {
        Path = path;
    }

    /// <summary>
    /// Instantiates the view under MyCanvas.Main and pushes it on top of History and Views.
    /// </summary>
    public BaseView GetInstance()
    {
        GameObject go = PrefabManager.New(Path);
        go.transform.SetParent(MyCanvas.Main.transform, false);
        BaseView view = go.GetComponent<BaseView>();
        MyCanvas.Main.History.Push(this);
        MyCanvas.Main.Views.Push(view);
        return view;
    }
}
