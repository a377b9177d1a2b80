/*
 * HUD tag for an active ball power-up. Each instance adds itself to a shared static list while
 * alive and picks its icon and label from its ball type on start. It fades and destroys itself as
 * its time runs low. Four types count down a local timer that Reset sets to 3, while slow and
 * power types read their remaining time from GameControl.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillTag : MonoBehaviour
{
    /// <summary>
    /// Awake adds and OnDestroy removes each tag, so destroyed tags drop out of this list.
    /// </summary>
    public static List<SkillTag> SkillTags = new List<SkillTag>();
    public CanvasGroup canvasGroup;
    public Image iconImage;
    public Text nameText;
    public Ball.BallType ballType;
    /// <summary>
    /// Starts at 0, so a timer-driven tag that is not Reset before its first FixedUpdate goes
    /// negative and is destroyed at once.
    /// </summary>
    float duration = 0;

    void OnDestroy()
    {
        SkillTags.Remove(this);
    }

    void Awake()
    {
        SkillTags.Add(this);
    }

    void Start()
    {
        switch (ballType)
        {
            case Ball.BallType.Missile:
                iconImage.sprite = SpriteManager.Load("Ball/0_0001_图层-3");
                nameText.text = "MISSILE";
                break;
            case Ball.BallType.BottomWall:
                iconImage.sprite = SpriteManager.Load("Ball/0_0007_图层-9");
                nameText.text = "FLOOR BAR";
                break;
            case Ball.BallType.FloatBoard:
                iconImage.sprite = SpriteManager.Load("Ball/0_0003_图层-5");
                nameText.text = "SUB BAR";
                break;
            case Ball.BallType.SlowZone:
                iconImage.sprite = SpriteManager.Load("Ball/0_0000_图层-2");
                nameText.text = "SLOW";
                break;
            case Ball.BallType.Enlarge:
                iconImage.sprite = SpriteManager.Load("Ball/0_0006_图层-8");
                nameText.text = "BAR SIZE UP";
                break;
            case Ball.BallType.Power:
                iconImage.sprite = SpriteManager.Load("Ball/0_0004_图层-6");
                nameText.text = "POWER BALL";
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Restarts the local countdown at 3 seconds for the timer-driven types; other types keep their
    /// time in GameControl.
    /// </summary>
    public void Reset()
    {
        switch (ballType)
        {
            case Ball.BallType.Missile:
            case Ball.BallType.BottomWall:
            case Ball.BallType.FloatBoard:
            case Ball.BallType.Enlarge:
                duration = 3;
                break;
        }
    }


    public void RefreshUI()
    {
        switch (ballType)
        {
            case Ball.BallType.Missile:
            case Ball.BallType.BottomWall:
            case Ball.BallType.FloatBoard:
            case Ball.BallType.Enlarge:
                // Full alpha above 1 second, then alpha equals the seconds left, so 0.4 seconds
                // gives alpha 0.4; at 0 or below the tag is destroyed.
                if (duration > 1)
                {
                    canvasGroup.alpha = 1;
                }
                else if (duration > 0)
                {
                    canvasGroup.alpha = duration;
                }
                else
                {
                    Destroy(gameObject);
                }
                break;
            // Slow and power ignore the local duration and follow GameControl's timers with the
            // same fade rule.
            case Ball.BallType.SlowZone:
                if (GameControl.Instance.slowZoneTime > 1)
                {
                    canvasGroup.alpha = 1;
                }
                else if (GameControl.Instance.slowZoneTime > 0)
                {
                    canvasGroup.alpha = GameControl.Instance.slowZoneTime;
                }
                else
                {
                    Destroy(gameObject);
                }
                break;
            case Ball.BallType.Power:
                if (GameControl.Instance.powerTime > 1)
                {
                    canvasGroup.alpha = 1;
                }
                else if (GameControl.Instance.powerTime > 0)
                {
                    canvasGroup.alpha = GameControl.Instance.powerTime;
                }
                else
                {
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }


    }

    void FixedUpdate()
    {
        // The duration drops every fixed step for all types, but only the four timer-driven types
        // read it.
        duration -= Time.fixedDeltaTime;
        RefreshUI();
    }
}
