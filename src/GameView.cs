/*
 * The paddle-mode game screen. It keeps one SkillTag per active effect under skillTagContent,
 * restarting an existing tag's time instead of adding a second one. It pauses by stopping scaled
 * time and opening the pause view.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameView : View<GameView>
{
    public static GameView Instance
    {
        get { return Current; }
    }

    public Transform skillTagContent;//技能标签的父节点

    public void AddSkillTag(Ball.BallType bt)
    {
        // the six effects SkillTag knows: every effect but Divide
        if (!GameControl.Instance.isEffect(bt) || bt == Ball.BallType.Divide)
        {
            return;
        }

        // SkillTags can hold destroyed tags, which compare equal to null in Unity, so each entry
        // is checked first.
        foreach (SkillTag st in SkillTag.SkillTags)
        {
            if (st != null && st.ballType == bt)
            {
                st.Reset();
                return;
            }
        }

        SkillTag tag = PrefabManager.New("SkillTag").GetComponent<SkillTag>();
        tag.transform.SetParent(skillTagContent, false);
        tag.ballType = bt;
        tag.Reset();//立即设置时长，否则下一帧就被销毁
    }

    public void RefreshUI()
    {
        // RefreshUI may Destroy a tag, which removes it from the list
        foreach (SkillTag st in new List<SkillTag>(SkillTag.SkillTags))
        {
            if (st != null)
            {
                st.RefreshUI();
            }
        }
    }

    public void Pause()
    {
        Time.timeScale = 0;
        View<GamePauseView>.GetInstance();
    }
}
