/*
 * Name label under a stage object, hidden for the local player; each LateUpdate places it at the
 * object's bottom and scales the text with camera zoom.
 */
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Data;

using UnityEngine;
using TELRELIN.Network.Protocols.Structure;

public class PlayerInfo : MonoBehaviour
{
	public UILabel m_NameText;
		
	protected StageObj m_Char;
	

	protected void Start()
	{
		m_Char = NGUITools.FindInParents<StageObj>(gameObject);
		if (m_Char is StageSelf)
			m_NameText.gameObject.SetActive(false);
		else
			m_NameText.gameObject.SetActive(true);
	}
	
	protected void LateUpdate()
	{
		if (m_Char != null)
		{
			Vector3 pos = m_Char.GetBottomUIPosition();
			transform.position = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0);
		
			// Thirty times the zoom factor: orthographic size 100 gives 30, and anything above
			// about 133 is held at 20.
			float scale = 30f * ( 2f - Cameras.Instance.CameraStage.orthographicSize / 100f);
			
			if(scale < 20f)
				scale = 20f;
			
			m_NameText.transform.localScale = new Vector3(scale, scale, m_NameText.transform.localScale.z);
		}
	}
}
