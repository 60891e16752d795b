/*
 * Merge-screen contract extending the item list UI. It has the same material members as the break
 * UI, plus steps to jump to materials, send the merge, prepare and animate the result, and an
 * error check.
 */
using UnityEngine;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;

namespace TELRELIN.Game.Client
{
    public interface IItemMergeUI : IItemListUI
    {
        DataItemChosen DataChosen 
        { 
            get; 
        }

        bool IsProperMaterial(DB_ITEM_DATA itdb);
        bool OnBtnMaterialAdd(DB_ITEM_DATA itdb);
        void OnBtnMaterialRemove(DB_ITEM_DATA itdb);

        void StartJumpToMat();
        void SendOutItemMerge();
        void ReadyToShowResult();
        void AnimeMergeResult(DB_ITEM_DATA dbid);

        bool EscError();
    }
}
