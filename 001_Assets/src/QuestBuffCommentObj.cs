/*
 * Fills one buff comment row: a job icon set through UtilityUI and a comment text.
 */
using UnityEngine;
using TELRELIN.Game.Client;

public class QuestBuffCommentObj : MonoBehaviour {
	
	public static QuestBuffCommentObj g_Instance;
	public UISprite JobIcon;
	public UILabel BuffComment;
	
	public void SetData(uint Job, string comment)
	{
		UtilityUI.SetJobIcon(JobIcon, Job, true);
		BuffComment.text = comment;
	}
}
