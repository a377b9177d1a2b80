// Plain stand-in for the ad, share and analytics SDK: reward readiness.
namespace Polymer
{
    public static class PolyADSDK
    {
        public static bool isRewardReady() => TJSDK.RewardReady;
    }
}
