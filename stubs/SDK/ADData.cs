// Plain stand-in for the ad, share and analytics SDK: whether an interstitial plays at a placement.
public class ADData
{
    public static bool InterstitialOn = true;

    public static ADData Get(string placement) => new ADData();

    public bool ToPlay() => InterstitialOn;
}
