/*
 * Popup for picking the hot-key potion. Create loads it under an ItemWndBag, and SetData fills a
 * potion-filtered item list and wires the buttons. Tapping a panel selects it. Yes saves that
 * item's ID to preferences, shows a confirmation and refreshes the stage menu's hot key. No, the
 * end button and the dark blocker each destroy the popup.
 */
using TELRELIN;
using TELRELIN.Game.Client;
using static TELRELIN.Game.Client.ITEM;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

/// <summary>
/// SetPotionItem，与ItemWndBag的父子关系绑定
/// </summary>
public class SetPotionItem : MonoBehaviour
{
    public UILabel m_PotionLabel;
    public GameObject m_YesButton;
    public GameObject m_NoButton;
    public GameObject m_EndYesButton;
    public GameObject m_BlockerDark;
    public GameObject m_PotionInfo;
    public GameObject m_Responses;
    public NodeItemList m_ItemListPotion;

    [HideInInspector]
    public IItemPanel m_ItemSelected;

    public static SetPotionItem Create(ItemWndBag iBag)
    {
        SetPotionItem spi = DataLoadManager.Instance.LoadUI<SetPotionItem>("CalraRio/ItemWnd/SetPotionItem", true);
        spi.gameObject.transform.parent = iBag.transform;
        spi.gameObject.transform.localPosition = new Vector3(0, 0, -50);
        spi.SetData();
        return spi;
    }

    public void SetData()
    {
        m_ItemListPotion.SetData(NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.POTION,
            ITEM.UI_GROUP.ITEM_BAG, null);
        m_ItemListPotion.m_OnPanelClick = OnPanelTapBag;
        m_ItemListPotion.SetFilter(NodeItemList.ItemFilterType.POTION);

        UIEventListener.Get(m_YesButton).onClick = OnClickYesBtn;
        UIEventListener.Get(m_NoButton).onClick = OnClickExit;
        UIEventListener.Get(m_EndYesButton).onClick = OnClickExit;
        UIEventListener.Get(m_BlockerDark).onClick = OnClickExit;
    }

    void OnPanelTapBag(IItemPanel ip)
    {
        // Clears the previous highlight so that at most one panel shows as selected.
        if (m_ItemSelected != null)
            m_ItemSelected.IsSelected = false;

        ip.IsSelected = true;
        m_ItemSelected = ip;
    }

    void OnClickYesBtn(GameObject obj)
    {
        // Pressing Yes before any panel is tapped does nothing.
        if (m_ItemSelected == null) return;

        DB_ITEM_DATA item = m_ItemSelected.m_DBItem;
        GamePrefs.SetHotPotionItemID = item.ItemID;

        m_PotionLabel.text = string.Format(_STRING_.GetString(2523), item.ItemData.pName);

        // These fixed offsets move the info and response groups once a potion has been chosen.
        m_PotionInfo.transform.localPosition = new Vector3(720, 0, 0);
        m_Responses.transform.localPosition = new Vector3(0, -266, 0);

        // StageMenu.Instance can be null, so the hot key is refreshed only when a menu exists.
        if (StageMenu.Instance != null)
            StageMenu.Instance.ResetHealItemToExtraHotKey();
    }

    void OnClickExit(GameObject obj)
    {
        // Destroys the whole popup, item list included; nothing is saved unless Yes was pressed
        // first.
        Destroy(gameObject);
    }
}
