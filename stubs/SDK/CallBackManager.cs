// Plain stand-in for the ad, share and analytics SDK: the result names of the callbacks.
public class CallBackManager
{
    public enum ADResult { 发放奖励, 没有广告 }
    public enum ShareResult { 成功 }
}
