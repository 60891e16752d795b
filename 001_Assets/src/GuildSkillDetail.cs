/*
 * Shows a popup with the details of one guild skill, opened from a GuildSkillPanel row and reading
 * that row's magic data through it. Create loads the UI, parents it to the foreground panel and
 * calls SetData, which fills the name, the skill count line and the main text. The static
 * g_NowStyle picks one of two texts: an intro with cooldown, use count and online members, or a
 * list of each level's buff comment. OnBtnSwitchStyle toggles it. Using the skill from here
 * forwards to the panel and then destroys the popup.
 */
using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class GuildSkillDetail : MonoBehaviour
{
    public enum STYLE : byte
    {
        INTRO = 0,
        EFFECT = 1,
    }
    /// <summary>
    /// Set by Create to the newest popup. OnClose destroys the object without clearing this, but
    /// Unity's overloaded equality makes a destroyed object compare equal to null.
    /// </summary>
    public static GuildSkillDetail g_Instance;
    public GameObject m_AnchorIcon;
    public UILabel m_SkillName;
    public UILabel m_ButtonSwitchStyleText;
    public UILabel m_MainComment;
    public UILabel m_ActiveSkillCount;
    public GameObject m_InnerComment;

    /// <summary>
    /// Static, so the chosen style carries over to the next popup that is opened.
    /// </summary>
    public static GuildSkillDetail.STYLE g_NowStyle = GuildSkillDetail.STYLE.INTRO;
    DB_GUILD_DATA m_GuildRef;
    GuildSkillPanel m_GuildSkillPanelRef;
    /// <summary>
    /// Reads through the panel reference, so it can only be used after SetData has stored that
    /// reference.
    /// </summary>
    _MAGIC_ m_MagicData { get { return m_GuildSkillPanelRef.MagicData; } }
    UInt32 m_SkillGroup { get { return m_MagicData == null ? 0 : m_MagicData.uGroup; } }

    NodeItem m_NodeItem;
    /// <summary>
    /// Zero means no position has been recorded yet. Start records it, and UpdateDisplay then puts
    /// the inner comment back there on each refresh.
    /// </summary>
    Vector3 m_GridPos = Vector3.zero;
    /// <summary>
    /// The steps run in order: load, reparent, reset the local position, then fill data. Start runs
    /// later, so the first UpdateDisplay still sees m_GridPos as zero and skips repositioning.
    /// </summary>
    public static GuildSkillDetail Create(GuildSkillPanel gsp)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildSkillDetail>("CalraRio/GuildWnd/GuildSkillDetail", true);

        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetInitial();
        g_Instance.SetData(gsp);

        return g_Instance;
    }

    public void SetInitial()
    {
    }

    /// <summary>
    /// The guild reference and the panel reference must be stored before the name and the two
    /// update calls, because both of those read them.
    /// </summary>
    public void SetData(GuildSkillPanel gsp)
    {
        m_GuildRef = PlayerParams.Instance.Guilds.m_Guild;
        m_GuildSkillPanelRef = gsp;
        m_SkillName.text = m_MagicData.pName;
        UpdateGuildSkillCount();
        UpdateDisplay();
    }

    public void UpdateGuildSkillCount()
    {
        // The numerator counts the guild skills found in cooldown records. The denominator comes
        // from the per-level table keyed by the guild's level.
        Int32 liveSkill = PlayerParams.Instance.Magics.CountCooldownGuildSkill();
        Int64 maxSkill = _EXP_.g_GuildSkillNumber.GetExp(m_GuildRef.cLevel);
        m_ActiveSkillCount.text = _STRING_.Format(5007u, liveSkill, maxSkill);
    }

    public void UpdateDisplay()
    {
        // Skipped until Start has stored a non-zero position.
        if (Vector3.zero != m_GridPos)
        {
            m_InnerComment.transform.position = m_GridPos;
        }

        switch (g_NowStyle)
        {
            case GuildSkillDetail.STYLE.INTRO:
                m_ButtonSwitchStyleText.text = _STRING_.GetString(5001u);
                // nCD is divided by 3,600,000, so an nCD of 7,200,000 shows as 2.
                Single TimeCD = m_MagicData.nCD / 3600000.0f;
                Int32 guildLimit = 3;
                DB_GUILDSKILL_DATA gsd = PlayerParams.Instance.Magics.GetGuildSkillByGroupID(m_MagicData.uGroup);
                // Without a record the value stays 3. A record with iCounter 1 shows 2.
                if (gsd != null)
                {
                    guildLimit = 3 - gsd.iCounter;
                }
                m_MainComment.text = _STRING_.GetString(5004u) + "\n" +
                                        m_MagicData.pComment + "\n\n" +
                                        _STRING_.Format(5005u, TimeCD) + "\n" +
                                        _STRING_.Format(5006u, guildLimit) + "\n" +
                                        _STRING_.Format(5009u, m_GuildRef.uMemberNumberOnLine) + string.Empty;
                break;
            case GuildSkillDetail.STYLE.EFFECT:
                m_ButtonSwitchStyleText.text = _STRING_.GetString(5002u);
                String MainComment = string.Empty;
                // Walks levels 1 to 98 of the skill group. It stops at the first level with no
                // magic, or the first whose first parameter names no buff, so the text lists only
                // consecutive levels from 1. For example, a group with three levels that each have
                // a buff adds three lines.
                for (UInt32 level = 1; level < 99; level++)
                {
                    _MAGIC_ magic_ = _MAGIC_.GetMagicGroupLevel(m_MagicData.uGroup, (Byte)level);
                    if (magic_ == null) //卡等级
                    {
                        break;
                    }

                    _BUFF_ buff_ = _GAME_SETTING_<UInt32, _BUFF_>.GetData((UInt32)magic_.nParam[0, 0]);
                    if (buff_ == null)  //卡BUFF
                    {
                        break;
                    }

                    // Each entry starts with a newline, so the first buff line sits below the
                    // header string.
                    MainComment += "\n" + buff_.pComment;
                }

                m_MainComment.text = _STRING_.GetString(5003u) + string.Empty + MainComment + string.Empty;
                break;
        }
    }

    /// <summary>
    /// Only two styles exist, so anything other than INTRO becomes INTRO.
    /// </summary>
    public void OnBtnSwitchStyle()
    {
        g_NowStyle = g_NowStyle == GuildSkillDetail.STYLE.INTRO ? GuildSkillDetail.STYLE.EFFECT : GuildSkillDetail.STYLE.INTRO;
        UpdateDisplay();
    }

    #region
    /// <summary>
    /// The panel performs the use and its checks. The popup then closes whether the use went
    /// through or not.
    /// </summary>
    public void OnBtnGuildSkillUse(GameObject go)
    {
        if (m_GuildSkillPanelRef != null)
        {
            m_GuildSkillPanelRef.OnBtnGuildSkillUse(go);
        }
        OnBtnBack();
    }
    #endregion

    void OnClose()
    {
        Destroy(gameObject);
    }

    void OnBtnBack()
    {
        OnClose();
    }

    /// <summary>
    /// Runs when the object is created, before SetData, so m_GridPos is known to be zero until
    /// Start.
    /// </summary>
    void Awake()
    {
        m_GridPos = Vector3.zero;
    }

	void Start ()
    {
        // Records the editor-placed world position that UpdateDisplay restores later.
        m_GridPos = m_InnerComment.transform.position;

        NodeItemInitParams nodeParam = new NodeItemInitParams();
        nodeParam.m_Anchor = m_AnchorIcon;
        nodeParam.m_NodeItem = m_NodeItem;
        nodeParam.m_skillGroup = m_SkillGroup;

        // Passes the current, initially unset, node item and stores the one returned, which is
        // shown at the icon anchor for this skill group.
        m_NodeItem = NodeItem.Refresh(nodeParam, false);
    }
}
