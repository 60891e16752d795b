// Stand-in for the game's account and map servers (not rebuilt): the stage the player stands on. There is no combat
// and no AI: the stage keeps where the players stand and what they visited.
using System;
using System.Linq;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		void StageAnswers()
		{
			On<C2M_StageReady>(StageReady);
		}

		/// <summary>The client has the stage up: a stage the player had not visited is now visited.</summary>
		void StageReady(Session session, C2M_StageReady ready)
		{
			M2C_SelfData self = session.Player.SelfData;
			if (self.StageVisited.Contains(ready.stage))
				return;
			self.StageVisited = self.StageVisited.Concat(new[] { ready.stage }).ToArray();
			Send(session, new M2C_UpdateStageVisited { stageId = ready.stage });
		}
	}
}
