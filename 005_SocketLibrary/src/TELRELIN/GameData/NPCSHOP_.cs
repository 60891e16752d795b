/*
 * Maps an NPC shop row: its name, a type byte exposed as the Type enum, and up to 64 param and
 * rank values.
 */
using System;

namespace TELRELIN.GameData
{
	public sealed class _NPCSHOP_ : _GAME_SETTING_<_NPCSHOP_>
	{
		public enum Type : byte
		{
			None = 0
			, Shop = 1
			, Exchange = 2
		}
		public const int Limit = 64;

		public new string pName = GetString("name");
		public byte cType = GetByte("type");
		public Type type { get { return (Type)cType; }}

		public UInt32[] uParam = GetMultipleAttributeToUIntArray("param", Limit);
		public byte[] cRank = GetMultipleAttributeToByteArray("rank", Limit);
	}
}
