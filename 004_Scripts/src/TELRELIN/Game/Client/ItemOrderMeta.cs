/*
 * Bundles an item with its equipment record and the rank attribute at that record's reinforce
 * level. The static factory builds one and runs TryLoad, returning null when the equipment record
 * cannot be loaded, so callers receive either a fully filled meta or nothing.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public class ItemOrderMeta
    {
        /// <summary>
        /// Private so instances come only from LoadItemOrderMeta, which guarantees TryLoad has run.
        /// </summary>
        private ItemOrderMeta( DB_ITEM_DATA item )
        {
            this.Item = item;
        }

        public DB_ITEM_DATA Item { get; private set; }
        public DB_EQUIP_ITEM_DATA Equip { get; private set; }
        public _ATTRIB_ Attr { get; private set; }

        private bool TryLoad()
        {
            Equip = DB_EQUIP_ITEM_DATA.Load( Item );
            if ( Equip == null ) return false;

            Attr = _ITEM_EquipExpansion.GetRankAttrInReinforce( Item.ItemData, Item.Rank, Equip.reinforce );
            return true;
        }

        public static ItemOrderMeta LoadItemOrderMeta( DB_ITEM_DATA item ) {
            var res = new ItemOrderMeta( item );
            return res.TryLoad() ? res : null;
        }
    }
}
