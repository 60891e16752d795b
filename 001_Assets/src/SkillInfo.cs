/*
 * Shows a detail window for the player's current skill of a group: name, comment, level, icon,
 * cooldown, MP cost, the class level needed and a targeting label. Create loads the window under
 * the main panel foreground and keeps it in g_Instance.
 */
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

public class SkillInfo : BaseWnd
{
    public static SkillInfo g_Instance;

    public UILabel m_SkillName;
    public UILabel m_SkillJobNeed;
    public UILabel m_SkillLevel;
    public UILabel m_SkillComment;
    public UISprite m_SkillIcon;
    public UILabel m_SkilCoolTime;
    public UILabel m_SkillMagicSpend;
    public UILabel m_SkillClassLabel;

    public static SkillInfo Create()
    {
        g_Instance = DataLoadManager.Instance.LoadUI<SkillInfo>("CalraRio/SkillWnd/SkillInfo");

        g_Instance.transform.parent = (MainPanel.Instance).Foreground;
        g_Instance.transform.localPosition = Vector3.zero;

        return g_Instance;
    }

    /// <summary>
    /// The skill is used with no null check, so the group must have a current skill.
    /// </summary>
    public void SetSkillInfo(uint skillgroup)
    {
        _MAGIC_ skill = PlayerParams.Instance.GetGroupMagic(skillgroup);

        _JOB_ JobInfo = _JOB_.GetData(PlayerParams.Instance.Jobs.CurrentType);
        m_SkillName.text = skill.pName;
        m_SkillComment.text = skill.pComment;
        m_SkillLevel.color = Color.white;
        m_SkillLevel.text = skill.cLevel.ToString();
        m_SkillIcon.atlas = DataLoadManager.Instance.LoadAtlas(skill.pAtlas);
        m_SkillIcon.spriteName = skill.pSprite;
        // nCD is divided by 1000 and shown with two decimals, so 2500 shows 2.50 s. Values under 1
        // have no leading zero: 500 gives .50 s.
        m_SkilCoolTime.text = (((float)skill.nCD) / 1000).ToString(".00") + " s";
        m_SkillMagicSpend.text = skill.nCostMP.ToString();
        m_SkillJobNeed.text = JobInfo.pName + "Lv" + skill.cClassLevelNeed;

        // POS or ENEMY targets pick string 3185; any other target picks 3184.
        bool isMultiTarget = skill.target == TELRELIN.Game.MagicSystem.MagicTarget.POS
            || skill.target == TELRELIN.Game.MagicSystem.MagicTarget.ENEMY;
        m_SkillClassLabel.text = _STRING_.GetString(isMultiTarget ? 3185u : 3184u);
    }

    void OnClose()
    {
        DestroyObject(gameObject);
    }
}
