/*
 * A panel that lists every item of one quest reward as NodeItem icons in a grid, under a caption.
 * SetData attaches the panel to an anchor and stores the reward. Start draws it, and later
 * UpdateRwdList calls from QuestReward or a tapped RewardSlot clear the grid and rebuild it.
 */
#define DEBUG_MODE
using UnityEngine;

using TELRELIN.Game;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;

public class QuestRewardItems:
    MonoBehaviour
{
    public UILabel m_Caption;
    public UIGrid m_GridRwdItems;
    private _QUESTREWARD_ m_QuestReward;
    public void SetData(_QUESTREWARD_ qRwd,GameObject anchor)
    {
        transform.parent = anchor.transform;
        transform.position = anchor.transform.position;
        m_QuestReward = qRwd;
    }
    public void UpdateRwdList( _QUESTREWARD_ qRwd = null , int reportCount = -1)
    {
        // -1 selects caption string 4703; any other value formats string 4741 with the 1-based
        // count, so report count 2 shows 3.
        m_Caption.text = ( reportCount == -1 ) ? _STRING_.GetString(4703) :
                            string.Format( _STRING_.GetString(4741), reportCount + 1 );

        // A null argument keeps the stored reward, so Start redraws the one from SetData.
        if( qRwd != null ){
            m_QuestReward = qRwd;
        }
        // Destroy is deferred, so childCount stays fixed during this forward loop.
        for (int i = 0; i < m_GridRwdItems.transform.childCount; i++) {
            Destroy(m_GridRwdItems.transform.GetChild(i).gameObject);
        }
        if( m_QuestReward == null ){
            return;
        }

        NodeItemInitParams param = new NodeItemInitParams();
        int j = 0;
        DB_ITEM_DATA item;
        // Each entry keys item id and rank to an amount; one icon of size 80 is built per entry.
        foreach (var rwdItem in m_QuestReward.GetItemsIncludeOld() ) {  //  id.rank.amount
            byte rank  = (byte)rwdItem.Key.Rank;
            item = DB_ITEM_DATA.CreateItem(rwdItem.Key.ItemID, 0, (TELRELIN.Game.ItemSystem.ItemRank)rank);
            item.nCount = rwdItem.Value;
            param.m_Anchor = m_GridRwdItems.gameObject;
            param.m_NodeItem = null;
            param.m_eqpItem = item;
            param.DisParam.showItemLV = true;
            param.DisParam.showItemEquipped = false;
            param.DisParam.m_size = 80;
            NodeItem.Refresh(param, false);
            if (param.m_NodeItem != null)
            {
                param.m_NodeItem.gameObject.name = j.ToString("0000");
            }
            j++;
        }

        m_GridRwdItems.repositionNow = true;
    }
    public int Count
    {
        get
        {
            return m_GridRwdItems.gameObject.transform.childCount;
        }
    }
    //=========--
    void Start()
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);      //  最後は、これ必須!!
        UpdateRwdList( m_QuestReward, -1 );
    }
}
