/*
 * Shows one item in a pet feed list. SetData fills the frame, icon, element badge and labels from
 * an item record, then hooks a click handler. Clicking hands that stored record to the shared
 * PetInfo and hides its feed chooser.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;

public class PetFeedInfo : MonoBehaviour {

    public UISprite m_Frame ;
    public UISprite m_Icon;
    public UISprite m_Element;
    public UILabel m_ItemCount ;
    public UILabel m_ItemName;
    public UILabel m_ItemComment;

    private DB_ITEM_DATA m_DBItem;

	public void SetData(DB_ITEM_DATA data)
    {
        // Null input leaves the widgets and the earlier record unchanged.
        if (data == null)
            return;

        m_DBItem = data;

        m_Frame.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
        m_Frame.spriteName = ITEM.GetItemRankFrame(data.cRank, 0);

        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(data.ItemData.pAtlas, false);
        m_Icon.spriteName = data.ItemData.pSprite;

        m_Element.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
        // Element 2 gives 23+2=25, padded to "BGFrame0025".
        m_Element.spriteName = "BGFrame" + (23 + data.ItemData.cMainElement).ToString("0000");
        
        m_ItemCount.text = data.nCount.ToString();
        m_ItemName.text = data.ItemData.pName;
        m_ItemComment.text = data.ItemData.pComment;

        // Assigning rather than adding replaces any earlier handler, so repeated SetData calls
        // don't stack clicks.
        UIEventListener.Get(gameObject).onClick = DBItemDateToPetInfo;
    }

    void DBItemDateToPetInfo(GameObject obj)
    {
        // With no PetInfo instance, a click does nothing.
        if (PetInfo.g_Instance == null)
            return;

        PetInfo.g_Instance.RememberFeed(m_DBItem);
        PetInfo.g_Instance.m_ChooseFeed.SetActive(false);
    }
}
