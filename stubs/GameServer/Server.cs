// Stand-in for the game's account and map servers (not rebuilt). One loopback port serves both roles, as
// A2C_EntryWorld carries the map server's address: the client logs in to the account server (C2A_Login), is sent
// on to the map server at the same address (A2C_EntryWorld), logs in there (C2M_MapLogin) and gets its player
// (M2C_MapLogin with M2C_SelfData and the file's function switches), then the stage it asks for (C2M_RequestStage ->
// M2C_StageData). An unknown account gets A2C_NoAccount, one the file marks refused its note (A2C_Note); C2A_CreateCharacter
// makes the account from the file's "NewPlayer" (kept in memory). A player logging in again drops his other client.
// The players come from a plain JSON player file, the news and pool draws from news.json beside it. Each request a
// job sends is answered with the reply the client waits for, applied to the in-memory player (the partial files
// Server.<Area>.cs, one per area); requests it has no answer for are logged, not answered.
// It speaks the project's own transport: TcpEndPoint over each accepted TcpClient, ProtocolBase.ParseProtocolData.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The player file: the function switches the map server sends at login, the players by account, and the
		/// template of a newly created character.</summary>
		public class PlayerFile
		{
			public FunctionSwitch FunctionSwitch = new FunctionSwitch();
			public Player NewPlayer = new Player();
			public List<Player> Players = new List<Player>();
		}

		/// <summary>The news file beside the player file: the news the servers publish (gacha cards among them, a gacha's
		/// uPic its shop, a pool draw's its group) and the pool draws' groups.</summary>
		public class NewsFile
		{
			public List<DB_GOVERNMENT_DATA> Government = new List<DB_GOVERNMENT_DATA>();
			public List<DB_POOL_DRAW_GROUP> PoolDraws = new List<DB_POOL_DRAW_GROUP>();
		}

		class Session
		{
			public TcpEndPoint EndPoint;
			public Player Player;
			/// <summary>The option the player was shown by the event he talks through, waiting for his choice.</summary>
			public OptionEventParams Option;
			/// <summary>The rest of the event script, waiting till he has read the dialog shown (his C2M_Dialog).</summary>
			public List<_EVENT_> Rest;
			/// <summary>The client has asked for its stage (C2M_RequestStage): only then is it shown what happens there.</summary>
			public bool Staged;
		}

		readonly string m_PlayerFileText;
		readonly List<Player> m_Players;
		readonly FunctionSwitch m_FunctionSwitch;
		readonly NewsFile m_News;
		readonly List<Session> m_Sessions = new List<Session>();
		readonly Dictionary<ProtocolID, Action<Session, ProtocolBase>> m_Answers = new Dictionary<ProtocolID, Action<Session, ProtocolBase>>();
		readonly int m_RequestedPort;
		TcpListener m_Listener;
		Thread m_Thread;
		volatile bool m_Running;

		public Server(string playerFile, int port)
		{
			m_PlayerFileText = File.ReadAllText(playerFile);
			PlayerFile file = JsonConvert.DeserializeObject<PlayerFile>(m_PlayerFileText);
			m_Players = file.Players;
			m_FunctionSwitch = file.FunctionSwitch;
			string news = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(playerFile)), "news.json");
			m_News = File.Exists(news) ? JsonConvert.DeserializeObject<NewsFile>(File.ReadAllText(news)) : new NewsFile();
			m_RequestedPort = port;

			On<C2A_Login>(Login);
			On<C2A_CreateCharacter>(CreateCharacter);
			On<C2M_MapLogin>(MapLogin);
			On<C2M_Reconnect>(Reconnect);
			On<C2M_RequestStage>(RequestStage);
			ItemAnswers();
			AttributeAnswers();
			SocialAnswers();
			GuildAnswers();
			PartyAnswers();
			ChatRoomAnswers();
			QuestAnswers();
			ShopAnswers();
			StageAnswers();
			CombatAnswers();
			PetAnswers();
			LinkAnswers();
		}

		/// <summary>The port it listens on (the one asked for, or the one given for port 0).</summary>
		public int Port { get; private set; }

		public void Start()
		{
			m_Listener = new TcpListener(IPAddress.Loopback, m_RequestedPort);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			LoadTimeLimits();
			m_Running = true;
			m_Thread = new Thread(Run) { IsBackground = true, Name = "GameServer" };
			m_Thread.Start();
			Log("listening on 127.0.0.1:{0}, {1} players", Port, m_Players.Count);
		}

		public void Stop()
		{
			m_Running = false;
			m_Thread.Join();
			m_Listener.Stop();
		}

		/// <summary>Answers the request T (by its protocol id) with the given method.</summary>
		void On<T>(Action<Session, T> answer) where T : ProtocolBase, new()
		{
			m_Answers.Add(new T().ID, (session, protocol) => answer(session, (T)protocol));
		}

		void Run()
		{
			while (m_Running)
			{
				while (m_Listener.Pending())
					Accept(m_Listener.AcceptTcpClient());
				foreach (Session session in m_Sessions.ToArray())
					if (!session.EndPoint.Think())
					{
						m_Sessions.Remove(session);
						if (session.Player != null)
						{
							session.Player.LastLogoutTime = DateTime.Now;
							LeaveStage(session.Player);
						}
					}
				ExpireBuffs();
				CombatTick();
				ExpireItems();
				FailQuests();
				RunOperatorLines();
				Thread.Sleep(5);
			}
			foreach (Session session in m_Sessions)
				session.EndPoint.Disconnect();
			foreach (Session session in m_Sessions)
				session.EndPoint.Think();
		}

		void Accept(TcpClient client)
		{
			Session session = new Session { EndPoint = new TcpEndPoint(client) };
			session.EndPoint.BinaryReceived += (sender, e) => Receive(session, ProtocolBase.ParseProtocolData(e.Data));
			m_Sessions.Add(session);
		}

		void Send(Session session, ProtocolBase protocol)
		{
			Log("-> {0}", protocol.ID);
			session.EndPoint.SendProtocol(protocol);
		}

		/// <summary>Sends the protocol to every session logged in to the map (the player's own included).</summary>
		void SendAll(ProtocolBase protocol)
		{
			foreach (Session session in m_Sessions.Where(s => s.Player != null))
				Send(session, protocol);
		}

		void Receive(Session session, ProtocolBase protocol)
		{
			if (protocol == null)
				return;
			Log("<- {0}", protocol.ID);
			Action<Session, ProtocolBase> answer;
			if (!m_Answers.TryGetValue(protocol.ID, out answer) || (session.Player == null && protocol.ID.ToString().StartsWith("C2M_")
				&& protocol.ID != ProtocolID.C2M_MapLogin && protocol.ID != ProtocolID.C2M_Reconnect))
			{
				Log("no answer for {0} {1}", protocol.ID, protocol);
				return;
			}
			try
			{
				answer(session, protocol);
			}
			catch (Exception ex)
			{
				Log("{0} failed: {1}", protocol.ID, ex);
			}
		}

		// account server

		void Login(Session session, C2A_Login login)
		{
			Player player = m_Players.Find(p => p.Account == login.pAccount);
			if (player == null)
			{
				Send(session, new A2C_NoAccount());
				return;
			}
			if (player.Refused != 0)
			{
				Send(session, new A2C_Note { uNoteID = player.Refused, Params = new string[0] });
				return;
			}
			Send(session, new A2C_EntryWorld {
				login_id = player.LoginID,
				pIP = IPAddress.Loopback.ToString(),
				wPort = (ushort)Port,
				server_time = DateTime.Now,
			});
		}

		void CreateCharacter(Session session, C2A_CreateCharacter create)
		{
			string account = string.IsNullOrEmpty(create.pAccount) ? "acc" + (m_Players.Count + 1) : create.pAccount;
			if (m_Players.Exists(p => p.Account == account || p.SelfData.pName == create.pName))
			{
				Send(session, new A2C_CreateCharacter { pAccount = string.Empty });
				return;
			}
			Player player = JsonConvert.DeserializeObject<PlayerFile>(m_PlayerFileText).NewPlayer;
			player.Account = account;
			player.SelfData.login_id = m_Players.Count == 0 ? 1 : m_Players.Max(p => p.LoginID) + 1;
			player.SelfData.pName = create.pName;
			player.SelfData.cType = create.cType;
			player.SelfData.cAlign = create.cAlign;
			player.Outlook.sex = (byte)(create.isFemale ? TELRELIN.Game.Sex.Female : TELRELIN.Game.Sex.Male);
			player.Outlook.hair = create.uHair;
			player.Outlook.hairColor = create.uHairColor;
			m_Players.Add(player);
			Send(session, new A2C_CreateCharacter { pAccount = account });
		}

		// map server

		void MapLogin(Session session, C2M_MapLogin login)
		{
			session.Player = m_Players.Find(p => p.LoginID == login.login_id);
			if (session.Player == null)
			{
				Send(session, new M2C_MapLogin { FunctionSwitch = new FunctionSwitch(), SelfData = new M2C_SelfData(), group = new DB_GROUP_DATA(), guild = new DB_GUILD_DATA() });
				return;
			}
			// the player logged in on another client: that client is dropped (it goes back to the title)
			foreach (Session other in m_Sessions.Where(s => s != session && s.Player == session.Player))
			{
				Send(other, new M2C_DisconnectClient());
				if (other.Staged)
					LeaveStage(other.Player);
				other.Player = null;
			}
			// the day's first login has its login bonus to check (the attendance and news pop-ups)
			if (session.Player.LastLoginTime.Date < DateTime.Today)
				session.Player.CharacterFlag |= TELRELIN.Game.CharacterFlag.LoginBonusCheck;
			else
				session.Player.CharacterFlag &= ~TELRELIN.Game.CharacterFlag.LoginBonusCheck;
			session.Player.LastLoginTime = DateTime.Now;
			Send(session, new M2C_MapLogin {
				is_succeeded = true,
				FunctionSwitch = m_FunctionSwitch,
				SelfData = session.Player.SelfDataNow(),
				group = session.Player.Group ?? new DB_GROUP_DATA(),
				guild = session.Player.Guild ?? new DB_GUILD_DATA(),
			});
		}

		/// <summary>The client lost its connection and comes back: the same player, nothing new since.</summary>
		void Reconnect(Session session, C2M_Reconnect reconnect)
		{
			session.Player = m_Players.Find(p => p.LoginID == reconnect.login_id);
			Send(session, new M2C_Reconnect { Success = session.Player != null });
		}

		Player FindPlayer(long loginID)
		{
			return m_Players.Find(p => p.LoginID == loginID);
		}

		Player FindPlayer(string name)
		{
			return m_Players.Find(p => p.SelfData.pName == name);
		}

		static void Log(string format, params object[] args)
		{
			Console.WriteLine("[GameServer] " + string.Format(format, args));
		}
	}
}
