/*
 * One row in the guild skill list. SetData resolves the magic for a skill group at the guild's
 * level, fills the labels, and locks and grays the row when the guild level is below the
 * requirement. Update polls the cooldown record every frame and switches the button between the
 * ready and countdown looks. The button's sprite name doubles as the state that OnBtnGuildSkillUse
 * checks before casting. Tapping the row's collider opens GuildSkillDetail for this row.
 */
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System;
using System.Linq;
using UnityEngine;

public class GuildSkillPanel : MonoBehaviour 
{
	public DB_GUILD_DATA m_GuildRef;
    public GameObject m_ColliderMain;
    public GameObject m_ColliderButton;
    public UILabel m_SkillName;
    public UILabel m_NeedGuildLV;
    public UILabel m_ButtonSkillCD;
    public UILabel m_ButtonSkillReady;
    public UISprite m_ButtonBG;
    public GameObject m_SpriteLock;
    public GameObject m_AnchorIcon;

    NodeItem m_NodeItem;
    _MAGIC_ m_MagicData;
    public _MAGIC_ MagicData { get { return m_MagicData; } }

    UInt32 m_SkillGroup { get { return m_MagicData == null ? 0 : m_MagicData.uGroup; } }
    public UInt32 SkillGroup { get {return m_SkillGroup;} }

    DB_GUILDSKILL_DATA m_GuildSkill;
    public DB_GUILDSKILL_DATA GuildSkill { get { return m_GuildSkill; } }

    /// <summary>
    /// MinValue means no cooldown end is cached. Update fills it from a cooldown record, and
    /// SetButtonCD clears it once the time has run out.
    /// </summary>
    DateTime m_SkillEndTime = DateTime.MinValue;
	
	public void SetData(UInt32 skillGroup)
	{
        m_GuildRef = PlayerParams.Instance.Guilds.m_Guild;
        _MAGIC_ myMagic = _MAGIC_.GetGuildSkill(skillGroup, m_GuildRef);
        // If this returns early, m_MagicData stays null, and Update, SkillGroup and the detail
        // popup have no skill to read.
        if (myMagic == null)
        {
            return;
        }
        
        m_MagicData = myMagic;
        m_GuildSkill = PlayerParams.Instance.Magics.GetGuildSkillByGroupID(myMagic.uGroup);
        m_SkillName.text = myMagic.pName;
        m_NeedGuildLV.text = _STRING_.Format(4903u, myMagic.cClassLevelNeed);
        // The row starts in the ready state. Update moves it to countdown if a cooldown record
        // exists.
        SetButtonReady();
        if (m_GuildRef.cLevel >= myMagic.cClassLevelNeed)
        {
            m_SpriteLock.SetActive(false);
        }
        else
        {
            m_SpriteLock.SetActive(true);
            // Graying happens only on the locked path, so an unlocked row keeps its colors.
            SetGray();
        }
        // Lets the row forward drags to NGUI's enclosing draggable panel.
        base.gameObject.AddComponent<UIDragPanelContents>();
	}

    public void SetButtonReady()
    {
        m_ButtonBG.spriteName = "Button0010";
        m_ButtonSkillCD.text = string.Empty;
        m_ButtonSkillReady.text = _STRING_.GetString(4999u);
    }

    /// <summary>
    /// Shows the countdown look and sets the background sprite that OnBtnGuildSkillUse treats as
    /// "on cooldown".
    /// </summary>
    public void SetButtonCD(TimeSpan ts)
    {
        m_ButtonBG.spriteName = "Button0011";
        // Minutes and Seconds are TimeSpan components, each printed as two digits, so 90 seconds
        // left shows 01:30.
        m_ButtonSkillCD.text = _STRING_.GetString(4998u) + "\n" +
            String.Format("{0:00}", ts.Minutes) + ":" +
            String.Format("{0:00}", ts.Seconds);
        m_ButtonSkillReady.text = string.Empty;

        // At zero or below, clears the cached end time and restores the ready look, so Update
        // looks up the cooldown record again.
        if (0 >= ts.TotalSeconds)
        {
            m_SkillEndTime = DateTime.MinValue;
            SetButtonReady();
        }
    }

