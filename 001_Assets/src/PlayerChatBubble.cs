/*
 * Chat balloon over a player. Create loads the prefab, sets the trimmed text and sizes a sliced
 * background around it; the balloon then follows the player given to SetSelf, scales with camera
 * zoom, and is destroyed when its fade animation ends.
 */
using TELRELIN;
using TELRELIN.Data;


using UnityEngine;

using TELRELIN.GameData;

public class PlayerChatBubble : MonoBehaviour
{
	public UILabel m_Message;
	public UISprite m_Background;

	private StagePlayer Self;

	//Animation の終わりにこの関数が自動的に呼び出される
	private void OnTweenAlphaEnd()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
		
	public static PlayerChatBubble Create(GameObject parent,string message)
	{
		PlayerChatBubble bubble = DataLoadManager.Instance.LoadComponent<PlayerChatBubble>("Stage/PlayerChatBubble");
		// A null message is shown as empty text.
		bubble.m_Message.text = (message ?? string.Empty).Trim();
		bubble.transform.parent = parent.transform;
		NGUITools.SetLayer(bubble.gameObject, Cameras.Instance.CameraStageUI.gameObject.layer);
		
		// The background is the text's scaled size plus 50 each way, so text of 200 by 30 gives a
		// 250 by 80 background.
		float width = bubble.m_Message.relativeSize.x * bubble.m_Message.transform.localScale.x + 50;
		float height = bubble.m_Message.relativeSize.y * bubble.m_Message.transform.localScale.y + 50;
		bubble.m_Background.type = UISprite.Type.Sliced;
		bubble.m_Background.transform.localScale = new Vector3(width, height);
		
		bubble.m_Background.transform.localPosition = new Vector3(0, 0, -20);
		bubble.m_Message.transform.localPosition = new Vector3(0, 10, -20);
		return bubble;
	}
	
	public void SetSelf(StagePlayer self)
	{
		Self = self;
	}
	
	protected void Update()
	{
		// SetSelf has to be called before the first Update, since Self is read here without a null
		// check.
		Vector3 pos = Self.GetTopUIPosition();
		transform.position = new Vector3(Mathf.Floor(pos.x), Mathf.Floor(pos.y), 0);

		// Same zoom rule as the monster panel: orthographic size 100 gives 1.0, and above 130 it
		// is held at 0.7.
		float scale = 2f - Cameras.Instance.CameraStage.orthographicSize / 100f;
		
		if (scale < 0.7f)
			scale = 0.7f;
		
		transform.localScale = new Vector3(scale, scale, m_Message.transform.localScale.z);
	}
}
