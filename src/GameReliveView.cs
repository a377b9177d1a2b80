using UnityEngine;

public class GameReliveView : View<GameReliveView>
{
    public void Yes()
    {
    }

    public void No()
    {
        MyCanvas.Main.RemoveCurrentView();
        GameControl.Instance.GameOver();
    }
}
