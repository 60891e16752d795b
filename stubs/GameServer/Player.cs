// Stand-in for the game's account and map servers (not rebuilt): one player of the player file, as the map
// server keeps him: his account, the self data sent at map login, and where and how he stands on the stage.
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public class Player
	{
		public string Account = string.Empty;
		public uint Stage;
		public Vector Position = new Vector();
		public M2C_Outlook Outlook = new M2C_Outlook();
		public M2C_UpdateState State = new M2C_UpdateState();
		public M2C_SelfData SelfData = new M2C_SelfData();

		public long LoginID { get { return SelfData.login_id; } }

		/// <summary>The player's character as the others on the stage (and he himself) see it.</summary>
		public M2C_Player ToStagePlayer()
		{
			M2C_Player player = new M2C_Player { name = SelfData.pName, outlook = Outlook };
			player.mobility.id = LoginID;
			player.mobility.from = Position;
			player.mobility.to = Position;
			return player;
		}
	}
}
