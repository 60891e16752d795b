/*
 * Declares a generic MonoBehaviour base whose static LoadPrefab delegate maps a bool to a T. Each
 * closed type argument gets its own delegate. ItemPanelParam bundles an item record, its UI group,
 * an index, a panel pool and an item list into one constructor call.
 */
using UnityEngine;
using System;
using TELRELIN;

namespace TELRELIN.Game.Client
{
    public abstract class IBaseUI<T> : MonoBehaviour
    {
        protected IBaseUI()
        {
        }

        public static Func<bool, T> LoadPrefab { get; set; }
    }
    public class ItemPanelParam
    {
        public TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA item;
        public ITEM.UI_GROUP group;
        public uint index;
        public IUnitPool<NodeItemPanel> panelPool;
        public INodeItemList itemList;

        public ItemPanelParam(
            TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA itm,
            ITEM.UI_GROUP group,
            uint index,
            IUnitPool<NodeItemPanel> pPool,
            INodeItemList iList)
        {
            this.item = itm;
            this.group = group;
            this.index = index;
            this.panelPool = pPool;
            this.itemList = iList;
        }
    }
}
