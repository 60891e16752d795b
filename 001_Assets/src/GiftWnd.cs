/*
 * Lists the player's unexpired, uncollected awards in pages of 20 and sends a collect request for
 * either the picked awards or all of them. Create replaces any open window, stores it in the
 * static g_Instance that the tiles use, and asks the server for gift data. ReloadData filters,
 * sorts and pages the award list, and UpdatePage rebuilds the current page's tiles from a
 * prototype. UpdateBlocker refreshes the tile blockers and counters from m_PickedList. A collect
 * request sets WaitingResponse so only one is pending at a time, and HandleM2C_CollectAward
 * reloads the list and clears the flag.
 */
using System.Linq;
using UnityEngine;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;

public class GiftWnd : BaseWnd
{
	/// <summary>
	/// Cap for the gift counter label; at or above it the total shows as 200+.
	/// </summary>
	private const int GIFT_MAX = 200;
	private const int Obj_Per_Page = 20;
	public static GiftWnd g_Instance;
	/// <summary>
	/// Awards the player selected, keyed by UniqID; tiles add and remove entries, and the
	/// SortedList keeps keys in ascending order for the request.
	/// </summary>
	public readonly SortedList<long, DB_ACTIVITYAWARD_DATA> m_PickedList = new SortedList<long, DB_ACTIVITYAWARD_DATA>();

	public UITable m_Table;
	public UIScrollBar m_ScrollBar;
	public UILabel m_GiftCounter;
	public UILabel m_StorageCounter;
	public UILabel m_PageNum;
	public GameObject m_GiftObjProto;
	public GameObject m_LeftArrow;
	public GameObject m_RightArrow;

	private int m_Index;
	private int m_MaxPage;
	/// <summary>
	/// Holds back a second collect request until HandleM2C_CollectAward runs.
	/// </summary>
	bool WaitingResponse = false;

	List<DB_ACTIVITYAWARD_DATA> SortedAwards;

	public void HandleM2C_CollectAward()
	{
		ReloadData();
		WaitingResponse = false;
	}

	public static List<DB_ACTIVITYAWARD_DATA> SortGiftList( List<DB_ACTIVITYAWARD_DATA> list )
	{
		// Earliest expiry comes first, with start time, item and UniqID as tie-breakers so the
		// order stays the same between reloads.
		return list.OrderBy(x => x.ExpireTime)
			.ThenBy(x => x.StartTime)
				.ThenBy(x => x.Item)
				.ThenBy(x => x.UniqID)
				.ToList();
	}

	public void ReloadData()
	{
		// Selections are dropped because the award list may have changed.
		m_PickedList.Clear();
		SortedAwards = SortGiftList( PlayerParams.Instance.Activitys.m_ActivityAwardList );
		SortedAwards.RemoveAll(a => a.ExpireTime < PlayerParams.ServerTime || PlayerParams.Instance.Activitys.m_ActivityLogList.ContainsKey(a.UniqID));
		int GiftCount = SortedAwards.Count;
		// Page count rounds up: 45 awards give 3 pages, 40 give 2 and 0 give 0.
		if( GiftCount % Obj_Per_Page == 0 )
		{
			m_MaxPage = GiftCount / Obj_Per_Page;
		}
		else
		{
			m_MaxPage = GiftCount / Obj_Per_Page + 1;
		}
		// Keeps the current page in range after the list shrank; with 0 pages the index first
		// becomes -1 and the next check sets it to 0.
		if( m_Index >= m_MaxPage )
		{
			m_Index = m_MaxPage - 1;
		}
		if( m_Index < 0 )
		{
			m_Index = 0;
		}
		UpdatePage();
	}

	void UpdatePage()
	{
		// The page's old tiles are destroyed before its new ones are built.
		GiftObj[] ChildObjs = m_Table.GetComponentsInChildren<GiftObj>();
		foreach( var it in ChildObjs )
		{
			Destroy(it.gameObject);
		}
		var pp = PlayerParams.Instance;
		var remove_list = new List<DB_ACTIVITYAWARD_DATA>();
		for( int i = m_Index * Obj_Per_Page; i < (m_Index * Obj_Per_Page + Obj_Per_Page) && i < SortedAwards.Count; ++i )
		{
			// Awards can expire or be collected while the window is open, so each one is checked
			// again and skipped here.
			if(SortedAwards[i].ExpireTime < PlayerParams.ServerTime || pp.Activitys.m_ActivityLogList.ContainsKey(SortedAwards[i].UniqID))
			{
				remove_list.Add(SortedAwards[i]);
				continue;
			}
			GameObject NewGiftObj = UnityEngineExtension.Duplicate( m_GiftObjProto,false);
			GiftObj gObj = NewGiftObj.GetComponent<GiftObj>();
			gObj.transform.parent = m_Table.transform;
			gObj.transform.localPosition = Vector3.zero;
			gObj.SetData( SortedAwards[i] );
			// Zero-padded list index, so tile names sort as text in the same order as the list.
			gObj.name = i.ToString( "00000000" );
			gObj.gameObject.SetActive( true );
		}

		// Removal waits until after the loop because the loop indexes into SortedAwards.
		foreach( var it in remove_list )
		{
			SortedAwards.Remove(it);
		}

		{
			int OwnerItems = pp.Items.BagItems.Count();
			uint MaxSlots = pp.Items.GetBagItemSlotLimit();
			m_StorageCounter.text = OwnerItems + "/" + MaxSlots;
			// Red when the bag has no free slot.
			m_StorageCounter.color = OwnerItems >= MaxSlots ? Color.red : Color.white;
		}
		m_Table.repositionNow = true;
		m_ScrollBar.scrollValue = 0f;
		// With no pages the label reads 0/0 instead of 1/0.
		m_PageNum.text = m_MaxPage > 0 ? (m_Index + 1) + "/" + m_MaxPage : "0/0";
		m_LeftArrow.SetActive( m_Index > 0 );
		m_RightArrow.SetActive( m_Index < ( m_MaxPage - 1 ) );
		UpdateBlocker();
	}

