/*
 * Item lists expose selected items by index, clearing the selection, and optionally delayed
 * refresh.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public interface IItemListUI
    {
        DB_ITEM_DATA ItemSelectedGetItemByIndex(int idx);
        void ItemSelectedClear();
        void UpdateItemList(bool delayUpdate = false);
    }
}
