/*
 * Loads a probability table in which each data row is one draw entry and the columns prob0 to
 * prob6 hold that entry's type, item id, rank, group and one-draw, ten-draw and bonus-draw values.
 * Load stores the table column by column as seven instances with ids 0 to 6, each keeping one int
 * per qualifying row in nProbs. It publishes them through the static g_ fields and m_datas, and
 * index idx in every array refers to the same row.
 */
using System;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public sealed class _DRAWCARD_ : _GAME_SETTING_<_DRAWCARD_>
    {
        public enum Colume:int{
           TYPE=0,
           ITEMID,
           RANK,
           GROUP,
           ONEDRAW,
           TENDRAW,
           BONUSDRAW,
           COUNT
        	
        }
        public int[] nProbs ;

        public enum Type : int
        {
            ITEM = 0,
            MONEY,
            POINT,
        }

        public const int FREE_DRAW = 1;//免费抽卡
        public const int POINT_DRAW = 2;//积分抽卡
        public const int SPECIAL_DRAW = 3;//特殊抽卡
        public const byte RARE_RANK = 4;//抽奖十连抽的时候出的稀有物

        public static _DRAWCARD_ g_Type;
        public static _DRAWCARD_ g_Item;
        public static _DRAWCARD_ g_Rank;
        public static _DRAWCARD_ g_Group;
        public static _DRAWCARD_ g_OneDraw;
        public static _DRAWCARD_ g_TenDraw;
        public static _DRAWCARD_ g_BonusDraw;
        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null) return;

            // Old instances get Valid set to false before their map is cleared, and m_datas stays
            // null until the new map is assigned at the end.
            var drawCardIdMap= m_datas;
            m_datas=null;
            if (drawCardIdMap != null)
            {
                foreach (var pair in drawCardIdMap.Values)
                {
                    pair.Valid=false;
                }
                drawCardIdMap.Clear();             
            }
            drawCardIdMap =new SortedList<uint, _DRAWCARD_>();
            int count=0;

            // The array length is the number of rows that have a prob0 key.
            foreach (var pair in Data_list)
            {
                if (pair.ContainsKey("prob0")) ++count;
            }
            for (uint i = 0; i < (uint)Colume.COUNT;i++ )
            {
                var data = new _DRAWCARD_();
                data.id=i;
                data.nProbs = new int[count];
                drawCardIdMap.Add(i, data);

            }
            int idx=0;
            foreach (Dictionary<string, string> table in Data_list)
            {
                // GetUInt and GetInt read from m_Table, so it is pointed at each row in turn.
                m_Table = table;
                // Only rows with a nonzero prob1 take a slot; column i of such a row goes into
                // instance i at position idx.
                if (GetUInt("prob1") != 0)
                {
                   
                    for (int i = 0; i < (int)Colume.COUNT; i++)
                    {
                        drawCardIdMap.Values[i].nProbs[idx] = GetInt("prob"+i);
                      
                    }
                    ++idx;
                }
            }


            // SortedList Values are kept in key order, so Values[i] is the instance with id i.
            g_Type = drawCardIdMap.Values[(int)Colume.TYPE];
            g_Item = drawCardIdMap.Values[(int)Colume.ITEMID];
            g_Rank = drawCardIdMap.Values[(int)Colume.RANK];
            g_Group = drawCardIdMap.Values[(int)Colume.GROUP];
            g_OneDraw = drawCardIdMap.Values[(int)Colume.ONEDRAW];
            g_TenDraw = drawCardIdMap.Values[(int)Colume.TENDRAW];
            g_BonusDraw = drawCardIdMap.Values[(int)Colume.BONUSDRAW];
            m_datas=drawCardIdMap;
        }
    }
}
