/*
 * Holds the reinforcement preview for one chosen item: its current level and experience, the
 * experience and money the current selection would add, and progress fractions. Changes are pushed
 * to every registered NodeItemChosen by calling its UpdateDisplay with this object.
 */
using System.Collections.Generic;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.ItemSystem;

public class DataItemChosen
{
    public DB_ITEM_DATA m_DBItem;
    public long m_expTotal;
    public long m_expNow;
    public long m_expGet;
    public byte m_LvNow;
    public byte m_LvNext;
    public long m_moneyCost;
    public DB_EQUIP_ITEM_DATA m_EquipData;

    public List<NodeItemChosen> m_ListDisplay = new List<NodeItemChosen>();

    /// <summary>
    /// For equipment, m_expTotal is the item-experience threshold of level m_LvNext+1; for
    /// reinforce stones only m_expNow is set, from the stone table by rank+1; other items keep
    /// whatever values they had.
    /// </summary>
    private void InitialData()
    {
        if (m_DBItem == null)
        {
            return;
        }

        // Load item
        if (_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
        {
            m_EquipData = DB_EQUIP_ITEM_DATA.Load(m_DBItem);
            m_LvNow = m_EquipData == null ? (byte)0 :  m_EquipData.reinforce;
            m_LvNext = (byte)(m_LvNow + 1);
            m_expTotal = _EXP_.g_ItemExp.GetExp((byte)(m_LvNext + 1));
            m_expNow = m_EquipData == null ? 0 : m_EquipData.EXP;
            m_expGet = 0;
            m_moneyCost = 0;
        }
        else if (m_DBItem.ItemType == ItemType.Reinforce)
        {
            m_expNow = _EXP_.g_ReinforceStoneReinforceEXPRate.GetExp((byte)(m_DBItem.cRank + 1));
            m_expGet = 0;
            m_moneyCost = 0;
        }
    }

    /// <summary>
    /// Unlike UpdateItemDB this skips ResetData, so only the fields InitialData sets are
    /// recomputed.
    /// </summary>
    public void ResetWithItemKept()
    {
        InitialData();
        UpdateDisplay();
    }

    public void UpdateItemDB(DB_ITEM_DATA itdb)
    {
        m_DBItem = itdb;
        ResetData();
        InitialData();
        UpdateDisplay();
    }

    private void ResetData()
    {
        m_expNow = 0;
        m_expGet = 0;
        m_expTotal = 0;
        m_LvNow = 0;
        m_LvNext = 0;
        m_moneyCost = 0;
    }

    public void UpdateExpGet(long expD)
    {
        m_expGet += expD;
        UpdateDisplay();
    }

    public void UpdateMoneyCost(long costChange)
    {
        m_moneyCost += costChange;
        UpdateDisplay();
    }

    public void AddDisplay(NodeItemChosen niC)
    {
        m_ListDisplay.Add(niC);
    }

    public void ClearDisplay()
    {
        m_ListDisplay.Clear();
    }

    public void UpdateDisplay()
    {
        for (int i = 0; i < m_ListDisplay.Count; i++)
        {
            m_ListDisplay[i].UpdateDisplay(this);
        }
    }

    public float FloatExpNow()
    {
        // Progress is measured from the threshold of level m_LvNow+1: with that at 100, m_expTotal
        // 300 and m_expNow 200, the result is 0.5.
        long expRankNowBegin = _EXP_.g_ItemExp.GetExp((byte)(m_LvNow + 1));

        return (m_expNow - expRankNowBegin) /
            (float)(m_expTotal - expRankNowBegin);
    }

    public float FloatExpNext()
    {
        long expRankNowBegin = _EXP_.g_ItemExp.GetExp((byte)(m_LvNow + 1));

        float floatExp = (m_expNow + m_expGet - expRankNowBegin)
            / (float)(m_expTotal - expRankNowBegin);

        // Only the upper end is clamped; a negative value passes through.
        if (floatExp > 1)
            floatExp = 1;

        return floatExp;
    }

    /// <summary>
    /// Recomputes nothing; call ResetWithItemKept or UpdateItemDB to refresh the numbers.
    /// </summary>
    public void SetItemDB(DB_ITEM_DATA itdb)
    {
        m_DBItem = itdb;
    }
}
