/*
 * Popup that lists selectable player or guild icons. Create loads the prefab under the popup layer
 * and calls SetData, which sets titles for the style, then clones the hidden prototype once per
 * index into the grid. Each clone points back to this window so picking one closes it.
 */
using UnityEngine;

public class PlayerIconSelectWnd : MonoBehaviour
{

    /// <summary>
    /// Shared by all windows and overwritten by every SetData: 46 for player icons, 11 for guild
    /// icons.
    /// </summary>
    public static int m_PlayerIconAvailable = 46;

    public enum STYLE : byte
    {
        PLAYER_ICON = 0,
        GUILD_ICON = 1,
    }

    public UIScrollBar m_Scroll;
    public UIGrid m_Grid;
    public GameObject m_PlayerIconSelectObjProto;
    public UILabel m_Title;
    public UILabel m_SubTitle;
    public STYLE m_Style;

    public void CloseWnd()
    {
        Destroy(gameObject);
    }

    public void SetData(STYLE style)
    {
        m_Style = style;
        switch (m_Style)
        {
            case STYLE.PLAYER_ICON:
                m_Title.text = TELRELIN.GameData._STRING_.GetString(3129u);
                m_SubTitle.text = TELRELIN.GameData._STRING_.GetString(3130u);
                m_PlayerIconAvailable = 46;
                break;
            case STYLE.GUILD_ICON:
                m_Title.text = TELRELIN.GameData._STRING_.GetString(4957u);
                m_SubTitle.text = TELRELIN.GameData._STRING_.GetString(4958u);
                m_PlayerIconAvailable = 11;
                break;
        }

        for (int i = 0; i < m_PlayerIconAvailable; i++)
        {
            // For guild style the loop gives indexes 0 to 10, for player style 0 to 45.
            PlayerIconSelectObj tempScript = m_PlayerIconSelectObjProto.Duplicate(false).GetComponent<PlayerIconSelectObj>();
            tempScript.transform.parent = m_Grid.transform;
            tempScript.transform.localPosition = Vector3.zero;
            tempScript.InitData(i, style);
            tempScript.gameObject.SetActive(true);
            tempScript.m_Container = gameObject;
        }
        // Asks the grid to lay out the new children.
        m_Grid.repositionNow = true;
    }

    public static PlayerIconSelectWnd Create(STYLE style = STYLE.PLAYER_ICON)
    {
        var mb = DataLoadManager.Instance.LoadUI<PlayerIconSelectWnd>("CalraRio/MainScreen/PlayerIconSelectWnd");

        mb.transform.parent = MainPanel.Instance.Popup;
        mb.gameObject.transform.localPosition = Vector3.zero;

        mb.SetData(style);
        mb.gameObject.SetActive(true);
        return mb;
    }
}
