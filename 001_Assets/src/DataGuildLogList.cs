/*
 * Lists guild log entries newest first through the DataAnyList base, copying a template panel for
 * each row. SetGuildLogList skips the redraw entirely while there are no logs.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;

public class DataGuildLogList : DataAnyList
{
	// Common Panels-----
	public GameObject m_GuildLogPanel;
	//------------------
	
	private static GuildManager Manager
	{
		get { return PlayerParams.Instance.Guilds; }
	}
	
	void Awake()
	{
		onCreateOneRow = CallBackCreateGuildLogOneRow;
	}
	
	public void SetGuildLogList()
	{
		if(0 == Manager.m_GuildLogs.Count)
		{
			return;
		}
		
		UpdateListDisplay();
	}
	
	public GameObject CallBackCreateGuildLogOneRow(int idx)
	{
		DB_GUILD_LOG dgd = null;
		if( idx < Manager.m_GuildLogs.Count)
		{
			// Rows run in reverse stored order: with 5 logs, row 0 reads index 4 and row 4 reads
			// index 0.
			int invIdx = Manager.m_GuildLogs.Count-idx-1;
			dgd = Manager.m_GuildLogs.Values[invIdx];
		}
		
		// 이것이 없을 경우 맨 하단 버튼 포지션이 비정상적으로 늘어난다.
		if(null == dgd)
		{
			return null;
		}
		
		GuildLogPanel panel = m_GuildLogPanel.gameObject.Duplicate(false).GetComponent<GuildLogPanel>();
		// A panel that refuses its data yields no row.
		if(panel.SetData(dgd))
		{
			return panel.gameObject;
		}
		return null;
	}
	
	public void CallBackSortOrderRevert(GameObject obj)
	{
	}
	
	public override int AnyListCount()
	{
		return Manager.m_GuildLogs.Count;
	}
}
