/*
 * Fixed rules and a container for item changes: Shop.EnableExpand always returns false, GROUP
 * holds compile-time constants, and ItemsChanged keeps inserted, updated and removed item records
 * in three separate lists that each start empty.
 */
using System;
using TELRELIN.GameData;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.Structure;

using DateTime = System.DateTime;

namespace TELRELIN.Game
{
    public static class Shop
    {
        public static bool EnableExpand { get { return false; } }
    }

    public class ItemsChanged
    {
        public List<DB_ITEM_DATA> insert_items = new List<DB_ITEM_DATA>();
        public List<DB_ITEM_DATA> update_items = new List<DB_ITEM_DATA>();
        public List<DB_ITEM_DATA> remove_items = new List<DB_ITEM_DATA>();
    }
    
    public static class GROUP
    {
        /// <summary>
        /// Because these are const, their values are copied into calling code at compile time, so a
        /// change here only takes effect in dependent assemblies after they are rebuilt.
        /// </summary>
        public const bool DENY_DIFF_MAP_GET_MNY = true;
        public const bool DENY_DIFF_MAP_GET_EXP = true;
        public const bool DENY_DIFF_MAP_GET_DROP = true;
        public const bool DENY_DIFF_MAP_ALBUM = true;
        public const bool DENY_DIFF_MAP_DO_QST = true;
        /// <summary>
        /// 2 * 60 is folded to 120 at compile time.
        /// </summary>
        public const int OFFLINE_PARTNER_REMOVE_SEC = 2 * 60;

        public const int MIN_PARTNERS = 2;

        public const uint IF_DISBAND_GO_MAP = 10u;
        public const byte IF_DISBAND_GO_TAG = 1;
    }
}
