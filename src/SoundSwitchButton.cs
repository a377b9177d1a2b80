/*
 * Button that flips the saved sound-effects switch on click and swaps its icon sprite to match the
 * new state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSwitchButton : MonoBehaviour
{
    public Image icon;
    void Start()
    {
        Refresh();
    }

    void Refresh()
    {
        if (SoundManager.SoundState)
        {
            icon.overrideSprite = SpriteManager.Load("Ballz/02 #4026");
        }
        else
        {
            icon.overrideSprite = SpriteManager.Load("Ballz/04 #4047");
        }
    }

    public void OnClick()
    {
        SoundManager.SoundState = !SoundManager.SoundState;
        Refresh();
    }
}
