/*
 * Tests both checks of IsAllowWarp against a stage.xml built here. The uint overload judges a map
 * warp to a stage id. The DB_CLIENT_DATA overload judges a warp to another player's stage and
 * group.
 */
using TELRELIN.Game;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class WarpTests
	{
		/// <summary>
		/// Builds one stage.xml row and writes the stage type as its byte value.
		/// </summary>
		static string Stage(uint id, StageType type)
		{
			return "<stage id=\"" + id + "\" type=\"" + (byte)type + "\"/>";
		}

		[Fact]
		public void WarpsNeedAVisitedTownAndNeverLeaveARaid()
		{
			SettingXml.Load(("stage", "<stage>" + Stage(1, StageType.CITY) + Stage(2, StageType.FIELD) + Stage(3, StageType.PERSONAL_STAGE) + Stage(4, StageType.GROUP_STAGE) + "</stage>"));
			var player = new TestPlayer { StageID = 1, GroupID = 77 };

			Assert.Equal(StageBase.CheckMapWarpResult.FAIL_NOT_VISITED, player.IsAllowWarp(2u));
			player.StageVisited.Add(2);
			Assert.Equal(StageBase.CheckMapWarpResult.OK, player.IsAllowWarp(2u));
			// Stage 3 is a PERSONAL_STAGE, and the map warp still answers FAIL_TO_IS_RAID for it.
			Assert.Equal(StageBase.CheckMapWarpResult.FAIL_TO_IS_RAID, player.IsAllowWarp(3u));
			Assert.Equal(StageBase.CheckMapWarpResult.FAIL_TO_STAGE__MISS, player.IsAllowWarp(9u));

			// to a friend: into a party raid only back to one's own party
			Assert.Equal(StageBase.CheckAllowWarpResult.OK_BACK_PARTY_RAID, player.IsAllowWarp(new DB_CLIENT_DATA { stage = 4, group_id = 77 }));
			Assert.Equal(StageBase.CheckAllowWarpResult.FAIL_DIFF_GROUP, player.IsAllowWarp(new DB_CLIENT_DATA { stage = 4, group_id = 78 }));
			Assert.Equal(StageBase.CheckAllowWarpResult.OK, player.IsAllowWarp(new DB_CLIENT_DATA { stage = 2 }));

			// From raid stage 3 both overloads refuse, whether the target is a city or anything
			// else.
			player.StageID = 3;
			Assert.Equal(StageBase.CheckMapWarpResult.FAIL_FROM_IS_RAID, player.IsAllowWarp(1u));
			Assert.Equal(StageBase.CheckAllowWarpResult.FAIL_FROM_IS_RAID, player.IsAllowWarp(new DB_CLIENT_DATA { stage = 1 }));
		}
	}
}
