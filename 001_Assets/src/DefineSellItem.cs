/*
 * Confirmation dialog for selling the items selected in the bag's sell list. Create copies the
 * bag's selected items, total count and price into a new dialog, and the dialog's own item list is
 * filled from that copy. Yes sends one sell request carrying every selected unique ID. No writes
 * the count and price back to the bag and closes. HandleM2C_SellItem then switches the dialog to
 * its result panel. The labels double as storage, since No and the result text read the price and
 * count back from them.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;


public class DefineSellItem : MonoBehaviour
{
    public UIGrid m_SellItemGrid;
    public UILabel m_SellLabel;
    public UILabel m_TotalInfoLabel;
    public UILabel m_PriceInfoLabel;
    public GameObject m_YesButton;
    public GameObject m_NoButton;
    public GameObject m_EndYesButton;
    public GameObject m_DefineSell;
    public GameObject m_Responses;
    public NodeItemList m_ItemListSell;
    [HideInInspector]
    public List<long> SellIitemID = new List<long>();
    [HideInInspector]
    public List<DB_ITEM_DATA> SellitemDB = new List<DB_ITEM_DATA>();

    //===============================================

    public static DefineSellItem Create(ItemWndBag iBag)
    {
        List<DataItemPanel> selectList = iBag.m_ItemListBagSell.GetItemListSelected();
        // With nothing selected no dialog is built and the caller gets null.
        if (selectList.Count <= 0)
            return null;

        DefineSellItem sellItem = DataLoadManager.Instance.LoadUI<DefineSellItem>("CalraRio/ItemWnd/DefineSellItem", true);
        sellItem.gameObject.transform.parent = iBag.transform;
        sellItem.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f);
        sellItem.m_TotalInfoLabel.text = iBag.m_TotalItemNum.ToString();
        sellItem.m_PriceInfoLabel.text = iBag.m_SellPrice.ToString();

        foreach (DataItemPanel datum in selectList)
        {
            sellItem.SellIitemID.Add(datum.m_DBItem.UniqID);
            sellItem.SellitemDB.Add(datum.m_DBItem);
        }

        TELRELIN.Logger.Instance.Debug(" Sell.SellitemDB.cnt = " + sellItem.SellitemDB.Count);

        sellItem.InSellItem(iBag.m_ItemListBagSell);
        return sellItem;
    }

    void Start()
    {
        UIEventListener.Get(m_YesButton).onClick += new UIEventListener.VoidDelegate((GameObject x) =>
        {
            // Graying the button and disabling its collider before posting keeps a second click
            // from sending the same sell request again.
            UIWidgetExtension.SetGray(m_YesButton, true);
            m_YesButton.GetComponent<Collider>().enabled = false;
            NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_SellItem { item = SellIitemID.ToArray() }, this);
        });

        UIEventListener.Get(m_NoButton).onClick += new UIEventListener.VoidDelegate((GameObject x) =>
        {
            if (ItemWndBag.g_Instance != null)
            {
                // Parsing the labels recovers the values Create wrote from m_SellPrice and
                // m_TotalItemNum, so the bag gets back the same price and count.
                int price = System.Convert.ToInt32(m_PriceInfoLabel.text);
                int num = System.Convert.ToInt32(m_TotalInfoLabel.text);
                ItemWndBag.g_Instance.ReplaceSellInfo(price, num);
            }
            Destroy(gameObject);
        });

        UIEventListener.Get(m_EndYesButton).onClick += new UIEventListener.VoidDelegate((GameObject x) => Destroy(gameObject));
    }

    public List<DB_ITEM_DATA> CallBackSellItemList()
    {
        return SellitemDB;
    }
    //============================================
    #region public members

    public void InSellItem(INodeItemList iNil)
    {
		var style = new NodeItemListStyle(iNil);
        
        m_ItemListSell.SetData(NodeItemList.ItemSortType.GetTime ,false, NodeItemList.ItemFilterType.ALL, ITEM.UI_GROUP.SELL_CFN, style);
        // The list pulls its contents through this callback, so it shows exactly the items
        // collected in SellitemDB.
        m_ItemListSell.m_GetItemList = CallBackSellItemList;
    }

    public void HandleM2C_SellItem()
    {
        AudioClip sellSound = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
        NGUITools.PlaySound(sellSound);
        // The bag goes back first. Then the confirm panel moves to x 720 and the response panel to
        // y -266, and the message is built around the price still held in m_PriceInfoLabel.
        ItemWndBag.g_Instance.OnBtnBack();
        m_DefineSell.transform.localPosition = new Vector3(720, 0, 0);
        m_Responses.transform.localPosition = new Vector3(0, -266, 0);
        m_SellLabel.text = _STRING_.GetString(5516) + m_PriceInfoLabel.text + _STRING_.GetString(5517);
    }
    #endregion
}
