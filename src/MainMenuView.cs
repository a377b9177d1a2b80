/*
 * The main menu plays the music on Start and opens the paddle game, the shooting game or the shop.
 * Each switch happens while the fade overlay is fully black.
 */
using UnityEngine;

public class MainMenuView : View<MainMenuView>
{
    void Start()
    {
        base.Start();
        SoundManager.PlayBGM();
    }

    public void StartGame()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.IntoView(View<GameView>.Info);
        });
    }

    public void StartGame2()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.IntoView(View<GameView2>.Info);
        });
    }

    public void Shop()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.IntoView(View<ShopView>.Info);
        });
    }
}
