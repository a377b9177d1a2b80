using UnityEngine;

public class ConfirmAd2BallView : View<ConfirmAd2BallView>
{
    public Ball.BallType ballType;
    public void Yes()
    {
    }

    public void No()
    {
        MyCanvas.Main.RemoveCurrentView();
    }
}
