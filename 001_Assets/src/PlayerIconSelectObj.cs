/*
 * One cell of the icon picker. InitData sets its sprite for the given style and keeps the index;
 * ChangePlayerIcon applies that index, posting a packet for a player icon or writing the guild
 * picture locally and refreshing any open guild icons, then destroys m_Container, which the picker
 * window sets to itself.
 */
using UnityEngine;

public class PlayerIconSelectObj : MonoBehaviour
{
    public UISprite m_Icon;
    public UISprite m_Frame;
    [HideInInspector]
    public GameObject m_Container;
    byte m_Num;
    PlayerIconSelectWnd.STYLE m_Style;

    void Start()
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
    }

    public void InitData(int i, PlayerIconSelectWnd.STYLE style)
    {
        m_Style = style;
        switch (style)
        {
            case PlayerIconSelectWnd.STYLE.PLAYER_ICON:
                m_Frame.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1", false);
                m_Icon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon_emotion/icon_emotion", false);
                // Index 0 shows face01, index 9 shows face10.
                m_Icon.spriteName = "face" + (1 + i).ToString("00");
                m_Icon.MakePixelPerfect();
                break;
            case PlayerIconSelectWnd.STYLE.GUILD_ICON:
                GuildIcon.SetIcon(ref m_Icon, (uint)i,GuildIcon.TYPE.Guild);
                break;
        }
        // Stored as a byte, so indexes from 256 up wrap around.
        m_Num = (byte)i;

    }

    public void ChangePlayerIcon()
    {
        switch (m_Style)
        {
            case PlayerIconSelectWnd.STYLE.PLAYER_ICON:
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_ChangePlayerIcon{cIcon = m_Num});
                break;
            case PlayerIconSelectWnd.STYLE.GUILD_ICON:
                // Only the local guild data changes here; no packet is sent.
                TELRELIN.Data.PlayerParams.Instance.Guilds.m_Guild.uPic = m_Num;
                if (GuildListWnd.g_Instance != null && GuildListWnd.g_Instance.m_GuildIcon != null)
                {
                    GuildListWnd.g_Instance.m_GuildIcon.ChangeIcon(m_Num);
                }
                if (GuildConfig.g_Instance != null && GuildConfig.g_Instance.m_GuildIcon != null)
                {
                    GuildConfig.g_Instance.m_GuildIcon.ChangeIcon(m_Num);
                }
                break;
        }
        
        Destroy(m_Container);
    }
}
