/*
 * Loads in-app purchase product rows keyed by their sku string, with each field read from the
 * matching column of the row.
 */
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public sealed class _IAB_ : _GAME_SETTING_<string, _IAB_>
    {
        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null)
                return;

            _GAME_SETTING_<string, _IAB_>.Load(Data_list,
                (KeyFunc)delegate(out string key) { return (key = GetString("sku")) != ""; });
        }

        public string pSku = GetString("sku");
        public int nIcon = GetInt("icon");
        public TELRELIN.Game.WalletSystem.IabType type = (TELRELIN.Game.WalletSystem.IabType)GetByte("type");
        public string pName = GetString("name");
        public uint BuyCountLimit = GetUInt("buy_count_limit");
        public uint TimeLimit = GetUInt("time_limit");
        public int nPrice = GetInt("price");
        public int nPoint = GetInt("point");
        public int nFreePoint = GetInt("free_point");
        public uint MakeItemGroup = GetUInt("make_item_group");
        public string pComment = GetString("comment");
        public string Atlas = GetString("atlas");
        public string Sprite = GetString("sprite");
    }
}
