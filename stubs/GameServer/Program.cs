// Stand-in for the game's account and map servers (not rebuilt): the console program.
//   GameServer [--port=N] [--players=FILE]
// It serves until it is stopped (Ctrl+C). The port defaults to the first server of setting/connection.xml, the player file to players.json beside it.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TELRELIN.GameData;
using TELRELIN.Utilities;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			CommandLineArgs arguments = new CommandLineArgs(args);
			string players = arguments.GetLastValue("players") ?? Path.Combine(AppContext.BaseDirectory, "players.json");
			string port = arguments.GetLastValue("port");
			if (port == null)
			{
				_CONNECTION_.Load(_GAME_SETTING_.ParseSettingFromXMLFile(Path.Combine(AppContext.BaseDirectory, "setting", "connection.xml")));
				port = _CONNECTION_.GetDataListWithinXmlOrder().First(c => c.AddressAvailable).wPort.ToString();
			}
			Server server = new Server(players, int.Parse(port));
			server.Start();
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
