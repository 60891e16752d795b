/*
 * One cell in the quest reward grid. It holds a report count, an item and an amount, draws the
 * item icon, and shows either a collected mark or its 1-based number. Start turns on the node,
 * takes the parent's layer, hooks a tap to OnBtnSetQuestReward and calls UpdateDisplay, so SetData
 * must come before Start. Tapping loads the reward for that report count into the QuestReward item
 * panel.
 */
using UnityEngine;

using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;




/// <summary>
/// A plain bundle of the three slot values, handed to SetData.
/// </summary>
public class RewardSlotParam {
    public uint ReportCount;
    public ItemRankData ItemArgs;
    public int Amount;
    public RewardSlotParam
    (
        uint reportCount ,
        ItemRankData itemArgs,
        int amount
        )
    {
        this.ReportCount = reportCount;
        this.ItemArgs = itemArgs;
        this.Amount = amount;
    }
}
public class RewardSlot :  IBaseUI<RewardSlot>
{
    public GameObject m_NodeUI;
    

    public GameObject m_NodeGet;
    public GameObject m_NodeNum;
    public UILabel m_Num;
    public bool m_FromPool;
    //=========--
    private uint m_ReportCount;
    private ItemRankData m_ItemArgs;
    private int m_Amount;
    private NodeItem m_NodeItem;
    private UIDragPanelContents m_DragPanelContent;

	public void SetData(uint reportCount,
        ItemRankData itemArgs,
        int amount )
     {
         var p = new RewardSlotParam(
                reportCount ,
                itemArgs,
                amount
            );
         SetData (p);
    }

    public void SetData(RewardSlotParam p)
    {
        this.m_ReportCount = p.ReportCount;
        this.m_ItemArgs = p.ItemArgs;
        this.m_Amount = p.Amount;
    }
    public void SetDragPanel(UIDraggablePanel dp)
    {
        // The component is added once and reused; later calls only retarget the draggable panel.
        if (m_DragPanelContent == null)
        {
            m_DragPanelContent = gameObject.GetOrAddComponent<UIDragPanelContents>();
        }
        if (m_DragPanelContent != null)
        {
            m_DragPanelContent.draggablePanel = dp;
        }
    }
    //=========--
    private void OnBtnSetQuestReward(GameObject go)
    {
        if (QuestReward.g_Instance == null)
        {
            return;
        }
        // Looks up this slot's reward in the table, falling back to QuestManager the same way
        // QuestReward.SetData does for entry 0.
        var  qRwd = TELRELIN.GameData._QUESTREWARD_.GetReward( 
                        QuestReward.g_Instance.QuestData.id, m_ReportCount);
        if (qRwd == null)
        {
            qRwd = TELRELIN.Data.PlayerParams.Instance.QuestManager.GetQuestReward(
                QuestReward.g_Instance.QuestData, (int)m_ReportCount,true );
        }


        QuestReward.g_Instance.RewardItems.UpdateRwdList( qRwd , (int)m_ReportCount );
    }
    public void ShowStyleAs( bool isGet)
    {
        if( isGet ){
            m_NodeGet.SetActive( true );
            m_NodeNum.SetActive( false );
        }else{
            m_NodeGet.SetActive( false );
            m_NodeNum.SetActive( true );

            // The number shown is 1-based: report count 0 shows 1.
            m_Num.text = (this.m_ReportCount + 1).ToString();
        }
    }
    public void UpdateDisplay()
    {
        // IsRewardGet also registers this slot as current when its count matches, and
        // DelayShowStamp later reads that slot.
        ShowStyleAs( QuestReward.IsRewardGet( m_ReportCount , this ) );

        DB_ITEM_DATA item;
        var rank = m_ItemArgs.Rank;
        item = DB_ITEM_DATA.CreateItem(m_ItemArgs.ItemID, 0, rank);
        item.nCount = m_Amount;
        NodeItemInitParams param = new NodeItemInitParams();
        param.m_Anchor = m_NodeUI.gameObject;
        // The previous NodeItem is passed in and the returned one is kept, so repeated calls hand
        // Refresh the same icon.
        param.m_NodeItem = m_NodeItem;
        param.m_eqpItem = item;
        param.DisParam.showItemLV = true;
        param.DisParam.showItemEquipped = false;
        param.DisParam.m_size = 80;
        m_NodeItem = NodeItem.Refresh(param, true);
    }
    //=========--
    void Start()
    {
        m_NodeUI.SetActive(true);
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
        m_DragPanelContent = gameObject.GetOrAddComponent<UIDragPanelContents>();
        UIEventDispatcher.Get(gameObject).onTap += OnBtnSetQuestReward;

        UpdateDisplay();        // 遅延させた方がエレガントだが ..
    }
}
