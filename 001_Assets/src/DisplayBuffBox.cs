/*
 * Shows one buff slot with its icon, and hides the slot once the server clock reaches the expiry
 * tick count given to SetInfo.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using UnityEngine;

/// <summary>
/// 一格buff狀態: 顯示buff圖示, 到期 (伺服器時間) 時關閉此格.
/// </summary>
public class DisplayBuffBox : MonoBehaviour
{
	public uint m_BuffGroup;
	public UISprite m_Icon;

	protected long m_Expire;

	public void SetInfo(_BUFF_ buff, long expire)
	{
		m_BuffGroup = buff.uGroup;
		m_Expire = expire;
		gameObject.SetActive(true);

		if (m_Icon == null)
		{
			m_Icon = GetComponentInChildren<UISprite>();
		}
		if (m_Icon != null)
		{
			m_Icon.spriteName = buff.pSprite;
		}
	}

	void Update()
	{
		// The expiry is compared in DateTime ticks on the server clock.
		if (PlayerParams.ServerTime.Ticks >= m_Expire)
		{
			gameObject.SetActive(false);
		}
	}
}
