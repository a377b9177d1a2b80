/*
 * Alternate pause screen that sets time scale to 0 on start and back to 1 when destroyed. It may
 * show an interstitial if the ad config allows. Back-to-title and main-menu both fade to the root
 * view.
 */
using UnityEngine;

public class GamePauseView2 : View<GamePauseView2>
{
    void OnDestroy()
    {
        base.OnDestroy();
        Time.timeScale = 1;
    }

    void Start()
    {
        base.Start();
        Time.timeScale = 0;
        if (ADData.Get("game_pause").ToPlay())
        {
            TJSDK.ShowInterstitial(null, "game_pause");
        }
    }
    void Update()
    {

    }
    public void BackToTitle()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.ReturnRoot();
        });
    }
    public void Resume()
    {
        MyCanvas.Main.RemoveCurrentView();
    }
    public void Continue()
    {
        MyCanvas.Main.RemoveCurrentView();
    }
    public void Restart()
    {
        ViewTransition.Fade(()=>
        {
            MyCanvas.Main.RemoveCurrentView();
            MyCanvas.Main.RefreshCurrentView();
        });
        // Progress is cleared and the first event is logged only when a GameControl2 instance
        // exists; otherwise the other mode's event is sent.
        if (GameControl2.Instance != null)
        {
            GameData.ClearGameProgress();
            TJGA.Event("PTMS_ZTJM_CXKS");
        }
        else
        {
            TJGA.Event("FKMS_ZTJM_CXKS");
        }
    }
    public void MainMenu()
    {
        ViewTransition.Fade(()=>
        {
            MyCanvas.Main.ReturnRoot();
        });
    }
}
