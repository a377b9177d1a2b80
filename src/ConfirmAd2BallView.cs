/*
 * Offers a rewarded ad for a ball effect: when the reward is granted it stores the chosen ball
 * type, closes itself and applies the effect; if there is no ad it only shows a message.
 */
using UnityEngine;

public class ConfirmAd2BallView : View<ConfirmAd2BallView>
{
    public Ball.BallType ballType;
    public void Yes()
    {
        CallBackInfo callBackInfo = new CallBackInfo();
        callBackInfo.Add(CallBackManager.ADResult.发放奖励.ToString(), () =>
        {
            GameControl.AdBallType = ballType;
            MyCanvas.Main.RemoveCurrentView();
            GameControl.Instance.ApplyAdBallEffect();
        });
        callBackInfo.Add(CallBackManager.ADResult.没有广告.ToString(), () =>
        {
            TJSDK.ShowMessage("No ADS!");
        });

        TJSDK.ShowIncentivized(callBackInfo, "game_ball");
    }

    public void No()
    {
        MyCanvas.Main.RemoveCurrentView();
    }
}
