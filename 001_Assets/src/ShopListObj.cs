/*
 * A single row of a shop list, filled in one of three ways: SetData(_SHOP_) for a shop listing,
 * SetData(item, rank, shop) for an item sold by an NPC, and SetExchangeData for an exchange
 * recipe. Which data field is non-null decides what ClickPurchase opens and what ShowDetail shows.
 * Rows whose item or exchange setting cannot be found destroy themselves. CheckMaterialEnough is
 * static and takes any item collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

public class ShopListObj : MonoBehaviour 
{
	public UISprite m_ShopItemIcon;
	public UISprite m_ShopItemFrame;
	public UISprite m_ShopItemElement;
	public UISprite m_FancyLine;
	public UILabel m_ShopItemName;
	public UILabel m_ShopItemPrice;
	public UILabel m_CostTypeLabel;
	public UILabel m_ButtonText;
	public GameObject m_PriceArea;
	public GameObject m_ItemIcon;
	public _SHOP_ m_ShopData;
	public _ITEM_ m_ItemData;
	public _EXCHANGE_ m_Exchange;

	/// <summary>
	/// The shop id is passed on to the shopping or exchange window.
	/// </summary>
	private uint m_uShopID;
	/// <summary>
	/// The rank picks the item frame and is used for the detail view.
	/// </summary>
	private byte m_Rank = 0;
	private float Timer = 0;
	private bool TimerRun = false;
	private UICamera.MouseOrTouch m_Touch;

	public void SetData(_SHOP_ data)
	{
		m_ShopData = data;		
		m_ShopItemIcon.atlas = DataLoadManager.Instance.LoadObject ( m_ShopData.pAtlas ).GetComponent<UIAtlas>();
		m_ShopItemIcon.spriteName = m_ShopData.pSprite;
		m_ShopItemIcon.MakePixelPerfect ();
		m_ShopItemName.text = m_ShopData.pName;

		m_ShopItemFrame.SetActive (false);
		m_ShopItemElement.SetActive (false);
		m_FancyLine.SetActive (true);

		// For CostItem payment, the label shows the cost item's name. If that item's setting is
		// missing it shows "item#" and the id, for example "item#500".
		if (m_ShopData.Paid == ShopPaid.CostItem) {
			var item = _ITEM_.GetData (m_ShopData.CostItemId);
			m_CostTypeLabel.text = (null == item) ? "item#" + m_ShopData.CostItemId : item.pName;
		} else {
			m_CostTypeLabel.text = _STRING_.GetString (4810);
		}
	}

	public void SetData(uint ItemID, byte rank, uint shopID)
	{
		m_ItemData = _ITEM_.GetData(ItemID);
		// An unknown item id destroys the row before any label is set.
		if(null == m_ItemData)
		{
			Destroy(gameObject);
			return;
		}
		m_uShopID = shopID;
		m_Rank = rank;
		m_FancyLine.SetActive (false);
		// Item rows place the icon at y -28, and exchange rows place it at y -11.
		m_ItemIcon.transform.localPosition = new Vector3(-187,-28, -8);
		m_ShopItemIcon.atlas = DataLoadManager.Instance.LoadObject ( m_ItemData.pAtlas ).GetComponent<UIAtlas>();
		m_ShopItemIcon.spriteName = m_ItemData.pSprite;
		m_ShopItemIcon.MakePixelPerfect ();
		m_ShopItemFrame.atlas = DataLoadManager.Instance.LoadObject ( m_ItemData.pAtlas ).GetComponent<UIAtlas>();
		m_ShopItemFrame.spriteName = ITEM.GetItemRankFrame(rank);
		m_ShopItemFrame.transform.localScale = new Vector3(110, 110, 1);
		m_ShopItemFrame.SetActive (true);
		UtilityUI.SetItemElement (m_ShopItemElement, m_ItemData);
		m_ShopItemName.text = m_ItemData.pName;
		m_ShopItemPrice.text = m_ItemData.nBuyPrice.ToString();
		m_CostTypeLabel.text = _STRING_.GetString (394);
		m_ButtonText.text = _STRING_.GetString (4819);
		
		m_PriceArea.SetActive (true);
	}

	public void SetExchangeData(uint ExchangeID, uint shopID)
	{
		m_Exchange = _EXCHANGE_.GetData(ExchangeID);
		m_uShopID = shopID;

		// m_Exchange is assigned before this check, and the row is destroyed when the lookup
		// fails.
		if (null == m_Exchange)
		{
			Debug.LogWarningFormat ("Load exchange#{0} not found.", ExchangeID);
			Destroy (gameObject);
			return;
		}

		m_Rank = m_Exchange.cRank;
		var item = _ITEM_.GetData (m_Exchange.uItem);
		if (null == item)
		{
			Debug.LogWarningFormat ("Load item#{0} for exchange#{1} not found.", m_Exchange.uItem, ExchangeID);
			Destroy (gameObject);
			return;
		}

		// Exchange rows resize the collider, if there is one, to 586x120 centred 13 units down.
		var boxCol = gameObject.GetComponent<BoxCollider> ();
		if (null != boxCol)
		{
			boxCol.size = new Vector3 (586, 120, 1);
			boxCol.center = new Vector3 (0, -13, 0);
		}

		m_ItemIcon.transform.localPosition = new Vector3(-187,-11, -8);
		m_FancyLine.SetActive (false);
		m_ShopItemIcon.atlas = DataLoadManager.Instance.LoadObject ( item.pAtlas ).GetComponent<UIAtlas>();
		m_ShopItemIcon.spriteName = item.pSprite;
		m_ShopItemIcon.MakePixelPerfect ();
		m_ShopItemFrame.atlas = DataLoadManager.Instance.LoadObject ( item.pAtlas ).GetComponent<UIAtlas>();
		m_ShopItemFrame.spriteName = ITEM.GetItemRankFrame(m_Exchange.cRank);
		m_ShopItemFrame.transform.localScale = new Vector3(110, 110, 1);
		m_ShopItemFrame.SetActive (true);
		UtilityUI.SetItemElement (m_ShopItemElement, item);
		m_ShopItemName.text = item.pName;
		m_ButtonText.text = _STRING_.GetString (5502);

		if (!CheckMaterialEnough (m_Exchange, PlayerParams.Instance.Items.BagItems))
			gameObject.SetGray (true);
	}

	static public bool CheckMaterialEnough(_EXCHANGE_ setting, IEnumerable<DB_ITEM_DATA> items)
	{
		// Each cost entry with an id or count of 0 or less is skipped with a warning. A count
		// array shorter than the id array yields 0 through ElementAtOrDefault, so those ids are
		// skipped too. An empty recipe returns true.
		for (int i = 0; i < setting.uItemCost.Length; ++i)
		{
			var id = setting.uItemCost [i];
			if (0 >= id) {
				Debug.LogWarningFormat ("_EXCHANGE_#{0} require _ITEM_#{1} id <= 0.", setting.id, id);
				continue;
			}

			var count = setting.nItemCostCount.ElementAtOrDefault(i);
			if (0 >= count) {
				Debug.LogWarningFormat ("_EXCHANGE_#{0} require _ITEM_#{1} count {2} <= 0.", setting.id, id, count);
				continue;
			}
			// A missing rank entry, including an empty rank array, means rank 0.
			byte rank = setting.cItemCostRank.DefaultIfEmpty((byte)0).ElementAtOrDefault(i);

			// One bag stack must match id and rank and hold the count by itself. Counts in
			// different stacks are not added: needing 5 with two stacks of 3 returns false.
			if (!items.Any (itemData => itemData.ItemID == id && itemData.nCount >= count && itemData.cRank == rank))
				return false;
		}

		return true;
	}
	
	public void ClickBuyPointWnd()
	{
		// IsEnableIAB decides between the point purchase window and a notice dialog.
		if (PlayerParams.Instance.IsEnableIAB ())
			BuyPointWnd.Create ();
		else
			CommonAskWnd.CreateCommonAskWnd (_STRING_.GetString (1011), _STRING_.GetString (4833));
	}
	
	public void ClickPurchase()
	{
		// The checks run in this order: shop record, then item, then exchange. The row's icon is
		// copied into the shopping window.
		if(null != m_ShopData)
		{
			ShoppingWnd.Create ();
			ShoppingWnd.g_Instance.SetData(m_ShopData);
			ShoppingWnd.g_Instance.m_ShopIcon.atlas = m_ShopItemIcon.atlas;
			ShoppingWnd.g_Instance.m_ShopIcon.spriteName = m_ShopItemIcon.spriteName;
			ShoppingWnd.g_Instance.m_ShopIcon.MakePixelPerfect ();
			return;
		}
		else {
			if (null != m_ItemData) {
					ShoppingWnd.Create ();
					ShoppingWnd.g_Instance.SetData (m_ItemData, m_Rank , m_uShopID);
					ShoppingWnd.g_Instance.m_ShopIcon.atlas = m_ShopItemIcon.atlas;
					ShoppingWnd.g_Instance.m_ShopIcon.spriteName = m_ShopItemIcon.spriteName;
					ShoppingWnd.g_Instance.m_ShopIcon.MakePixelPerfect ();

			} else if (null != m_Exchange) {
					ExchangeInfoWnd.Create ();
					ExchangeInfoWnd.g_Instance.SetData (m_Exchange, m_uShopID);
			}
		}
	}

	public void ShowDetail()
	{
		DB_ITEM_DATA itemInfo = null;

		// The detail item is built from the item or the exchange result, using the row's rank. If
		// neither is set, nothing opens.
		if (null != m_ItemData)
			itemInfo = DB_ITEM_DATA.CreateItem (m_ItemData.id, 0, m_Rank);
		else if (null != m_Exchange)
			itemInfo = DB_ITEM_DATA.CreateItem (m_Exchange.uItem, 0, m_Rank);

		if (null != itemInfo)
			ItemWndDetail.Create (itemInfo);
	}
}
