/*
 * Forwards list operations to each non-null panel in m_PanelAnyList. Count comes from the virtual
 * AnyListCount, which is 0 here. isPartialMake picks between the panels' incremental update and a
 * full rebuild.
 */
using UnityEngine;

public class DataAnyList : MonoBehaviour
{
	public PanelAnyList[] m_PanelAnyList = new PanelAnyList[ 1 ];
	public bool isPartialMake = false;
	
	public System.Func< int, GameObject > onCreateOneRow;
	public System.Action< GameObject > onFreeOne;
	public System.Action< GameObject > onSetup;

	public int Count
	{
		get { return AnyListCount(); }
	}

	public virtual int		AnyListCount() {return 0;}
	
	// this can be partial making but memory in item must be stable.
	// or can be old style rebuilding the list.
	public void		UpdateListDisplay()
	{
		for( int i=0;i<m_PanelAnyList.Length;++i )
		{
			if( m_PanelAnyList[i] != null )
			{
				if( isPartialMake )
				{
					m_PanelAnyList[i].UpdateList( this );
				}else
					m_PanelAnyList[i].MakeListOld( this );
			}
		}
	}

	/// <summary>
	/// Values are copied onto the panels present now; panels added to the array later do not get
	/// them.
	/// </summary>
	public void		SetScrollParam(float checkDuration,float jitter)
	{
		for( int i=0;i<m_PanelAnyList.Length;++i )
		{
			if( m_PanelAnyList[i] != null )
			{
				m_PanelAnyList[i].m_CheckDuration = checkDuration;
				m_PanelAnyList[i].m_ScrollJitter = jitter;
			}
		}
	}

	public void		UpdatePartialScope(int iUp,int iDown)
	{
		for( int i=0;i<m_PanelAnyList.Length;++i )
		{
			if( m_PanelAnyList[i] != null )
			{
				m_PanelAnyList[i].m_ScopeUp = iUp;
				m_PanelAnyList[i].m_ScopeDown = iDown;
			}
		}
	}

	public void		SortAllPanelList()
	{
		for (int i=0; i< m_PanelAnyList.Length; ++i )
		{
			if (m_PanelAnyList[i] != null)
				m_PanelAnyList[i].SortList();
		}
	}
}
