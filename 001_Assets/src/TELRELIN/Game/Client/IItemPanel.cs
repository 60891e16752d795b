/*
 * Describes one item slot in a list: its item and equipment data, its selection, gray and seen
 * flags, and a facade whose Style is NORMAL or DUMMY.
 */
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

namespace TELRELIN.Game.Client
{
    public interface IItemPanel
    {
        DB_ITEM_DATA m_DBItem { get; }
        DB_EQUIP_ITEM_DATA EqpData { get; }
        _ATTRIB_ EquipAttr { get; }
        bool IsSelected { get; set; }
        bool IsGray { get; set; }
        /// <summary>
        /// Unlike IsSelected and IsGray, this flag has no setter.
        /// </summary>
        bool IsSeen { get; }

        IItemPanelFacade Facade { get; }
    }

    public enum ItemPanelFacadeStyle : byte
    {
        NORMAL=0,
        DUMMY=1,
    }

    public interface IItemPanelFacade
    {
        ItemPanelFacadeStyle Style { get; }
        void SetName(string name);
        bool NeedRemake(bool useDummy);
    }
}
