// Plain stand-in for the ad, share and analytics SDK: callbacks by result name.
using System;
using System.Collections.Generic;

public class CallBackInfo
{
    Dictionary<string, Action> actions = new Dictionary<string, Action>();

    public void Add(string name, Action action) => actions[name] = action;

    public void Invoke(string name)
    {
        if (actions.TryGetValue(name, out Action action))
        {
            action();
        }
    }
}
