/*
 * Tests the client ProtocolEndPoint and the server-side TcpEndPoint over a loopback TCP
 * connection. Each test opens a TcpListener on a free port, connects the client, accepts the
 * socket and waits for OnConnected before sending. The first test exchanges protocols both ways,
 * polling the server's Think and the client's DequeueProtocol until every message is seen. The
 * second writes a frame by hand in two pieces, so the client must join a split length field. Both
 * close the client and stop the listener in finally, so a failed assertion leaves no socket open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Xunit;

namespace Tests.Protocols
{
	public class EndPointTests
	{
		/// <summary>
		/// Polls the condition every 5 ms and fails the test once 5 seconds pass without it
		/// holding.
		/// </summary>
		static void WaitUntil(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Thread.Sleep(5);
			}
		}

		[Fact]
		public void ClientEndPointAndAcceptedTcpEndPointExchangeProtocolsOverLoopback()
		{
			Assert.Equal(SendResult.NotConnected, new ProtocolEndPoint().Send(new C2M_UseItem()));

			// Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
			// the connect.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var client = new ProtocolEndPoint();
			TcpEndPoint server = null;
			try
			{
				var connected = new ManualResetEventSlim();
				client.OnConnected += ep => connected.Set();
				client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				// AcceptTcpClient blocks until a connection arrives, so Connect has to be called
				// before it on this thread.
				server = new TcpEndPoint(listener.AcceptTcpClient());
				Assert.True(connected.Wait(5000));

				// client -> server: one compressed frame, parsed by the receiver
				var atServer = new List<ProtocolBase>();
				server.BinaryReceived += (sender, e) => atServer.Add(ProtocolBase.ParseProtocolData(e.Data));
				Assert.Equal(SendResult.Success, client.Send(new C2M_UseItem { item = 5, Target = 6 }));
				// Each poll calls Think on the server end before checking, since the test drives
				// that end from this thread.
				WaitUntil(() => { server.Think(); return atServer.Count == 1; });
				var use = Assert.IsType<C2M_UseItem>(atServer[0]);
				Assert.Equal(5, use.item);
				Assert.Equal(6, use.Target);

				// server -> client: a frame, then two queued ones that leave as one MultipleProtocol
				Assert.Equal(NetworkError.Success, server.SendProtocol(new M2C_FeatLoad { records = new[] { new DB_FEAT_RECORD { uGroup = 1 } } }));
				server.SendProtocolAsync(new C2M_UseItem { item = 7 });
				server.SendProtocolAsync(new C2M_UseItem { item = 8 });
				var atClient = new List<ProtocolBase>();
				WaitUntil(() =>
				{
					server.Think();
					var p = client.DequeueProtocol();
					if (p != null) atClient.Add(p);
					// Three protocols are expected: the FeatLoad, then the two queued ones, which
					// the client yields one by one out of the MultipleProtocol.
					return atClient.Count == 3;
				});
				Assert.Equal(1u, Assert.IsType<M2C_FeatLoad>(atClient[0]).records.Single().uGroup);
				Assert.Equal(new long[] { 7, 8 }, atClient.Skip(1).Select(p => Assert.IsType<C2M_UseItem>(p).item));
			}
			finally
			{
				client.Close();
				server?.Disconnect();
				server?.Think();
				listener.Stop();
			}
		}

		[Fact]
		public void ClientEndPointReadsAFrameWhoseLengthArrivesInTwoSegments()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var client = new ProtocolEndPoint();
			try
			{
				var connected = new ManualResetEventSlim();
				var disconnected = false;
				client.OnConnected += ep => connected.Set();
				client.OnDisconnected += ep => disconnected = true;
				client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				using (var server = listener.AcceptTcpClient())
				{
					Assert.True(connected.Wait(5000));
					server.NoDelay = true;
					var data = Ionic.Zlib.ZlibStream.CompressBuffer(new C2M_UseItem { item = 9 }.Pack());
					// The frame is a 2-byte length, one zero byte, then the compressed body; the
					// length counts the body plus that byte, so a 20-byte body makes a 23-byte
					// frame with length 21.
					var frame = new byte[data.Length + 3];
					BitConverter.GetBytes((ushort)(data.Length + 1)).CopyTo(frame, 0);
					data.CopyTo(frame, 3);
					var stream = server.GetStream();
					// With NoDelay set, sending the single first byte and pausing 100 ms puts the
					// length's two bytes into separate segments.
					stream.Write(frame, 0, 1);
					Thread.Sleep(100);
					stream.Write(frame, 1, frame.Length - 1);

					ProtocolBase received = null;
					// Stopping on a disconnect as well turns a reader that drops the connection
					// into a failed assertion rather than a timeout.
					WaitUntil(() => disconnected || (received = client.DequeueProtocol()) != null);
					Assert.Equal(9, Assert.IsType<C2M_UseItem>(received).item);
				}
			}
			finally
			{
				client.Close();
				listener.Stop();
			}
		}
	}
}
