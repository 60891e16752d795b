/*
 * Runs the equipment refine screen. Create loads the window, and SetData fills m_ItemListRefine
 * with equipment sorted by rank and shows the listed count against the bag slot limit. SetData
 * also restores an earlier selection and scroll position when those fields hold values. For the
 * selected item, SetRefineData reads its refine entry and shows the product, up to two materials
 * with owned and required counts, the price and the success rate. It hides the refine button
 * whenever something is lacking. OnBtnRefine records the selected UniqID and scroll value, then
 * posts a C2M_ItemRefine packet for that item.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;
using TELRELIN.Data;

public class ItemWndRefine : BaseWnd
	{
	const uint MAX_ITEM_NUM = 20;


	public static ItemWndRefine g_Instance = null;

	uint m_MaxItemNum;

	public UILabel m_TextItemCount;
	public UILabel m_TextMoneyCost;
	public UILabel m_TextSuccessRate;
	public GameObject m_AnchorNodeItemSrc;
	public GameObject m_AnchorNodeItemMatL;
	public GameObject m_AnchorNodeItemMatR;
	public GameObject m_RefineButton;
	public UISprite m_ProductIcon;
	public UISprite m_ProductFrame;
	public UILabel m_ProductName;
	public UISprite[] m_MaterialIcon = new UISprite[2];
	public UISprite[] m_MaterialFrame = new UISprite[2];
	public UILabel[] m_MaterialName = new UILabel[2];
	public UILabel[] m_MaterialCount = new UILabel[2];
	public NodeItemList m_ItemListRefine;

	public NodeItemPanel m_ItemSelected;

	public DB_ITEM_DATA m_ItemSrc;
	public DB_ITEM_DATA m_ItemMatL;
	public DB_ITEM_DATA m_ItemMatR;

	/// <summary>
	/// A nonzero value makes SetData reselect the item with this UniqID; OnBtnRefine writes it and
	/// ResetSelectItem resets it to 0.
	/// </summary>
	long m_PreSelectID = 0;
	/// <summary>
	/// Scroll value saved by OnBtnRefine; SetData applies it only when it is greater than 0, then
	/// clears it.
	/// </summary>
	float m_OldScroll;

	public override void Resume ()
		{
		base.Resume ();
		Create (true);
		}

	public static ItemWndRefine Create (bool isIgnorePrevious = false)
		{
		if (g_Instance != null) {
			Destroy (g_Instance.gameObject);
			}

		g_Instance = DataLoadManager.Instance.LoadUI<ItemWndRefine> ("CalraRio/ItemWnd/ItemWndRefine");
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.SetData ();
		g_Instance.ChangeNowWnd (isIgnorePrevious);

		return g_Instance;
		}

	public void SetData ()
		{
		m_MaxItemNum = PlayerParams.Instance.Items.GetBagItemSlotLimit ();
		m_ItemListRefine.SetData (NodeItemList.ItemSortType.EqpRank, false, NodeItemList.ItemFilterType.EQP,
			TELRELIN.Game.Client.ITEM.UI_GROUP.REFINE);
		m_ItemListRefine.UpdateData ();
		SetItemCount ((uint)m_ItemListRefine.GetCount (), m_MaxItemNum);
		// 恢复强化的时候的选中状态
		if (m_PreSelectID != 0) {
			StartCoroutine (ResetSelectItem ());
			}
		else {
			m_RefineButton.SetActive (m_ItemSelected != null);
			}
		if (m_OldScroll > 0f) {
			m_ItemListRefine.m_Scroll.scrollValue = m_OldScroll;
			m_OldScroll = 0f;
			}
		}

	IEnumerator ResetSelectItem ()
		{
		// Waits for the end of the frame so the grid rebuilt by UpdateData already has its child
		// panels when they are scanned.
		yield return new WaitForEndOfFrame ();
		for (int i = 0; i < m_ItemListRefine.m_Grid.gameObject.transform.childCount; i++) {
			NodeItemPanel aPanel = m_ItemListRefine.m_Grid.gameObject.transform.GetChild (i).gameObject.GetComponentInChildren<NodeItemPanel> ();
			if (aPanel != null && aPanel.m_DBItem.UniqID == m_PreSelectID) {
				// Simulates a click on the matching panel so the normal selection path runs; only
				// the first match is used.
				aPanel.ItemPanelOnClickActions (aPanel.gameObject);
				break;
				}
			}
		m_PreSelectID = 0;
		}

	//刷新装备信息
	public void SetRefineData ()
		{
		// Becomes true on any blocking condition: no product entry, too few materials or too
		// little money. The refine button is shown only while it stays false.
		bool refineData = false;
		_REFINE_ ref_data = TELRELIN.GameData._REFINE_.GetData (m_ItemSelected.m_DBItem.ItemData.RefineID);
		if (ref_data != null) {
			_ITEM_ product = _ITEM_.GetData (ref_data.uProduct);

			DB_EQUIP_ITEM_DATA item_data = DB_EQUIP_ITEM_DATA.Load (m_ItemSelected.m_DBItem);
			// Equipment without equip data is framed as break-through level 0.
			byte breakLevel = item_data == null ? (byte)0 : item_data.BreakThru;

			//装备信息显示
			if (product != null) {
				m_ProductIcon.atlas = DataLoadManager.Instance.LoadObject (product.pAtlas).GetComponent<UIAtlas> ();
				m_ProductIcon.spriteName = product.pSprite;
				m_ProductFrame.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame (m_ItemSelected.m_DBItem.cRank, breakLevel);
				m_ProductIcon.gameObject.SetActive (true);
				m_ProductFrame.gameObject.SetActive (true);
				m_ProductName.text = product.pName;
				}
			else {
				refineData = true;
				}

			//材料信息显示
			for (int i = 0; i / 2 < m_MaterialIcon.Length; i += 2) {
				//材料名称
				if (i < ref_data.uMaterials.Length) {
					// uMaterials holds pairs of item id and required count, so i steps by 2 and i
					// / 2 picks the UI slot. For example, {A, 3, B, 5} puts A needing 3 in slot 0
					// and B needing 5 in slot 1; i = 4 ends the loop because 4 / 2 is not below 2.
					product = _ITEM_.GetData (ref_data.uMaterials [i]);
					}
				else {
					product = null;
					}
				if (product != null) {
					//显示材料信息
					m_MaterialIcon [i / 2].atlas = DataLoadManager.Instance.LoadObject (product.pAtlas).GetComponent<UIAtlas> ();
					m_MaterialIcon [i / 2].spriteName = product.pSprite;
					m_MaterialFrame [i / 2].spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame (m_ItemSelected.m_DBItem.cRank, breakLevel);
					m_MaterialName [i / 2].text = product.pName;
					m_MaterialIcon [i / 2].gameObject.SetActive (true);
					m_MaterialFrame [i / 2].gameObject.SetActive (true);

					//显示数量和要求数量
					int count = 0;
					// The owned count adds nCount over every bag stack with this item id, so
					// stacks of 2 and 4 show 6/5 in white against a requirement of 5.
					foreach (DB_ITEM_DATA item in PlayerParams.Instance.Items.BagItems) {
						if (item.ItemID == product.id) {
							count += item.nCount;
							}
						}
					m_MaterialCount [i / 2].text = count + "/" + ref_data.uMaterials [i + 1];
					if (count >= ref_data.uMaterials [i + 1]) {
						m_MaterialCount [i / 2].color = Color.white;
						}
					else {
						m_MaterialCount [i / 2].color = Color.red;
						//材料不够时强化按钮消失
						refineData = true;
						}
					}
				else {
					m_MaterialIcon [i / 2].gameObject.SetActive (false);
					m_MaterialFrame [i / 2].gameObject.SetActive (false);
					m_MaterialCount [i / 2].text = string.Empty;
					m_MaterialName [i / 2].text = string.Empty;
					}
				}

			//打印强化所需金钱
			m_TextMoneyCost.text = ref_data.lPrice.ToString ();
			if (ref_data.lPrice > PlayerParams.Instance.m_lMoney) {
				m_TextMoneyCost.color = Color.red;
				//金钱不够时强化按钮消失
				refineData = true;
				}
			else {
				m_TextMoneyCost.color = Color.white;
				}
			m_RefineButton.SetActive (!refineData);

			//打印概率
			m_TextSuccessRate.text = ref_data.nSuccessRate + "%";
			}
		//没选中任何物品时物品前台信息
		else {
			// Without a refine entry the whole info panel is blanked, the refine button is hidden
			// and the rate reads 0%.
			m_ProductIcon.gameObject.SetActive (false);
			m_ProductFrame.gameObject.SetActive (false);
			m_ProductName.text = string.Empty;

			for (int i = 0; i < m_MaterialIcon.Length; i++) {
				m_MaterialIcon [i].gameObject.SetActive (false);
				m_MaterialFrame [i].gameObject.SetActive (false);
				m_MaterialCount [i].text = string.Empty;
				m_MaterialName [i].text = string.Empty;
				}
			m_RefineButton.SetActive (false);
			m_TextSuccessRate.text = "0%";
			m_TextMoneyCost.text = string.Empty;
			}
		}

	public void SetItemCountSimple (uint n)
		{
		SetItemCount (n, m_MaxItemNum);
		}

	public void SetItemCount (uint n, uint m)
		{
		string str_n = "[FFFFFF]" + n;
		string str_m = string.Empty + m + "[-]";
		// The count opens with NGUI color markup and the limit closes it, then both are inserted
		// by format string 4111.
		m_TextItemCount.text = string.Empty + TELRELIN.GameData._STRING_.Format (4111u,
																		   new object[] { str_n, str_m });
		}

	//针对物品1的操作
	public void OnBtnRefine ()
		{
		// Nothing is sent without a selection, and nothing is sent when the selected item has no
		// refine entry.
		if (m_ItemSelected == null) {
			return;
			}

		_REFINE_ r = TELRELIN.GameData._REFINE_.GetData (m_ItemSelected.m_DBItem.ItemData.RefineID);
		if (r != null) {
			// Saved before posting so a later SetData can reselect this item and scroll back to
			// the same place.
			m_PreSelectID = m_ItemSelected.m_DBItem.UniqID;
			m_OldScroll = m_ItemListRefine.m_Scroll.scrollValue;
			TELRELIN.NetworkTasks.NetworkTask.PostPacket (new C2M_ItemRefine { TargetItemID = m_ItemSelected.m_DBItem.UniqID }, this);
			}
		}

	//针对物品2的操作
	public void OnBtnSetItemSrc ()
		{
		if (m_ItemSelected == null) {
			return;
			}
		// Stores the selected item's data as the source; the two methods below do the same for the
		// left and right material fields.
		m_ItemSrc = m_ItemSelected.m_DBItem;
		}

	public void OnBtnSetItemMatL ()
		{
		if (m_ItemSelected == null) {
			return;
			}
		m_ItemMatL = m_ItemSelected.m_DBItem;
		}

	public void OnBtnSetItemMatR ()
		{
		if (m_ItemSelected == null) {
			return;
			}
		m_ItemMatR = m_ItemSelected.m_DBItem;
		}

	void OnClose ()
		{
		Destroy (this.gameObject);
		}

	void OnBtnBack ()
		{
		BackToPreWnd ();
		}

	void OnBtnExit ()
		{
		OnClickExit ();
		}
	}
