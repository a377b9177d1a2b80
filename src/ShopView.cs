/*
 * The shop screen shows the coin total and refreshes every ShopThemeItem below it, inactive ones
 * included. When coins run short, DoCoin flashes the coin text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopView : View<ShopView>
{
    public Text coinText;
    Color coinColor;
    Sequence coinSequence;

    void Start()
    {
        base.Start();
        // DoCoin restores this color after the red flash, so it has to be read before any flash.
        coinColor = coinText.color;
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();
        coinText.text = GameData.Coin.ToString();
        foreach (ShopThemeItem item in GetComponentsInChildren<ShopThemeItem>(true))
        {
            item.Refresh();
        }
    }

    /// <summary>
    /// Not enough coins: the coin text turns red and pops, then takes its color back.
    /// </summary>
    public void DoCoin()
    {
        if (coinSequence != null)
        {
            // Killing the running pop drops its OnComplete, so quick repeated calls keep the text
            // red until the newest pop ends. The scale also restarts from 1.
            coinSequence.Kill();
        }
        coinText.color = Color.red;
        coinText.transform.localScale = Vector3.one;
        coinSequence = DOTween.Sequence().Append(coinText.transform.DOScale(1.3f, 0.1f)).Append(coinText.transform.DOScale(1f, 0.1f));
        coinSequence.OnComplete(() =>
        {
            coinText.color = coinColor;
        });
    }
}
