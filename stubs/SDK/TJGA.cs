// Plain stand-in for the ad, share and analytics SDK: analytics calls only log a line.
using UnityEngine;

public class TJGA
{
    public static void Event(string name) => Debug.Log("Event: " + name);
    public static void PageBegin(string page) => Debug.Log("PageBegin: " + page);
    public static void PageEnd(string page) => Debug.Log("PageEnd: " + page);
}
