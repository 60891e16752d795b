/*
 * Declares byte-backed enums for award status, client platform, points-deduction source, miss
 * reasons and pool-draw outcomes; values count up from zero and five of the six start with None.
 */
namespace TELRELIN.Network.Protocols.Structure
{
	public enum AchieveAwardStatus : byte
	{
		None,
		Received
	}
}
namespace TELRELIN.Network.Protocols.Structure
{
	public enum ClientPlatform : byte
	{
		None,
		iOS,
		Android
	}
}
namespace TELRELIN.Network.Protocols
{
	public enum ClearPoolDrawRecordResult : byte
	{
		None,
		NoRecord,
		Timeout,
		Success
	}
}
namespace TELRELIN.Network.Protocols
{
	public enum DecPointsSource : byte
	{
		None,
		BuyShop,
		PoolDraw
	}
}
namespace TELRELIN.Network.Protocols
{
	public enum M2C_MissReason : byte
	{
		/// <summary>
		/// This enum has no None member, so a default or zeroed value reads as NotAnyHit.
		/// </summary>
		NotAnyHit,
		SummonLimit
	}
}
namespace TELRELIN.Network.Protocols
{
	public enum PoolDrawResult : byte
	{
		None,
		NoData,
		Timeout,
		PointNotEnough,
		AllSlotAlreadyCollected,
		NoItemData,
		/// <summary>
		/// Success is 6 because values are implicit, so inserting a member earlier in the list
		/// would shift it.
		/// </summary>
		Success
	}
}
