// Stand-in for the game's account and map servers (not rebuilt): the console program.
//   GameServer [--port=N] [--players=FILE] [--settings=DIR]
// It does the operator's lines it reads on its standard input (Server.Operator.cs).
// It serves until it is stopped (Ctrl+C). The port defaults to the first server of setting/connection.xml, the player
// file to players.json beside it (the news are news.json beside the player file), the settings (read as the client
// reads them) to the setting folder beside it. At its start it writes the web hosts' files into "web" (WebHosts).
using System;
using System.Collections.Generic;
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
			string settings = arguments.GetLastValue("settings") ?? Path.Combine(AppContext.BaseDirectory, "setting");
			LoadSettings(settings);
			string port = arguments.GetLastValue("port");
			if (port == null)
			{
				_CONNECTION_.Load(_GAME_SETTING_.ParseSettingFromXMLFile(Path.Combine(settings, "connection.xml")));
				port = _CONNECTION_.GetDataListWithinXmlOrder().First(c => c.AddressAvailable).wPort.ToString();
			}
			Server server = new Server(players, int.Parse(port)) { SettingFolder = settings, LoadSettings = () => LoadSettings(settings) };
			server.Start();
			WebHosts.Write(Path.GetFullPath("web"), settings, server.Port);
			// the operator's lines, till the input ends
			string line;
			while ((line = Console.ReadLine()) != null)
				server.Operate(line);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>Loads every setting table from the folder's setting files, as the client's SettingLoadWnd does; returns
		/// their MD5 as it computes it.</summary>
		static string LoadSettings(string folder)
		{
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			foreach (_GAME_SETTING_.LoaderArgs loader in _GAME_SETTING_.AllLoaderArgs)
			{
				List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
				foreach (string file in loader.Files)
				{
					files[file] = File.ReadAllBytes(Path.Combine(folder, file + ".xml"));
					rows.AddRange(_GAME_SETTING_.ParseSettingFromXMLData(files[file]));
				}
				loader.Loader(rows);
			}
			return _GAME_SETTING_.ComputeMD5(files);
		}
	}
}
