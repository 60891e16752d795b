/*
 * Shows a guild's level, its experience within that level and a fill bar, all worked out from
 * total experience. It reads the player's own guild unless another guild record is passed in.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;

public class DataGuildExpPanel : MonoBehaviour
{
	// Setting
	public UILabel m_GuildLV;
	public UILabel m_GuildExp;
	public UISprite m_GuildExpBar;
	
	public void UpdateDisplay(DB_GUILD_DATA dbgd = null)
	{
		// 옹, 무연길드창 특별한 경우때문에
		// Pram으로 널이 아닐 경우 그걸쓴다.
		if(null == dbgd)
		{
			dbgd = PlayerParams.Instance.Guilds.m_Guild;
		}
		
		byte thisLevel = _EXP_.g_GuildExp.FindLevel(dbgd.lExp);
		
		long ThisLevelExp = _EXP_.g_GuildExp.GetExp(thisLevel);
		
		long NextLevelExp = _EXP_.g_GuildExp.GetExp((byte)(thisLevel + 1));
		
		// Progress is counted from the current level's threshold. With thresholds 100 and 250 and
		// lExp 175 this is 75, the label reads 75/150 and the bar fills to 0.5.
		long GuildExp = dbgd.lExp - ThisLevelExp;
		
		m_GuildLV.text = _STRING_.Format(4901, thisLevel);
		m_GuildExp.text = string.Empty + GuildExp + "/" + (NextLevelExp - ThisLevelExp);
		m_GuildExpBar.fillAmount = GuildExp/(float)(NextLevelExp - ThisLevelExp);
	}
}
