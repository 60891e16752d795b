/*
 * Packs an item id and rank into one ulong with the rank in bits 32 to 39: id 1000 and rank 2 give
 * 8589935592, and unpacking recovers both.
 */
namespace TELRELIN.Game
{
    public static class ItemUtility
    {
        public static ulong Convert(uint itemID, byte cRank)
        {
            return ((ulong)cRank) << 32 | itemID;
        }

        public static ItemRankData Convert(ulong data)
        {
            uint itemID = (uint)(data & uint.MaxValue);
            byte rank = (byte)(data >> 32);

            return new ItemRankData(itemID, rank);
        }
    }
}
