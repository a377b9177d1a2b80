// Plain stand-in for the ad, share and analytics SDK: ads, messages and sharing, no network.
using UnityEngine;

public class TJSDK
{
    // The one setting: whether a rewarded ad is available; "0" in GAME_REWARDED_AD says no.
    public static bool RewardReady = System.Environment.GetEnvironmentVariable("GAME_REWARDED_AD") != "0";
    public static string LastMessage;

    public static void ShowBanner2(bool show) { }

    public static void ShowIncentivized(CallBackInfo info, string placement) =>
        info.Invoke((RewardReady ? CallBackManager.ADResult.发放奖励 : CallBackManager.ADResult.没有广告).ToString());

    public static void ShowInterstitial(CallBackInfo info, string placement) => Debug.Log("Interstitial: " + placement);

    public static void ShowMessage(string message)
    {
        LastMessage = message;
        Debug.Log(message);
    }

    public static void Share(CallBackInfo info) => info.Invoke(CallBackManager.ShareResult.成功.ToString());
}
