using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	/// <summary>
	/// The warp to another player: remembered until the stage he is on is entered.
	/// </summary>
	public static class CharacterStageEx
	{
		/// <summary>
		/// Copies the target's login id, stage and current quest as they are now; a later move of
		/// the target does not change them.
		/// </summary>
		public static void SetWarpTo(PlayerParams player, DB_CLIENT_DATA him)
		{
			player.WarpToWho = him.login_id;
			player.WarpToWhere = him.stage;
			player.WarpToQuest = him.uNowQuestID;
		}

		/// <summary>
		/// Zero in all three fields means no warp is pending.
		/// </summary>
		public static void ResetWarpParam(PlayerParams player)
		{
			player.WarpToWho = 0;
			player.WarpToWhere = 0;
			player.WarpToQuest = 0;
		}
	}
}
