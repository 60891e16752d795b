/*
 * Shows a small popup about the player's own guild, with one of three details chosen by STYLE at
 * the current guild level and at the next level that changes it. Create loads the prefab under the
 * popup layer and calls SetData, which picks one Show method. Each Show method reads the level
 * from the player's guild manager, sets the icon and title, then fills the current and next lines
 * from formatted strings. Each Create replaces the static g_Instance with the new popup.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;

public class GuildDetailTip : MonoBehaviour
{
    public static GuildDetailTip g_Instance;

    public UILabel m_TextTitle;
    public UILabel m_TextNow;
    public UILabel m_TextNext;
    public UISprite m_SpriteIcon;

    public enum STYLE : byte
    {
        FACILITIES,
        MEMBER,
        SKILL,
    }

    private STYLE m_Style = STYLE.FACILITIES;

    private static TELRELIN.Game.Client.GuildManager Manager
    {
        get { return TELRELIN.Data.PlayerParams.Instance.Guilds; }
    }

    public static GuildDetailTip Create(STYLE style)
    {
        // Loads a fresh copy on every call. Resetting localPosition after reparenting puts it at
        // the origin of the popup parent.
        g_Instance = DataLoadManager.Instance.LoadUI<GuildDetailTip>("CalraRio/GuildWnd/GuildDetailTip");
        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetData(style);

        return g_Instance;
    }

    public void SetData(STYLE style)
    {
        m_Style = style;

        switch (m_Style)
        {
            case STYLE.FACILITIES: ShowFacilitiesTip(); break;
            case STYLE.MEMBER: ShowMemberTip(); break;
            case STYLE.SKILL: ShowSkillTip(); break;
        }
    }

    public void ShowFacilitiesTip()
    {
        var gLv = Manager.m_Guild.cLevel;

        m_SpriteIcon.spriteName = "Icon0031";
        m_TextTitle.text = _STRING_.GetString(5106);

        // When the room id has no stage record, the room description is left empty rather than
        // reading from null, so the level still shows.
        var stage = _GAME_SETTING_<uint, TELRELIN.GameData._STAGE_>.GetData(Manager.m_Guild.uRoom);
        string stageTex = stage == null
            ? string.Empty
            : _STRING_.Format(5101, stage.pName);
        m_TextNow.text = _STRING_.Format(4967, gLv, stageTex);

        byte nextGLv;
        // Returns the next facility unlock and, through nextGLv, the level it comes at. A null
        // result still writes that level, with an empty detail.
        var nextGF = TELRELIN.GameData._GUILD_INFO_.GetNextGuildFacilityAndGLV(Manager.m_Guild.cLevel, out nextGLv);
        if (nextGF == null)
        {
            m_TextNext.text = _STRING_.Format(4968, nextGLv, string.Empty);
        }
        else
        {
            switch ((_GUILD_FACILITY_.TYPE)nextGF.cType)
            {
                case _GUILD_FACILITY_.TYPE.GUILD_ROOM:
                    var stage_data = _GAME_SETTING_<uint, _STAGE_>.GetData(nextGF.uId);
                    m_TextNext.text = _STRING_.Format(4968, nextGLv, _STRING_.Format(5103, stage_data.pName));
                    break;
                case _GUILD_FACILITY_.TYPE.GUILD_MAID:
                    // The object table is keyed by a room id, and 61 is used in its place when the
                    // guild's room is 0.
                    var objObj = Manager.m_Guild.uRoom == 0
                        ? 61
                        : Manager.m_Guild.uRoom;
                    var objId = nextGF.uId;
                    // The byte cast keeps only the low 8 bits, so a facility id of 300 would look
                    // up 44.
                    var obj_data = _OBJECT_.GetData(objObj, (byte)objId);
                    m_TextNext.text = _STRING_.Format(4968, nextGLv, _STRING_.Format(5102, obj_data.pName));
                    break;
                // Other facility types leave m_TextNext with whatever text it already had.
                default:
                    break;
            }
        }
    }

    public void ShowMemberTip()
    {
        byte gLv = Manager.m_Guild.cLevel;
        byte nextGLv;
        // The current member cap comes from a per-level table. The next cap, and the level it
        // arrives at, come from the guild info table.
        var mCount = TELRELIN.GameData._EXP_.g_GuildMemberNumber.GetExp(gLv);
        var nextMCount = TELRELIN.GameData._GUILD_INFO_.GetNextMemberCountAndGLV(gLv, out nextGLv);

        m_SpriteIcon.spriteName = "Icon0032";
        m_TextTitle.text = _STRING_.GetString(5107);

        m_TextNow.text = _STRING_.Format(4967, gLv, _STRING_.Format(5104, mCount));
        m_TextNext.text = _STRING_.Format(4968, nextGLv, _STRING_.Format(5104, nextMCount));
    }

    public void ShowSkillTip()
    {
        byte gLv = Manager.m_Guild.cLevel;
        byte nextGLv;
        var sCount = TELRELIN.GameData._EXP_.g_GuildSkillNumber.GetExp(gLv);
        var nextSCount = TELRELIN.GameData._GUILD_INFO_.GetNextSkillCountAndGLV(gLv, out nextGLv);

        m_SpriteIcon.spriteName = "Icon0033";
        m_TextTitle.text = _STRING_.GetString(5108);

        m_TextNow.text = _STRING_.Format(4967, gLv, _STRING_.Format(5105, sCount));
        m_TextNext.text = _STRING_.Format(4968, nextGLv, _STRING_.Format(5105, nextSCount));
    }

    #region 事件回应
    void OnClose()
    {
        Destroy(gameObject);
    }
    void OnBtnBack()
    {
        OnClose();
    }
    #endregion
}
