/*
 * Shows a news tag name on a picture sprite that is stretched to the text length. The picture is
 * picked from PIC by the tag's cPic.
 */
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;
using TELRELIN;

public class NewsTag : MonoBehaviour
{
    public UILabel m_TagName;
    public UISprite m_TagPic;

    public static readonly string[] PIC = new string[]
    {
        "Button0021",
        "Button0022",
        "Button0023",
        "Button0024",
        "Button0025",
    };

    public void SetData(DB_NEWS_TAG_DATA tagData)
    {
        if (null == tagData)
        {
            return;
        }

        m_TagName.text = tagData.sName;

        // When cPic is out of range, the sprite keeps its previous name and a warning is logged.
        if (tagData.cPic < PIC.Length)
        {
            m_TagPic.spriteName = PIC[tagData.cPic];
        }
        else
        {
            Debug.LogWarning("tagData.cPic >= PIC.Length: " + new { tagData.cPic, PIC.Length }, this);
        }

        // The width is 24 per character plus 12, so five characters give 132; the height is kept.
        float x = m_TagName.text.Length * 24 + 12;

        var y = m_TagPic.transform.localScale.y;

        m_TagPic.gameObject.transform.localScale = new Vector3(x, y, 1);

        Logger.Instance.Debug("m_TagName.lineWidth=" + m_TagName.lineWidth);
    }
}
