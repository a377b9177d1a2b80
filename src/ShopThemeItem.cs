/*
 * Runs one shop entry for a ball theme. Refresh picks the icon (a theme color or a loaded skin
 * sprite) and the price, copies the icon onto a second image, and switches the buy, select and
 * highlight visuals from bit flags in GameData. Buy spends coins, sets the owned bit, then calls
 * Select, which stores this entry's single bit as the chosen theme; each path ends by asking the
 * current ShopView to refresh. Owned and chosen state live only in GameData, so the item keeps
 * just its type and the last price it computed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopThemeItem : MonoBehaviour
{
    /// <summary>
    /// Each value's number is also its bit index in the GameData.ThemeList and SelectTheme masks;
    /// random is 18, so its bit is 1 &lt;&lt; 18.
    /// </summary>
    public enum ShopThemeType
    {
        ball0,
        ball1,
        ball2,
        ball3,
        ball4,
        ball5,
        ball6,
        ball7,
        ball8,
        ball9,
        ball10,
        ball11,
        ball12,
        ball13,
        ball14,
        ball15,
        ball16,
        ball17,
        random,
    }

    public ShopThemeType shopThemeType;
    public Image iconImage;
    public Image selectBGImage;
    public Image icon2Image;
    public GameObject buyGO;
    public GameObject selectGO;
    public Text priceText;

    /// <summary>
    /// Only Refresh sets this and Buy reads it, so Refresh must run before Buy; ball0 and random
    /// never change it, so a fresh item of either type keeps 0.
    /// </summary>
    int price;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        // ball0 and random have no case, so their icon keeps whatever color or sprite it already
        // had.
        switch (shopThemeType)
        {
            // ball1 to ball5 tint the icon with a theme color; prices go 50, 75, 100, then rise by
            // 20 per step.
            case ShopThemeType.ball1:
                iconImage.color = GameData.GetThemeColor((int)shopThemeType);
                price = 50;
                break;
            case ShopThemeType.ball2:
                iconImage.color = GameData.GetThemeColor((int)shopThemeType);
                price = 75;
                break;
            case ShopThemeType.ball3:
                iconImage.color = GameData.GetThemeColor((int)shopThemeType);
                price = 100;
                break;
            case ShopThemeType.ball4:
                iconImage.color = GameData.GetThemeColor((int)shopThemeType);
                price = 120;
                break;
            case ShopThemeType.ball5:
                iconImage.color = GameData.GetThemeColor((int)shopThemeType);
                price = 140;
                break;
            case ShopThemeType.ball6:
                // The sprite path uses the index plus one, so ball6 loads "Ballz/skin/7" and
                // ball17 loads "Ballz/skin/18".
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 160;
                break;
            case ShopThemeType.ball7:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 180;
                break;
            case ShopThemeType.ball8:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 200;
                break;
            case ShopThemeType.ball9:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 220;
                break;
            case ShopThemeType.ball10:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 240;
                break;
            case ShopThemeType.ball11:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 260;
                break;
            case ShopThemeType.ball12:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 280;
                break;
            case ShopThemeType.ball13:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 300;
                break;
            case ShopThemeType.ball14:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 320;
                break;
            case ShopThemeType.ball15:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 340;
                break;
            case ShopThemeType.ball16:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 360;
                break;
            case ShopThemeType.ball17:
                iconImage.overrideSprite = SpriteManager.Load("Ballz/skin/" + (((int)shopThemeType) + 1));
                price = 380;
                break;
        }

        priceText.text = price.ToString();
        // Copying after the switch makes the second image match whichever source the case used,
        // tint or sprite.
        icon2Image.color = iconImage.color;
        icon2Image.overrideSprite = iconImage.overrideSprite;

        // random skips this block, so its buy and select objects stay as they were.
        if (shopThemeType != ShopThemeType.random)
        {
            // Tests the owned bit, e.g. ball3 checks 1 << 3 = 8 and ball17 checks 131072.
            if ((GameData.ThemeList & (1 << (int)shopThemeType)) > 0)
            {
                buyGO.SetActive(false);
                selectGO.SetActive(true);
            }
            else
            {
                buyGO.SetActive(true);
                selectGO.SetActive(false);
            }
        }

        // Equality rather than a mask test, because SelectTheme holds exactly one bit; ball2 is
        // highlighted only when it equals 4.
        if (GameData.SelectTheme == (1 << (int)shopThemeType))
        {
            selectBGImage.overrideSprite = SpriteManager.Load("Ballz/07");
        }
        else
        {
            selectBGImage.overrideSprite = SpriteManager.Load("Ballz/08");
        }
    }

    public void Buy()
    {
        // Too few coins: nothing is spent, the view's DoCoin runs and a sound plays.
        if (GameData.Coin < price)
        {
            View<ShopView>.Current.DoCoin();
            SoundManager.Play(SoundManager.SoundType.getItem, 1f);
        }
        else
        {
            GameData.Coin -= price;
            // Owned must be set before Select, or its hasBuy check would refuse the selection.
            hasBuy = true;
            Select();
            View<ShopView>.Current.Refresh();
            SoundManager.Play(SoundManager.SoundType.color_coins, 1f);
            TJGA.Event("GMPF");
        }
    }

    public void Select()
    {
        // An unowned theme is not selected, but the view still refreshes.
        if (hasBuy || shopThemeType == ShopThemeType.random)
        {
            GameData.SelectTheme = 1 << (int)shopThemeType;
        }
        View<ShopView>.Current.Refresh();
    }

    /// <summary>
    /// get tests this item's bit; set ORs it in or masks it out, e.g. false on ball4 clears bit 16
    /// and leaves every other bit as it was.
    /// </summary>
    public bool hasBuy
    {
        get { return (GameData.ThemeList & (1 << (int)shopThemeType)) > 0; }
        set
        {
            if (value)
            {
                GameData.ThemeList |= (1 << (int)shopThemeType);
            }
            else
            {
                GameData.ThemeList &= ~(1 << (int)shopThemeType);
            }
        }
    }
}
