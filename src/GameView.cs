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
        switch (bt)
        {
            case Ball.BallType.Missile:
            case Ball.BallType.BottomWall:
            case Ball.BallType.FloatBoard:
            case Ball.BallType.SlowZone:
            case Ball.BallType.Enlarge:
            case Ball.BallType.Power:
                break;
            default:
                return;
        }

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
