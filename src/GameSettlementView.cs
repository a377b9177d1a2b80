/*
 * End-of-round screen that saves a new best score, counts the score up on screen, and offers one
 * revive through a rewarded ad with a five-second countdown. Refresh switches between the revive
 * panel and the final buttons based on GameControl's revived flag. Both the timer running out and
 * a missing ad set that flag to true. The score tween and a looping pulse on the share button are
 * killed on destroy, and a successful share stops the pulse and may add coins.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class GameSettlementView : View<GameSettlementView>
{
    /// <summary>
    /// Seconds left to accept a revive; the literal 5 in FixedUpdate's fill ratio must match this
    /// starting value.
    /// </summary>
    float waitReviveTime = 5;
    public Text scoreText;
    public Text maxScoreText;
    public Text reviveTimeText;
    public GameObject reviveGO;
    public GameObject buttonsGO;
    public GameObject shareGO;
    public CanvasGroup tapInfo;
    public Image timeImage;
    private Tweener scoreTweener;
    AudioSource timerAS;
    Sequence shareSequence;
    void OnDestroy()
    {
        if (scoreTweener != null)
        {
            scoreTweener.Kill();
        }
        if (shareSequence != null)
        {
            shareSequence.Kill();
        }
    }

    void Start()
    {
        base.Start();

        // The best score is updated before Refresh reads it, so the max label already shows this
        // round's score when it beats the old best.
        if (GameData.MaxScore < GameControl.Score)
        {
            GameData.MaxScore = GameControl.Score;
        }

        int number = 0;
        // Tweens a local counter from 0 to the score over 1.2 seconds and writes it on each
        // update, so a score of 30 counts up to 30.
        scoreTweener = DOTween.To(() => number, (x) => number = x, GameControl.Score, 1.2f).OnUpdate(() =>
        {
            scoreText.text = string.Empty + number;
        });

        // The countdown tick needs its own source, and Refresh plays it, so it must exist before
        // Refresh is called below.
        timerAS = gameObject.AddComponent<AudioSource>();
        timerAS.clip = SoundManager.Sounds[SoundManager.SoundType.timer];
        timerAS.volume = 1;

        Refresh();
        // Scales to 1.2 and back to 1 over 0.6 seconds each way, looping without end (-1) until it
        // is killed.
        shareSequence = DOTween.Sequence().Append(shareGO.transform.DOScale(Vector3.one * 1.2f, 0.6f)).Append(shareGO.transform.DOScale(Vector3.one, 0.6f)).SetLoops(-1);
    }

    void FixedUpdate()
    {
        // The countdown runs only while the revive panel is visible; after 2.5 seconds the fill is
        // 2.5 / 5 = 0.5.
        if (reviveGO.activeSelf)
        {
            waitReviveTime -= Time.fixedDeltaTime;
            if (waitReviveTime > 0)
            {
                timeImage.fillAmount = waitReviveTime / 5;
            }
            else
            {
                timeImage.fillAmount = 0;
                // Disabling the component stops further FixedUpdate ticks, so this expiry branch
                // runs once.
                enabled = false;
                GameControl.Instance.revived = true;
                Refresh();
            }
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        maxScoreText.text = GameData.MaxScore.ToString();


        // After a revive is used or lost, the end buttons replace the panel and an interstitial
        // may play; otherwise the panel shows and the tick sound starts.
        if (GameControl.Instance.revived)
        {
            reviveGO.SetActive(false);
            buttonsGO.SetActive(true);
            if (ADData.Get("game_over").ToPlay())
            {
                TJSDK.ShowInterstitial(null, "game_over");
            }
        }
        else
        {
            reviveGO.SetActive(true);
            buttonsGO.SetActive(false);
            timerAS.Play();
        }
    }
    public void Revive()
    {
        // Stops the countdown and hides the panel while the ad runs, so the timeout cannot fire
        // during it.
        enabled = false;
        reviveGO.SetActive(false);
        CallBackInfo callBackInfo = new CallBackInfo();
        callBackInfo.Add(CallBackManager.ADResult.发放奖励.ToString(), () =>
        {
            MyCanvas.Main.RemoveCurrentView();
            GameControl.Instance.DoRevive();
            TJGA.Event("FKMS_FHCG");
        });
        callBackInfo.Add(CallBackManager.ADResult.没有广告.ToString(), () =>
        {
            TJSDK.ShowMessage("No ADS!");
            // With no ad the revive is spent; marking it revived makes Refresh show the end
            // buttons.
            GameControl.Instance.revived = true;
            Refresh();
        });

        TJSDK.ShowIncentivized(callBackInfo, "game_continue");
        TJGA.Event("FKMS_FHDJ");
    }

    public void MainMenu()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.ReturnRoot();
        });
    }

    public void Replay()
    {
        ViewTransition.Fade(() =>
        {
            MyCanvas.Main.RemoveCurrentView();
            MyCanvas.Main.RefreshCurrentView();
        });
        TJGA.Event("FKMS_JSJM_CXKS");
    }

    public void Share()
    {
        // {0} takes the score and {1} takes a percentage picked from score brackets below.
        string text = "半分钟我就不行了，可是还想玩。。。#我的跳弹#获得了{0}分超过了全国{1}%的人。说我太快？那你敢来试试吗！？";

        // Brackets map the score to the percentage, e.g. 8 gives 15; above 40 the value is 70 plus
        // the excess, capped at 99, so 55 gives 85 and 69 or more gives 99.
        if (GameControl.Score <= 5)
        {
            text = string.Format(text, GameControl.Score, 5);
        }
        else if (GameControl.Score <= 10)
        {
            text = string.Format(text, GameControl.Score, 15);
        }
        else if (GameControl.Score <= 20)
        {
            text = string.Format(text, GameControl.Score, 20);
        }
        else if (GameControl.Score <= 30)
        {
            text = string.Format(text, GameControl.Score, 50);
        }
        else if (GameControl.Score <= 40)
        {
            text = string.Format(text, GameControl.Score, 70);
        }
        else
        {
            text = string.Format(text, GameControl.Score, Mathf.Min(99, 70 + (GameControl.Score - 40)));
        }


        CallBackInfo backInfo = new CallBackInfo();
        backInfo.Add(CallBackManager.ShareResult.成功.ToString(), () =>
        {
            // Coins are added only when the reward check passes; the success message shows either
            // way.
            if (GameData.CheckShareRewardState())
            {
                GameData.Coin += 5;
                TJSDK.ShowMessage("Share\u00A0Success, +5 coins");
            }
            else
            {
                TJSDK.ShowMessage("Share\u00A0Success");
            }
            // Killing the pulse can stop it mid-scale, so the scale is reset to 1 afterwards.
            if (shareSequence != null)
            {
                shareSequence.Kill();
            }
            shareGO.transform.localScale = Vector3.one;
        });
        TJSDK.Share(backInfo);
    }
}
