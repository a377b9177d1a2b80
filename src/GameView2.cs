using UnityEngine;

// The ball-shooting mode's screen; GameControl2 and NewPlayControl sit in it
public class GameView2 : View<GameView2>
{
    public GameObject rewardButton;//calls GameControl2.ADRewardProp

    public void ShowRewardButton()
    {
        rewardButton.SetActive(GameControl2.Instance.ADRewardCount > 0);
    }

    public void HideRewardButton()
    {
        rewardButton.SetActive(false);
    }

    public void Pause()
    {
        View<GamePauseView2>.GetInstance();
    }
}
