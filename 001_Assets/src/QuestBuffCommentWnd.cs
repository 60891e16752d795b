/*
 * Opens one buff comment window under the main panel's foreground and destroys any window already
 * open. It fills the grid with one row per job, pairing the two lists by index. ClickExit destroys
 * the current instance.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Game.Client;
using TELRELIN.GameData;

public class QuestBuffCommentWnd : BaseWnd {
	
	public static QuestBuffCommentWnd g_Instance;
	public UIGrid m_Grid;
	
	public static QuestBuffCommentWnd Create(List<uint> JobIconList, List<string> CommentList)
	{
		if(null != g_Instance)
			GameObject.Destroy(g_Instance.gameObject);
		
		uint [] Job = JobIconList.ToArray();
		string [] Comment = CommentList.ToArray();
		
		g_Instance = DataLoadManager.Instance.LoadUI<QuestBuffCommentWnd>("CalraRio/QuestWnd/QuestBuffCommentWnd", true);
		g_Instance.transform.parent = MainPanel.Instance.Foreground;
		g_Instance.transform.localPosition = new Vector3 (0f, 0f, 0f);
		// The loop runs to JobIconList's count, so CommentList needs at least that many entries.
		for(int i=0; i<JobIconList.Count; i++)
		{
			QuestBuffCommentObj obj = DataLoadManager.Instance.LoadUI<QuestBuffCommentObj>("CalraRio/QuestWnd/QuestBuffCommentObj", true);
			obj.transform.parent = g_Instance.m_Grid.transform;
			obj.name = "QuestBuffCommentObj(Clone)";
			obj.SetData(Job[i], Comment[i]);
			obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		}
		
		// Asks the grid to lay out the newly added rows.
		g_Instance.m_Grid.repositionNow = true;
		return g_Instance;
	}

	public void ClickExit()
	{
		GameObject.Destroy(g_Instance.gameObject);
	}
}
