/*
 * Drives one selectable button in the guild room management screen, standing for either a maid or
 * a room. SetData stores the id and style, then fills the name, the level label, the lock icon and
 * the gray state. The button that matches the guild's current maid or room keeps its normal colors
 * and is registered in GuildRoomManage.g_MaidNow or g_RoomNow. A tap writes the new choice into
 * the in-memory guild data, ungrays this button and grays the previous one. SetGray caches each
 * child widget's original color the first time it meets it.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;



public class GuildBtnMaidSelect : MonoBehaviour {


    #region /// const & instance variables

    public GameObject m_ColliderButton;
    public UILabel m_TextName;
    public UILabel m_TextGLV;
    public UISprite m_SpriteMaidIcon;
    public UISprite m_SpriteLock;
    /// <summary>
    /// Id of the maid or room; for maids it is narrowed to a byte when written to cMaid.
    /// </summary>
    uint m_id;

    public _GUILD_FACILITY_.TYPE m_Style = _GUILD_FACILITY_.TYPE.GUILD_MAID;

    /// <summary>
    /// Original widget colors keyed by button name plus widget name, filled lazily by SetGray.
    /// </summary>
    SortedList<string, Color> m_widgetColor = new SortedList<string, Color>();

    #endregion /// const & instance variables

    private static TELRELIN.Game.Client.GuildManager Manager
    {
        get { return PlayerParams.Instance.Guilds; }
    }

    public void SetData(uint fid, List<uint> guildFacilities, _GUILD_FACILITY_.TYPE style)
    {
        m_id = fid;
        m_Style = style;

        switch (m_Style)
        {
            case _GUILD_FACILITY_.TYPE.GUILD_MAID:
                // The cast keeps only the low 8 bits, so fid 257 would become tag 1.
                SetDataMaid((byte)fid, guildFacilities);
                break;

            case _GUILD_FACILITY_.TYPE.GUILD_ROOM:
                SetDataRoom(fid, guildFacilities);
                break;

            default:
                break;
        }
    }

    public void SetDataMaid(byte tag, List<uint> guildMaids)
    {
        // Maid data is looked up per room. A zero room id is replaced by a fixed room before the
        // lookup.
        uint roomId = Manager.m_Guild.uRoom;
        if (roomId == 0)
        {
            roomId = 61;
        }

        // When there is no data for this room and tag pair, the labels, lock and icon are left
        // unchanged.
        _OBJECT_ obj = _OBJECT_.GetData(roomId, tag);
        if (obj == null)
        {
            return;
        }

        m_TextName.text = obj.pName;
        m_TextGLV.text = _STRING_.Format(4902, obj.nParam1);

        // A maid not in guildMaids shows its required guild level and the lock icon.
        bool flag = !guildMaids.Contains(tag);
        m_TextGLV.gameObject.SetActive(flag);
        m_SpriteLock.gameObject.SetActive(flag);
        if (tag == Manager.m_Guild.cMaid)
        {
            SetGray(false);
            GuildRoomManage.g_MaidNow = this;
        }
        else
        {
            SetGray();
        }
        // Every maid button gets the same icon; its scale depends on m_Style.
        SetIcon("Data/mon/mon0000/mon0000", "1000head_small");
    }

    public void SetDataRoom(uint rid, List<uint> guildRooms)
    {
        _STAGE_ stage = _GAME_SETTING_<uint, _STAGE_>.GetData(rid);
        if (stage == null)
        {
            return;
        }
        m_TextName.text = stage.pName;
        // The level label shows the stage's guild level; rooms not in guildRooms show it together
        // with the lock.
        m_TextGLV.text = _STRING_.Format(4902, stage.GetGuildLV());
        if (guildRooms.Contains(rid))
        {
            m_TextGLV.gameObject.SetActive(false);
            m_SpriteLock.gameObject.SetActive(false);
        }
        else
        {
            m_TextGLV.gameObject.SetActive(true);
            m_SpriteLock.gameObject.SetActive(true);
        }
        // Only the guild's current room is drawn ungrayed and stored as g_RoomNow.
        if (rid == Manager.m_Guild.uRoom)
        {
            SetGray(false);
            GuildRoomManage.g_RoomNow = this;
        }
        else
        {
            SetGray();
        }
    }

    public void SetIcon(string atlas, string spt)
    {
        m_SpriteMaidIcon.atlas = DataLoadManager.Instance.LoadAtlas(atlas);
        m_SpriteMaidIcon.spriteName = spt;
        switch (m_Style)
        {
            case _GUILD_FACILITY_.TYPE.GUILD_MAID:
                m_SpriteMaidIcon.gameObject.transform.localScale = new Vector3(130, 330, 1);
                break;

            case _GUILD_FACILITY_.TYPE.GUILD_ROOM:
                m_SpriteMaidIcon.gameObject.transform.localScale = new Vector3(166, 330, 1);
                break;

            default:
                break;
        }
    }

    #region /// event handler

    /// <summary>
    /// Tapping the current choice does nothing. Otherwise only the local guild data's cMaid or
    /// uRoom changes, and GuildConfig.IsGuildFacilitiesChanged detects the edit by comparing these
    /// fields with its backup.
    /// </summary>
    public void OnBtnMaidSelect(GameObject go)
    {

        switch (m_Style)
        {
            case _GUILD_FACILITY_.TYPE.GUILD_MAID:
                if (this == GuildRoomManage.g_MaidNow)
                {
                    return;
                }
                Manager.m_Guild.cMaid = (byte)m_id;
                SetGray(false);
                // The previous button is grayed only if one was registered, so the first selection
                // works with no current choice.
                if (GuildRoomManage.g_MaidNow != null)
                {
                    GuildRoomManage.g_MaidNow.SetGray();
                }
                GuildRoomManage.g_MaidNow = this;
                break;

            case _GUILD_FACILITY_.TYPE.GUILD_ROOM:
                if (this == GuildRoomManage.g_RoomNow)
                {
                    return;
                }
                Manager.m_Guild.uRoom = m_id;
                SetGray(false);
                if (GuildRoomManage.g_RoomNow != null)
                {
                    GuildRoomManage.g_RoomNow.SetGray();
                }
                GuildRoomManage.g_RoomNow = this;
                break;

            default:
                break;
        }
    }

    #endregion /// event handler

    /// <summary>
    /// Graying multiplies each cached original color by Color.gray, which halves red, green and
    /// blue and keeps alpha; white becomes (0.5, 0.5, 0.5, 1). Because the original color is
    /// cached, repeated calls do not darken further, and ungraying restores the exact original.
    /// </summary>
    public void SetGray(bool turnOnGray = true)
    {
        // Passing true also includes children that are currently inactive.
        foreach (var widget in GetComponentsInChildren<UIWidget>(true))
        {
            // Widgets whose object name contains "NoGray" keep their color.
            if (widget.gameObject.name.Contains("NoGray"))
            {
                continue;
            }

            Color originalColor;
            string key = gameObject.name + "_" + widget.gameObject.name;
            // Widgets that share a name under this button share one cached color.
            if (!m_widgetColor.TryGetValue(key, out originalColor))
            {
                m_widgetColor.Add(key, widget.color);
                originalColor = widget.color;
            }

            if (turnOnGray)
            {
                widget.color = originalColor * Color.gray;
            }
            else
            {
                widget.color = originalColor;
            }
        }
    }

    #region /// mono-behavior

    void Start ()
    {
        // Takes the parent's layer, so the button must have a parent when Start runs.
        NGUITools.SetLayer(this.gameObject, this.transform.parent.gameObject.layer);
        UIEventDispatcher.Get(m_ColliderButton).onTap += OnBtnMaidSelect;
    }

    #endregion /// mono-behavior
}
