/*
 * Fills a guild list window through the DataAnyList base. Awake turns on partial building and
 * gives the base a row factory, and SetGuildList decides whether to redraw or ask the server
 * again. Each row is a copy of a template panel filled from the player's guild list. In join mode
 * an empty list is requested again up to three times, with the count kept in a static field that
 * Awake and every redraw reset to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;

public class DataGuildList : DataAnyList
{
	// Common Panels-----
	public GameObject m_GuildListObj;
	//------------------
	
	public const uint RETRY_MAX = 3;

	// static 이므로 usepool 인 경우 계속 NULL 아님
	public static uint g_RetryCount = 0;
	
	void Awake()
	{
		g_RetryCount = 0;
		
		isPartialMake = true;
		
		onCreateOneRow = CallBackCreateGuildOneRow;
	}

	void UpdateGuildListDisplay()
	{
		Logger.Instance.Debug(" -- -- -- UpdateGuildListDisplay.rt = " + Time.realtimeSinceStartup);
		
		// 일단 검색이 성공할 것 같으니 기존캐시를 포기하지 않는 선에서 캐시가 초기화 된다.
		g_RetryCount = 0;
		
		UpdateListDisplay();
	}
	
	public void SetGuildList()
	{
		Logger.Instance.Debug(" -- -- -- SetGuildList.rt = " + Time.realtimeSinceStartup);

		// Only the two creation states are handled, and in any other state the call does nothing.
		switch(GuildListWnd.g_NowState)
		{
		case GuildListWnd.STATE.CREATION_SEEKLIST:
			if (0 == PlayerParams.Instance.Guilds.m_GuildList.Count)
			{
				Logger.Instance.Debug(" 0==gList, search get nothing ");
				// 만약 검색목록이면 그냥 없다 라고 출력해준다. 아마 적어도 이미 서링이 된 이상
				UpdateGuildListDisplay();
			}
			else
			{
				UpdateGuildListDisplay();
			}
			break;
		case GuildListWnd.STATE.CREATION_JOIN:
			if (0 == PlayerParams.Instance.Guilds.m_GuildList.Count)
			{
				// The first three empty replies each resend the cached search, raising the count
				// to 1, 2 and 3. The fourth empty reply fails this test and draws the empty list
				// instead.
				if(RETRY_MAX > g_RetryCount)
				{
					g_RetryCount++;
					C2M_GuildSearch nCMD = new C2M_GuildSearch();
					NetworkTask.PostPacketCached(nCMD, ProtocolID.M2C_GuildSearch);
				}
				else
				{
					Logger.Instance.Debug(" 0==gList, default get nothing ");
					// 그리고 기본값도 올 가능성이 없지만 마찬가지로 메시지를 출력해준다.
					UpdateGuildListDisplay();
				}
			}
			else
			{
				UpdateGuildListDisplay();
			}
			break;
		}
	}
		
	public GameObject CallBackCreateGuildOneRow(int idx)
	{
		NodeGuildPanel panel = m_GuildListObj.gameObject.Duplicate(false).GetComponent<NodeGuildPanel>();
		
		// An index past the guild count still yields a row, filled from null.
		if( idx < PlayerParams.Instance.Guilds.m_GuildList.Count )
		{
			panel.SetData(PlayerParams.Instance.Guilds.m_GuildList.Values[idx]);
		}
		else
		{
			panel.SetData(null);
		}
		
		return panel.gameObject;
	}
	
	public void CallBackOpenFilterWnd(GameObject obj)
	{
	}

	public void CallBackOpenSortWnd(GameObject obj)
	{
	}

	public void CallBackSortOrderSwarp(GameObject obj)
	{
	}
	
	public void SortByXXXX(ItemWndFilterBtn fbt = null)
	{
	}

	public void CloseFilterArea()
	{
	}

	public override int AnyListCount() 
	{
		return PlayerParams.Instance.Guilds.m_GuildList.Count;
	}

	public void CallRearrangePositon(GameObject go)
	{
	}

	IEnumerator RearrangePositon()
	{
		yield return null;
	}

}
