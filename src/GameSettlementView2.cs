/*
 * The end-of-game screen of the shooting mode. On Start it raises each stored best (score, round,
 * combo) to this game's value wherever this game beat it, shows both sets, and then picks which
 * buttons to show. Revive asks TJSDK.ShowIncentivized for an ad and, on the 发放奖励 result, closes
 * this view and calls DoRevive. No ends the game, and Replay and MainMenu switch screens while a
 * fade covers them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettlementView2 : View<GameSettlementView2>
{
    public Text scoreText;
    public Text roundText;
    public Text comboText;
    public Text maxScoreText;
    public Text maxRoundText;
    public Text maxComboText;
    public GameObject reviveGO;
    public GameObject buttonsGO;

    void Start()
    {
        base.Start();

        if (GameData.BBTMaxScore < GameControl2.Score)
            GameData.BBTMaxScore = GameControl2.Score;
        if (GameData.BBTMaxRound < GameControl2.Round)
            GameData.BBTMaxRound = GameControl2.Round;
        if (GameData.BBTMaxCombo < GameControl2.Combo)
            GameData.BBTMaxCombo = GameControl2.Combo;

        scoreText.text = GameControl2.Score.ToString();
        roundText.text = GameControl2.Round.ToString();
        comboText.text = GameControl2.Combo.ToString();
        maxScoreText.text = GameData.BBTMaxScore.ToString();
        maxRoundText.text = GameData.BBTMaxRound.ToString();
        maxComboText.text = GameData.BBTMaxCombo.ToString();

        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        bool revived = GameControl2.Instance.revived;
        // The revive offer shows only until the player has revived once; after that only the end
        // buttons show.
        reviveGO.SetActive(!revived);
        buttonsGO.SetActive(revived);
    }

    public void Revive()
    {
        CallBackInfo callBackInfo = new CallBackInfo();
        // Results are keyed by the enum name as text. Only this result closes the view and
        // revives; on 没有广告 the view stays open with a message.
        callBackInfo.Add(CallBackManager.ADResult.发放奖励.ToString(), () =>
        {
            MyCanvas.Main.RemoveCurrentView();
            GameControl2.Instance.DoRevive();
        });
        callBackInfo.Add(CallBackManager.ADResult.没有广告.ToString(), () =>
        {
            TJSDK.ShowMessage("No ADS!");
        });
        TJSDK.ShowIncentivized(callBackInfo, "game_continue");
    }

    public void No()
    {
        MyCanvas.Main.RemoveCurrentView();
        GameControl2.Instance.DoOver();
    }

    public void Replay()
    {
        // the progress was cleared at game over, so the rebuilt view starts a fresh game
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.RemoveCurrentView();
            MyCanvas.Main.RefreshCurrentView();
        });
    }

    public void MainMenu()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.ReturnRoot();
        });
    }
}
