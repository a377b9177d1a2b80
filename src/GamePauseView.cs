/*
 * Pause menu that toggles music and sound through SoundManager's saved flags and shows a "closed"
 * marker for each one that is off. Resuming fades, removes the view and sets time scale back to 1
 * in the fade's end callback. Going home sets time scale to 1 before returning to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GamePauseView : View<GamePauseView>
{
    public GameObject musicClose;
    public GameObject soundClose;

    void Start()
    {
        base.Start();
        RefreshUI();
    }

    public void RefreshUI()
    {
        // Each marker is active exactly when its setting is off, so the icons match the saved
        // state after every toggle.
        if (SoundManager.MusicState)
        {
            musicClose.SetActive(false);
        }
        else
        {
            musicClose.SetActive(true);
        }

        if (SoundManager.SoundState)
        {
            soundClose.SetActive(false);
        }
        else
        {
            soundClose.SetActive(true);
        }
    }

    public void GoOn()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.RemoveCurrentView();
        }).OnEnd(() =>
        {
            Time.timeScale = 1;
        });
    }

    public void Home()
    {
        ViewTransition.Fade(() =>
        {
            Time.timeScale = 1;
            MyCanvas.Main.ReturnTo(MainMenuView.Info);
        });
    }

    public void Music()
    {
        // The setter saves the flag and reapplies music volume, so refreshing the markers
        // afterward is all this view must do.
        SoundManager.MusicState = !SoundManager.MusicState;
        RefreshUI();
    }

    public void Sound()
    {
        SoundManager.SoundState = !SoundManager.SoundState;
        RefreshUI();
    }
}
