// Stand-in for the game's account and map servers (not rebuilt): what the servers' operators push at their own time. The
// program hands each line of its standard input to the server, which does it between two requests:
//   reload            the settings are read again; the players online reload theirs (M2C_ReloadSetting, its MD5)
//   maintain          the players online are told of the maintenance (M2C_MaintainServer)
//   lock <account>    the account is locked: its player online is told (M2C_AccountLock), its logins are refused
//   rate              the players online are asked to rate the game (M2C_AskForRate)
//   marquee <text>    the marquee scrolls the text (M2C_UpdateActiveMarquee); the news' marquee entry keeps it
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The client's news tag of the marquee's entries (eNewsTag.MARQUEE); the news entry #1 is its default text.</summary>
		const byte MarqueeTag = 0xfd;
		/// <summary>The string the client shows for a locked account.</summary>
		const uint AccountLocked = 754;

		readonly ConcurrentQueue<string> m_OperatorLines = new ConcurrentQueue<string>();

		/// <summary>The settings folder (the one the program loaded), read again by "reload".</summary>
		public string SettingFolder = Path.Combine(AppContext.BaseDirectory, "setting");

		/// <summary>Reads the settings folder into the setting tables; returns their MD5 as the client computes it.</summary>
		public Func<string> LoadSettings;

		/// <summary>An operator's line, done by the server between two requests.</summary>
		public void Operate(string line)
		{
			m_OperatorLines.Enqueue(line);
		}

		void RunOperatorLines()
		{
			string line;
			while (m_OperatorLines.TryDequeue(out line))
			{
				string[] words = line.Trim().Split(new[] { ' ' }, 2);
				string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
				Log("operator: {0}", line);
				switch (words[0])
				{
					case "reload":
						string md5 = LoadSettings == null ? string.Empty : LoadSettings();
						LoadTimeLimits();
						SendAll(new M2C_ReloadSetting { setting_md5 = md5 });
						break;
					case "maintain":
						SendAll(new M2C_MaintainServer());
						break;
					case "lock":
						Player player = m_Players.Find(p => p.Account == rest);
						if (player == null)
						{
							Log("no account {0} to lock", rest);
							break;
						}
						player.Refused = AccountLocked;
						foreach (Session session in Online(player).ToList())
							Send(session, new M2C_AccountLock { cLockType = 1, pResult = player.Account });
						break;
					case "rate":
						SendAll(new M2C_AskForRate());
						break;
					case "marquee":
						Marquee(rest);
						break;
					case "":
						break;
					default:
						Log("no operator line {0} (reload, maintain, lock <account>, rate, marquee <text>)", words[0]);
						break;
				}
			}
		}

		/// <summary>The marquee scrolls the text now: the news' marquee entry (the first tagged for it, else the default #1)
		/// keeps it for the logins to come, and the players online get it.</summary>
		void Marquee(string text)
		{
			DB_GOVERNMENT_DATA marquee = m_News.Government.FirstOrDefault(n => n.NewsTags.Any(t => t.id == MarqueeTag))
				?? m_News.Government.FirstOrDefault(n => n.id == 1);
			if (marquee != null)
				marquee.content = text;
			SendAll(new M2C_UpdateActiveMarquee { CompressedStrings = new[] { GovernmentEncoder.Compress(text) } });
		}
	}
}
