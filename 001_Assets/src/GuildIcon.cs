/*
 * Builds and configures an icon widget used for both guild emblems and player portraits. Create
 * loads the prefab under an anchor, copies the anchor's layer and stores the size style and type,
 * but sets no picture. Callers then use ChangeIcon for a plain atlas sprite, or one of the
 * SetPlayerIcon overloads, which all end in SetPlayerCover. Both paths rescale by style first. In
 * the Px110Button style, Start wires a tap on the collider to open the guild icon picker.
 */
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using STRUCT = TELRELIN.Network.Protocols.Structure;

/// <summary>
/// Pairs an icon id with a login id so a player icon can be set from one argument.
/// </summary>
public class PlayerIconInitParam
{
    public uint Icon_id;
    public long Login_id;
    public PlayerIconInitParam(uint iid, long lid)
    {
        Icon_id = iid;
        Login_id = lid;
    }
}

public class GuildIcon : MonoBehaviour
{
    #region 属性
    public enum Style : byte
    {
        Px110 = 0,
        Px110Button,
        Px80,
        Px48,
    }
    public enum TYPE : byte
    {
        Guild,
        Player,
    }
    public Style m_Style;
    public TYPE m_Type;
    #endregion

    #region UI元件

    public UISprite m_Icon;
    public GameObject m_NodeCanScale;
    public UISprite m_Border;
    public GameObject m_Collider;
    public UITexture m_Cover;
    #endregion

    #region 初始化
    public static GuildIcon Create(GameObject anchor, Style style = Style.Px80, TYPE type = TYPE.Player)
    {
        var g = DataLoadManager.Instance.LoadUI<GuildIcon>("CalraRio/GuildWnd/GuildIcon");
        NGUITools.SetLayer(g.gameObject, anchor.layer);
        g.transform.parent = anchor.transform;
        g.transform.localPosition = Vector3.zero;
        g.m_Style = style;
        g.m_Type = type;
        return g;
    }

    /// <summary>
    /// Picks the atlas by type and builds the sprite name from the zero-based id plus one, padded
    /// to two digits: id 0 gives guild01, and id 9 gives face10. The default type argument is
    /// Guild, unlike Create's default of Player.
    /// </summary>
    public static void SetIcon(ref UISprite icon, uint i, TYPE type = default(TYPE))
    { 
        switch (type)
        {
            case TYPE.Guild:
                icon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1");
                icon.spriteName = "guild" + (1 + i).ToString("00");
                icon.MakePixelPerfect();
                break;
            case TYPE.Player:
                icon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon_emotion/icon_emotion");
                icon.spriteName = "face" + (1 + i).ToString("00");
                icon.MakePixelPerfect();
                break;
        }
    }

    /// <summary>
    /// Each scale factor is the target size over 110, e.g. 48/110 ≈ 0.4363 and 80/110 ≈ 0.7272. The
    /// border gets the pixel size directly.
    /// </summary>
    private void SetStyleScale()
    {
        switch (m_Style)
        {
            case Style.Px48:
                m_NodeCanScale.transform.localScale = new Vector3(0.4363f, 0.4363f, 1);
                m_Border.gameObject.transform.localScale = new Vector3(48, 48, 1);
                break;
            case Style.Px80:
                m_NodeCanScale.transform.localScale = new Vector3(0.7272f, 0.7272f, 1);
                m_Border.gameObject.transform.localScale = new Vector3(80, 80, 1);
                break;
            case Style.Px110:
            case Style.Px110Button:
                m_NodeCanScale.transform.localScale = new Vector3(1, 1, 1);
                m_Border.gameObject.transform.localScale = new Vector3(110, 110, 1);
                break;
            default: break;
        }
    }

    public void SetPlayerIcon(DB_CLIENT_DATA dbc)
    {
        SetPlayerIcon(dbc.cPlayerIcon, dbc.login_id);
    }
    public void SetPlayerIcon(M2C_RankingPlayer rp)
    {
        SetPlayerIcon(rp.cPlayerIcon, rp.login_id);
    }
    public void SetPlayerIcon(PlayerIconInitParam p)
    {
        SetPlayerIcon(p.Icon_id, p.Login_id);
    }
    /// <summary>
    /// The argument order flips here: the login id goes first into SetPlayerCover.
    /// </summary>
    public void SetPlayerIcon(uint uPic, long loginID)
    {
        SetPlayerCover(loginID, uPic);
    }

    public void ChangeIcon(uint uPic)
    {
        SetStyleScale();
        SetIcon(ref m_Icon, uPic, m_Type);
    }
    public void SetPlayerCover(long playerID, uint iconCode)
    {
        SetStyleScale();
        // Without a cover texture the method returns right after scaling, so no icon is set on
        // this path.
        if (m_Cover == null) return;
        CharacterCoverCapture.LoadCoverOrShowIcon(playerID, iconCode, m_Icon, m_Cover);
    }
    #endregion

    #region 事件回应
    public void OnBtnGuildIconChange(GameObject go)
    {
        PlayerIconSelectWnd.Create(PlayerIconSelectWnd.STYLE.GUILD_ICON);
    }
    #endregion

    void Start()
    {
        // Requires a parent transform. Start runs before the first frame and after Create has set
        // m_Style, so the style check below sees the caller's choice.
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
        if (m_Style == Style.Px110Button)
            UIEventDispatcher.Get(m_Collider.gameObject).onTap += OnBtnGuildIconChange;
    }
}
