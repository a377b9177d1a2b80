/*
 * Drives screen navigation with two parallel stacks whose index 0 is the top: History holds the
 * ViewInfo of each opened screen and Views holds the live BaseView objects. IntoView destroys the
 * visible view but keeps its stack entries. Going back later finds a destroyed object that Unity
 * compares equal to null, and RefreshCurrentView rebuilds it from its ViewInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyCanvas : MonoBehaviour
{
    public static MyCanvas Main;

    public string debugCurrent;
    public List<string> debugHistory;

    public StackList<ViewInfo> History = new StackList<ViewInfo>();//open history for return
    public StackList<BaseView> Views = new StackList<BaseView>();

    public float ScaleX
    {
        get
        {
            return transform.lossyScale.x;
        }
    }
    public float ScaleY
    {
        get
        {
            return transform.lossyScale.y;
        }
    }

    /// <summary>
    /// The ProtectImage.Add here is paired with the Sub in Start, which runs after the main menu
    /// has been opened and 0.1 seconds have passed.
    /// </summary>
    void Awake()
    {
        Main = this;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ProtectImage.Add(false);
    }

    System.Collections.IEnumerator Start()
    {
        IntoView(View<MainMenuView>.Info);
        yield return new WaitForSeconds(0.1f);
        ProtectImage.Sub();
        TJGA.Event("JRYX");
    }
    public string CurrentViewName
    {
        get
        {
            if (Views.Count > 0 && Views.Peek() != null)
            {
                return Views.Peek().name;
            }
            return string.Empty;
        }
    }

    public BaseView CurrentView
    {
        get
        {
            if (Views.Count > 0 && Views.Peek() != null)
            {
                return Views.Peek();
            }
            return null;
        }
    }

    public void RefreshCurrentView()
    {
        var info = History.Peek();
        RemoveCurrentView();
        info.GetInstance();
        debug();
    }

    // CloseCurrentView can only close pop window of UI 
    // and it can't record the win's  last position of screen
    public void CloseCurrentView()
    {
        if (Views.Count > 0 && Views.Peek() != null)
        {
            DestroyImmediate(Views.Peek().gameObject);
        }
        debug();
    }

    public void RemoveCurrentView()
    {
        if (Views.Count > 0)
        {
            if (Views.Peek() != null)
            {
                DestroyImmediate(Views.Peek().gameObject);
            }
            Views.Pop();
            History.Pop();
        }
        debug();
    }

    /// <summary>
    /// Pops step entries from both stacks; if the view now on top was destroyed by IntoView, it is
    /// rebuilt. Peek throws once the stacks are empty.
    /// </summary>
    public void ReturnLastView(int step = 1)
    {
        for (int i = 0; i < step; i++)
        {
            RemoveCurrentView();
        }
        if (Views.Peek() == null)
        {
            RefreshCurrentView();
        }
        debug();
    }

    public void IntoView(ViewInfo info)
    {
        CloseCurrentView();
        info.GetInstance();
        debug();
    }

    public void ReturnRoot()
    {
        while (History.Count > 1)
        {
            RemoveCurrentView();
        }
        RefreshCurrentView();
    }

    /// <summary>
    /// The index of info counts from the top, so it equals the number of pops needed. For example,
    /// with history C, B, A and C on top, ReturnTo(A) finds index 2 and pops C and B. An info that
    /// is not in the history changes nothing.
    /// </summary>
    public void ReturnTo(ViewInfo info)
    {
        for (int i = 0; i < History.Count; i++)
        {
            if (History[i] == info)
            {
                ReturnLastView(i);
                break;
            }
        }
    }

    public void debug()
    {
        StartCoroutine(waitRefresh());
    }
    /// <summary>
    /// yield return 1 waits one frame, so the inspector mirrors are read after the view change has
    /// settled.
    /// </summary>
    System.Collections.IEnumerator waitRefresh()
    {
        yield return 1;
        debugCurrent = CurrentViewName;
        debugHistory = new List<string>();
        foreach (var item in History)
        {
            debugHistory.Add(item.Path);
        }
    }
}
