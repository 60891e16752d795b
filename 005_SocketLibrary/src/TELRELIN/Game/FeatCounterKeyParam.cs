/*
 * A plain set of settable values implementing IFeatCounterKeyParam: a step type plus job, mob,
 * stage, race, quest, feat, equipment and element fields. It has no logic, and each auto-property
 * holds its type's default until set.
 */
using TELRELIN.GameData;

namespace TELRELIN.Game
{
    public class FeatCounterKeyParam : IFeatCounterKeyParam
    {
        public _FEAT_STEP_.TYPE Type { get; set; }
        public uint JobType { get; set; }
        public uint MobId { get; set; }
        public uint StageId { get; set; }
        public uint Race { get; set; }
        public uint QuestId { get; set; }
        public uint QuestGroup { get; set; }
        public byte QuestTab { get; set; }
        public uint FeatGroup { get; set; }
        public byte FeatTab { get; set; }
        public byte MergeElement { get; set; }
        public byte EquipRank { get; set; }
        public byte EquipType { get; set; }
        public int EquipLV { get; set; }
        public byte BreakThru { get; set; }
        public byte AgosElement { get; set; }
	}
}
