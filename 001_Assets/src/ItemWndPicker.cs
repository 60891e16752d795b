/*
 * Shows a window for picking items from m_ItemListPicker. A caller creates it with Create and
 * passes an ItemWndPickerParam to SetData; later, Start sets the title and an initial counter of 0
 * against the maximum. While items are being picked, CanBeSelect passes the current selected count
 * to the caller's onCheckSelect hook. OnBtnConfirm gives the UniqID of every selected item to
 * onGetSelect and then returns to the previous window. The live window and its parameters are kept
 * in the static g_Instance and g_Param.
 */
using UnityEngine;
using System.Linq;
public class ItemWndPicker : BaseWnd
	{
	public static ItemWndPicker g_Instance;
	public static ItemWndPickerParam g_Param = null;

	public UILabel m_TextItemCount;
	public UILabel m_Title;
	public NodeItemList m_ItemListPicker;

	uint m_MaxItemNum;
	SelectItemsDelegate onCloseWnd;
	SelectCheckDelegate onCheckSelect;

	public delegate void SelectItemsDelegate (long[] items);

	public delegate bool SelectCheckDelegate(DataItemPanel dip, int nSelectCount);

	public override void Resume ()
		{
		base.Resume ();
		// Create replaces g_Instance, so OnBtnBack below runs on the newly loaded window and
		// leaves it at once for the previous one.
		Create (true);
		if (g_Instance != null) {
			g_Instance.OnBtnBack();
			}
		}

	public static ItemWndPicker Create (bool isIgnorePreviousWnd = false)
		{
		// An earlier instance is destroyed first, so g_Instance always refers to the newest
		// picker.
		if (g_Instance != null) {
			Destroy (g_Instance.gameObject);
			}
		
		g_Instance = DataLoadManager.Instance.LoadUI<ItemWndPicker> ("CalraRio/ItemWnd/ItemWndPicker");
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.ChangeNowWnd (isIgnorePreviousWnd);

		return g_Instance;
		}

	public void SetData (ItemWndPickerParam p = null)
		{
		g_Param = p;
		m_MaxItemNum = p.uMaxItemNum;
		onCloseWnd = p.onGetSelect;
		onCheckSelect = p.onCheckSelect;
		// The filter comes from the param, and the list is sorted by GetTime within the PICKER UI
		// group.
		m_ItemListPicker.SetData(NodeItemList.ItemSortType.GetTime, false, p.FilterType, TELRELIN.Game.Client.ITEM.UI_GROUP.PICKER,null);
		}

	public void SetDisplay ()
		{
		//选择框体设置
		ItemWndPickerParam Param = g_Param;
		SetItemCount (0, m_MaxItemNum);
		m_Title.text = Param.sWndTitle;
		}

	public void UpdateItemCountSimple ()
		{
		int uCount = m_ItemListPicker.GetItemListSelected ().Count;
		SetItemCountSimple ((uint)uCount);
		}

	public void SetItemCountSimple (uint n)
		{
		SetItemCount (n, m_MaxItemNum);
		}

	public void SetItemCount (uint n, uint m)
		{
		// The current count opens with NGUI color markup and the limit closes it with [-], so the
		// color spans both values once format string 4174 joins them.
		string str_n = "[FFFFFF]" + n;
		string str_m = m + "[-]";
		m_TextItemCount.text = string.Empty + TELRELIN.GameData._STRING_.Format (4174u, new object[] { str_n, str_m });
		}

	public void ItemSelectedUpdate (NodeItemList nil)
		{
		}

	public void ItemSelectedClear ()
		{
		TELRELIN.Logger.Instance.Debug (" -- -- Picker -- ItemSelectedClear ");

		m_TextItemCount.text = TELRELIN.GameData._STRING_.Format (4174u, new object[] { 0, m_MaxItemNum });
		m_ItemListPicker.ItemListSelectNone ();
		}

	public void OnBtnGoHotkey ()
		{
		}

	public bool CanBeSelect (DataItemPanel dip)
		{
		if (onCheckSelect == null) {
			return true;
			}

		int uCount = m_ItemListPicker.GetItemListSelected ().Count;

		return onCheckSelect (dip, uCount);
		}

	void SendBackSelectItems ()
		{
		if (onCloseWnd == null) {
			return;
			}
		long[] ids = m_ItemListPicker.GetItemListSelected ().Select (p => p.m_DBItem.UniqID).ToArray ();

		onCloseWnd (ids);
		}
	//选择物品并确定
	void OnBtnConfirm ()
		{
		SendBackSelectItems ();
		OnBtnBack ();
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

	public void UpdateItemList (bool delayUpdate = false)
		{
		if (delayUpdate) {
			m_ItemListPicker.NeedUpdate ();
			}
		else {
			m_ItemListPicker.UpdateData ();
			}
		}

	// Use this for initialization
	protected override void Start ()
		{
		SetDisplay ();
		}
	}