	public void UpdateBlocker()
	{
		PlayerParams pp = PlayerParams.Instance;
		int PickedItems = m_PickedList.Values.Count( p => p.Item != 0 );
		int OwnerItems = pp.Items.BagItems.Count();
		uint MaxSlots = pp.Items.GetBagItemSlotLimit();
		bool isFull = PickedItems + OwnerItems >= MaxSlots;
		for (int i = 0; i < m_Table.transform.childCount; ++i)
		{
			var obj = m_Table.transform.GetChild(i).GetComponent<GiftObj>();
			// Only unselected item tiles are blocked, and only when bag items plus selected item
			// awards fill every slot.
			obj.m_Blocker.SetActive(!obj.m_Pointer.activeInHierarchy && isFull && obj.isItem);
		}
		int GiftCount = pp.Activitys.m_ActivityAwardList.Count;
		// The total counts the full award list, not the filtered one.
		m_GiftCounter.text = m_PickedList.Count + "/" + ( GiftCount >= GIFT_MAX ? "" + GIFT_MAX + "+" : GiftCount.ToString() );
	}

	public void ClickCloseButton()
	{
		OnClickExit();
	}

	public void ClickBackButton()
	{
		BackToPreWnd();
	}

	public void AddPage()
	{
		if( m_Index < ( m_MaxPage - 1 ) )
		{
			m_Index++;
		}
		UpdatePage();
	}

	public void SubPage()
	{
		if( m_Index > 0 )
		{
			m_Index--;
		}
		UpdatePage();
	}

	public void CollectAllGift()
	{
		PlayerParams pp = PlayerParams.Instance;
		// With no awards at all a message window opens and nothing is sent.
		if( pp.Activitys.m_ActivityAwardList.Count <= 0 )
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString( (int)1011u ) ,_STRING_.GetString(3141),null,null,"CalraRio/Common/CommonAskWnd");
			return;
		}
		int OwnerItems = pp.Items.BagItems.Count();
		uint MaxSlots = pp.Items.GetBagItemSlotLimit();
		// Only the bag itself is checked here, since this request uses no selection.
		bool isFull = OwnerItems >= MaxSlots;
		if( isFull )
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString( (int)1011u ) ,_STRING_.GetString(3139),null,null,"CalraRio/Common/CommonAskWnd");
			return;
		}
		if ( !WaitingResponse )
		{ 
			WaitingResponse = true;
			// Sent without award IDs, unlike the request built by CollectSelectGift.
			var send = new C2M_CollectAward();
			NetworkTask.PostPacket( send );
		}
	}
	public void CollectSelectGift()
	{
		if( m_PickedList.Count <= 0 )
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString( (int)1011u ) ,_STRING_.GetString(3140),null,null,"CalraRio/Common/CommonAskWnd");
			return;
		}
		if ( WaitingResponse )
		{
			return ;
		}
		
		WaitingResponse = true;
		// IDs and types go into two parallel arrays filled in the same pass, so index i of each
		// refers to the same award.
		List<long> ReqIDList = new List<long>();
		List<byte> ReqTypeList = new List<byte>();
		foreach( var it in m_PickedList )
		{
			ReqIDList.Add( it.Key );
			ReqTypeList.Add( it.Value.Type );
		}
		var send = new C2M_CollectAward();
		send.AwardID = ReqIDList.ToArray();
		send.cType = ReqTypeList.ToArray ();
		NetworkTask.PostPacket( send );
	}

	public override void Resume ()
	{
		base.Resume ();
		// Builds a fresh window, which destroys this one through g_Instance.
		Create( true );
	}

	public static void Create( bool isResume = false )
	{
		// Only one window exists at a time; the old one is destroyed before the new one is loaded.
		if( g_Instance != null ) { Destroy( g_Instance.gameObject ); }
		g_Instance = DataLoadManager.Instance.LoadUI<GiftWnd>("CalraRio/MainScreen/GiftWnd", true);
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.gameObject.transform.localPosition = new Vector3( 0f, 0f, 0f );
		g_Instance.ChangeNowWnd( isResume );
		var send = new C2M_GetGift();
		send.ReloadDB = false;
		// Asks for the first page of gift data without a database reload.
		send.PageNo = 0;
		NetworkTask.PostPacket( send );
	}
}
