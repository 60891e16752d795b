/*
 * A singleton window that shows a quest's reward track: a grid of reward slots, plus a loaded
 * QuestRewardItems panel that lists the items of one reward. Create destroys any earlier instance
 * and loads the prefab under the foreground panel. SetData must then run before Start, because
 * Start builds the slot grid from m_AllQuestRewards and refreshes m_RwdItems. The static
 * RewardCount and IsRewardGet let slots query the current instance. IsRewardGet also records the
 * slot that matches the current report count, so REPORT style can stamp that slot after a delay.
 */
#define DEBUG_MODE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TELRELIN.Game;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;


public class QuestReward
    : BaseWnd
{
    public const int GRID_SIZE_Y = 4;
    public const int GRID_SIZE_X = 6;
    /// <summary>
    /// The most recently created window; the static helpers read it, and Create replaces it.
    /// </summary>
    public static QuestReward g_Instance;
    //=========--
    public enum STYLE : byte {
        CATCH = 0,
        REPORT,
    }
    public STYLE m_Style { get; private set; }
    //=========--
    public GameObject m_BtnClose;
    public GameObject m_AnchorRwdItems;
    public UIGrid m_GridRwdSlot;
    public DataRewardSlotList m_DataRwdSlotList;
    //=========--
    private QuestRewardItems m_RwdItems;
    private TELRELIN.GameData._QUEST_ m_QuestData;
    public QuestRewardItems RewardItems {
        get { return m_RwdItems; }
    }
    public TELRELIN.GameData._QUEST_ QuestData {
        get { return m_QuestData; }
    }

    public TELRELIN.GameData._QUESTREWARD_ m_NowQstRwd { get; private set; }
    public RewardSlot m_NowRwdSlot { get; private set; }
    public List< TELRELIN.GameData._QUESTREWARD_ > m_AllQuestRewards;


    /// <summary>
    /// CATCH counts the loaded reward entries and REPORT always gives 24, which equals GRID_SIZE_X
    /// * GRID_SIZE_Y (6 * 4). With no instance the count is 0.
    /// </summary>
    public static int RewardCount()
    {
        int cnt = 0;
        if( g_Instance != null )
        {
            if( g_Instance.m_Style == STYLE.CATCH )
            {
                cnt = g_Instance.m_AllQuestRewards.Count;
            }else if( g_Instance.m_Style == STYLE.REPORT )
            {
                cnt = 24;
            }
        }
        return cnt;
    }
    /// <summary>
    /// Returns true when every reward is collected (m_NowQstRwd is null) or when the slot's count
    /// is below the current reward's ReportCount. When the counts are equal, it stores the given
    /// slot as current and returns false. Example: with current ReportCount 3, slot 2 gives true,
    /// slot 3 gives false and is stored, and slot 4 gives false.
    /// </summary>
    public static bool IsRewardGet( uint reportCount, RewardSlot rs = null) {
        //  全て回収済みの場合
        if( g_Instance.m_NowQstRwd == null )
            return true;

        if( g_Instance != null ){
            if( reportCount < g_Instance.m_NowQstRwd.ReportCount ){
                return true;
            }else if( reportCount == g_Instance.m_NowQstRwd.ReportCount ){
                if( rs != null ){
                    g_Instance.m_NowRwdSlot = rs;
                }
                return false;
            }else{
                return false;
            }
        }else{
            return false;        //<- あり得ないかな..
        }
    }
    //=========--
    public static QuestReward Create()
    {
        // Only one window exists at a time, so the old one is destroyed before the new one loads.
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<QuestReward> ("CalraRio/QuestWnd/QuestReward");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        return g_Instance;
    }
    public void SetData(TELRELIN.GameData._QUEST_ qd, STYLE style) 
    {
        TELRELIN.Logger.Instance.Notice("QstRwd SetData");
        m_Style = style;

        m_QuestData = qd;
        var p = TELRELIN.Data.PlayerParams.Instance;

        // Report-count quests take every reward entry for the quest id. Other quests take only
        // entry 0, from the table or else from QuestManager, and drop it when it has no items.
        if( m_QuestData.isReportCount ){
            m_AllQuestRewards = TELRELIN.GameData._QUESTREWARD_.GetRewards( m_QuestData.id );

        }else{
            m_AllQuestRewards = new List< TELRELIN.GameData._QUESTREWARD_ >();
            var readData = TELRELIN.GameData._QUESTREWARD_.GetReward( m_QuestData.id , 0 );
            if( readData == null )
                readData = p.QuestManager.GetQuestReward( m_QuestData, 0, true );

            if( readData != null && readData.GetItems().Count != 0 )
                m_AllQuestRewards.Add(  readData );
        }

        m_RwdItems = DataLoadManager.Instance.LoadUI<QuestRewardItems>("CalraRio/QuestWnd/QuestRewardItems");
        if (m_RwdItems != null)
        {
            //  m_NowQstRwd への値の設定も必要 ..
            TELRELIN.Logger.Instance.Notice(" QstRwd.SetData  if(m_RwdItems != null)  ");
            // This reward both fills the item panel and is the value IsRewardGet compares slot
            // counts against.
            m_NowQstRwd = p.QuestManager.GetQuestReward( QuestData , -1 , false );
            m_RwdItems.SetData( m_NowQstRwd, m_AnchorRwdItems);
        }
    }

    /// <summary>
    /// Reuses the list component when one is assigned; otherwise it rebuilds the grid in a
    /// coroutine.
    /// </summary>
    public void SetRewardSlotPortal() {
        if( m_DataRwdSlotList != null ){
            m_DataRwdSlotList.UpdateListDisplay();
        }else{
            StartCoroutine( SetRewardSlot() );
        }
    }
    public IEnumerator SetRewardSlot()
    {
        // The loading overlay has effectively no time limit and stays until DestroyNowLoading at
        // the end.
        NowLoading.CreateNowLoading(float.MaxValue, null);


        // Walks from the last child to the first, one per frame, so indices stay valid as each
        // destroyed child is removed.
        for (int i = m_GridRwdSlot.transform.childCount - 1; i >= 0; i--) {
            var cgo = m_GridRwdSlot.transform.GetChild(i).gameObject;
            TELRELIN.Logger.Instance.Notice(" QstRwd SetRewardSlot DelChild name="+cgo.name );
            Destroy(cgo);
            yield return null;
        }

        var allqRwd = this.m_AllQuestRewards;

        TELRELIN.Logger.Instance.Debug(" QstRwds  allqRwd.C=" + allqRwd.Count );


        // j numbers the created slots from 0. It becomes both the object name (0000, 0001, ...)
        // and the slot's report count.
        uint j = 0;
        foreach (var qRwd in allqRwd) {

            var rwdItems  = qRwd.GetItems();

            var rwdSlot = DataLoadManager.Instance.LoadUI<RewardSlot>("CalraRio/QuestWnd/RewardSlot");
            if (rwdSlot != null)
            {
                rwdSlot.gameObject.name = j.ToString("0000");
                rwdSlot.transform.parent = m_GridRwdSlot.transform;
                rwdSlot.transform.position = new Vector3(0f, 0f, -10f);

                //  左のステージだけ Dictionary なので、余計な見栄えは要らない..
                if( 0 < rwdItems.Count ){
                    rwdSlot.SetData( j,
                        rwdItems.Keys.FirstOrDefault(),
                        rwdItems.Values.FirstOrDefault()
                        );
                }else{
                    var fake = new ItemRankData(0,TELRELIN.Game.ItemSystem.ItemRank.N);
                    rwdSlot.SetData( j, fake ,1 );
                }

                // Hidden here; RewardSlot.Start turns it back on when the slot starts.
                rwdSlot.m_NodeUI.SetActive( false );
                j++;
            }
            // Stops once 201 slots have been created.
            if (200 < j)
            {
                break;
            }
            yield return null;
        }
        // The grid repositions once, after all slots exist.
        m_GridRwdSlot.repositionNow = true;
        NowLoading.DestroyNowLoading();
        yield break;
    }

    public void UpdateDisplay()
    {
        m_RwdItems.UpdateRwdList();
    }
    /// <summary>
    /// After 1.2 s it spawns the stamp on the current slot, then 0.3 s later switches that slot to
    /// its collected look.
    /// </summary>
    public IEnumerator DelayShowStamp()
    {
        yield return new WaitForSeconds(1.2f );
        TestStampEffect();
        yield return new WaitForSeconds(0.3f);
        if( m_NowRwdSlot != null )
            m_NowRwdSlot.ShowStyleAs(true);
        yield break;
    }
    public void TestStampEffect()
    {
        if( m_NowRwdSlot == null )
            return;

        // The stamp is parented to the slot, offset -50 on z from it, and given the slot's layer.
        GameObject localObj = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_stamp01");
        localObj.gameObject.SetActive(true);
        localObj.transform.parent = m_NowRwdSlot.gameObject.transform;
        localObj.transform.position = m_NowRwdSlot.gameObject.transform.position + new Vector3( 0, 0, -50 );
        NGUITools.SetLayer(localObj.gameObject, m_NowRwdSlot.gameObject.layer);
    }
    //=========--
    public void OnBtnExit(GameObject go)
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// The slot grid is set up before the item list refreshes. Only REPORT windows start the stamp,
    /// which needs m_NowRwdSlot, set when a slot's UpdateDisplay calls IsRewardGet.
    /// </summary>
    protected override void Start()
    {
        TELRELIN.Logger.Instance.Notice("QstRwd Start");
        base.Start();
        UIEventDispatcher.Get(this.m_BtnClose.gameObject).onTap += this.OnBtnExit;
        SetRewardSlotPortal();
        UpdateDisplay();
        if( m_Style == STYLE.REPORT ){
            TELRELIN.Logger.Instance.Notice("  StartCoroutine( DelayShowStamp() )  ");
            StartCoroutine( DelayShowStamp() );
        }
    }
}
