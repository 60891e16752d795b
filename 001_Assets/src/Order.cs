/*
 * Holds a set of separate Unity components for the game's UI. Order saves the chosen sort column
 * and a per-column ascending/descending flag in PlayerPrefs, then runs its update and close
 * callbacks and hides itself. PanelAnyList builds one panel per row of a DataAnyList under a grid;
 * in partial mode the panels are empty holders, and LateUpdate, throttled and woken by scroll
 * events, fills only holders near the visible range and frees the rest. The other classes cover
 * particle cleanup, a clamped player popup menu, screen capture into a render texture,
 * aspect-based object toggling, timed self-disabling, string-table labels, a timed loading
 * transition, a reusable component pool and default event-dispatcher settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Utilities;

#region UGUI风格UI功能類

/// <summary>
/// 排序UI
/// </summary>
public class Order : MonoBehaviour
{
    /// <summary>
    /// Each sprite is optional. SetButtonSprite skips null ones and gives one sprite name to the
    /// sprite whose number matches the stored sort key (1 for this one, up to 10 for m_SkillSprite)
    /// and the other name to the rest.
    /// </summary>
    public UISprite m_GetSprite;

    public UISprite m_RankSprite;

    public UISprite m_LVSprite;

    public UISprite m_HPSprite;

    public UISprite m_ATKSprite;

    public UISprite m_ResumeSprite;

    public UISprite m_TypeSprite;

    public UISprite m_ElementSprite;

    public UISprite m_CostSprite;

    public UISprite m_SkillSprite;

    /// <summary>
    /// GetOrderString returns the same PlayerPrefs prefix for every value, so this only needs to
    /// grow if a target with its own prefix is added.
    /// </summary>
    public enum OrderTarget : byte
    {
        FRIEND,
    }

    public delegate void Update();
    public delegate void Close();

    /// <summary>
    /// UpdateData calls the update callback before the close callback. Back calls only the close
    /// callback. Either may be left null.
    /// </summary>
    public Update m_UpdateFunc = null;

    public Close m_CloseFunc = null;


    public OrderTarget m_OrderTarget = OrderTarget.FRIEND;

    /// <summary>
    /// 點選取得
    /// </summary>
    private void GetClick()
    {
        // Sort key 1 is also the default when nothing is stored, so on a fresh install the first
        // click on this button toggles the direction instead of selecting the column.
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        // Every column keeps its own direction flag under prefix plus a suffix, so moving to
        // another column and back keeps the earlier direction.
        int iGetType = PlayerPrefs.GetInt(strOrder + "Get", 0);

        // 按取得
        if (iOrderType != 1)
        {
            // The first click on another column only selects it and keeps its stored direction,
            // e.g. key 4 with "Get" flag 1 becomes key 1 and is still flag 1.
            PlayerPrefs.SetInt(strOrder, 1);

            UpdateData();
        }
        // 按取得的升降階
        else
        {
            if (iGetType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Get", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Get", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選好感度
    /// </summary>
    private void RankClick()
    {
        // Follows the pattern of GetClick with key 2 and suffix "Rank": stored key 1 with Rank
        // flag 0 becomes key 2 on the first click, and a second click sets the Rank flag to 1.
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iRankType = PlayerPrefs.GetInt(strOrder + "Rank", 0);

        // 按好感度
        if (iOrderType != 2)
        {
            PlayerPrefs.SetInt(strOrder, 2);

            UpdateData();
        }
        // 按好感度的升降階
        else
        {
            if (iRankType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Rank", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Rank", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選等級
    /// </summary>
    private void LVClick()
    {
        // Key 3 with suffix "LV". Selecting and toggling are separate clicks, as in the other
        // handlers.
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iLVType = PlayerPrefs.GetInt(strOrder + "LV", 0);

        // 點選等級
        if (iOrderType != 3)
        {
            PlayerPrefs.SetInt(strOrder, 3);

            UpdateData();
        }
        // 按等級的升降階
        else
        {
            if (iLVType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "LV", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "LV", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選體力
    /// </summary>
    private void HPClick()
    {
        // Key 4 with suffix "HP". Any flag value other than 0 toggles back to 0.
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iHPType = PlayerPrefs.GetInt(strOrder + "HP", 0);

        // 點選體力
        if (iOrderType != 4)
        {
            PlayerPrefs.SetInt(strOrder, 4);

            UpdateData();
        }
        // 按體力的升降階
        else
        {
            if (iHPType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "HP", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "HP", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選攻擊
    /// </summary>
    private void ATKClick()
    {
        // Key 5 with suffix "ATK".
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iATKType = PlayerPrefs.GetInt(strOrder + "ATK", 0);


        // 點選攻擊
        if (iOrderType != 5)
        {
            PlayerPrefs.SetInt(strOrder, 5);

            UpdateData();
        }
        // 按攻擊的升降階
        else
        {
            if (iATKType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "ATK", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "ATK", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選回覆
    /// </summary>
    private void ResumeClick()
    {
        // Key 6 with suffix "Resume".
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iResumeType = PlayerPrefs.GetInt(strOrder + "Resume", 0);


        // 點選回覆
        if (iOrderType != 6)
        {
            PlayerPrefs.SetInt(strOrder, 6);

            UpdateData();
        }
        // 按回覆的升降階
        else
        {
            if (iResumeType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Resume", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Resume", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選類型
    /// </summary>
    private void TypeClick()
    {
        // Key 7 with suffix "Type".
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iTypeType = PlayerPrefs.GetInt(strOrder + "Type", 0);

        // 點選類型
        if (iOrderType != 7)
        {
            PlayerPrefs.SetInt(strOrder, 7);

            UpdateData();
        }
        // 按類型的升降階
        else
        {
            if (iTypeType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Type", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Type", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選屬性
    /// </summary>
    private void ElementClick()
    {
        // Key 8 with suffix "Element".
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iElementType = PlayerPrefs.GetInt(strOrder + "Element", 0);

        // 點選屬性
        if (iOrderType != 8)
        {
            PlayerPrefs.SetInt(strOrder, 8);

            UpdateData();
        }
        // 按屬性的升降階
        else
        {
            if (iElementType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Element", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Element", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選費用
    /// </summary>
    private void CostClick()
    {
        // Key 9 with suffix "Cost".
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iCostType = PlayerPrefs.GetInt(strOrder + "Cost", 0);


        // 點選費用
        if (iOrderType != 9)
        {
            PlayerPrefs.SetInt(strOrder, 9);

            UpdateData();
        }
        // 按費用的升降階
        else
        {
            if (iCostType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Cost", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Cost", 0);
            }

            UpdateData();
        }
    }

    /// <summary>
    /// 點選技能
    /// </summary>
    private void SkillClick()
    {
        // Key 10 with suffix "Skill", the highest key that SetButtonSprite checks.
        string strOrder = GetOrderString();

        int iOrderType = PlayerPrefs.GetInt(strOrder, 1);

        int iSkillType = PlayerPrefs.GetInt(strOrder + "Skill", 0);


        // 點選技能
        if (iOrderType != 10)
        {
            PlayerPrefs.SetInt(strOrder, 10);

            UpdateData();
        }
        else
        {
            if (iSkillType == 0)
            {
                PlayerPrefs.SetInt(strOrder + "Skill", 1);
            }
            else
            {
                PlayerPrefs.SetInt(strOrder + "Skill", 0);
            }

            UpdateData();
        }
    }
    
    #region 共用

    /// <summary>
    /// Every click path ends here, so each change closes the menu. The update callback runs before
    /// the close callback and before the object is deactivated, so both see the PlayerPrefs values
    /// that were just written.
    /// </summary>
    private void UpdateData()
    {
        if (m_UpdateFunc != null)
        {
            m_UpdateFunc();
        }

        if (m_CloseFunc != null)
        {
            m_CloseFunc();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 取得餵食用的Order
    /// </summary>
    private string GetOrderString()
    {
        // The switch only breaks, so the prefix is "FriendOrder" for any target, and the keys used
        // are "FriendOrder", "FriendOrderGet", "FriendOrderRank" and so on.
        switch (m_OrderTarget)
        {
            case OrderTarget.FRIEND:
                break;
        }

        return "FriendOrder";
    }

    /// <summary>
    /// 設定按下的圖檔是為什麼
    /// </summary>
    public void SetButtonSprite()
    {
        // Each read defaults to 1, matching the click handlers, so with nothing stored the Get
        // sprite is the one marked.
        string strOrder = GetOrderString();

        {
            if (m_GetSprite != null)
            {
                m_GetSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 1 ? "0063" : "0064";
            }

            if (m_RankSprite != null)
            {
                m_RankSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 2 ? "0063" : "0064";
            }

            if (m_LVSprite != null)
            {
                m_LVSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 3 ? "0063" : "0064";
            }

            if (m_HPSprite != null)
            {
                m_HPSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 4 ? "0063" : "0064";
            }

            if (m_ATKSprite != null)
            {
                m_ATKSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 5 ? "0063" : "0064";
            }

            if (m_ResumeSprite != null)
            {
                m_ResumeSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 6 ? "0063" : "0064";
            }

            if (m_TypeSprite != null)
            {
                m_TypeSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 7 ? "0063" : "0064";
            }

            if (m_ElementSprite != null)
            {
                m_ElementSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 8 ? "0063" : "0064";
            }

            if (m_CostSprite != null)
            {
                m_CostSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 9 ? "0063" : "0064";
            }

            if (m_CostSprite != null)
            {
                m_CostSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 9 ? "0063" : "0064";
            }

            if (m_SkillSprite != null)
            {
                m_SkillSprite.spriteName = PlayerPrefs.GetInt(strOrder, 1) == 10 ? "0063" : "0064";
            }
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void Back()
    {
        // Closes without calling the update callback. The PlayerPrefs values are only changed by
        // the click handlers.
        if (m_CloseFunc != null)
        {
            m_CloseFunc();
        }

        gameObject.SetActive(false);
    }

    #endregion
}
#endregion

#region PartialAnyList
/// <summary>
/// Virtualised list: with isPartialMake, row content exists only for panels inside a scroll window
/// around the grid, plus the first and last rows.
/// </summary>
public class PanelAnyList : MonoBehaviour
{
    /// <summary>
    /// Minimum real-time seconds between LateUpdate checks. The internal field lets code in the
    /// same assembly change it at run time.
    /// </summary>
    private const float CHECK_DURATION = 0.17f;
    internal float m_CheckDuration = CHECK_DURATION;

    /// <summary>
    /// Grid moves in world y smaller than this, measured from the last accepted position, are
    /// ignored by IsJitter.
    /// </summary>
    private const float SCROLL_JITTER  = 55.1f;
    internal float m_ScrollJitter = SCROLL_JITTER;

    private float   m_lastCheckTime;
    private bool    needUpdateAnyList;

	/// <summary>
	/// Window limits around the negated grid y: a panel whose local y lies strictly between -gridY
	/// - m_ScopeDown and -gridY + m_ScopeUp gets content. At grid y 200 that is -1860 to 1200.
	/// </summary>
	public int      m_ScopeUp   = 1400;
	public int      m_ScopeDown = 1660;

    private float prePosY;

	public UIGrid                       m_Grid;
	public UIScrollBar                  m_Scroll;
    public UITable                      m_Table;

    /// <summary>
    /// One entry per created row. In partial mode these are empty holders and the row content is
    /// their child; otherwise they are the rows themselves.
    /// </summary>
    private List<GameObject>            m_Panels    = new List<GameObject>();
	private DataAnyList                 m_AnyList;

	/// <summary>
	/// True: MakeList destroys the old panels and SortList resets the scroll to 0. False: old
	/// panels stay, and DeleteExtra trims grid children past the row count.
	/// </summary>
	[HideInInspector] public bool       m_DestroyPanelsFlag = true;

	/// <summary>
	/// Empty holder used in partial mode. MakeList renames it to the row index, and it takes the
	/// layer of this object's parent.
	/// </summary>
	private GameObject FakeOne()
	{
		var newOne = new GameObject("ANY0000");
		newOne.transform.parent = m_Grid.transform;
		newOne.transform.localPosition = Vector3.zero; // no scaling
        NGUITools.SetLayer( newOne.gameObject, transform.parent.gameObject.layer );

		return newOne;
	}

	/// <summary>
	/// ElementAtOrDefault gives null for an index out of range instead of throwing.
	/// </summary>
	public GameObject GetPaneObj(int i)
	{
		return m_Panels.ElementAtOrDefault(i);
	}

	/// <summary>
	/// A holder counts as filled when it has any child. An index out of range throws.
	/// </summary>
	private bool isAlreadyMade(int i)
	{
		return m_Panels[i].transform.childCount > 0;
	}

	/// <summary>
	/// Each child goes to onFreeOne when one is set (for example to return it to a pool); otherwise
	/// it is destroyed. Calling this on an empty holder does nothing.
	/// </summary>
	private void FreeOne(int idx)
	{
		GameObject panel = m_Panels[idx];
		for (int n = 0; n < panel.transform.childCount; n++)
		{
		    Transform trans = panel.transform.GetChild(n);

			if (m_AnyList.onFreeOne != null)
				m_AnyList.onFreeOne( trans.gameObject );
			else
    			GameObject.Destroy( trans.gameObject );
		}
	}
	
	/// <summary>
	/// Full mode: the row is parented straight to the grid, and UIDragPanelContents is added if
	/// missing so drags on the row reach the scroll panel.
	/// </summary>
	private GameObject MakeOneOld(int i)
	{
		var newOne = m_AnyList.onCreateOneRow(i);
		if (newOne == null) return null;

		newOne.transform.parent = m_Grid.transform;
		newOne.transform.localPosition = Vector3.zero; // no scaling

        newOne.GetOrAddComponent<UIDragPanelContents>();

		return newOne;
	}

	/// <summary>
	/// Returns true when the holder was already filled or is filled now, and false only when
	/// onCreateOneRow returns null. onSetup is optional and runs after parenting and layer setup.
	/// </summary>
	private bool MakeOne(int i)
	{
		if (isAlreadyMade(i)) return true;

		Transform   panel = m_Panels[i].transform;
		GameObject  newOne = m_AnyList.onCreateOneRow(i);
		if (newOne == null) return false;

		newOne.transform.parent = panel;
		newOne.transform.localPosition = Vector3.zero; // no scaling

		NGUITools.SetLayer( newOne.gameObject, transform.parent.gameObject.layer );

		if (m_AnyList.onSetup != null)
			m_AnyList.onSetup( newOne );

		newOne.gameObject.GetOrAddComponent<UIDragPanelContents>();

		return true;
	}

    /// <summary>
    /// Sets the flag only after the frame has finished rendering, so the next check sees positions
    /// from the finished frame.
    /// </summary>
    private IEnumerator DelayToReposition()
    {
		yield return new WaitForEndOfFrame();
		needUpdateAnyList = true;
    }

    #region UI接口

    /// <summary>
    /// Rebuilds from the new data, then sets the flag so the next throttled LateUpdate check fills
    /// the visible holders.
    /// </summary>
    internal void UpdateList( DataAnyList anyList )
    {
        InitList( anyList );
        MakeList();

        needUpdateAnyList = true;
    }

    private void InitList( DataAnyList anyList )
    {
        m_AnyList = anyList;
    }

	/// <summary>
	/// Same rebuild as UpdateList, but it does not set the update flag.
	/// </summary>
	public void MakeListOld( DataAnyList anyList )
	{
		m_AnyList = anyList;
		MakeList();
	}
	
	/// <summary>
	/// A null onCreateOneRow breaks out on the first pass, leaving no panels. A Count of 0 also
	/// leaves none.
	/// </summary>
	private void MakeList()
	{
		if (m_DestroyPanelsFlag == true)
		{
			foreach (var panel in m_Panels)
				GameObject.Destroy(panel.gameObject);
			m_Panels.Clear();
		}

		for (int i = 0; i < m_AnyList.Count; i++)
		{
			if (m_AnyList.onCreateOneRow == null) break;

            GameObject panel;
            if ( m_AnyList.isPartialMake )
			    panel = FakeOne();
            else
                panel = MakeOneOld( i );

			// A skipped row adds no entry, so later rows move down one index in m_Panels. FakeOne
			// never returns null, so this only happens in full mode.
			if (panel == null) continue;

			// Zero-padded to five digits, e.g. row 7 becomes "00007", so name order equals index
			// order up to 99999 rows.
			panel.gameObject.name = i.ToString( "00000" );
			m_Panels.Add( panel );
		}

		DeleteExtra();
		SortList();

        // The implicit bool test also treats a destroyed instance as absent.
        QuestList list = QuestList.g_Instance;
        if (list)
        {
            list.CheckQuestListSlide();
        }
	}

	/// <summary>
	/// Only used when panels are kept between rebuilds. With Count 3 and 5 grid children, children
	/// 3 and 4 are destroyed.
	/// </summary>
	private void DeleteExtra()
	{
		if (m_DestroyPanelsFlag == true)
			return;

		var childrens = m_Grid.gameObject.GetChildrens().ToList();
		for (int i = m_AnyList.Count; i < childrens.Count(); i++)
			if ( childrens.ElementAtOrDefault(i) != null )
				GameObject.Destroy(childrens[i]);
	}

	/// <summary>
	/// repositionNow asks UIGrid to lay out its children. While it stays set, CheckNeedUpdate and
	/// LateUpdate skip partial updates, so holders are only tested once their positions are set.
	/// </summary>
	public void SortList()
	{
        m_Grid.repositionNow = true;

		if (m_DestroyPanelsFlag == true)
			m_Scroll.scrollValue = 0;

        SetBtnPosition();
	}
    #endregion

    #region ItemWnd用位置調整
    /// <summary>
    /// Small buttons after an opened one (m_TypeObj active) cycle through three x columns: the
    /// first gets -44, the second -128, the third -222, the fourth -44 again. Each collider centre
    /// moves with its button.
    /// </summary>
    public void SetBtnPosition()
    {
        int j = 0;
        foreach( var panel in m_Panels )
        {
            // 空檢查
            if( panel == null )
            {
                continue;
            }

            // 轉換插件  
            ItemWndFilterBtn btn = panel.GetComponent<ItemWndFilterBtn>();

            // 插件空檢查
            if( btn == null )
            {
                continue;
            }

            // 開啓情況
            if( btn.m_TypeObj.activeSelf == true )
            {
                // An opened button restarts the column cycle for the buttons that follow it.
                j = 0;
            }
            else
            {
                // 小按鈕檢查
                if( btn.m_SmallFlag == false )
                {
                    // Buttons that are not small neither move nor advance the counter.
                    continue;
                }
            
                int iBtnType = j % 3;

                Vector3 pos = btn.m_ButtonObj.transform.localPosition;

                switch( iBtnType )
                {
                    case 0:
                        btn.m_ButtonObj.transform.localPosition = new Vector3( -44f, pos.y, pos.z );
                        btn.m_Collider.center = new Vector3( -44f, 0f, -10f );
                        break;
                    case 1:
                        btn.m_ButtonObj.transform.localPosition = new Vector3( -128f, pos.y, pos.z );
                        btn.m_Collider.center = new Vector3( -128f, 0f, -10f );
                        break;
                    case 2:
                        btn.m_ButtonObj.transform.localPosition = new Vector3( -222f, pos.y, pos.z );
                        btn.m_Collider.center = new Vector3( -222f, 0f, -10f );
                        break;
                }

                j++;
            }
        }
    }
    #endregion

    /// <summary>
    /// prePosY changes only when the move counts, so small moves add up: with prePosY 0, y 30 is
    /// jitter, and a later y 60 is accepted and becomes the new reference.
    /// </summary>
    private bool IsJitter()
	{
		float curPosY = m_Grid.transform.position.y;

		if (prePosY - m_ScrollJitter < curPosY && prePosY + m_ScrollJitter > curPosY)
            return true;
    
        prePosY = curPosY;
        return false;
	}

    /// <summary>
    /// Spreads the work over frames, one free or make per frame, with all frees done before any
    /// make.
    /// </summary>
    private IEnumerator PushPopUnits( List<int> toDel, List<int> toMake )
    {
        foreach ( var idx in toDel ) 
        {
            FreeOne( idx );
            yield return null;
        }

        foreach ( var idx in toMake )  
        {
            MakeOne( idx );
            yield return null;
        }
    }

    /// <summary>
    /// The first and last rows are always filled and are taken out of the free list below, so they
    /// are never freed here.
    /// </summary>
    private void UpdatePanelSection( bool isHeadTailOnly=false )
    {
        float curPosY = m_Grid.transform.position.y;

		if (m_Panels.Count > 0)                    MakeOne( 0 );
		if (m_Panels.Count > 1)                    MakeOne( m_Panels.Count - 1 );

        // Set from a test option to stop after the head and tail rows.
        if (isHeadTailOnly == true)
            return;

        var toDel = new List<int>();
        var toMake = new List<int>();

        for (int i = 0; i < m_Panels.Count; i++)
        {
            var ap = m_Panels[i];

            if (ap.gameObject.activeSelf == false)
                continue;   // 활성화가 안되어 있다면 바로 넘어가기

            // Local panel y is compared against the window built from the grid's world y.
            var   pos = ap.transform.localPosition.y;
            if (-curPosY + m_ScopeUp > pos && pos > -curPosY - m_ScopeDown)
                toMake.Add(i);
            else
                toDel.Add(i);
        }

        // List.Remove drops the first match and does nothing when the value is missing, e.g. -1
        // when there are no panels.
        toDel.Remove(0);
        toDel.Remove(m_Panels.Count - 1);

        foreach (var idx in toDel)  FreeOne( idx );
        foreach (var idx in toMake) MakeOne( idx );
    }

    #region EventHandler of UIScrollBar
    public void OnAnyScrollBarChange(UIScrollBar sb)
    {
        CheckNeedUpdate();
    }

    public void OnAnyDragFinished()
    {
        CheckNeedUpdate();
    }

    /// <summary>
    /// Only marks the list dirty. The work is done in LateUpdate at most once per m_CheckDuration.
    /// </summary>
    private void CheckNeedUpdate()
    {
        if ( m_AnyList == null || m_AnyList.isPartialMake == false ) return ;
        if ( IsJitter () ) return;
        if ( m_Grid.repositionNow ) return;

        needUpdateAnyList = true; 
    }
    #endregion

    #region MonoBehaviour Event

    // Use this for initialization
    void Start()
	{
        // onChange is added to the existing handlers, but onDragFinished is assigned, which
        // replaces any earlier handler.
        NGUITools.SetLayer( gameObject, transform.parent.gameObject.layer );
		m_Scroll.onChange += this.OnAnyScrollBarChange;
        m_Scroll.onDragFinished = this.OnAnyDragFinished;
        
        // Makes the first throttled check fill the initial window.
        needUpdateAnyList = true;
	}

	// Update is called once per frame
	// !!! keep in mind that the order is important : 
	// Update -- Physic -- LateUpdate -- Rendering loop
	void LateUpdate()
	{
        // realtimeSinceStartup ignores Time.timeScale, so the throttle still works while the game
        // is paused.
        if ( Time.realtimeSinceStartup - m_lastCheckTime > m_CheckDuration )
        {
            m_lastCheckTime = Time.realtimeSinceStartup;

            if ( needUpdateAnyList && 
                 m_AnyList != null && 
                 m_AnyList.isPartialMake && 
                 m_Grid.repositionNow == false )
            {
                // The flag is cleared only when an update actually runs. While the grid is
                // repositioning it stays set and is retried at the next interval.
                needUpdateAnyList = false;
                UpdatePanelSection(TestOption.Instance.m_bTestAnyList);
            }
        }
	}
    #endregion
}
#endregion

/// <summary>
/// 粒子自動刪除
/// </summary>
public class ParticalAutoDestruct : MonoBehaviour 
{
    /// <summary>
    /// 粒子系統
    /// </summary>
    public ParticleSystem Partical = null;

    /// <summary>
    /// 如果粒子播完就刪除
    /// </summary>
	void Update () 
	{
        // 檢查播放粒子是否為空
        if( Partical != null )
        {
            // 檢查粒子播放結束
            if( Partical.isPlaying == false )
            {
                // Destroys the particle's own GameObject, which need not be this one. isPlaying is
                // also false before playback starts, so the system must already be playing at this
                // component's first Update.
                Destroy( Partical.gameObject );
            }
        }
	}
}

/// <summary>
/// Single popup menu for another player on the stage. Create replaces any menu that is already
/// open.
/// </summary>
public class PlayerMenu : MonoBehaviour
{
    /// <summary>
    /// Set only by Create. It is not cleared when the menu destroys itself.
    /// </summary>
    static public PlayerMenu g_Instance = null;

    protected long m_ID;
    
    public UILabel m_PlayerName = null;
    public UISprite m_Background = null;

    public BoxCollider m_GroupInviteBtn = null;
    public UILabel m_GroupInviteText = null;


    public static void Create( StagePlayer player )
    {
        if( g_Instance != null )
        {
            Destroy( g_Instance.gameObject );
        }

        // Loaded under the main screen and filled with the player's id and name before it is
        // positioned.
        g_Instance = DataLoadManager.Instance.LoadUI<PlayerMenu>( "CalraRio/Common/PlayerMenu", true );
        g_Instance.transform.parent = MainScreenControll.g_Instance.transform;
        g_Instance.m_ID = player.id;
        g_Instance.m_PlayerName.text = player.name;
        // Clamped so the background, sized by its localScale, stays 5 units inside the
        // orthographic view.
        Vector3 pos = player.GetBottomUIPosition();
        pos.z = 0f;
        float fSize = Cameras.Instance.CameraMain.orthographicSize;
        float fAspect = Cameras.Instance.CameraMain.aspect;
        Vector3 scale = g_Instance.m_Background.transform.localScale;

        // Example: view size 320, background height 100, y 300: 300+50+5 = 355 exceeds 320, so y
        // becomes 320-55 = 265.
        if( pos.y + scale.y / 2 + 5 > fSize )
        {
            pos.y = fSize - scale.y / 2 - 5;
        }

        if( pos.y - scale.y / 2 - 5 < -fSize )
        {
            pos.y = -fSize + scale.y / 2 + 5;
        }

        // The half width of the view is orthographicSize times aspect. Here the second test is an
        // else-if, unlike the two vertical tests.
        if( pos.x + scale.x / 2 + 5 > fSize * fAspect )
        {
            pos.x = fSize * fAspect - scale.x / 2 - 5;
        }
        else if( pos.x - scale.x / 2 - 5 < -fSize * fAspect )
        {
            pos.x = -fSize * fAspect + scale.x / 2 + 5;
        }

        g_Instance.transform.position = pos;
    }

    protected void OnClose()
    {
        Destroy( this.gameObject );
    }

    protected void OnGroupInvite()
    {
        // Sends a group invite for the stored player id, then closes the menu.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket( new C2M_InviteGroup() { invitee = this.m_ID } );
        Destroy( this.gameObject );
    }
}

#region 截圖功能
/// <summary>
/// Copies each rendered frame of the camera on this object into m_RT, which it creates on first use
/// and destroys in OnDestroy.
/// </summary>
public class PrintScreen : MonoBehaviour 
{
    #region Public

    /// <summary>
    /// 截圖rende texture
    /// </summary>
    public RenderTexture m_RT = null;

    #endregion

    #region Event

    /// <summary>
    /// 物件消失的時候
    /// </summary>
    private void OnDestroy()
    {
        // 檢查rendertexture為空的話防止出錯
        if( m_RT != null )
        {
            // 刪除畫面texture
            GameObject.Destroy( m_RT );
        }
    }

    /// <summary>
    /// 3D畫面攝影機的圖像結束的時候呼叫
    /// </summary>
    /// <param name="source">相機畫下來的畫面</param>
    /// <param name="destination">設定顯示畫面</param>
    private void OnRenderImage( RenderTexture source, RenderTexture destination )
    { 
        // 檢查rendertexture為空
        if( m_RT == null )
        {
            // 建立render texture
            m_RT = new RenderTexture( (int)( GetComponent<Camera>().orthographicSize * GetComponent<Camera>().aspect * 4 ),
                                      (int)( GetComponent<Camera>().orthographicSize * 4 ),
                                      0 );
            // 設定render texture格式
            m_RT.format = RenderTextureFormat.RGB565;
            // 設定render texture的濾鏡模式
            m_RT.filterMode = FilterMode.Bilinear;
            // 設定render texture的異向性過濾等級
            m_RT.anisoLevel = 0;
        }

        // m_RT is sized from the camera when it is first made: orthographic size 160 with aspect
        // 0.5625 gives 360 by 640. It is not resized if the camera changes later.
        Graphics.Blit( source, m_RT );
    }

    #endregion
}
#endregion

#region 螢幕比例調整
/// <summary>
/// 視窗比例轉換
/// </summary>
public class RetinaControl : MonoBehaviour
{
    #region Public

    /// <summary>
    /// 上下物件
    /// </summary>
    public GameObject m_UpDown = null;

    /// <summary>
    /// 左右物件
    /// </summary>
    public GameObject m_RightLeft = null;

    #endregion

	#region Event

    /// <summary>
    /// 初始化
    /// </summary>
    private void Start () 
    {
        // 檢查是否比例跟9/16一樣小
        if( Cameras.Instance.CameraClear.aspect < 0.5625f )
        {
            // 開啓上下物件
            TELRELIN.Logger.Instance.Debug( "Active UpDown" );
            // Aspect is width over height, so a screen narrower than 9:16, e.g. 1080x2340 (about
            // 0.46), turns on the up/down object.
            m_RightLeft.SetActive( false );
            m_UpDown.SetActive( true );
        }
        else if( Cameras.Instance.CameraClear.aspect > 0.5625f )
        {
            // 開啓左右物件
            TELRELIN.Logger.Instance.Debug( "Active RightLeft" );
            // A wider screen, e.g. 3:4 (0.75), turns on the left/right object instead.
            m_RightLeft.SetActive( true );
            m_UpDown.SetActive( false );
        }
        else
        {
            // Only an exact float match of 0.5625, such as 720x1280, reaches this branch, which
            // also turns off the clear camera.
            TELRELIN.Logger.Instance.Debug( "Inactive UpDown/RightLeft" );

            // 关闭左右上下物件
            m_RightLeft.SetActive( false );
            m_UpDown.SetActive( false );

            // 关闭可视攝影機
            Cameras.Instance.CameraClear.SetActive( false );
        }
    }

    #endregion
}
#endregion

/// <summary>
/// 自我關閉
/// </summary>
public class SelfDisable : MonoBehaviour 
{
    /// <summary>
    /// 多少時間關閉
    /// </summary>
    public float m_AutoDisableSec = 0.0f;

    /// <summary>
    /// 計時器
    /// </summary>
    private float timer = 0.0f;
    
    /// <summary>
    /// 每偵執行
    /// </summary>
	private void Update () 
	{
        // 多久後關閉
        if( Time.time > timer + m_AutoDisableSec )
        {
            // 設定關閉
            this.gameObject.SetActive( false );
        }
	}
    
    /// <summary>
    /// 當每偵呼叫這個物件時
    /// </summary>
    private void OnEnable()
    {
        // Restarts the countdown on every enable. The check uses scaled Time.time, so with 2
        // seconds set and timeScale 0 the object never turns off.
        timer = Time.time;
    }
}

/// <summary>
/// Sets the label text once, in Awake, from the string table.
/// </summary>
public class SetLabel : MonoBehaviour 
{
    public UILabel m_Label = null;

    /// <summary>
    /// Can be changed in the Inspector to choose the string shown.
    /// </summary>
    public uint    m_uStringID = 9999;
	
    /// <summary>
    /// 初始化
    /// </summary>
	private void Awake () 
	{
        // 取得字串物件
        TELRELIN.GameData._STRING_ data = TELRELIN.GameData._STRING_.GetData( m_uStringID );

        // 確認補空白
        if( data == null )
        {
            return;
        }


        // When no entry exists for the id, the label keeps whatever text it already had.
        m_Label.text = data.pString;
	}
}

#region 轉場

/// <summary>
/// 轉場用
/// </summary>
public class Switching : MonoBehaviour
{
    /// <summary>
    /// Upper bound passed to Utility.GetRandomInt when choosing the NPC line. The string id is 5910
    /// plus the result.
    /// </summary>
    public const int NPC_LABEL_END_NUMBER   = 7;

    /// <summary>
    /// Shared transition. CreateSwitching reuses it while it exists.
    /// </summary>
    public static Switching g_Instance      = null;
    public GameObject m_LoadingObj          = null;
    public UILabel m_NPCLabel               = null;
    public UISprite[] m_Loading             = null;
    private float Timeout;

    /// <summary>
    /// The Timeout only grows: calls with 2.5 then 1.0 keep 2.5, and a later call with 4 raises it
    /// to 4, even while a transition is already running.
    /// </summary>
    public static Switching CreateSwitching( float timeout = 2.5f )
    {
        // 檢查是否沒有轉場中的物件
        if( g_Instance == false )
        {
            // The implicit bool test counts a destroyed instance as missing, so a new one is
            // loaded after the old one destroys itself.
            g_Instance = DataLoadManager.Instance.LoadUI<Switching>( 
												"CalraRio/Common/Switching",
												true
											);
            // 設定父物件
            g_Instance.transform.parent = MainPanel.Instance.Popup;

            // The negative z places the transition in front of the other popup content.
            g_Instance.transform.localPosition = new Vector3( 0, 0, -50f );
        }

        if( g_Instance.Timeout < timeout )
        {
            g_Instance.Timeout = timeout;
        }

		return g_Instance;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
		// Closes the thread window and hides the party organizer, if present, before the loading
		// screen shows.
		ClearLocalUI();

        // 隨機產生關卡說明
        int iRandom = Utility.GetRandomInt( 1, NPC_LABEL_END_NUMBER );
        m_NPCLabel.text = TELRELIN.GameData._STRING_.GetString( ( 5910 + (uint)iRandom ) );

        // 開啓載入物件進度條
        m_LoadingObj.SetActive( true );

        StartCoroutine( PlayLoading() );
    }

    /// <summary>
    /// 載入進度
    /// </summary>
    public IEnumerator PlayLoading()
    {
        // The timeout is checked only after a full pass over m_Loading, and each sprite takes 0.3
        // s. With 5 sprites and Timeout 2.5, the loop ends after two passes, at 3.0 s.
        // WaitForSeconds uses scaled time.
        float time = Time.realtimeSinceStartup;

        // 轉場時間
        while( Time.realtimeSinceStartup - time < Timeout )
        {
            // 跑出一個一個往上的框框
            foreach( UISprite tar in m_Loading )
            {
                Vector3 pos = tar.transform.localPosition;
                TweenPosition.Begin( tar.gameObject, 0.15f, new Vector3( pos.x, pos.y + 40, pos.z ) );
                yield return new WaitForSeconds( 0.15f );
                // Sprites return to local y 0, not to their starting y.
                TweenPosition.Begin( tar.gameObject, 0.15f, new Vector3( pos.x, 0, pos.z ) );
                yield return new WaitForSeconds( 0.15f );
            }
        }

        // 關閉
        Destroy( this.gameObject );
    }

	/// <summary>
	/// Public so other code can also close these windows.
	/// </summary>
	public void ClearLocalUI()
	{
		if( ThreadWnd.g_Instance )
			ThreadWnd.g_Instance.OnClickExit();
        if( GroupInfo.g_Instance ) 
			GroupInfo.g_Instance.PartyOrganizerHide();
	}
}

#endregion


/// <summary>
/// ui檔案清單
/// </summary>
public class UIDepot<T> : MonoBehaviour, TELRELIN.Game.Client.IUnitDepot<T> where T : Component
{
    /// <summary>
    /// Last in, first out. Null or destroyed entries met on the way are removed and skipped, and an
    /// empty depot gives null.
    /// </summary>
    public T Pop()
    {
        while (depot.Count > 0)
        {
            T unit = depot[depot.Count - 1];
            depot.RemoveAt(depot.Count - 1);
            if (unit != null)
                return unit;
        }
        return null;
    }

    public void Push(T unit)
    {
        // Null units and units already stored are ignored. Contains is a linear search.
        if (unit != null && !depot.Contains(unit))
            depot.Add(unit);
    }

    public void SetCount(int i)
    {
        // Only reserves space. List throws if the capacity is set below the number of stored
        // units.
        depot.Capacity = i;
    }

    public void HideAll()
    {
        // Units are only deactivated. They stay in the depot, ready for Pop.
        foreach (var o in depot)
            if (o != null)
                o.SetActive(false);
    }

    /// <summary>
    /// Backing list shared by Pop, Push, SetCount and HideAll.
    /// </summary>
    private readonly List<T> depot = new List<T>();
}

#region 錯誤歸零

/////////////////////
// EventDispatcher //
/////////////////////

// UI操作事件分派器初始化參數
public class UIEventDispatcherInitParams
{
    /// <summary>
    /// The object whose input the dispatcher uses. The three numbers below are defaults that
    /// callers can change.
    /// </summary>
    public GameObject   collider;
    public float        PressTime    = 0.7f;
    public float        TapTime      = 0.3f;
    public float        DragDistance = 0.3f;
}
#endregion
