/*
 * Builds and fills the NPC shop window. Create destroys any earlier instance, loads the window
 * prefab, puts it under the main panel, activates it and passes it to ChangeNowWnd. SetData then
 * refreshes the money and bag labels, clears the grid and clones one row per shop parameter: a buy
 * row or an exchange row, depending on the shop type. Resume calls Create again, so the rows that
 * SetData added are not rebuilt by this class.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;

public class NPCShopWnd : BaseWnd
{
	/// <summary>
	/// Holds the one live window; each Create call replaces it.
	/// </summary>
	public static NPCShopWnd g_Instance;
	public GameObject m_ShopListObjProto;
	public UIScrollBar m_ShopScroll;
	public UIGrid m_ShopGrid;
	public UILabel m_PlayerMoney;
	public UILabel m_PlayerItemCount;
	public UILabel m_ShopName;
	public UILabel m_ShopTitle;

	public void InitData()
	{
		this.gameObject.SetActive (true);
	}

	private ShopListObj CreateShopListObj()
	{
		// The clone goes under the grid at its origin, and NGUITools.SetLayer gives it and its
		// children the grid's layer.
		ShopListObj ret = m_ShopListObjProto.Duplicate ().GetComponent<ShopListObj> ();
		ret.transform.parent = m_ShopGrid.transform;
		ret.transform.localPosition = Vector3.zero;
		ret.gameObject.SetActive (true);
		NGUITools.SetLayer (ret.gameObject, m_ShopGrid.gameObject.layer);

		return ret;
	}

	public void SetData(_NPCSHOP_ shopData)
	{
		RefreshData ();
		m_ShopName.text = shopData.pName;
		// The old rows are cleared first, so calling SetData again replaces the rows instead of
		// adding to them.
		m_ShopGrid.DestroyChildrenObjects ();
		switch ((_NPCSHOP_.Type)shopData.cType) {
		case _NPCSHOP_.Type.Shop:
			for (int i = 0; i < shopData.uParam.Length; ++i) {
				// The parameter list ends at its first zero: {101, 102, 0, 103} gives two rows.
				// cRank is read at the same index, so it must be at least as long as the used
				// part.
				if (shopData.uParam[i] <= 0) break;
				var shopListItem = CreateShopListObj ();
				shopListItem.SetData (shopData.uParam [i], shopData.cRank [i], shopData.id);
				m_ShopGrid.cellHeight = 160;
				m_ShopTitle.text = _STRING_.GetString (5501);
			}
			break;
		case _NPCSHOP_.Type.Exchange:
			// The same zero rule ends this list. The cell height and title are set inside the
			// loop, so an empty list leaves the previous values.
			foreach (var exchgID in shopData.uParam) {
				if (exchgID <= 0) break;
				var shopListItem = CreateShopListObj ();
				shopListItem.SetExchangeData (exchgID, shopData.id);
				m_ShopGrid.cellHeight = 130;
				m_ShopTitle.text = _STRING_.GetString (5502);
			}
			break;
		}
		// Asks the grid to lay out the new rows and moves the scroll bar back to the top.
		m_ShopGrid.repositionNow = true;
		m_ShopScroll.scrollValue = 0;
	}

	public void RefreshData()
	{
		var player = PlayerParams.Instance;
		m_PlayerMoney.text = player.m_lMoney.ToString ();
		uint ownItemCount = 0;
		// Counts used bag slots. A stackable item takes the ceiling of count/stack: 25 with stack
		// 10 gives 2 + 1 = 3. An item with stack size 1 or less takes one slot whatever its count.
		// Entries without an item setting are logged and skipped.
		foreach (var itemData in player.Items.BagItems) {
			if (null == itemData.ItemData) {
				TELRELIN.Logger.Instance.Warning("RefreshData bag item#{0} setting not found.", itemData.ItemID);
				continue;
			}

			var pileCount = (uint)itemData.nCount;

			var stackCount = itemData.ItemData.GetStackCount();
			if( 1 < stackCount )
			{
				if (0 == pileCount % stackCount)
					ownItemCount += pileCount / stackCount;
				else
					ownItemCount += (pileCount / stackCount + 1);
			}
			else
				++ownItemCount;
		}
		// Shown as "used/limit", for example "3/40".
		m_PlayerItemCount.text = string.Concat (ownItemCount,"/",player.Items.GetBagItemSlotLimit ());
	}

	public void ClickCloseButton()
	{
		OnClickExit ();
	}

	public void ClickBackButton()
	{
		BackToPreWnd ();
	}

	public override void Resume()
	{
		base.Resume ();
		// The true flag tells ChangeNowWnd that this is a resume.
		Create (true);
	}
	
	public static void Create(bool isResume = false)
	{
		if (g_Instance != null) 
			Destroy (g_Instance.gameObject);
		g_Instance = DataLoadManager.Instance.LoadUI<NPCShopWnd> ("CalraRio/ShopWnd/NPCShopWnd");
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
		g_Instance.InitData();
		g_Instance.ChangeNowWnd (isResume);
	}
}