    /// <summary>
    /// Includes inactive children. Multiplying by Color.gray halves RGB, so a white widget becomes
    /// (0.5, 0.5, 0.5), and calling this twice darkens it again.
    /// </summary>
    public void SetGray()
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            // Widgets whose object name contains "Lock" keep their color, so the lock sprite stays
            // bright.
            if (false == widget.gameObject.name.Contains("Lock"))
            {
                widget.color *= Color.gray;
            }
        }
    }

    public void OnBtnGuildSkillDetailOpen(GameObject go)
    {
        // Opens at most one popup at a time. A destroyed popup compares equal to null, so a new
        // one can be opened after the old one closes.
        if (GuildSkillDetail.g_Instance == null)
        {
            GuildSkillDetail.Create(this);
        }
    }

    #region Fuction
    /// <summary>
    /// Each check returns silently: the countdown sprite, then the level requirement, then a guild
    /// skill level of at least 1, then a magic that exists and is not passive.
    /// </summary>
    public void OnBtnGuildSkillUse(GameObject go)
    {
        if ("Button0011" == m_ButtonBG.spriteName)
        {
            return;
        }

        if (m_GuildRef.cLevel < m_MagicData.cClassLevelNeed)
        {
            return;
        }
        uint myGroup = m_SkillGroup;
        // The level used to pick the magic comes from the guild, not from m_MagicData, so the cast
        // magic can be a different level of the same group.
        byte myLv = m_GuildRef.GetGuildSkillLevel();
        if (myLv <= 0)
        {
            return;
        }

        _MAGIC_ myMagic = _MAGIC_.GetMagicGroupLevel(myGroup, myLv);
        if (myMagic == null || myMagic.target == TELRELIN.Game.MagicSystem.MagicTarget.PASSIVE)
        {
            return;
        }

        // Self and partner targets need no choice, so the cast packet goes out at once with target
        // 0. Other targets go to MagicInfo.
        if (myMagic.target == TELRELIN.Game.MagicSystem.MagicTarget.SELF ||
            myMagic.target == TELRELIN.Game.MagicSystem.MagicTarget.PARTNER )
        {
            TELRELIN.Network.Protocols.C2M_CastTarget castInfo = new TELRELIN.Network.Protocols.C2M_CastTarget();
            castInfo.magic = myMagic.id;
            castInfo.target = 0;
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(castInfo);
        }
        else
        {
            // Reuses an open MagicInfo window or creates one. The Unity bool check fails for null
            // or destroyed objects.
            MagicInfo mi = MagicInfo.g_Instance ?? MagicInfo.Create(null);
            if (mi)
            {
                mi.SetData(myMagic);
            }
        }
    }
    #endregion Fuction

    // Use this for initialization
    void Start () 
	{
        // Colliders
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
        UIEventDispatcher.Get(m_ColliderButton).onTap += OnBtnGuildSkillDetailOpen;
        NodeItemInitParams nodeParam = new NodeItemInitParams();
        nodeParam.m_Anchor = m_AnchorIcon;
        nodeParam.m_NodeItem = m_NodeItem;
        nodeParam.m_skillGroup = m_SkillGroup;

        m_NodeItem = NodeItem.Refresh(nodeParam, false);
    }

    void Update()
    {
        if (m_MagicData == null)
        {
            return;
        }
        DB_COOLDOWN_DATA cd = PlayerParams.Instance.Magics.GetCooldownByGroupID(m_MagicData.uGroup);
        // Caches the expiry only once, from the first cooldown record found while nothing is
        // cached.
        if (DateTime.MinValue == m_SkillEndTime && cd != null)
        {
            m_SkillEndTime = cd.expire;
        }
        if (DateTime.MinValue != m_SkillEndTime)
        {
            // The remaining time is expiry minus now, in ticks. It is recomputed every frame so
            // the label keeps counting down.
            SetButtonCD(new TimeSpan(m_SkillEndTime.Ticks - DateTime.Now.Ticks));
        }
    }
}
