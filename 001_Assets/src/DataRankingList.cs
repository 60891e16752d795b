/*
 * Holds the ranking rows received from the server and turns each one into a row object for the
 * inherited list display. SetRankingList stores the array and calls UpdateListDisplay. Awake hands
 * CallBackCreateRankingOneRow to the inherited onCreateOneRow hook, so the base list can build a
 * row for each index. AnyListCount reports the array length that those indices run over.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;


public class DataRankingList : DataAnyList
{
    public GameObject m_RankingPanel;
    //  ..pull のユーザー定義data
    TELRELIN.Network.Protocols.M2C_RankingPlayer[] m_rankingPlayers;
    public TELRELIN.Network.Protocols.M2C_RankingPlayer[] RankingPlayers
    {
        get { return m_rankingPlayers; }
    }
    //=========--
    public void SetRankingList(TELRELIN.Network.Protocols.M2C_RankingPlayer[] rankingPlayers)
    {
        TELRELIN.Logger.Instance.Debug("SetRankingList Len=" + rankingPlayers.Length);
        m_rankingPlayers = rankingPlayers;
        UpdateListDisplay();
    }

    //=========--
    public GameObject CallBackCreateRankingOneRow(int idx)  {
        var rp = UnityEngineExtension.Duplicate(m_RankingPanel.gameObject, false).GetComponent<RankingPanel>();
        if (rp.SetData(m_rankingPlayers[idx], RankingPanel.Kind.List ))
        {
            return rp.gameObject;       //  .. prefabのコピー強引..
        }
        
        // Rows whose entry RankingPanel.SetData rejects come back as null.
        return null;

    }
    public void CallBackSortOrderRevert ( GameObject obj )  {
    }
    public override int AnyListCount()
    {
        return m_rankingPlayers.Length;
    }
    void Awake()
    {
        onCreateOneRow = CallBackCreateRankingOneRow;
    }
}
