/*
 * Builds, filters, sorts and lazily renders a scrollable grid of item panels for several item
 * windows. MakeItemList takes item data from m_GetItemList or from the player's bag narrowed by
 * Category, reuses panels whose UniqID matches and creates DataItemPanel objects for the rest.
 * SetFilter then runs FilterItemList, which shows or hides each panel and counts the shown ones,
 * and SortItemList, which puts shown panels first, renumbers them and defers a grid reposition
 * through a coroutine. LateUpdate, throttled by CHECK_DURATION, rebuilds only panels near the
 * visible part of the grid. Three timers drive the panel factory, the deferred reload and scroll
 * speed sampling; fast scrolling switches UseDummy on. Category, filter and sort choices are
 * stored in PlayerPrefs per UI group and login ID, but only for four groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

/// <summary>
/// Needs m_Grid, m_Scroll, both labels and m_SortOrderButton assigned in the Inspector, and a
/// UIDraggablePanel among its children or above the grid. Awake builds the factory; Start creates
/// the timers, wires the buttons and builds the first list.
/// </summary>
public class NodeItemList : MonoBehaviour, TELRELIN.Game.Client.INodeItemList
{
	/// <summary>
	/// Suffixes for PlayerPrefs keys. PrefsKeyInt joins each one with the group name and the login
	/// ID.
	/// </summary>
	private const string PREFS_CATEGORY = "AGOS_UI_ItemCategory";
	private const string PREFS_FILTER = "AGOS_UI_ItemFilter";
	private const string PREFS_SORT = "AGOS_UI_ItemSort";
	/// <summary>
	/// Seconds between CallBackFactory ticks, each of which produces more pending panels.
	/// </summary>
	private const float FACTORY_DURATION = 0.05f;
	/// <summary>
	/// Seconds for the reload timer. CallBackReload fires only after NeedUpdate has flagged the
	/// timer.
	/// </summary>
	private const float RELOAD_DURATION = 3f;
	/// <summary>
	/// Seconds between scroll speed samples. CallBackCheckScrollSpeed also divides by this, so
	/// ScrollSpeed is measured in grid world-Y units per second.
	/// </summary>
	private const float CHECK_SCROLL_DURATION = 0.15f;
	/// <summary>
	/// Shortest time in seconds between two section updates in LateUpdate.
	/// </summary>
	private const float CHECK_DURATION = 0.17f;
	/// <summary>
	/// Allowed grid-Y drift, in either direction, within which IsRepeatUpdateSection treats a full
	/// section update as already done.
	/// </summary>
	private const float REPEAT_JITTER = 55.1f;
	private float repeat_jitter = REPEAT_JITTER;
	/// <summary>
	/// Grid-Y movement that IsJitter ignores when drag-finished and scrollbar events arrive.
	/// </summary>
	private const float SCROLL_JITTER = 55.1f;
	/// <summary>
	/// ScrollSpeed beyond which UpdateItemPanelSectionScope moves its window margins toward the
	/// scroll direction.
	/// </summary>
	private const float SCROLL_UPDOWN = 300f;
	/// <summary>
	/// Absolute ScrollSpeed above which dummy panels are used. For example, a grid moving 3 units
	/// in 0.15 s gives a speed of 20, which exceeds 14.5.
	/// </summary>
	private const float USE_DUMMY_SPEED = 14.5f;
	private float use_dummy_speed = USE_DUMMY_SPEED;
	/// <summary>
	/// Snapshot of category, filter, sort, order and grid Y taken at the last full section update.
	/// Setting it to null makes the next update run in full.
	/// </summary>
	private NodeItemListStyle m_UpdateSectionStyle;
	private FactoryItemPanel m_PanelFactory;
	/// <summary>
	/// Shared by every instance; holds the last count returned by the factory's ProducingCore.
	/// </summary>
	public static int g_FactoryLineCnt = 0;
	private float factory_duration = FACTORY_DURATION;
	private UIEventTimer m_TimerFactory;
	private UIEventTimer m_TimerReloadList;
	private UIEventTimer m_TimerCheckScrollSpeed;
	public UIGrid m_Grid;
	public UIScrollBar m_Scroll;
	public UILabel m_LableFilter;
	public UILabel m_LableSort;
	public GameObject m_SortOrderButton;
	public GameObject m_BtnFilter;
	public GameObject m_BtnSort;
	public GameObject m_BtnReverse;
	[HideInInspector]
	public ItemListDelegate m_GetItemList;
	public PoolItemPanel m_PanelPool;
	public DepotItemPanel m_PanelDepot;
	public DepotItemPanelDummy m_PanelDepotDummy;
	/// <summary>
	/// When true, panels in view are queued to m_PanelFactory and not built at once.
	/// UpdateItemPanelSectionNew overwrites it with GamePrefs.ShowItemInfo.
	/// </summary>
	private bool m_UsePanelFactory = true;
	/// <summary>
	/// Scratch data reused by every section update. UpdateItemPanelSectionNew walks its toDel list
	/// after calling Reset(true), so what gets deleted depends on what Reset keeps.
	/// </summary>
	private UpdateItemPanelSectionInnerParam m_UpdateSectionParam = new UpdateItemPanelSectionInnerParam();

	/// <summary>
	/// Source of item data. When assigned, MakeItemList uses it in place of the bag, and Category
	/// has no effect.
	/// </summary>
	public delegate List<DB_ITEM_DATA> ItemListDelegate();

	/// <summary>
	/// Used only by GetBagCategoryItemList, to narrow the bag before any filter runs.
	/// </summary>
	public enum CategoryType : byte
	{
		ALL				= 0,
		WEAPON			= 1,
		DEFENSE			= 2,
		ETC				= 3
	}

	/// <summary>
	/// Fixed values are handled case by case in FilterItemList. ELEMENT_S..ELEMENT_E hold ELEMENT_S
	/// plus an element value, and values from ITEM_TYPE_S up hold ITEM_TYPE_S plus an ItemType
	/// value; for example, item type 3 is stored as 153. The underlying type is byte, so item types
	/// above 105 cannot be encoded.
	/// </summary>
	public enum ItemFilterType : byte
	{
		ALL				= 0,	// 전체
		WEAPON			= 1,	// 무기
		DEFENSE			= 2,	// 방어구
		ACCESSORY		= 3,	// 장신구
		EQP				= 4,	// 장비품
		POTION			= 5,	// 포션
		MATERIAL		= 6,	// 재료
		ETC				= 7,	// 기타

		RANK_GR			= 12,	// 등급 그랑
		RANK_UR			= 13,	// 등급 울트라 레어
		RANK_SR			= 14,	// 등급 슈퍼 레어
		RANK_R			= 15,	// 등급 레어
		RANK_N			= 16,	// 등급 노멀

		BREAK_THRU		= 21,	// 돌파 전체
		BREAK_MAT		= 22,	// 돌파 재료
		BREAK_WEAPON	= 23,	// 돌파>무기
		BREAK_DEFENSE	= 24,	// 돌파>방어구
		BREAK_ACCESSORY	= 25,	// 돌파>장신구
		
		MERGE_MAT		= 26,	// 합성

		EQUIPPED		= 31,	// 장비중
		LOCKED			= 32,	// 보호처리
		UNLOCKED		= 33,	// 미보호
		REINFORCED		= 34,	// 강화
		NOT_REINFORCED	= 35,	// 미강화
		JOB				= 36,	// 직업 가능
		SELL			= 37,	// 판매 가능
		PET				= 38,	// 펫
		
		ELEMENT_S		= 50,	// 속성 시작
		ELEMENT_E		= 57,	// 속성 종료

		ITEM_TYPE_S		= 150,	// 종류 시작
	}

	/// <summary>
	/// SortItemList maps each value to a sort key. Reinforce and EqpLV share a key and differ only
	/// in label, and so do Rank and EqpRank. The obsolete stat values reach the default branch and
	/// sort by UniqID.
	/// </summary>
	public enum ItemSortType : byte
	{
		GetTime			= 0,	// 획득순
		Reinforce		= 1,	// 강화레벨순

		Rank			= 2,	// 등급순
		EqpRank			= 4,	// 등급순(장비풀)
		EqpLV			= 5,	// 레벨순
		ExpGet			= 6,	// 경험치
		EqpCount		= 7,	// 개수순
		
		Power			= 8,	// Power

		Attack			= 9,	// 공격력
		Defend			= 10,	// 방어력
		Magic_Attack	= 11,	// 마법 공격력
		Magic_Defend	= 12,	// 마법 방어력
		HP				= 13,	// 생명력
		MP				= 14,	// 마법력

		[Obsolete]
		STR				= 15,	// 파워
		[Obsolete]
		VIT				= 16,	// 체력
		[Obsolete]
		INT				= 17,	// 마력
		[Obsolete]
		AGI				= 18,	// 민첩
		[Obsolete]
		FAI				= 19,	// 신앙심
		[Obsolete]
		DEX				= 20,	// 재주

		Dodge			= 27,	// 회피율
		Hit				= 28,	// 적중률
		Critical		= 29,	// 치명타율
		Skill			= 30,	// 스킬효과

		EqpElement		= 31,	// 속성
		ItemType		= 32,	// 종류
	}

	public enum TWOSELECT : byte
	{
		ALL				= 0,
		Locked			= 1,	// 보호 처리됨.
		EQUIPED			= 2,	// 착용중
		UNIREINFORCED	= 3,	// 일괄강화됨
		CONSORTJOB		= 4,	// 해당 직업 착용가능
		GROUND			= 5,	// 속성 대지
		WATER			= 6,	// 속성 물
		FIRE			= 7,	// 속성 불
		WIND			= 8,	// 속성 바람
		LIGHT			= 9,	// 속성 빛
		DARK			= 10,	// 속성 암흑
		MATERIAL		= 11,	// 재료 아이템
		SELLEQP			= 12,	// 장비 판매단위
		UNPROTECTED		= 13,	// 보호 처리되지 않음.
		None			= 14,
		Shield			= 15,	// 방어구:방패
		Dagger			= 16,	// 무기:단검
		Sword			= 17,	// 무기:장검
		Epee			= 18,	// 무기:에뻬
		Bow				= 19,	// 무기:활
		Book			= 20,	// 무기:책
		Stick			= 21,	// 무기:지팡이
		Staff			= 22,	// 무기:스탭
		Dual			= 23,	// 무기:이도
		Gun				= 24,	// 무기:총
		Boxing			= 25,	// 무기:권투
		Suit			= 26,	// 방어구:옷
		Head			= 27,	// 장신구:머리투구
		Face			= 28,	// 장신구:얼굴
		Back			= 29,	// 장신구:날개 또는 꼬리
		Hair			= 30,	// 장신구:머리카락
		Helmet			= 31,	// 방어구:투구
		Armor			= 32,	// 방어구:갑옷
		Gloves			= 33,	// 방어구:장갑
		Boots			= 34,	// 방어구:신발
		Decoration		= 35,	// 장신구:장식용
		Ring			= 36,	// 장신구:반지
		Wrist			= 37,	// 장신구:손목
		POTION			= 38,	// 포션
		PET				= 39,
	}
	
	/// <summary>
	/// Returns true only when the snapshot matches the current category, filter, sort and order,
	/// and the grid has moved no more than repeat_jitter. With a snapshot GridY of 100, a current Y
	/// of 140 counts as a repeat but 160 does not.
	/// </summary>
	private bool IsRepeatUpdateSection()
	{
		if (m_UpdateSectionStyle == null)
		{
			return false;
		}
		if (m_UpdateSectionStyle.Category != Category)
		{
			return false;
		}
		if (m_UpdateSectionStyle.FilterType != FilterType)
		{
			return false;
		}
		if (m_UpdateSectionStyle.SortType != SortType)
		{
			return false;
		}
		if (m_UpdateSectionStyle.OrderByAsc != OrderByAsc)
		{
			return false;
		}
		float	preGridY = m_UpdateSectionStyle.GridY;
		float	nowGridY = m_Grid.transform.position.y;
		if (preGridY - repeat_jitter > nowGridY || nowGridY > preGridY + repeat_jitter)
		{
			return false;
		}
		return true;
	}

	private float prePosY = 0;
	/// <summary>
	/// Returns true while the grid stays within SCROLL_JITTER of prePosY. prePosY moves only once
	/// that band is left, so small moves add up: from 0, a move to 30 is jitter, and a move to 60
	/// is not and sets prePosY to 60.
	/// </summary>
	private bool IsJitter()
	{
		float	nowPosY = m_Grid.transform.position.y;
		if (prePosY - SCROLL_JITTER < nowPosY && prePosY + SCROLL_JITTER > nowPosY)
		{
			return true;
		}
		prePosY = nowPosY;
		return false;
	}
	
	public UIGrid Grid { get { return m_Grid; } }
	/// <summary>
	/// Turns a grid Y into the index of the first visible item: whole rows scrolled times items per
	/// row (1 in info mode, 5 otherwise). Any negative argument, including the default, is replaced
	/// by the grid's current Y. For example, Y 400 with cellHeight 130 gives floor(3.07) = 3 rows,
	/// so index 15; in info mode with height 155 it gives 2.
	/// </summary>
	public int GridIndex(float gridY = -100)
	{
		if (gridY < 0)
		{
			gridY = m_Grid.transform.position.y;
		}
		int cnt = GamePrefs.ShowItemInfo ? 1 : 5;
		return (int)Math.Floor(gridY / m_Grid.cellHeight) * cnt;
	}

	/// <summary>
	/// Set by NeedUpdate so that a reload keeps existing panels and the scroll position.
	/// DelayToReposition clears it once the reload has settled.
	/// </summary>
	public bool NoNeedDeleteAll { get; set; }
	
	/// <summary>
	/// Predicate used by the parameterless SelectAll.
	/// </summary>
	public Func<TELRELIN.Game.Client.IItemPanel, bool> m_IsProper { get; set; }

	public Action m_OnSelectNone { get; set; }
	public Action<TELRELIN.Game.Client.INodeItemList> m_OnClickFilter { get; set; }
	public Action m_OnClickSort { get; set; }
	public Action m_OnClickReverse { get; set; }
	public Action<TELRELIN.Game.Client.IItemPanel> m_OnPanelClick { get; set; }
	public Action<TELRELIN.Game.Client.IItemPanel> m_OnPanelPressed { get; set; }
	/// <summary>
	/// When set, SetFilter reports the shown count here instead of updating the hotkey or refine
	/// window.
	/// </summary>
	public Action<int> m_OnCountChanged { get; set; }

	public TELRELIN.Game.Client.IUnitDepot<NodeItemPanel>	panelDepot			{ get { return m_PanelDepot; } }
	public TELRELIN.Game.Client.IUnitDepot<NodeItemPanelDummy> panelDepotDummy		{ get { return m_PanelDepotDummy; } }

	GameObject TELRELIN.Game.Client.INodeItemList.gameObject
	{
		get { return base.gameObject; }
	}

	/// <summary>
	/// Set only by CallBackCheckScrollSpeed. It is true while the last sampled speed exceeds
	/// use_dummy_speed.
	/// </summary>
	public bool UseDummy { get; private set; }
	/// <summary>
	/// Positive while the grid's world Y is increasing.
	/// </summary>
	public float ScrollSpeed { get; private set; }

	
	public ItemSortType SortType { get; private set; }
	/// <summary>
	/// When true, SortItemList multiplies keys by -1, which turns its descending sort into
	/// ascending order. It is not saved to PlayerPrefs.
	/// </summary>
	public bool OrderByAsc { get; private set; }

	public CategoryType Category { get; private set; }
	public ItemFilterType FilterType { get; private set; }

	/// <summary>
	/// Panels owned by this list. After SortItemList, a panel's place here equals its Index and
	/// name, and shown panels come before hidden ones.
	/// </summary>
	private readonly List<DataItemPanel> m_ItemPanelList = new List<DataItemPanel>();

	/// <summary>
	/// Recomputed at the end of FilterItemList. UpdateItemPanelSectionNew uses it minus one as the
	/// tail index, which is correct only because sorting puts shown panels first.
	/// </summary>
	private int m_ItemCountActiveOnly = 0;

	TELRELIN.Game.Client.ITEM.UI_GROUP m_groupId;
	
	/// <summary>
	/// Picks UpdateItemPanelSectionNew (index window) over UpdateItemPanelSectionOld (position
	/// window). Awake sets it to true.
	/// </summary>
	public static bool g_use_headIdx = true;
	/// <summary>
	/// Static views of whichever list NowList finds. They return false and 0 when no such window is
	/// open.
	/// </summary>
	public static bool g_UseDummy
	{
		get
		{
			if (NowList == null)
			{
				return false;
			}
			return NowList.UseDummy;
		}
	}
		
	public static float g_ScrollSpeed
	{
		get
		{
			if (NowList == null)
			{
				return 0;
			}
			return NowList.ScrollSpeed;
		}
	}		
	/// <summary>
	/// Checks the bag window, then the equipment merge window, then the material merge window, and
	/// returns the list of the first one that exists.
	/// </summary>
	public static TELRELIN.Game.Client.INodeItemList NowList
	{
		get
		{
			if (ItemWndBag.g_Instance != null)
			{
				return ItemWndBag.g_Instance.NowList;
			}
			if (ItemWndMergeEqp.g_Instance != null)
			{
				return ItemWndMergeEqp.g_Instance.m_ItemListEqp;
			}
			if (ItemWndMergeMat.g_Instance != null)
			{
				return ItemWndMergeMat.g_Instance.m_ItemListMat;
			}
			return null;
		}
	}

	/// <summary>
	/// m_groupId is set first because the PlayerPrefs keys and IsTrivial depend on it. Saved values
	/// replace the defaults; a non-null listStyle replaces both, including isToBig, which is never
	/// read from prefs. This only sets state and grid layout; the list is built later by
	/// UpdateData, which Start calls.
	/// </summary>
	public void SetData(ItemSortType sortType, bool isToBig, ItemFilterType filterType, 
		TELRELIN.Game.Client.ITEM.UI_GROUP groupID, 
		NodeItemListStyle listStyle = null)
	{
		this.m_groupId = groupID;

		#region RECALL
		CategoryType	ct = CategoryType.ALL;
		ct = CategoryTypeRecall(ct);
		ItemFilterType	ft = filterType;
		ft = FilterTypeRecall(ft);
		ItemSortType	st = sortType;
		st = SortTypeRecall(st);
		if (listStyle != null)
		{
			ct = listStyle.Category;
			ft = listStyle.FilterType;
			st = listStyle.SortType;
			isToBig = listStyle.OrderByAsc;
		}
		#endregion

		#region DEFAULT
		SetUIGrid(GamePrefs.ShowItemInfo);
		#endregion

		#region OVERWRITE
		Category = ct;
		FilterType = ft;
		SortType = st;
		OrderByAsc = isToBig;
		#endregion
	}

	
	/// <summary>
	/// The stored int goes through a byte cast, so only its low 8 bits survive.
	/// </summary>
	private CategoryType CategoryTypeRecall(CategoryType defaultV)
	{
		int v = PrefsRecallInt(PREFS_CATEGORY, (byte)defaultV);
		return (CategoryType)(byte)v;
	}
	private void CategoryTypeSave(CategoryType v)
	{
		PrefsSaveInt(PREFS_CATEGORY, (byte)v);
	}

	private ItemFilterType FilterTypeRecall(ItemFilterType defaultV)
	{
		int v = PrefsRecallInt(PREFS_FILTER, (byte)defaultV);
		return (ItemFilterType)(byte)v;
	}
	private void FilterTypeSave(ItemFilterType v)
	{
		PrefsSaveInt(PREFS_FILTER, (byte)v);
	}

	private ItemSortType SortTypeRecall(ItemSortType defaultV)
	{
		int v = PrefsRecallInt(PREFS_SORT, (byte)defaultV);
		return (ItemSortType)(byte)v;
	}
	private void SortTypeSave(ItemSortType v)
	{
		PrefsSaveInt(PREFS_SORT, (byte)v);
	}
	
	
	/// <summary>
	/// Groups for which IsTrivial is true never read PlayerPrefs, so they always get the passed
	/// default.
	/// </summary>
	private int PrefsRecallInt(string typeName, int defaultV)
	{
		if (IsTrivial())
		{
			return defaultV;
		}
		string	keyName = PrefsKeyInt(typeName);
		return PlayerPrefs.GetInt(keyName, defaultV);
	}
	/// <summary>
	/// Groups for which IsTrivial is true save nothing.
	/// </summary>
	private void PrefsSaveInt(string typeName, int v)
	{
		if (IsTrivial())
		{
			return;
		}
		string	keyName = PrefsKeyInt(typeName);
		PlayerPrefs.SetInt(keyName, v);
	}
	/// <summary>
	/// BAG_STATUS uses ITEM_BAG's key, so both views share their choices. The login ID suffix keeps
	/// settings apart per account; for example, "ITEM_BAG" + PREFS_SORT + the login ID.
	/// </summary>
	private string PrefsKeyInt(string typeName)
	{
		string	groupName = m_groupId.ToString();
		switch (m_groupId)
		{
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BAG_STATUS:
			groupName = TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_BAG.ToString();
			break;
		}
		return groupName + typeName + PlayerParams.Instance.LoginID;
	}
	/// <summary>
	/// True for every group except the two merge groups, the bag and the bag status view, so only
	/// those four persist their settings.
	/// </summary>
	private bool IsTrivial()
	{
		switch (m_groupId)
		{
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_EQP:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_BAG:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BAG_STATUS:
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Flags the reload timer, whose CallBackReload calls UpdateData, and makes that reload keep
	/// existing panels. Before Start has created the timer, the request is dropped.
	/// </summary>
	public void NeedUpdate()
	{
		if (m_TimerReloadList != null)
		{
			m_TimerReloadList.NeedUpdate = true;
			NoNeedDeleteAll = true;
		}
	}

	///<summary>
	///리스트에 표시할 데이터를 갱신한다.
	///</summary>
	public void UpdateData(NodeItemListStyle listStyle = null)
	{
		if (listStyle != null)
		{
			Category = listStyle.Category;
			FilterType = listStyle.FilterType;
			SortType = listStyle.SortType;
			OrderByAsc = listStyle.OrderByAsc;
		}
		
		MakeItemList();
		
		SetFilter(FilterType);
	}

	public int GetCountActiveOnly()
	{
		return m_ItemCountActiveOnly;
	}

	public int GetCount()
	{
		if (m_ItemPanelList == null)
		{
			return -1;
		}
		return m_ItemPanelList.Count;
	}

	/// <summary>
	/// Switches between one column of 588x155 info rows and five icons per row at 118x130.
	/// GridIndex and UpdateItemPanelSectionNew assume the same per-row counts from
	/// GamePrefs.ShowItemInfo.
	/// </summary>
	public void SetUIGrid(bool showItemInfo)
	{
		if (showItemInfo)
		{
			m_Grid.arrangement = UIGrid.Arrangement.Vertical;
			m_Grid.maxPerLine = 0;
			m_Grid.cellWidth = 588f;
			m_Grid.cellHeight = 155f;
		}
		else
		{
			m_Grid.arrangement = UIGrid.Arrangement.Horizontal;
			m_Grid.maxPerLine = 5;
			m_Grid.cellWidth = 118f;
			m_Grid.cellHeight = 130f;
		}
	}

	/// <summary>
	/// A UniqID already in the result is skipped, so only the first selected panel for each UniqID
	/// is returned. Each check scans the result, so cost grows with the square of the count.
	/// </summary>
	public List<DataItemPanel> GetItemListSelected()
	{
		List<DataItemPanel> itemSelectedList = new List<DataItemPanel>();
		for (int i = 0; i < m_ItemPanelList.Count; ++i)
		{
			DataItemPanel itemPanel = m_ItemPanelList[i];
			bool exist = itemSelectedList.Any(panel => panel.m_DBItem.UniqID == itemPanel.m_DBItem.UniqID);
			if (true == exist)
			{
				continue;
			}

			if (itemPanel.IsSelected)
			{
				itemSelectedList.Add(itemPanel);
			}
		}

		return itemSelectedList;
	}

	/// <summary>
	/// Clears the selection flag on every panel, hidden ones included. It then resets the chosen
	/// data of the window tied to this group; in the bag this happens only in sell mode, where
	/// price and count are reset.
	/// </summary>
	public void ItemListSelectNone()
	{
		foreach( var prevItemPanel in m_ItemPanelList)
		{
			prevItemPanel.IsSelected = false;
		}

		switch(m_groupId)
		{
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BREAK_EQP:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BREAK_MAT:
			{
				TELRELIN.Game.Client.IItemBreakUI ui = BaseWnd.NowWndItemBreak;
				if (ui != null)
				{
					ui.DataChosen.ResetWithItemKept();
					ui.ItemSelectedClear();
				}
			}
			break;
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_EQP:
			{
				TELRELIN.Game.Client.IItemMergeUI ui = BaseWnd.NowWndItemMerge;
				if (ui != null)
				{
					ui.DataChosen.ResetWithItemKept();
					ui.ItemSelectedClear();
				}
			}
			break;
		case TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_BAG:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BAG_STATUS:
			{
				ItemWndBag ui = ItemWndBag.g_Instance;
				if (ui != null
					&& ui.m_ModeNow == ItemWndBag.MODE.SELL)
				{
					ui.ResetSellPriceAndCount();
				}
			}
			break;
		}
	}

	public void SelectAll()
	{
		SelectAll(m_IsProper);
	}

	///<summary>
	///의도한 타입 모두 선택
	///</summary>
	public void SelectAll(Func<TELRELIN.Game.Client.IItemPanel, bool> isProper)
	{
		foreach (var dip in m_ItemPanelList)
		{
			byte rank = dip.m_DBItem.cRank;
			if (rank >= 2)
			{
				continue;
			}
			if (isProper != null && isProper(dip))
			{
				dip.IsSelected = true;
			}
		}
	}

	///<summary>
	///의도한 타입만 선택
	///</summary>
	public void SelectType(Func<TELRELIN.Game.Client.IItemPanel, bool> isProper)
	{
		#region FOR
		foreach (DataItemPanel dip in m_ItemPanelList)
		{
			dip.IsSelected = isProper(dip);
		}
		#endregion
	}

	/// <summary>
	/// The factory is aborted first so it does not keep building panels about to be destroyed.
	/// Panels whose UniqID is still in the source are updated in place; the rest are created under
	/// the grid and appended. Order and visibility are settled later by SetFilter.
	/// </summary>
	void MakeItemList()
	{
		TELRELIN.Logger.Instance.Debug("NodeItmList :: MakeItemList() id=" + m_groupId);

		TELRELIN.Logger.Instance.Notice("Bf del mGrid.Ch.Cnt=" + m_Grid.transform.childCount);
		
		m_PanelFactory.Abort();
		if (!NoNeedDeleteAll)
		{			
			// Destroy takes effect at the end of the frame, but the list is emptied now, so the
			// rest of this pass sees only new or reused panels.
			m_ItemPanelList.ForEach(panel => Destroy(panel.gameObject));
			m_ItemPanelList.Clear();
		}
		
		ItemWndBag wndBag = ItemWndBag.g_Instance;
		if (wndBag != null)
		{
			wndBag.m_SellPrice = 0;
			wndBag.m_SellPriceLabel.text = "0";
			wndBag.m_TotalItemNum = 0;
			wndBag.m_TotalItemNumLabel.text = "0";
		}

		// The result is a new list, so later changes to the bag do not alter it.
		List<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA> itemList = (m_GetItemList == null)
			? GetBagCategoryItemList()
			: m_GetItemList();
		// the panels kept (NoNeedDeleteAll) of items that have left the list go with them
		foreach (DataItemPanel gone in m_ItemPanelList.Where(panel => !itemList.Any(i => i.UniqID == panel.m_DBItem.UniqID)).ToList())
		{
			m_ItemPanelList.Remove(gone);
			Destroy(gone.gameObject);
		}
		for (int j = 0; j < itemList.Count; j++)
		{
			DB_ITEM_DATA itemData = itemList[j];
			
			// Reuse keeps the panel's GameObject and selection; only its data is refreshed.
			if (UpdateItemPanel(itemData))
			{
				continue;
			}
						
			// The list's own pool is preferred; the shared pool from BaseWnd is the fallback.
			TELRELIN.Game.Client.IUnitPool<NodeItemPanel> mPanelPool = m_PanelPool ?? BaseWnd.NowPoolItemPanel;

			DataItemPanel dataItemPanel =
			#region NEW
				new GameObject("DIP0000").AddComponent<DataItemPanel>();
			#endregion
		
			dataItemPanel.transform.parent = m_Grid.transform;
			dataItemPanel.transform.localPosition = Vector3.zero;
			
			// j is the item's position in the source list; SortItemList later replaces it with the
			// sorted position.
			dataItemPanel.SetData(new TELRELIN.Game.Client.ItemPanelParam(itemData, m_groupId, (uint)j, mPanelPool, this));
			
			// For the support equipment group, items already in the current support set start out
			// selected.
			if (m_groupId == TELRELIN.Game.Client.ITEM.UI_GROUP.EQP_SUPP)
			{
				DB_EQPSET_DATA eqpSet = AttribBottomSupp.GetCurrentEqpSupp();
				if (eqpSet != null && eqpSet.IsContain(itemData.UniqID))
				{
					dataItemPanel.IsSelected = true;
				}
			}
			
			m_ItemPanelList.Add(dataItemPanel);
		}
	}

	/// <summary>
	/// Matches by UniqID against the first panel found. If the source list holds the same UniqID
	/// twice, both entries update the same panel and no second panel is made.
	/// </summary>
	bool UpdateItemPanel(DB_ITEM_DATA itemData)
	{
		DataItemPanel dip = m_ItemPanelList.FirstOrDefault(x => x.m_DBItem.UniqID == itemData.UniqID);
		if (dip == null)
		{
			return false;
		}
		dip.UpdateData(itemData);
		return true;
	}
	
	/// <summary>
	/// The sort type is saved and applied; filtering and visibility are left unchanged.
	/// </summary>
	public void SetSort(ItemSortType newType)
	{
		SortTypeSave(newType);
		SortType = newType;
		
		SortItemList();
		ForceUpdate();
	}	
	

	// 컴포넌트 비활성화 상태는 항상 인덱스순 최후위에 배치되게
	static IComparable ActiveOrder(DataItemPanel i)
	{
		return i.gameObject.activeSelf ? 1 : 2;
	}

	/// <summary>
	/// Every key is sorted descending after being multiplied by sortOrder. For example, Reinforce
	/// values 3, 0, 5 come out as 5, 3, 0; with OrderByAsc the keys become -3, 0, -5 and sort to 0,
	/// 3, 5. Ties fall back to ItemID ascending. The sort label is set at the same time.
	/// </summary>
	void SortItemList()
	{
		#region NEW_SORT
		// 정렬의 방향(오름차순, 내림차순)에 대한 순서값
		int sortOrder = 1;
		if (OrderByAsc)
		{
			sortOrder = -1;
		}

		// 생성한 정렬기준 표현식은 아래의 비활성개체우선정렬기준 
		// 에게 전달되어 최종적인 정렬우선순위가 산정된다.
		Func<DataItemPanel, IComparable> myLambda = null;

		switch (SortType)
		{
			case ItemSortType.Reinforce:
				// 강화로 정렬
				myLambda = i => i.Reinforce * sortOrder;
				m_LableSort.text = _STRING_.GetString(3852);
				break;
			case ItemSortType.EqpLV:
				myLambda = i => i.Reinforce * sortOrder;
				m_LableSort.text = _STRING_.GetString(4202);
				break;
			case ItemSortType.EqpRank:
				// 장비 시스템용 등급순
				myLambda = i => i.m_DBItem.cRank * sortOrder;
				m_LableSort.text = _STRING_.GetString(4201);
				break;
			case ItemSortType.Rank:
				// 일반 아이템 등급순
				myLambda = i => i.m_DBItem.cRank * sortOrder;
				m_LableSort.text = _STRING_.GetString(3853);
				break;
			case ItemSortType.ExpGet:
				// 리인포스 경험치 제공
				myLambda = i => i.m_DBItem.GetReinforceExpGain() * sortOrder;
				m_LableSort.text = _STRING_.GetString(4203);
				break;
			case ItemSortType.EqpCount:
				// 갯수순
				myLambda = i => i.m_DBItem.nCount * sortOrder;
				m_LableSort.text = _STRING_.GetString(4204);
				break;
			case ItemSortType.Power:
				// Items that are not equipment get int.MinValue, which places them behind all
				// equipment in the default descending order.
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr.Power : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3856);
				break;
			case ItemSortType.Attack:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.ATTACK] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3857);
				break;
			case ItemSortType.Defend:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.DEFEND] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3858);
				break;
			case ItemSortType.Magic_Attack:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.MAGIC_ATTACK] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3859);
				break;
			case ItemSortType.Magic_Defend:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.MAGIC_DEFEND] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3860);
				break;
			case ItemSortType.HP:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.MAX_HP] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3861);
				break;
			case ItemSortType.MP:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.MAX_MP] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3862);
				break;
			case ItemSortType.Dodge:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.DODGE] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3869);
				break;
			case ItemSortType.Hit:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.HIT] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3870);
				break;
			case ItemSortType.Critical:
				myLambda = i => (_ITEM_EquipExpansion.IsEquipment(i.m_DBItem.ItemData) ? i.EquipAttr[_ATTRIB_.Index.CRITICAL] : int.MinValue) * sortOrder;
				m_LableSort.text = _STRING_.GetString(3871);
				break;
			case ItemSortType.Skill:
				// Uses the first buff ID of the item, or 0 when it has no equip data. The key is a
				// long because a uint is multiplied by an int.
				myLambda = i =>
				{
					IEnumerable<uint> buffs = i.EqpData == null ? null : i.EqpData.GetAllBuffs(i.m_DBItem);
					long ret = buffs == null ? 0 : buffs.ElementAtOrDefault(0) * sortOrder;
					return ret;
				};
				m_LableSort.text = _STRING_.GetString(3872);
				break;
			case ItemSortType.EqpElement:
				myLambda = i => i.m_DBItem.ItemData.cMainElement * sortOrder;
				m_LableSort.text = _STRING_.GetString(3873);
				break;
			case ItemSortType.ItemType:
				myLambda = i => (int)i.m_DBItem.ItemType * sortOrder;
				m_LableSort.text = _STRING_.GetString(3874);
				break;
			case ItemSortType.GetTime:
			default:
				// GetTime and any value without its own case, including the obsolete stat types,
				// sort by UniqID.
				myLambda = x => x.m_DBItem.UniqID * sortOrder;
				m_LableSort.text = _STRING_.GetString(3851);
				break;
		}

		// 아래는 객체의 "개체활성여부" 와 "정렬기준" 값을 비교하여 
		// 정렬 순서를 정하는 표현식이다.
		if (myLambda != null)
		{
			// OrderBy is stable, and it runs over the keys of a single lambda, so every key
			// compared has the same boxed type.
			var sortedExpAry = m_ItemPanelList
					.OrderBy(ActiveOrder)
					.ThenByDescending(myLambda)
					.ThenBy(x => x.m_DBItem.ItemID)
					.ToArray();

			// The field is readonly, so the sorted panels are copied back into the same list.
			m_ItemPanelList.Clear();

			#region ADD_AF_CLEAR
			m_ItemPanelList.AddRange(sortedExpAry);
			#endregion
		}

		// ___ 아이템 패널들의 정렬순위를 갱신
		for (int i = 0; i < m_ItemPanelList.Count; ++i)
		{
			// The name is the five-digit position, for example 00007 for index 7, and Index is set
			// to the same value.
			m_ItemPanelList[i].name = i.ToString("00000");
			m_ItemPanelList[i].Index = (uint)i;
		}
		#endregion

		// The grid is repositioned a frame later, after this frame's activation changes have been
		// applied.
		StartCoroutine(DelayToReposition());
	}

	IEnumerator DelayToSetFilter(NodeItemList nil)
	{
		nil.SetFilter(nil.FilterType);
		yield break;
	}
	
	/// <summary>
	/// Waits for the end of the frame, asks the grid to reposition, and waits until the grid clears
	/// repositionNow. It then marks only the head and tail panels. After one more frame it resets
	/// the scroll to the top unless this was a panel-keeping reload, clears NoNeedDeleteAll, and
	/// leaves the full section update to LateUpdate.
	/// </summary>
	IEnumerator DelayToReposition()
	{
		yield return new WaitForEndOfFrame();
		m_Grid.repositionNow = true;

		yield return new WaitWhile(() => m_Grid.repositionNow);
		UpdateItemPanelSection(true);

		yield return new WaitForEndOfFrame();
		if (!NoNeedDeleteAll)
		{
			m_Scroll.scrollValue = 0;
		}
		NoNeedDeleteAll = false;
		needUpdateItemList = true;

		yield break;
	}

	/// <summary>
	/// Does nothing when the category is unchanged. Otherwise the list is rebuilt, because the
	/// category changes which bag items are fetched, not just which are shown.
	/// </summary>
	public void SetCategory(CategoryType newType)
	{
		if (Category == newType)
		{
			return;
		}
		CategoryTypeSave(newType);
		Category = newType;
		
		UpdateData(null);
	}

	/// <summary>
	/// For example, an element value of 2 becomes filter value 52. Only values up to ELEMENT_E (57)
	/// are treated as elements by FilterItemList.
	/// </summary>
	public void SetFilterElement(TELRELIN.Game.AttribSystem.Element element)
	{
		SetFilter(ItemFilterType.ELEMENT_S + (byte)element);
	}
	/// <summary>
	/// Item type 3 becomes 153, which FilterByItemType turns back into type 3.
	/// </summary>
	public void SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType type)
	{
		SetFilter(ItemFilterType.ITEM_TYPE_S + (byte)type);
	}

	/// <summary>
	/// The new value is saved even when unchanged, but the selection is cleared only when the
	/// filter actually changes. Sorting must follow filtering so that shown panels end up first,
	/// and the count is reported only after both.
	/// </summary>
	public void SetFilter(ItemFilterType newType)
	{
		FilterTypeSave(newType);
		if (FilterType != newType)
		{
			ItemListSelectNone();
		}
		FilterType = newType;
		FilterItemList();
		SortItemList();
		ForceUpdate();

		if (m_OnCountChanged != null)
		{
			m_OnCountChanged(GetCountActiveOnly());
		}
		else
		{
			switch (m_groupId)
			{
			case TELRELIN.Game.Client.ITEM.UI_GROUP.HOTKEY:
				{
					ItemWndHotkey wnd = ItemWndHotkey.g_Instance;
					if (wnd != null)
					{
						wnd.m_ItemSelected = null;
						wnd.SetItemCountSimple((uint)GetCountActiveOnly());
					}
				}
				break;
			case TELRELIN.Game.Client.ITEM.UI_GROUP.REFINE:
				{
					ItemWndRefine wnd = ItemWndRefine.g_Instance;
					if (wnd != null)
					{
						wnd.m_ItemSelected = null;
						wnd.SetItemCountSimple((uint)GetCountActiveOnly());
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// ALL applies no condition, so the whole bag is returned. ETC keeps everything that is not
	/// equipment.
	/// </summary>
	private List<DB_ITEM_DATA> GetBagCategoryItemList()
	{
		IEnumerable<DB_ITEM_DATA> listData = PlayerParams.Instance.Items.BagItems;

		switch (Category)
		{
			case CategoryType.WEAPON:
				{
					listData = listData.Where(x => _ITEM_EquipExpansion.IsWeapon(x.ItemData));
				}
				break;
			case CategoryType.DEFENSE:
				{
					listData = listData.Where(x => _ITEM_EquipExpansion.IsDefense(x.ItemData));
				}
				break;
			case CategoryType.ETC:
				{
					listData = listData.Where(x => !_ITEM_EquipExpansion.IsEquipment(x.ItemData));
				}
				break;
		}
		return listData.ToList();
	}

	/// <summary>
	/// Item list 의 필터들입니다.
	/// </summary>
	private void FilterItemList()
	{
		switch (FilterType)
		{
			case ItemFilterType.ALL:
				FilterByNone();
				break;
			case ItemFilterType.ACCESSORY:
				FilterByIsAccessory();
				break;
			case ItemFilterType.DEFENSE:
				FilterByIsDefense();
				break;
			case ItemFilterType.EQP:
				FilterByIsEquipment();
				break;
			case ItemFilterType.ETC:
				FilterByIsEtc();
				break;
			case ItemFilterType.MATERIAL:
				FilterByIsMaterial();
				break;
			case ItemFilterType.POTION:
				FilterByIsPotion();
				break;
			case ItemFilterType.WEAPON:
				FilterByIsWeapon();
				break;

			// 등급
			case ItemFilterType.RANK_GR:
				FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank.GR);
				break;
			case ItemFilterType.RANK_UR:
				FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank.UR);
				break;
			case ItemFilterType.RANK_SR:
				FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank.SR);
				break;
			case ItemFilterType.RANK_R:
				FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank.R);
				break;
			case ItemFilterType.RANK_N:
				FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank.N);
				break;

			// 돌파
			case ItemFilterType.BREAK_THRU:
				FilterByBreakAll();
				break;
			case ItemFilterType.BREAK_MAT:
				FilterByBreakMat();
				break;
			case ItemFilterType.BREAK_WEAPON:
				FilterByBreakWeapon();
				break;
			case ItemFilterType.BREAK_DEFENSE:
				FilterByBreakDefense();
				break;
			case ItemFilterType.BREAK_ACCESSORY:
				FilterByBreakAccessory();
				break;

			case ItemFilterType.MERGE_MAT:
				FilterByIsMergeMat();
				break;
			
			case ItemFilterType.EQUIPPED:
				FilterByIsEquipped();
				break;
			
			case ItemFilterType.LOCKED:
				FilterByIsLockedOr(true);
				break;
			case ItemFilterType.UNLOCKED:
				FilterByIsLockedOr(false);
				break;
			
			case ItemFilterType.REINFORCED:
				FilterByIsReinforcedOr(true);
				break;
			case ItemFilterType.NOT_REINFORCED:
				FilterByIsReinforcedOr(false);
				break;

			case ItemFilterType.JOB:
				FilterByIsJob();
				break;

			case ItemFilterType.SELL:
				FilterByIsSell();
				break;

			default:
				{
					// Inclusive upper bound for item type filters. With 10 item types, values 150
					// through 160 are accepted.
					int befItmBeg = (int)ItemFilterType.ITEM_TYPE_S + _ITEM_.Types.Count();
					if (ItemFilterType.ELEMENT_S <= FilterType && FilterType <= ItemFilterType.ELEMENT_E)
					{
						FilterByElement();
					}
					else if (ItemFilterType.ITEM_TYPE_S <= FilterType && (int)FilterType <= befItmBeg)
					{
						FilterByItemType();
					}
					else
					{
						// Any other value, such as PET, shows every panel.
						FilterByNone();
					}
				}
				break;
		}
		
		m_ItemCountActiveOnly = m_ItemPanelList.Count(dip => dip.gameObject.activeSelf);
	}

	private void FilterByItemType()
	{
		// Undoes the offset added by SetFilterItemType: 153 minus 150 gives item type 3.
		TELRELIN.Game.ItemSystem.ItemType itemtype =
			(TELRELIN.Game.ItemSystem.ItemType)(FilterType - ItemFilterType.ITEM_TYPE_S);
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			dataItemPanel.gameObject.SetActive(dataItemPanel.m_DBItem.ItemType == itemtype);
		}

		m_LableFilter.text = _ITEM_.GetTypeName(itemtype);
	}
	
	/// <summary>
	/// Shows every panel, leaving the visible set as MakeItemList's source list.
	/// </summary>
	private void FilterByNone()
	{
		m_ItemPanelList.ForEach(c =>{ c.gameObject.SetActive(true); });

		m_LableFilter.text = _STRING_.GetString(4181);
	}	

	// FilterType.EQUIPPED
	private void FilterByIsEquipped()
	{
		m_ItemCountActiveOnly = 0;

		TELRELIN.Game.EquipManager em = PlayerParams.Instance.EquipManager;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			bool bEqped = em.IsEquipped(dataItemPanel.m_DBItem);
			if (bEqped)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(4026);
	}

	// FilterType.JOB
	private void FilterByIsJob()
	{
		m_ItemCountActiveOnly = 0;

		uint nowJob = PlayerParams.Instance.Jobs.CurrentType;
		for (int i = 0; i < m_ItemPanelList.Count; i++)
		{
			DataItemPanel dataItemPanel = m_ItemPanelList[i];
			bool enable = _JOB_.ItemTypeToEnableJob(dataItemPanel.m_DBItem.ItemType).Contains(nowJob);
			if (enable && _ITEM_EquipExpansion.IsEquipment(dataItemPanel.m_DBItem.ItemData))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(4028);
	}

	// FilterType.ELEMENT_S ~ E.
	private void FilterByElement()
	{
		m_ItemCountActiveOnly = 0;

		TELRELIN.Game.AttribSystem.Element element =
			(TELRELIN.Game.AttribSystem.Element)(FilterType - ItemFilterType.ELEMENT_S);
			
		for (int i = 0; i < m_ItemPanelList.Count; i++)
		{
			DataItemPanel dataItemPanel = m_ItemPanelList[i];
			if (dataItemPanel.m_DBItem.ItemData.cMainElement == (int)element)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}      
		}

		uint element_s = 640u + (uint)element;
		m_LableFilter.text = _STRING_.GetString(element_s);
	}

	/// <summary>
	/// Shows only items that ItemWndBag.CanBeSold accepts.
	/// </summary>
	private void FilterByIsSell()
	{
		m_ItemCountActiveOnly = 0;
	
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (ItemWndBag.CanBeSold(dataItemPanel.m_DBItem))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(4030);
	}

	/// <summary>
	/// True shows items with a Reinforce level above 0; false shows items at level 0.
	/// </summary>
	private void FilterByIsReinforcedOr(bool isCheckReinforced)
	{
		m_ItemCountActiveOnly = 0;
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			byte reinforced = dataItemPanel.Reinforce;
			if ((isCheckReinforced && reinforced > 0) || (!isCheckReinforced && reinforced == 0))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		if (isCheckReinforced)
		{
			m_LableFilter.text = "#NOT" + _STRING_.GetString(4027);
		}
		else
		{
			m_LableFilter.text = _STRING_.GetString(4027);
		}
	}

	/// <summary>
	/// True shows locked items and false shows unlocked ones; the label is picked the same way.
	/// </summary>
	private void FilterByIsLockedOr(bool isCheckLocked)
	{
		m_ItemCountActiveOnly = 0;
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if ((isCheckLocked && dataItemPanel.m_DBItem.IsLocked) || (!isCheckLocked && !dataItemPanel.m_DBItem.IsLocked))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(isCheckLocked ? 4020u : 4185u);
	}

	/// <summary>
	/// Shows weapons only.
	/// </summary>
	private void FilterByIsWeapon()
	{
		m_ItemCountActiveOnly = 0;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (_ITEM_EquipExpansion.IsWeapon(dataItemPanel.m_DBItem.ItemData))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		m_LableFilter.text = _STRING_.GetString(4182);
	}

	/// <summary>
	/// Shows defense items only.
	/// </summary>
	private void FilterByIsDefense()
	{
		m_ItemCountActiveOnly = 0;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (_ITEM_EquipExpansion.IsDefense(dataItemPanel.m_DBItem.ItemData))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		m_LableFilter.text = _STRING_.GetString(4183);
	}

	/// <summary>
	/// The accessory filter shows items that IsDecoration accepts.
	/// </summary>
	private void FilterByIsAccessory()
	{
		m_ItemCountActiveOnly = 0;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (_ITEM_EquipExpansion.IsDecoration(dataItemPanel.m_DBItem.ItemData))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		m_LableFilter.text = _STRING_.GetString(4184);
	}
	
	// ItemType.EQP
	private void FilterByIsEquipment()
	{
		m_ItemCountActiveOnly = 0;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (_ITEM_EquipExpansion.IsEquipment(dataItemPanel.m_DBItem.ItemData))
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(3508);
	}


	/// <summary>
	/// Shows items whose item data reports IsMaterial.
	/// </summary>
	private void FilterByIsMaterial()
	{
		m_ItemCountActiveOnly = 0;
		
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (dataItemPanel.m_DBItem.ItemData.IsMaterial())
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		
		m_LableFilter.text = _STRING_.GetString(4029u);
	}
	
	// ItemType.POTION
	private void FilterByIsPotion()
	{
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (dataItemPanel.m_DBItem.ItemData.IsPotion())
			{
				dataItemPanel.gameObject.SetActive(true);
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(3825u);
	}
	
	/// <summary>
	/// An item counts as other only if it is not equipment, not material and not a potion. A panel
	/// with no item data is hidden and logged.
	/// </summary>
	private void FilterByIsEtc()
	{
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			var dbit = dataItemPanel.m_DBItem;
			var itemData = dbit.ItemData;
			if (itemData == null)
			{
				TELRELIN.Logger.Instance.Warning("FilterByIsEtc _ITEM_#{0} not found.", dbit.ItemID);
				dataItemPanel.gameObject.SetActive(false);
				continue;
			}

			bool isEtc = !_ITEM_EquipExpansion.IsEquipment(itemData) &&
			           (!itemData.IsMaterial() &&
			           !itemData.IsPotion());
			dataItemPanel.gameObject.SetActive(isEtc);
		}

		m_LableFilter.text = _STRING_.GetString(4025u);
	}

	/// <summary>
	/// Shows equipment that has not reached its break limit. Each membership check scans the whole
	/// candidate list.
	/// </summary>
	private void FilterByBreakAll()
	{
		m_ItemCountActiveOnly = 0;
		
		List<DataItemPanel> listItemPanel = FilterByBreakEquipList();

		foreach (var dataItemPanel in m_ItemPanelList)
		{
			DataItemPanel obj = dataItemPanel;
			bool isProper = listItemPanel.Any(x => x == obj);
			if (isProper)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(4186);
	}
	
	private void FilterByBreakMat()
	{
		m_LableFilter.text = _STRING_.GetString(4186);
	}
	
	/// <summary>
	/// A panel needs both conditions: it is a weapon, and it is in the break-eligible list.
	/// </summary>
	private void FilterByBreakWeapon()
	{
		m_ItemCountActiveOnly = 0;
		
		List<DataItemPanel> listItemPanel = FilterByBreakEquipList();

		foreach (var dataItemPanel in m_ItemPanelList)
		{
			DataItemPanel obj = dataItemPanel;
			bool isProper = _ITEM_EquipExpansion.IsWeapon(obj.m_DBItem.ItemData);
			if (isProper)
			{
				isProper = listItemPanel.Any(x => x == obj);
			}
			if (isProper)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		
		m_LableFilter.text = _STRING_.GetString(4231);
	}
	
	/// <summary>
	/// Same as the weapon case, with the defense check.
	/// </summary>
	private void FilterByBreakDefense()
	{
		m_ItemCountActiveOnly = 0;
		
		List<DataItemPanel> listItemPanel = FilterByBreakEquipList();

		foreach (var dataItemPanel in m_ItemPanelList)
		{
			DataItemPanel obj = dataItemPanel;
			bool isProper = _ITEM_EquipExpansion.IsDefense(obj.m_DBItem.ItemData);
			if (isProper)
			{
				isProper = listItemPanel.Any(x => x == obj);
			}
			if (isProper)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		m_LableFilter.text = _STRING_.GetString(4232);
	}
	
	/// <summary>
	/// Same as the weapon case, with the decoration check.
	/// </summary>
	private void FilterByBreakAccessory()
	{
		m_ItemCountActiveOnly = 0;
		
		List<DataItemPanel> listItemPanel = FilterByBreakEquipList();

		foreach (var dataItemPanel in m_ItemPanelList)
		{
			DataItemPanel obj = dataItemPanel;
			bool isProper = _ITEM_EquipExpansion.IsDecoration(obj.m_DBItem.ItemData);
			if (isProper)
			{
				isProper = listItemPanel.Any(x => x == obj);
			}
			if (isProper)
			{
				dataItemPanel.gameObject.SetActive(true);
				++m_ItemCountActiveOnly;
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}

		m_LableFilter.text = _STRING_.GetString(4233);
	}
	
	/// <summary>
	/// Shows only items whose rank byte equals the given rank, and asks the grid to reposition at
	/// once. The label string ID is 4031 plus the rank value.
	/// </summary>
	private void FilterByIsLotter(TELRELIN.Game.ItemSystem.ItemRank rank)
	{
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			if (dataItemPanel.m_DBItem.cRank == (byte)rank)
			{
				dataItemPanel.gameObject.SetActive(true);
			}
			else
			{
				dataItemPanel.gameObject.SetActive(false);
			}
		}
		
		m_Grid.repositionNow = true;
		m_LableFilter.text = _STRING_.GetString(4031u + (byte)rank);
	}

	/// <summary>
	/// Shows equipment and materials. A panel with no item data is logged and keeps whatever
	/// visibility it had before.
	/// </summary>
	private void FilterByIsMergeMat()
	{
		foreach (var dataItemPanel in m_ItemPanelList)
		{
			var dbit = dataItemPanel.m_DBItem;
			var itemData = dbit.ItemData;
			if (itemData == null)
			{
				TELRELIN.Logger.Instance.Warning("FilterByIsMergeMat _ITEM_#{0} not found.", dbit.ItemID);
				continue;
			}
			
			dataItemPanel
				.gameObject
				.SetActive(_ITEM_EquipExpansion.IsEquipment(itemData) || 
				           itemData.IsMaterial());
		}
		m_LableFilter.text = _STRING_.GetString(4228);
	}

	/// <summary>
	/// Item list ordering button
	/// </summary>
	public void OnBtnSortOrder(GameObject go)
	{
		OrderByAsc = !OrderByAsc;
		m_SortOrderButton.transform.eulerAngles = new Vector3(0, 0, OrderByAsc ? 180 : 0);
	
		SortItemList();
	}
	
	/// <summary>
	/// A handler in m_OnClickFilter replaces the built-in menus. Otherwise the menu depends on the
	/// group; the keys are string IDs shown as button text, entries made with false alone have no
	/// action, and groups not listed open nothing.
	/// </summary>
	public void OnBtnClickFilter(GameObject obj)
	{
		if (m_OnClickFilter != null)
		{
			m_OnClickFilter(this);
			return;
		}

		switch (m_groupId)
		{ 
#region BAG
		case TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_BAG:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BAG_STATUS:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.HOTKEY:
		{
			const uint title	= 4180u;
			Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
			{
				{4021u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.ALL))},
				{4026u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.EQUIPPED))},
				{4027u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.NOT_REINFORCED))},
				
				{5527u,	new FilterBtnSet(false)},
				{4031u,	new FilterBtnSet(false, x => SetFilter(ItemFilterType.RANK_N))},
				{4032u,	new FilterBtnSet(false, x => SetFilter(ItemFilterType.RANK_R))},
				{4033u,	new FilterBtnSet(false, x => SetFilter(ItemFilterType.RANK_SR))},
				{4034u,	new FilterBtnSet(false, x => SetFilter(ItemFilterType.RANK_UR))},

				{5643u,	new FilterBtnSet(false)},
				{641u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Earth))},
				{642u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Water))},
				{643u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Fire))},
				{644u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Air))},
				{645u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Light))},
				{646u,	new FilterBtnSet(true, x => SetFilterElement(TELRELIN.Game.AttribSystem.Element.Dark))},

				{4182u,	new FilterBtnSet(false)},
				{3803u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Dagger))},
				{3804u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Sword))},
				{3810u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Dual))},
				{3806u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Bow))},
				{3809u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Staff))},
				{3807u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Book))},
				{3808u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Stick))},
				{3805u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Epee))},
				{3811u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Gun))},
				{3812u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Boxing))},

				{4183u,	new FilterBtnSet(false)},
				{3802u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Shield))},
				{3824u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Wrist))},
				{3814u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Head))},
				{3819u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Armor))},
				{3821u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Boots))},
				{3815u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Face))},
				{3822u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Decoration))},
				{3823u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Ring))},
				{3813u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Suit))},
				{3816u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Back))},

				{1052u,	new FilterBtnSet(false)},
				{4029u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.MATERIAL))},
				{4030u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.SELL))},
				{4020u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.LOCKED))},
				{4185u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.UNLOCKED))},
				{3825u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.POTION))},
				{3834u,	new FilterBtnSet(true, x => SetFilterItemType(TELRELIN.Game.ItemSystem.ItemType.Pet))},
				{4025u,	new FilterBtnSet(true, x => SetFilter(ItemFilterType.ETC))},

			};
			ItemWndFilter.CreateGeneric(title, btns);
		}
			break;
#endregion
			
#region REFINE
		// Refine shows only the four equipment filters in a window styled like the job window.
		case TELRELIN.Game.Client.ITEM.UI_GROUP.REFINE:
		{
			List<FilterBtnParam> btns = new List<FilterBtnParam>
			{
				new FilterBtnParam(0, 3508u, x => SetFilter(ItemFilterType.EQP), -86f, false),
				new FilterBtnParam(1, 4182u, x => SetFilter(ItemFilterType.WEAPON), -86f, false),
				new FilterBtnParam(2, 4183u, x => SetFilter(ItemFilterType.DEFENSE), -86f, false),
				new FilterBtnParam(3, 4184u, x => SetFilter(ItemFilterType.ACCESSORY), -86f, false),
			};
			ItemWndFilter wnd = ItemWndFilter.Create(4180u);
			if (wnd != null)
			{
				wnd.SetWindowStyle(ItemWndFilter.JOB_WND_STYLE);
				wnd.SetButtons(btns, true);
			}
		}
			break;
#endregion
		}
	}

	/// <summary>
	/// A handler in m_OnClickSort replaces the built-in menu. The listed groups get the full stat
	/// sort menu; every other group gets a short menu chosen by the current filter.
	/// </summary>
	public void OnBtnClickSort(GameObject obj)
	{
		if (m_OnClickSort != null)
		{
			m_OnClickSort();
			return;
		}

		const uint title	= 4200u;
		switch (m_groupId)
		{ 
#region BAG, AND OTHERS
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BREAK_EQP:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_MAT:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.MERGE_EQP:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_BAG:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.BAG_STATUS:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.EQP_SUPP:
		case TELRELIN.Game.Client.ITEM.UI_GROUP.REVISION:
		{
			Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
			{
				{3851u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.GetTime))},
				{3853u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Rank))},
				{4202u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpLV))},
				{3856u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Power))},
				{3857u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Attack))},
				{3858u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Defend))},
				{3859u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Magic_Attack))},
				{3860u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Magic_Defend))},
				{3861u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.HP))},
				{3862u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.MP))},
				{3869u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Dodge))},
				{3870u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Hit))},
				{3871u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Critical))},
				{3872u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Skill))},
				{3873u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpElement))},
				{3874u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.ItemType))},
			};
			ItemWndFilter.CreateGeneric(title, btns);
		}
			break;
#endregion
#region EQUIPMENT
			default:
			switch (FilterType)
			{
				case ItemFilterType.ALL:
					{
						Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
						{
							{3852u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Reinforce))},
							{4204u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpCount))},
							{3851u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.GetTime))},
						};
						ItemWndFilter.CreateGeneric(4021u, btns);
					}
					break;
				case ItemFilterType.EQP:
					{
						Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
						{
							{3852u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Reinforce))},
							{3853u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Rank))},
							{3851u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.GetTime))},
						};
						ItemWndFilter.CreateGeneric(3508u, btns);
					}
					break;
					
				case ItemFilterType.POTION:
					{
						const uint potHead = 4023u;
						Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
						{
							{3853u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Rank))},
							{4204u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpCount))},
							{3851u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.GetTime))},
						};
						ItemWndFilter.CreateGeneric(potHead, btns);
					}
					break;
					
				case ItemFilterType.MATERIAL:
				case ItemFilterType.ETC:
					{
						const uint potHead = 4024u;
						Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
						{
							{3853u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.Rank))},
							{4204u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpCount))},
							{3851u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.GetTime))},
						};
						ItemWndFilter.CreateGeneric(potHead, btns);
					}
					break;
					
				default:
					{
						Dictionary<uint, FilterBtnSet> btns = new Dictionary<uint, FilterBtnSet>
						{
							{4201u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpRank))},
							{4202u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpLV))},
							{4203u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.ExpGet))},
							{4204u,	new FilterBtnSet(false, x=> SetSort(NodeItemList.ItemSortType.EqpCount))},
						};
						ItemWndFilter.CreateGeneric(title, btns);
					}
					break;
			}
			break;
#endregion
		}
	}
	

	/// <summary>
	/// A full update is skipped when nothing changed since the last snapshot. The head and tail
	/// pass always runs, because it happens right after a reposition.
	/// </summary>
	private void UpdateItemPanelSection(bool isHeadTailOnly=false)
	{
		if (!isHeadTailOnly && IsRepeatUpdateSection())
		{
			return;
		}
		if (g_use_headIdx)
		{
			UpdateItemPanelSectionNew(isHeadTailOnly);
		}
		else
		{
			UpdateItemPanelSectionOld(isHeadTailOnly);
		}
	}

	/// <summary>
	/// With the factory, ToMake's result decides whether the panel is tracked for later deletion;
	/// without it, every panel built here is tracked. The Contains check keeps each panel in toDel
	/// only once.
	/// </summary>
	void UpdateItemPanelSectionNewMake(DataItemPanel ip)
	{
		bool pan_del = true;
		if (m_UsePanelFactory)
		{
			pan_del = m_PanelFactory.ToMake(ip);
		}
		else if (SingletonMonoBehaviour<FunctionOption>.Instance.DummyItemPanel)
		{
			ip.ItemPanelMake(GamePrefs.ShowItemInfo && UseDummy);
		}
		else
		{
			ip.ItemPanelMake(false);
		}
		if( pan_del && !m_UpdateSectionParam.toDel.Contains(ip) ){
			m_UpdateSectionParam.toDel.Add(ip);
		}
	}
	/// <summary>
	/// Head is index 0 and tail is index m_ItemCountActiveOnly - 1, and both are always built. In
	/// icon mode at Y 400 with height 130, front is 15, the build range is 0 to 45 (15-25 clamped
	/// to 0, 15+30 capped by count), and tracked panels with index from 0 to -10 or 45 up are
	/// deleted.
	/// </summary>
	void UpdateItemPanelSectionNew(bool isHeadTailOnly)
	{
        // ______ 하드코딩
		if (m_ItemCountActiveOnly == 0)
		{
			return;
		}
		// Offsets in item indices: 5 rows back and 7 ahead in info mode, or 25 and 30 items, which
		// is 5 and 6 rows of five icons.
		int	sdel = GamePrefs.ShowItemInfo ? -5 : -25;
		int	endOffset = GamePrefs.ShowItemInfo ? 7 : 30;

		DataItemPanel	pHead = m_ItemPanelList[0];
		pHead.ItemPanelMake(false);
		pHead.m_PanelState = DataItemPanel.PanelState.Head;

		int	pTailIdx = m_ItemCountActiveOnly - 1;

        // ______ 음수 0으로 고름.
		if (pTailIdx < 0)
		{
			pTailIdx = 0;
		}

		// Reached when the count is larger than the list, which keeps the index inside it.
		if (pTailIdx >= m_ItemPanelList.Count)
		{
			pTailIdx = m_ItemPanelList.Count - 1;
		}

		DataItemPanel	pTail = m_ItemPanelList[pTailIdx];
		pTail.ItemPanelMake(false);
		pTail.m_PanelState = DataItemPanel.PanelState.Tail;

		if (isHeadTailOnly)
		{
			return;
		}

		m_UpdateSectionParam.Reset(true);

		int	front = GridIndex();

        // 생산 목록에 있는데, 보이는 구간에 없으면 삭제한다.
		for (int i = 0; i < m_UpdateSectionParam.toDel.Count; ++i)
		{
			DataItemPanel	dip = m_UpdateSectionParam.toDel[i];
			// Both bounds are exclusive, so in info mode at front 2 only indices -2 through 8
			// survive.
			if (front + sdel < dip.Index && dip.Index < front + endOffset)
			{
				continue;
			}
			if (dip == pHead || dip == pTail)
			{
				continue;
			}
			dip.ItemPanelDelete();
		}

		// Set after the deletion loop, so it decides how this pass builds panels: by factory in
		// info mode, directly in icon mode.
		m_UsePanelFactory = GamePrefs.ShowItemInfo;

		int	ix_end = front + endOffset;
		if (ix_end > m_ItemPanelList.Count)
		{
			ix_end = m_ItemPanelList.Count;
		}
		front = front + sdel;
		if (front < 0)
		{
			front = 0;
		}

		// When scrolling with a negative speed, panels are made from the far end first, so
		// production follows the scroll direction.
		if (ScrollSpeed < 0)
		{
			for (int i = ix_end - 1; i >= front; --i)
			{
				UpdateItemPanelSectionNewMake( m_ItemPanelList[i] );
			}
		}
		else
		{
			for (int i = front; i < ix_end; ++i)
			{
				UpdateItemPanelSectionNewMake( m_ItemPanelList[i] );
			}
		}

		UpdateItemPanelSectionCache(m_UpdateSectionParam);
	}

	/// <summary>
	/// Picks panels by their local Y within the window that UpdateItemPanelSectionScope computes,
	/// not by index. Out-of-window panels are deleted before anything is made, and the last shown
	/// panel is marked as tail.
	/// </summary>
	void UpdateItemPanelSectionOld(bool isHeadTailOnly)
	{
		m_UpdateSectionParam.Reset(false);
		m_UpdateSectionParam.isHeadTailOnly = isHeadTailOnly;

		m_UpdateSectionParam.gridY = m_Grid.transform.position.y;

		// set vUP, vDN
		UpdateItemPanelSectionScope(m_UpdateSectionParam);
		
		#region FOR
		for (int i = 0; i < m_ItemPanelList.Count; ++i)
		{
			UpdateItemPanelSectionCheck(i, m_UpdateSectionParam);
		}

		if (m_UpdateSectionParam.toDel.Count > 0)
		{
			foreach (var dip in m_UpdateSectionParam.toDel)
			{
				dip.ItemPanelDelete();
			}
		}
		#endregion

		if (!m_UsePanelFactory)
		{
			UpdateItemPanelSectionProducing(m_UpdateSectionParam);
		}

		if (m_UpdateSectionParam.pTail != null)
		{
			m_UpdateSectionParam.pTail.ItemPanelMake(false);
			m_UpdateSectionParam.pTail.m_PanelState = DataItemPanel.PanelState.Tail;
		}
		
		UpdateItemPanelSectionCache(m_UpdateSectionParam);
	}
	/// <summary>
	/// Hidden panels are skipped entirely. The first shown panel becomes the head and is never
	/// queued, and each later shown panel becomes the tail candidate.
	/// </summary>
	void UpdateItemPanelSectionCheck(int i, UpdateItemPanelSectionInnerParam p)
	{
		var	dip = m_ItemPanelList[i];
		// 숨*은* 것은 무시
		if (!dip.gameObject.activeSelf)
		{
			return;
		}
		if (p.bFindHead == false)
		{
			p.bFindHead = true;
			dip.ItemPanelMake(false);
			dip.m_PanelState = DataItemPanel.PanelState.Head;
			return;
		}
		p.pTail = dip;
		if (p.isHeadTailOnly)
		{
			return;
		}
		float localPY = dip.transform.localPosition.y;
		// Both bounds are exclusive: a panel exactly at vUP or vDN is deleted.
		if (p.vUP > localPY && localPY > p.vDN)
		{
			if (m_UsePanelFactory)
			{
				m_PanelFactory.ToMake(dip);
			}
			else
			{
				p.toMake.Add(dip);
			}
		}
		else
		{
			p.toDel.Add(dip);
		}
	}
	/// <summary>
	/// A head-and-tail pass clears the snapshot so the next full update is not skipped. A full pass
	/// kicks the factory timer and records a style built from this list, which
	/// IsRepeatUpdateSection compares against.
	/// </summary>
	void UpdateItemPanelSectionCache(UpdateItemPanelSectionInnerParam p)
	{
		if (p.isHeadTailOnly)
		{
			m_UpdateSectionStyle = null;
		}
		else
		{
			if (m_UsePanelFactory)
			{
				m_TimerFactory.NeedUpdate = true;
			}
			m_UpdateSectionStyle = new NodeItemListStyle(this);
		}
	}
	/// <summary>
	/// Used only when the factory is off. Dummy panels are used only in info mode while UseDummy is
	/// set and the option allows them.
	/// </summary>
	void UpdateItemPanelSectionProducing(UpdateItemPanelSectionInnerParam p)
	{
		if (p.toMake.Count > 0)
		{
			foreach (var dip in p.toMake)
			{
				if (SingletonMonoBehaviour<FunctionOption>.Instance.DummyItemPanel)
				{
					dip.ItemPanelMake(GamePrefs.ShowItemInfo && UseDummy);
				}
				else
				{
					dip.ItemPanelMake(false);
				}
			}
		}
	}
	/// <summary>
	/// Margins are in the grid's local space around -gridY. At rest with gridY 500, vUP is 200 and
	/// vDN is -1460. Above +300 speed the window is 400 up and 1260 down; below -300 it is 1000 up
	/// and 660 down.
	/// </summary>
	void UpdateItemPanelSectionScope(UpdateItemPanelSectionInnerParam p)
	{
		float	vUPmargin =  0f;
		float	vDNmargin =  0f;
		if (ScrollSpeed > SCROLL_UPDOWN)
		{
			vUPmargin =  400f;
			vDNmargin = 1260f;
		}
		else if (ScrollSpeed < -SCROLL_UPDOWN)
		{
			vUPmargin = 1000f;
			vDNmargin =  660f;
		}
		else
		{
			vUPmargin =  700f;
			vDNmargin =  960f;
		}
		p.vUP = -p.gridY + vUPmargin;
		p.vDN = -p.gridY - vDNmargin;
	}

	/// <summary>
	/// Moves smaller than SCROLL_JITTER are ignored. While the grid is repositioning, no update is
	/// queued, because DelayToReposition queues one when it finishes.
	/// </summary>
	public void OnItemDragFinished()
	{
		if (IsJitter())
		{
			return;
		}
		if (!m_Grid.repositionNow)
		{
			needUpdateItemList = true;
		}
	}
	/// <summary>
	/// Same rule as a finished drag, applied to each scrollbar change.
	/// </summary>
	public void OnItemScrollBarChange(UIScrollBar sb)
	{
		if (IsJitter())
		{
			return;
		}
		if (!m_Grid.repositionNow)
		{
			needUpdateItemList = true;
		}
	}

	/// <summary>
	/// Clearing the snapshot makes the next LateUpdate run a full section update even if nothing
	/// else changed.
	/// </summary>
	public void ForceUpdate()
	{
		needUpdateItemList = true;
		m_UpdateSectionStyle = null;
	}

	/// <summary>
	/// Re-flags its own timer only while ProducingCore returns a positive count, so production
	/// stops once it returns zero.
	/// </summary>
	public void CallBackFactory(GameObject go)
	{
		g_FactoryLineCnt = m_PanelFactory.ProducingCore();
		if (g_FactoryLineCnt > 0)
		{
			m_TimerFactory.NeedUpdate = true;
		}
	}
	/// <summary>
	/// Runs when the reload timer fires after NeedUpdate, and rebuilds the list with the current
	/// state.
	/// </summary>
	public void CallBackReload(GameObject go)
	{
		UpdateData(null);
	}
	/// <summary>
	/// Re-arms itself first. A previous Y of 0 means no sample yet, so that call only records the
	/// position. For example, Y going from 100 to 103 gives (103-100)/0.15 = 20, which turns dummy
	/// mode on and queues an update. Dropping below the threshold forces a full update and hides
	/// both depots.
	/// </summary>
	public void CallBackCheckScrollSpeed(GameObject go)
	{
		m_TimerCheckScrollSpeed.NeedUpdate = true;
		// This also applies whenever the grid sits exactly at Y 0, where the call only records the
		// position.
		if (fPreGridY == 0)
		{
			fPreGridY = m_Grid.transform.position.y;
			UseDummy = false;
			return;
		}
		ScrollSpeed = (m_Grid.transform.position.y - fPreGridY) / CHECK_SCROLL_DURATION;
		fPreGridY = m_Grid.transform.position.y;
		if (Mathf.Abs(ScrollSpeed) > use_dummy_speed)
		{
			if (!UseDummy)
			{
				needUpdateItemList = true;
				m_UpdateSectionStyle = null;
			}
			UseDummy = true;
		}
		else
		{
			if (UseDummy)
			{
				ForceUpdate();
				if (m_PanelDepot != null)
				{
					m_PanelDepot.HideAll();
				}
				if (m_PanelDepotDummy != null)
				{
					m_PanelDepotDummy.HideAll();
				}
			}
			UseDummy = false;
		}
	}
	
	
	private float m_lastCheckTime;
	private bool	needUpdateItemList = false;
	private UIDraggablePanel m_DragPanel;
	
	
	private float fPreGridY = 0f;
	/// <summary>
	/// Uses real time, so time scale does not affect it. A section update runs at most once per
	/// CHECK_DURATION, and never while the grid is repositioning.
	/// </summary>
	void LateUpdate()
	{
		if (Time.realtimeSinceStartup - m_lastCheckTime > CHECK_DURATION)
		{
			m_lastCheckTime = Time.realtimeSinceStartup;
			if (needUpdateItemList
				&& m_Grid.repositionNow == false)
			{
				needUpdateItemList = false;
				UpdateItemPanelSection();
			}
		}
	}
	
	void Awake()
	{
		m_PanelFactory = new FactoryItemPanel(this);
		
		// The panel is searched for among the children first, then above the grid. Start needs it
		// to be found.
		m_DragPanel = gameObject.GetComponentInChildren<UIDraggablePanel>();
		if (m_DragPanel == null)
		{
			m_DragPanel = m_Grid.gameObject.GetComponentInParent<UIDraggablePanel>();
		}

		// Turns dummy panels on in the shared FunctionOption for every user, and forces the
		// index-based section path and factory mode.
		SingletonMonoBehaviour<FunctionOption>.Instance.DummyItemPanel = true;
		g_use_headIdx = true;
		m_UsePanelFactory = true;
	}

	/// <summary>
	/// The factory and scroll timers are flagged at once; the reload timer waits for NeedUpdate.
	/// onChange is added to, but both onDragFinished handlers are assigned, replacing any earlier
	/// handler. UpdateData at the end builds the first list.
	/// </summary>
	void Start()
	{
		m_TimerFactory = UIEventTimer.Create(gameObject, CallBackFactory, factory_duration);
		if (m_UsePanelFactory)
		{
			m_TimerFactory.NeedUpdate = true;
		}
		else
		{
			m_TimerFactory.SetActive(false);
		}
		
		m_TimerReloadList = UIEventTimer.Create(gameObject, CallBackReload, RELOAD_DURATION);

		m_TimerCheckScrollSpeed = UIEventTimer.Create(gameObject, CallBackCheckScrollSpeed, CHECK_SCROLL_DURATION);
		m_TimerCheckScrollSpeed.NeedUpdate = true;
		
		if (m_BtnFilter != null)
		{
			UIEventDispatcher.Get(m_BtnFilter.gameObject).onTap += OnBtnClickFilter;
		}
		if (m_BtnSort != null)
		{
			UIEventDispatcher.Get(m_BtnSort.gameObject).onTap += OnBtnClickSort;
		}
		if (m_BtnReverse != null)
		{
			UIEventDispatcher.Get(m_BtnReverse.gameObject).onTap += OnBtnSortOrder;
		}
		
		m_lastCheckTime = Time.realtimeSinceStartup;
		
		m_Scroll.onChange += OnItemScrollBarChange;
		m_Scroll.onDragFinished = OnItemDragFinished;

		m_DragPanel.onDragFinished = OnItemDragFinished;
		
		UpdateData(null);
	}
	
	/// <summary>
	/// Picks materials until nowPick, which counts picks already made, reaches 20. It skips four
	/// decorative types, selected panels, panels not active in the hierarchy and rank 1 or higher.
	/// An item is offered to the merge window and then to the break window; each that accepts it
	/// adds one to the count.
	/// </summary>
	public void MatSuggestSelect(int nowPick)
	{
		TELRELIN.Logger.Instance.Notice("MatSuggestSelect(" + nowPick + ")");
		foreach (var dip in m_ItemPanelList)
		{
			if (nowPick >= 20)
			{
				return;
			}
			
			var dbit = dip.m_DBItem;
			var itemData = dbit.ItemData;
			if (itemData == null)
			{
				TELRELIN.Logger.Instance.Warning("MatSuggestSelect _ITEM_#{0} not found.", dbit.ItemID);
				continue;
			}
			
			switch (itemData.type)
			{
				case TELRELIN.Game.ItemSystem.ItemType.Suit:
				case TELRELIN.Game.ItemSystem.ItemType.Head:
				case TELRELIN.Game.ItemSystem.ItemType.Face:
				case TELRELIN.Game.ItemSystem.ItemType.Back:
					continue;
			}

			if (dip.IsSelected)
			{
				continue;
			}

			if (!dip.gameObject.activeInHierarchy)
			{
				continue;
			}
			
			if (dbit.cRank >= 1 )
			{
				continue;			
			}
			
			TELRELIN.Game.Client.IItemMergeUI cubeWnd = BaseWnd.NowWndItemMerge;
			if (cubeWnd != null
				&& cubeWnd.IsProperMaterial(dbit)
				&& cubeWnd.OnBtnMaterialAdd(dbit)
				)
			{
				TELRELIN.Logger.Instance.Notice(" NowWndItemMerge.OnBtnMaterialAdd nowPick=" + nowPick);
				dip.IsSelected = true;
				++nowPick;
			}
			
			TELRELIN.Game.Client.IItemBreakUI breakWnd = BaseWnd.NowWndItemBreak;
			if (breakWnd != null
				&& breakWnd.IsProperMaterial(dbit)
				&& breakWnd.OnBtnMaterialAdd(dbit)
				)
			{
				TELRELIN.Logger.Instance.Notice(" NowWndItemBreak.OnBtnMaterialAdd nowPick=" + nowPick);
				dip.IsSelected = true;
				++nowPick;
			}
		}
	}
	
	/// <summary>
	/// Only panels shown by the current filter are considered, and the caller's predicate must also
	/// pass. For the break window the panel is marked and counted whenever IsProperMaterial and
	/// isProper pass, whatever OnBtnMaterialAdd returns.
	/// </summary>
	public void MatSuggestSelect(Func<TELRELIN.Game.Client.IItemPanel, bool> isProper, int nowPick)
	{
		IEnumerable<DataItemPanel> pans = m_ItemPanelList.Where(p => p.gameObject.activeSelf);
		foreach (var dip in pans)
		{
			if (nowPick >= 20)
			{
				return;
			}
			
			if (dip.IsSelected)
			{
				continue;
			}

			var dbit = dip.m_DBItem;

			TELRELIN.Game.Client.IItemMergeUI cubeWnd = BaseWnd.NowWndItemMerge;
			if (cubeWnd != null
				&& cubeWnd.IsProperMaterial(dbit)
				&& isProper(dip)
				&& cubeWnd.OnBtnMaterialAdd(dbit)
				)
			{
				dip.IsSelected = true;
				++nowPick;
			}

			TELRELIN.Game.Client.IItemBreakUI breakWnd = BaseWnd.NowWndItemBreak;
			if (breakWnd != null
				&& breakWnd.IsProperMaterial(dbit)
				&& isProper(dip))
			{
				breakWnd.OnBtnMaterialAdd(dbit);
				dip.IsSelected = true;
				++nowPick;
			}
		}
	}



	/// <summary>
	/// Returns equipment panels whose equip data, loaded for each item, has not reached the break
	/// limit. Panels with no item data are left out.
	/// </summary>
	private List<DataItemPanel> FilterByBreakEquipList()
	{
		List<DataItemPanel> ret = m_ItemPanelList.FindAll(x =>
		{
			DB_ITEM_DATA itm = x.m_DBItem;
			_ITEM_		 itd = itm.ItemData;
			if (itd == null)
			{
				return false;
			}
			if (!_ITEM_EquipExpansion.IsEquipment(itd))
			{
				return false;
			}
			return !DB_EQUIP_ITEM_DATA.Load(itm).IsBreakMax(itm);
		});
		return ret;
	}
	
	internal enum LIST_STATE : byte
	{
		INIT = 0 ,
		LOADING,
		READY,
	}
}
