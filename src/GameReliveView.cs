/*
 * Revive prompt: a granted rewarded ad closes the prompt and revives the player, while having no
 * ad only shows a message and leaves the prompt open. Declining closes it and ends the game.
 */
using UnityEngine;

public class GameReliveView : View<GameReliveView>
{
    public void Yes()
    {
        CallBackInfo callBackInfo = new CallBackInfo();
        callBackInfo.Add(CallBackManager.ADResult.发放奖励.ToString(), () =>
        {
            MyCanvas.Main.RemoveCurrentView();
            GameControl.Instance.DoRevive();
        });
        callBackInfo.Add(CallBackManager.ADResult.没有广告.ToString(), () =>
        {
            TJSDK.ShowMessage("No ADS!");
        });

        TJSDK.ShowIncentivized(callBackInfo, "game_continue");
    }

    public void No()
    {
        MyCanvas.Main.RemoveCurrentView();
        GameControl.Instance.GameOver();
    }
}
