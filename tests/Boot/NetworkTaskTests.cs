/*
 * Boots the game to its title, points the map connection at a LoopbackServer, and posts packets
 * through NetworkTask while frames run and the server is pumped. The first two tests post while
 * the connection is down. They check that a single C2M_Reconnect carrying the login id goes out
 * first, and that the posted packets follow in order once the server answers M2C_Reconnect. The
 * third test posts cached guild searches and checks which of them reach the server.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// NetworkTask's map connection: what is posted while it is down waits until the server accepts the reconnect,
	/// and a cached request is answered from the cache until its answer expires.
	/// </summary>
	[Collection("GameSettings")]
	public class NetworkTaskTests
	{
		[Fact]
		public void APacketPostedWhileTheMapConnectionIsDownIsSentOnceTheServerAcceptsTheReconnect()
		{
			using (var scene = new GameScene())
			using (var server = new LoopbackServer())
			{
				scene.BuildToTitle();
				// Not connected, so the next post has to reconnect first.
				GameScene.MapConnection(server, connected: false);

				NetworkTask.PostPacket(new C2M_UseItem { item = 1 });
				GameScene.RunUntil(() => server.Received.OfType<C2M_Reconnect>().Any(), server);
				// Ten more frames without an answer show that nothing but the reconnect is sent
				// while it waits.
				EngineLoop.Step(10);
				server.Pump();

				var reconnect = Assert.IsType<C2M_Reconnect>(Assert.Single(server.Received));
				// 77 is the login id MapConnection sets on the player.
				Assert.Equal(77, reconnect.login_id);
				Assert.NotNull(NowLoading.g_Instance);
				Assert.Equal(ConnectStatus.Connecting, NetworkTask.Instance.ConnectStatus);

				server.Send(new M2C_Reconnect { Success = true });
				// Accepting the reconnect releases the waiting C2M_UseItem as the server's second
				// packet.
				GameScene.RunUntil(() => server.Received.Count == 2, server);

				Assert.Equal(1, Assert.IsType<C2M_UseItem>(server.Received[1]).item);
				Assert.Equal(ConnectStatus.Connected, NetworkTask.Instance.ConnectStatus);
			}
		}

		[Fact]
		public void APacketPostedWhileTheReconnectIsAnsweredWaitsForItInsteadOfConnectingAgain()
		{
			using (var scene = new GameScene())
			using (var server = new LoopbackServer())
			{
				scene.BuildToTitle();
				GameScene.MapConnection(server, connected: false);

				NetworkTask.PostPacket(new C2M_UseItem { item = 1 });
				GameScene.RunUntil(() => server.Received.OfType<C2M_Reconnect>().Any(), server);
				// Posted after the reconnect has gone out but before it is answered.
				NetworkTask.PostPacket(new C2M_UseItem { item = 2 });
				EngineLoop.Step(10);
				server.Pump();

				server.Send(new M2C_Reconnect { Success = true });
				GameScene.RunUntil(() => server.Received.OfType<C2M_UseItem>().Count() == 2, server);
				Assert.Single(server.Received.OfType<C2M_Reconnect>());
				Assert.Equal(new long[] { 1, 2 }, server.Received.OfType<C2M_UseItem>().Select(u => u.item));
			}
		}

		[Fact]
		public void ACachedRequestIsAnsweredFromTheCacheUntilItsAnswerExpires()
		{
			using (var scene = new GameScene())
			using (var server = new LoopbackServer())
			{
				scene.BuildToTitle();
				GameScene.MapConnection(server, connected: true);
				// MainTask handles the server's answers, so M2C_GuildSearch reaches the guild list
				// the test watches.
				TaskScheduler.Instance.AddTask(new MainTask(50));
				var guilds = PlayerParams.Instance.Guilds.m_GuildList;
				M2C_GuildSearch Found(long guild) =>
					new M2C_GuildSearch { GuildList = new[] { new DB_GUILD_APPLIED_DATA { guild = new DB_GUILD_DATA { lUniqueID = guild } } } };

				// The M2C_GuildSearch answer to this request is kept for this request.
				NetworkTask.PostPacketCached(new C2M_GuildSearch { pName = "moon" }, ProtocolID.M2C_GuildSearch);
				GameScene.RunUntil(() => server.Received.OfType<C2M_GuildSearch>().Count() == 1, server);
				server.Send(Found(5));
				GameScene.RunUntil(() => guilds.ContainsKey(5), server);

				// the same search again: the kept answer, not the server
				guilds.Clear();
				NetworkTask.PostPacketCached(new C2M_GuildSearch { pName = "moon" }, ProtocolID.M2C_GuildSearch);
				GameScene.RunUntil(() => guilds.ContainsKey(5), server);
				Assert.Single(server.Received.OfType<C2M_GuildSearch>());

				// another search goes to the server; an answer that has expired is not kept
				NetworkTask.PostPacketCached(new C2M_GuildSearch { pName = "sun" }, ProtocolID.M2C_GuildSearch, System.DateTime.Now.AddSeconds(-1));
				GameScene.RunUntil(() => server.Received.OfType<C2M_GuildSearch>().Count() == 2, server);
				server.Send(Found(6));
				GameScene.RunUntil(() => guilds.ContainsKey(6), server);
				// Repeating "sun" goes to the server again, as the third search it receives.
				NetworkTask.PostPacketCached(new C2M_GuildSearch { pName = "sun" }, ProtocolID.M2C_GuildSearch);
				GameScene.RunUntil(() => server.Received.OfType<C2M_GuildSearch>().Count() == 3, server);
				Assert.Equal(new[] { "moon", "sun", "sun" }, server.Received.OfType<C2M_GuildSearch>().Select(s => s.pName));
			}
		}
	}
}
