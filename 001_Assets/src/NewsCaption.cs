/*
 * Fills a news caption with the title, the start time as "yyyy/MM/dd HH:mm" and a row of tags. A
 * tag with id 253 is not drawn; its id becomes the return value, which stays 0 when none is
 * present. A tag with id 255 shows the new marker. Every other tag with a non-empty name is cloned
 * from the prefab into the table.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.Structure;

public class NewsCaption : MonoBehaviour {

    public NewsTag m_NewsTagPrefab = null;
    public UITable m_TableTag = null;
    public UILabel m_NewsTitle = null;
    public UILabel m_NewsTime = null;
    public GameObject m_TagNew = null;


    public byte SetData( DB_GOVERNMENT_DATA newsDB )
    {
        byte iNewsTagMainId = 0;

        m_NewsTitle.text = newsDB.title;
        m_NewsTime.text = newsDB.lStartTime.ToString("yyyy/MM/dd HH:mm");
        // The marker is hidden first, so only a 255 tag turns it on.
        m_TagNew.gameObject.SetActive(false);

        for (int i = 0; i < newsDB.NewsTags.Length; ++i)
		{
            if (newsDB.NewsTags[i].id == 253)
            {
                iNewsTagMainId = newsDB.NewsTags[i].id;
            }
            else if (newsDB.NewsTags[i].id == 255)
            {
                m_TagNew.gameObject.SetActive(true);
            }
            else
            {
        	    if ( string.Empty== newsDB.NewsTags[i].sName )
        		    continue;

                NewsTag tag = UnityEngineExtension.Duplicate<NewsTag>(m_NewsTagPrefab, false).GetComponent<NewsTag>();
                tag.transform.parent = m_TableTag.transform;
                tag.transform.localPosition = Vector3.zero;
                // Each clone is named after its tag's index, zero-padded to five digits, so index
                // 3 becomes "00003".
                tag.gameObject.name = i.ToString("00000");
                tag.SetData( newsDB.NewsTags[i] );
            }
        }

        return iNewsTagMainId;
	}
}
