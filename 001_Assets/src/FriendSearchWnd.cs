/*
 * Runs a friend search window with two tabs, name search and recommended players, and Start opens
 * the search tab. SearchFriend posts a name query and LoadData later fills the search grid from
 * the reply. The recommend tab fetches its list once on first open, and RefreshPage fills it. Both
 * grids are built by copying one row template. QuickUpdate removes rows for players who have
 * become target friends, then pulls the scroll panel back inside its bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class FriendSearchWnd : MonoBehaviour
{
	private const string TAB_L_SPT_UP		= "k0007";
	private const string TAB_L_SPT_DOWN		= "k0006";
	private const string TAB_R_SPT_UP		= "k0009";
	private const string TAB_R_SPT_DOWN		= "k0008";
	public static FriendSearchWnd g_Instance;
	
	public GameObject m_FriendListObj;
	
	public GameObject m_SearchArea;
	public UIInput m_SearchInput;
	public UIScrollBar m_SearchScroll;
	public UIGrid m_SearchGrid;
	public UISprite m_SearchButtonSprite;
	
	public GameObject m_RecommendArea;
	public UIScrollBar m_RecommendScroll;
	public UIGrid m_RecommendGrid;
	public UISprite m_RecommemdButtonSprite;
	
	private bool isInit = false;
	
	void Start()
	{
		ClickSearchBtn();
	}
	
	public void SearchFriend()
	{
		// The query is sent only when the input text is non-empty and its label is black.
		// Otherwise a message window is shown and nothing is posted.
		if(m_SearchInput.label.color != Color.black || string.IsNullOrEmpty(m_SearchInput.text))
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4466));
			return;
		}
		
		C2M_FriendNameSearch nCMD = new C2M_FriendNameSearch();
		nCMD.pInputName = m_SearchInput.text;
		nCMD.SearchType = 0;
		NetworkTask.PostPacket(nCMD);
	}
	
	public void LoadData(DB_CLIENT_DATA[] clients)
	{
		m_SearchGrid.transform.DestroyChildrenObjects();
		PlayerParams nParam = PlayerParams.Instance;
		// Rows are ordered by the absolute ordinal difference between each name and the typed
		// text, so an exact match (difference 0) comes first. Players already targeted, tracked or
		// blacklisted are skipped, and so is the local player.
		foreach(DB_CLIENT_DATA nData in clients.OrderBy(c=>Mathf.Abs(string.CompareOrdinal(c.name, m_SearchInput.text))))
		{
			FriendManager nManager = nParam.Friends;
			if(nManager.TargetFriendIDs.Contains(nData.login_id)
				|| nManager.TrackFriendIDs.Contains(nData.login_id)
				|| nManager.BlackListIDs.Contains(nData.login_id)
				|| nData.login_id == nParam.m_lLoginID)
			{
				continue;
			}
			FriendListObj nFriend = m_FriendListObj.Duplicate(false).GetComponent<FriendListObj>();
			nFriend.transform.parent = m_SearchGrid.transform;
			NGUITools.SetLayer(nFriend.gameObject, m_SearchGrid.gameObject.layer);
			nFriend.transform.localPosition = Vector3.zero;
			nFriend.SetData(nData);
			nFriend.gameObject.SetActive(true);
		}
		m_SearchGrid.repositionNow = true;
		m_SearchScroll.scrollValue = 0.0f;
		// When every result was filtered out or none came back, a message window is shown.
		if(m_SearchGrid.transform.childCount <= 0)
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(4468));
		}
	}
	
	public void ClickSearchBtn()
	{
		// Switching tabs swaps the two button sprites and toggles the areas. Clicking the tab that
		// is already open changes nothing.
		if(!m_SearchArea.gameObject.activeInHierarchy)
		{
			m_SearchButtonSprite.spriteName = TAB_R_SPT_DOWN;
			m_RecommemdButtonSprite.spriteName = TAB_L_SPT_UP;
			m_SearchArea.gameObject.SetActive(true);
			m_RecommendArea.gameObject.SetActive(false);
		}
	}
	
	public void ClickRecommendBtn()
	{
		if(!m_RecommendArea.gameObject.activeInHierarchy)
		{
			m_SearchButtonSprite.spriteName = TAB_R_SPT_UP;
			m_RecommemdButtonSprite.spriteName = TAB_L_SPT_DOWN;
			m_SearchArea.gameObject.SetActive(false);
			m_RecommendArea.gameObject.SetActive(true);
		}
		// The recommend list is requested only the first time the tab opens, and later refreshes
		// go through ClickRefreshPage.
		if(!isInit)
		{
			isInit = true;
			ClickRefreshPage();
		}
	}
	
	public void ClickRefreshPage()
	{
		NetworkTask.PostPacket(new C2M_RequestMate());
	}
	
	public void QuickUpdate()
	{
		PlayerParams nParam = PlayerParams.Instance;
		// Only the tab now shown is changed: rows whose login id is now among the target friends
		// are destroyed.
		if(m_SearchArea.gameObject.activeInHierarchy)
		{
			for(int i=0; i<m_SearchGrid.transform.childCount; i++)
			{
				FriendListObj nFriend = m_SearchGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
				if(nFriend != null && nParam.Friends.TargetFriendIDs.Contains(nFriend.m_ClientData.login_id))
				{
					Destroy(nFriend.gameObject);
				}
			}
			StartCoroutine(FixPosition(m_SearchGrid.transform.parent.gameObject.GetComponent<UIDraggablePanel>()));
			m_SearchGrid.repositionNow = true;
		}
		else if(m_RecommendArea.gameObject.activeInHierarchy)
		{
			for(int i=0; i<m_RecommendGrid.transform.childCount; i++)
			{
				FriendListObj nFriend = m_RecommendGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
				if(nFriend != null && nParam.Friends.TargetFriendIDs.Contains(nFriend.m_ClientData.login_id))
				{
					Destroy(nFriend.gameObject);
				}
			}
			StartCoroutine(FixPosition(m_RecommendGrid.transform.parent.gameObject.GetComponent<UIDraggablePanel>()));
			m_RecommendGrid.repositionNow = true;
		}
	}
        
    private IEnumerator FixPosition(UIDraggablePanel aDragPanel)
    {
		// Waits for two frame ends so the destroyed rows and the grid reposition have taken effect
		// before the panel is pulled back inside its bounds.
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        aDragPanel.RestrictWithinBounds(false);
    }
	
	public void RefreshPage(M2C_RequestMate recv)
	{
		// Unlike LoadData, the recommended list is shown without removing existing friends or the
		// local player.
		m_RecommendGrid.transform.DestroyChildrenObjects();
		foreach(DB_CLIENT_DATA nClientData in recv.ClientDatas)
		{
			FriendListObj nFriend = m_FriendListObj.Duplicate(false).GetComponent<FriendListObj>();
			nFriend.transform.parent = m_RecommendGrid.transform;
			NGUITools.SetLayer(nFriend.gameObject, m_RecommendGrid.gameObject.layer);
			nFriend.transform.localPosition = Vector3.zero;
			nFriend.SetData(nClientData);
			nFriend.gameObject.SetActive(true);
		}
		m_RecommendGrid.repositionNow = true;
		m_RecommendScroll.scrollValue = 0.0f;
	}
	
	public void CloseWnd()
	{
		Destroy(gameObject);
	}
	
	public static void Create()
	{
		// Loads the window under the foreground layer at its origin and keeps it in g_Instance.
		g_Instance = DataLoadManager.Instance.LoadUI<FriendSearchWnd>("CalraRio/FriendWnd/FriendSearchWnd", true);
    	g_Instance.transform.parent = MainPanel.Instance.Foreground;
    	g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
	}
}
