/*
 * Hub of the item screens. Create loads the hub, makes it the current window and sets three tip
 * icons. Each button opens one sub-window and then destroys the hub. The tips come from comparing
 * live counts with counts stored in PlayerPrefs.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;
using TELRELIN.Network.Protocols;
using TELRELIN.Data;
using TELRELIN.GameData;
using _ITEM = TELRELIN.Game.ItemSystem;

public class ItemWndRoot : BaseWnd
	{
	public static ItemWndRoot g_Instance;

	public UISprite m_BagItemTip;
	public UISprite m_MergeTip;
	public UISprite m_BreakThruTip;

	public override void Resume ()
		{
		base.Resume ();
		Create (true);
		}

	public static ItemWndRoot Create (bool isIgnorePreviousWnd = false)
		{
		if (g_Instance != null) {
			Destroy (g_Instance.gameObject);
			}
	
		g_Instance = DataLoadManager.Instance.LoadUI<ItemWndRoot> ("CalraRio/ItemWnd/ItemWndRoot");
		g_Instance.transform.parent = MainPanel.Instance.Main;
		
		g_Instance.ChangeNowWnd (isIgnorePreviousWnd);

		g_Instance.ShowItemWndTipIcon ();
		
		return g_Instance;
		}

	/// <summary>
	/// Any difference from a stored count shows its tip, whether higher or lower. For example, 12
	/// bag items against a stored 10 or 14 both turn the bag tip on, and equal counts hide it.
	/// </summary>
	void ShowItemWndTipIcon ()
		{
		//判断是否有新物品时图标提示
		TELRELIN.Game.Client.ItemManager client = PlayerParams.Instance.Items;
		//判断是否有新物品
		bool isHaveNewItem = client.BagItems.Count () - PlayerPrefs.GetInt ("BagItemsCount") == 0 ? false : true;
		//判断能否合成
		bool isCanMerge = client.BagItems.Where (item => _ITEM_EquipExpansion.IsEquipment (item.ItemData)).Count () - PlayerPrefs.GetInt ("EquipCount") == 0 ? false : true;
		//判断能否突破
		bool isCanBreak = client.CallCanBreakEquip ().Count () - PlayerPrefs.GetInt ("BreakThruCount") == 0 ? false : true;
		//显示
		m_BagItemTip.SetActive (isHaveNewItem);
		m_MergeTip.SetActive (isCanMerge);
		m_BreakThruTip.SetActive (isCanBreak);

		// Opening the hub always hides the new-item icon on the main screen.
		MainScreenControll.g_Instance.m_NewItemBagIcon.SetActive (false);
		}
		
	void OnBtnItemBag ()
		{
		ItemWndBag.Create ();
		ItemWndBag.g_Instance.SetData ();
		OnClose ();
		}
	void OnBtnItemMergeEqp ()
		{
		// The shared detail selection is cleared before the merge-equipment, merge and
		// break-through windows open.
		ItemWndDetail.g_ItemSelected = null;
		ItemWndMergeEqp.Create ();
		ItemWndMergeEqp.g_Instance.SetData ();
		OnClose ();
		}

	void OnBtnItemMerge ()
		{

		ItemWndDetail.g_ItemSelected = null;
		ItemWndMerge.Create ();
		ItemWndMerge.g_Instance.SetData ();
		OnClose ();
		}
	void OnBtnItemRefine ()
		{
		// ItemWndRefine.Create calls SetData itself, so no separate SetData call follows here.
		ItemWndRefine.Create ();
		OnClose ();
		}
	void OnBtnItemGem ()
		{
		}

	void OnBtnItemBreakThru ()
		{
		ItemWndDetail.g_ItemSelected = null;
		ItemWndBreakThru.Create ();
		ItemWndBreakThru.g_Instance.SetData ();
		OnClose ();
		}

	void OnClose ()
		{
		Destroy (this.gameObject);
		}

	void OnBtnBack ()
		{
		BackToHomeUI ();
		}
	public void OnBtnExit ()
		{
		OnClickExit ();
		}
	//打开游戏指引.
	public void OpenGameDirections ()
		{
		// Does nothing while a directions window already exists.
		if (GameDirections.g_Instance != null) {
			return;
			}
		GameDirections.Create ();
		GameDirections.g_Instance.WakeUpItemWndPage ();
		//关闭当前窗口.
		if(ItemWndRoot.g_Instance!=null)
			{
			Destroy (ItemWndRoot.g_Instance.gameObject);
			}
		}
	}
