/*
 * Filter dialog that selects items in a NodeItemList by category and rank. Create loads the
 * dialog, and SetData stores the list, UI group, caller actions and a selection count, resets the
 * ticks to their defaults and hooks every button. Each tick button toggles one flag and redraws
 * the ticks. OK runs IsProperAll over the list, through SelectType for the sell group and through
 * MatSuggestSelect for any other group. It then calls each supplied action and closes the dialog.
 */
using System.Collections.Generic;
using _ITEM = TELRELIN.Game.ItemSystem;
using UnityEngine;
using TELRELIN.Game.Client;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

public class SelectTypeWnd : BaseWnd
	{
	public static SelectTypeWnd g_Instance = null;

	public GameObject m_Weapon;
	public GameObject m_Armor;
	public GameObject m_Other;
	public GameObject m_RankN;
	public GameObject m_RankR;
	public GameObject m_RankSR;
	public GameObject m_RankUR;
	public GameObject m_Merge;
	public GameObject m_ReinforceEquip;
	public GameObject m_OkBtn;
	public GameObject m_ExitBtn;
	public GameObject m_SptBgMask;

	public UISprite m_ShowWeaponTick;
	public UISprite m_ShowArmorTick;
	public UISprite m_ShowOtherTick;
	public UISprite m_ShowRankNTick;
	public UISprite m_ShowRankRTick;
	public UISprite m_ShowRankSRTick;
	public UISprite m_ShowRankURTick;
	public UISprite m_MergeTick;
	public UISprite m_ReinforceEquipTick;

	bool m_WeaponFlag = false;
	bool m_ArmorFlag = false;
	bool m_OtherFlag = false;
	bool m_RankNFlag = false;
	bool m_RankRFlag = false;
	bool m_RankSRFlag = false;
	bool m_RankURFlag = false;
	bool m_MergeFlag = false;
	bool m_ReinforceEquipFlag = false;

	//用于判断下标选择类型新增选中数
	int m_NumMatSelected = 0;
	NodeItemList m_ItemList;
	TELRELIN.Game.Client.ITEM.UI_GROUP m_GroupId;

	// 传入进来的操作list
	List<System.Action> m_Actions = new List<System.Action> ();

	public void ClickCloseButton (GameObject obj)
		{
		OnClickExit ();
		}

	public void ClickBackButton (GameObject obj)
		{
		BackToHomeUI ();
		}

	 public override void Resume()
        {
            base.Resume();
            Create(true);
        }

	/// <summary>
	/// Unlike the other item windows, this one is parented to Foreground and placed at the parent's
	/// origin, and it does not call ChangeNowWnd.
	/// </summary>
	public static void Create (bool isResume = false)
		{
		if (g_Instance != null) {
			Destroy (g_Instance.gameObject);
			}
		g_Instance = DataLoadManager.Instance.LoadUI<SelectTypeWnd> ("CalraRio/ItemWnd/SelectTypeWnd");
		g_Instance.transform.parent = MainPanel.Instance.Foreground;
		g_Instance.gameObject.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
		}

	// 设置控制器
	public void SetData (TELRELIN.Game.Client.ITEM.UI_GROUP groupId,NodeItemList itemList, List<System.Action> actions, int numMatSelected = 0)
		{
		if (itemList == null) {
			OnExitBtn (null);
			}
		m_Actions = actions;
		m_ItemList = itemList;
		m_GroupId = groupId;

		m_NumMatSelected = numMatSelected;

		InitSetFlag ();
		ShowTick ();
		// 事件发生时触发
		UIEventListener.Get (m_Weapon).onClick += OnClickTick;
		UIEventListener.Get (m_Armor).onClick += OnClickTick;
		UIEventListener.Get (m_Other).onClick += OnClickTick;
		UIEventListener.Get (m_RankN).onClick += OnClickTick;
		UIEventListener.Get (m_RankR).onClick += OnClickTick;
		UIEventListener.Get (m_RankSR).onClick += OnClickTick;
		UIEventListener.Get (m_RankUR).onClick += OnClickTick;
		UIEventListener.Get (m_Merge).onClick += OnClickTick;
		UIEventListener.Get (m_ReinforceEquip).onClick += OnClickTick;
		UIEventListener.Get (m_OkBtn).onClick += OnClickOKBtn;
		UIEventListener.Get (m_ExitBtn).onClick += OnExitBtn;
		UIEventListener.Get (m_SptBgMask).onClick += OnExitBtn;
		}

	// 初始化打钩控制器
	void InitSetFlag ()
		{
		// Defaults: all three categories and rank 0 are on; ranks 1 to 3, merge items and levelled
		// equipment are off. Pressing OK straight away therefore accepts only rank 0 items among
		// those that reach the flag checks.
		m_WeaponFlag = true;
		m_ArmorFlag = true;
		m_OtherFlag = true;
		m_RankNFlag = true;
		m_RankRFlag = false;
		m_RankSRFlag = false;
		m_RankURFlag = false;
		m_MergeFlag = false;
		m_ReinforceEquipFlag = false;
		}

	// 界面打钩的显示
	void ShowTick ()
		{
		m_ShowWeaponTick.SetActive (m_WeaponFlag);
		m_ShowArmorTick.SetActive (m_ArmorFlag);
		m_ShowOtherTick.SetActive (m_OtherFlag);
		m_ShowRankNTick.SetActive (m_RankNFlag);
		m_ShowRankRTick.SetActive (m_RankRFlag);
		m_ShowRankSRTick.SetActive (m_RankSRFlag);
		m_ShowRankURTick.SetActive (m_RankURFlag);
		m_MergeTick.SetActive (m_MergeFlag);
		m_ReinforceEquipTick.SetActive (m_ReinforceEquipFlag);
		}

	// 选项选中与否
	void OnClickTick (GameObject obj)
		{
		// Only the flag whose button was clicked is flipped; the tick sprites are then redrawn
		// from all the flags.
		if (obj == m_Weapon) {
			m_WeaponFlag = !m_WeaponFlag;
			}

		else if (obj == m_Armor) {
			m_ArmorFlag = !m_ArmorFlag;
			}

		else if (obj == m_Other) {
			m_OtherFlag = !m_OtherFlag;
			}

		else if (obj == m_RankN) {
			m_RankNFlag = !m_RankNFlag;
			}

		else if (obj == m_RankR) {
			m_RankRFlag = !m_RankRFlag;
			}

		else if (obj == m_RankSR) {
			m_RankSRFlag = !m_RankSRFlag;
			}

		else if (obj == m_RankUR) {
			m_RankURFlag = !m_RankURFlag;
			}

		else if (obj == m_Merge) {
			m_MergeFlag = !m_MergeFlag;
			}

		else if (obj == m_ReinforceEquip) {
			m_ReinforceEquipFlag = !m_ReinforceEquipFlag;
			}
		ShowTick ();
		}

	// 判断是否是符合选择项
	bool IsProperAll (IItemPanel ip)
		{
		// Checks run in a fixed order and the first one that decides wins. Equipped, locked, Eqp1,
		// Eqp2, Prop1 and Prop2 items are rejected even if they are shower or quest items. Items
		// accepted by the shower and quest check never reach the flag checks below.
		DB_ITEM_DATA dbItem = ip.m_DBItem;
		_ITEM_ item = dbItem.ItemData;
		byte rank = dbItem.cRank;

		//装备中的装备不可分解.
		if (PlayerParams.Instance.EquipManager.IsContain (dbItem))
			return false;
		//锁定物品不可分解.
		if (dbItem.IsLocked)
			return false;
		//装备和道具不能显示.
		if (ip.m_DBItem.ItemType == _ITEM.ItemType.Eqp1 ||
			ip.m_DBItem.ItemType == _ITEM.ItemType.Eqp2 ||
			ip.m_DBItem.ItemType == _ITEM.ItemType.Prop1 ||
			ip.m_DBItem.ItemType == _ITEM.ItemType.Prop2 )
			{
			return false;
			}
		// Shower-type and quest items are accepted here whatever the tick flags say.
		if ( ip.m_DBItem.ItemType == _ITEM.ItemType.Shower || TELRELIN.Game.QuestStatic.QuestItems.Contains (dbItem.ItemID))
			{
			return true;
			}
		//血包与技能物品不能显示.
		if (ip.m_DBItem.ItemData.IsPotion () ||
			ip.m_DBItem.ItemType == _ITEM.ItemType.Skill)
			{
			return false;
			}
		//武器和东西的分类界面互斥排序
		if (!m_WeaponFlag && _ITEM_EquipExpansion.IsWeapon (item))
			{
			return false;
			}

		// Weapon, defense and other each have their own flag; an item that is neither weapon nor
		// defense falls under the other flag.
		if (!m_ArmorFlag && _ITEM_EquipExpansion.IsDefense (item))
			{
			return false;
			}

		if (!m_OtherFlag && !_ITEM_EquipExpansion.IsWeapon (item) && !_ITEM_EquipExpansion.IsDefense (item))
			{
			return false;
			}

		// Ranks 0 to 3 are each switched by one flag, and rank 4 is always rejected. For example,
		// a rank 2 item passes only while m_RankSRFlag is on. The else-if chain acts like separate
		// checks because a rank can match only one branch.
		if (!m_RankNFlag && rank == 0)
			{
			return false;
			}

		if (!m_RankRFlag && rank == 1)
			{
			return false;
			}

		else if (!m_RankSRFlag && rank == 2)
			{
			return false;
			}


		else if (!m_RankURFlag && rank == 3)
			{
			return false;
			}

		//(要求)不显示时
		if (rank == 4)
			{
			return false;
			}

		//材料不可用
		if (item.type == _ITEM.ItemType.Stuff)
			{
			return false;
			}

		else if (!m_MergeFlag && item.type == _ITEM.ItemType.Merge)
			{
			// Stuff items never pass, and Merge-type items pass only while m_MergeFlag is on.
			return false;
			}

		else if (!m_ReinforceEquipFlag && _ITEM_EquipExpansion.IsEquipment (item))
			{
			// Without the reinforce flag, equipment with EXP above 1 or any break-through is
			// rejected; equipment without equip data passes.
			DB_EQUIP_ITEM_DATA equip = DB_EQUIP_ITEM_DATA.Load (dbItem);
			if (equip != null)
				{
				if (equip.EXP > 1 || equip.BreakThru > 0)
					{
					return false;
					}
				}
			}

		return true;
		}

	void OnClickOKBtn (GameObject obj)
		{
		if (m_GroupId == TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_SELL) {
			m_ItemList.SelectType (this.IsProperAll);
			}
		else {
			m_ItemList.MatSuggestSelect (this.IsProperAll, m_NumMatSelected);
			}

		// The actions run after the list selection has been applied, and the dialog closes only
		// after all of them have run.
		foreach (System.Action action in m_Actions) {
			action ();
			}

		OnExitBtn (null);
		}

	void OnExitBtn (GameObject obj)
		{
		// Destroys the window held in g_Instance, which Create set to the most recently loaded
		// dialog.
		Destroy (g_Instance.gameObject);
		}
	}
