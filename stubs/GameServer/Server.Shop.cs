// Stand-in for the game's account and map servers (not rebuilt): points, the shops, exchanges and pool draws.
// No purchase is ever granted: billing answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		void ShopAnswers()
		{
			On<C2M_PointUpdate>((session, update) => Send(session, new M2C_PointUpdate { points = session.Player.Points.WalletClone() }));
			On<C2M_PointRecord>((session, record) => Send(session, new M2C_PointRecord { now = DateTime.Now.Ticks, point_records = session.Player.PointRecords.ToArray() }));
			On<C2M_RequestPoolDrawData>((session, request) => Send(session, new M2C_RequestPoolDrawData()));
		}
	}
}
