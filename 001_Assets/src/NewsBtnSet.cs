/*
 * Fills one news entry from a government data record, setting its picture, a month/day
 * start-to-end date range, the content text and a new-marker. It also keeps the record's URL so
 * ShowMessage can pass it to m_NewsControl.NewsTouch.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network;

public class NewsBtnSet : MonoBehaviour {
	public UISprite m_Picture;
	public UILabel m_Date;
	public UILabel m_Content;
	public GameObject m_NewIcon;
	public NewsControl m_NewsControl;
	
	private string m_Url = string.Empty;
	
	public void SetData(TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA data)
	{
		m_Url = data.pUrl;
		m_Content.text = data.content;
		m_Date.text = _STRING_.Format(501u, data.lStartTime.Month.ToString("00"), data.lStartTime.Day.ToString("00"), data.lEndTime.Month.ToString("00"), data.lEndTime.Day.ToString("00"));

		var atlas = DataLoadManager.Instance.LoadAtlas("Data/government/government");
		m_Picture.atlas = atlas;
		var sprite_name = data.uPic.ToString();
		// If the atlas has no sprite named after uPic, sprite "1" is shown instead.
		m_Picture.spriteName = (atlas.GetSprite(sprite_name) == null) ? "1" : sprite_name;
		
		// The marker shows only for ids above the player's stored m_lgovernment value.
		m_NewIcon.SetActive(data.id > TELRELIN.Data.PlayerParams.Instance.m_lgovernment);
		
	}
	
	private void ShowMessage()
	{
		if((m_NewsControl != null) && (m_Url != string.Empty))
		{
	        m_NewsControl.NewsTouch(m_Url);
		}
	}
}
