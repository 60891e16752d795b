/*
 * Runs a TCP client that sends and receives length-framed, zlib-compressed protocol messages.
 * Connect resolves the host and starts an asynchronous connect. Its callback raises OnConnected
 * and starts a read chain in which OnStreamRead reads one frame, parses it through
 * HandlePayloadData and then starts the next read. Parsed protocols wait in a queue shared with
 * consumers, who drain it with DequeueProtocol or DequeueProtocols. Send writes frames under its
 * own lock. A read failure closes the client and raises OnDisconnected.
 */
namespace TELRELIN.Network
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Ionic.Zlib;

    /// <summary>
    /// TCP 소켓 기반의 EndPoint.
    /// </summary>
    public class ProtocolEndPoint : IDisposable
    {
        /// <summary>
        /// 65535 - 4 = 65531. This sizes ReadBuffer and caps each chunk read from the stream.
        /// </summary>
        private const ushort MaxPayloadSize = ushort.MaxValue - 4; // 헤더 크기가 빠진 실제 한계 값
        private const int PayloadSizeDataLength = 2;
        /// <summary>
        /// Applies to both directions: Send compresses and HandlePayloadData decompresses.
        /// </summary>
        private static readonly bool Compress = true;

        /// <summary>
        /// Shared by the read path: the first two bytes hold the length header, then the whole
        /// buffer is reused as the chunk buffer for the payload.
        /// </summary>
        private readonly byte[] ReadBuffer = new byte[MaxPayloadSize];
        /// <summary>
        /// Filled on the read callback thread and emptied by consumers, always under QueueToken.
        /// </summary>
        private readonly Queue<ProtocolBase> Protocols = new Queue<ProtocolBase>();

        private readonly object StreamReadToken = new object();
        private readonly object StreamWriteToken = new object();
        private readonly object QueueToken = new object();

        /// <summary>
        /// Volatile, so other threads can see where the read loop is, such as waiting for data or
        /// handling a payload.
        /// </summary>
        private volatile EndPointStatus _Status;

        private TcpClient TcpClient;

        /// <summary>
        /// EndPoint의 상태. Thread-safe하게 갱신된다.
        /// </summary>
        public EndPointStatus Status
        {
            get { return _Status; }
            private set { _Status = value; } // 내부에서만 변경 가능
        }

        /// <summary>
        /// 연결된 원격 주소.
        /// </summary>
        public string RemoteHost { get; private set; }

        /// <summary>
        /// 연결된 원격 포트.
        /// </summary>
        public int RemotePort { get; private set; }

        /// <summary>
        /// 연결 완료 콜백.
        /// 인자값은 현재 인스턴스 자신.
        /// </summary>
        public event Action<ProtocolEndPoint> OnConnected;

        /// <summary>
        /// 연결 실패 콜백.
        /// 인자값은 현재 인스턴스 자신과 예외 객체.
        /// </summary>
        public event Action<ProtocolEndPoint, Exception> OnConnectFail;

        /// <summary>
        /// 연결이 끊어진 후 호출되는 콜백.
        /// </summary>
        public event Action<ProtocolEndPoint> OnDisconnected;

        public static IPAddress ResolveHostNameToAddress(string host)
        {
            if (host == "127.0.0.1")
                return IPAddress.Loopback;

            IPAddress address;
            if (IPAddress.TryParse(host, out address) == false)
            {
                var addresses = Dns.GetHostEntry(host).AddressList;
                address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6);
                if (address == null)
                    address = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                if (address == null)
                    throw new Exception("Not any address found for '" + host + "'.");
                Logger.Instance.Debug("Query Address of '{0}': {1}", host, address);
            }
            return address;
        }

        /// <summary>
        /// Disables Nagle batching so small frames go out at once. A receive buffer smaller than
        /// 65531 is raised to 65535.
        /// </summary>
        private static void ModifyTcpClientParameter(TcpClient client)
        {
            client.NoDelay = true;

            Logger.Instance.Notice("Original TcpClient.ReceiveBufferSize={0}", client.ReceiveBufferSize);

            if (client.ReceiveBufferSize < MaxPayloadSize)
            {
                client.ReceiveBufferSize = ushort.MaxValue;
            }
        }

        /// <summary>
        /// TCP 연결을 시도한다.
        /// </summary>
        /// <param name="host">원격 주소.</param>
        /// <param name="port">원격 포트.</param>
        /// <exception cref="EndPointConnectException"><see cref="System.Net.Sockets.TcpClient"/>이 이미 연결된 상태일 때 던져진다.</exception>
        public void Connect(string host, int port)
        {
            // Only an already-connected client throws here. Every later failure is reported
            // through OnConnectFail instead.
            if (this.TcpClient != null && this.TcpClient.Connected)
                throw new EndPointConnectException("TcpClient already connected");
            
            try
            {
                var ipAddress = ResolveHostNameToAddress(host);
                this.TcpClient = new TcpClient(ipAddress.AddressFamily);
                ModifyTcpClientParameter(this.TcpClient);
                this.Status = EndPointStatus.BeginConnect;
                // The completion callback runs on another thread, after which this method returns.
                this.TcpClient.BeginConnect(ipAddress, port, this.OnTcpClientConnect, null);
                this.RemoteHost = host;
                this.RemotePort = port;
            }
            catch (Exception e)
            {
                // Catches resolution, DNS and socket-creation errors and reports them through
                // OnConnectFail rather than throwing.
                if (this.OnConnectFail != null)
                    this.OnConnectFail(this, e);
            }
        }

        private void OnTcpClientConnect(IAsyncResult ar)
        {
            try
            {
                // Rethrows any connect error, which then goes to OnConnectFail. An exception
                // thrown by an OnConnected handler also ends up there, and the read chain is then
                // never started.
                this.TcpClient.EndConnect(ar);

                if (this.TcpClient.Connected == false)
                    throw new EndPointConnectException("TcpClient not connected");

                if (this.OnConnected != null)
                    this.OnConnected(this);

                var stream = this.TcpClient.GetStream();
                this.Status = EndPointStatus.BeginRead;
                // The first read asks only for the 2-byte length header.
                stream.BeginRead(this.ReadBuffer, 0, PayloadSizeDataLength, this.OnStreamRead, stream);
            }
            catch (Exception e)
            {
                if (this.OnConnectFail != null)
                    this.OnConnectFail(this, e);
            }
        }

        /// <summary>
        /// Reads one frame: a 2-byte length in BitConverter (machine) byte order, then that many
        /// payload bytes. It holds StreamReadToken for the whole frame and starts the next read
        /// only after the payload has been handled.
        /// </summary>
        private void OnStreamRead(IAsyncResult ar)
        {
            try
            {
                var stream = ar.AsyncState as NetworkStream;

                lock (this.StreamReadToken)
                {
                    this.Status = EndPointStatus.ReadLength;
                    var bytesRead = stream.EndRead(ar);
                    // The asynchronous read may return just one header byte, so the second is
                    // fetched synchronously. A count of 0 fails the check below and leads to a
                    // disconnect.
                    if (bytesRead == 1)
                    {
                        bytesRead += stream.Read(this.ReadBuffer, 1, PayloadSizeDataLength - 1);
                    }
                    if (bytesRead < PayloadSizeDataLength || bytesRead > PayloadSizeDataLength)
                    {
                        throw new EndPointStreamReadException("Read payload size fail");
                    }

                    // The length counts the type byte too. For example, 100 compressed bytes are
                    // sent with header 101, and payload[0] is the type.
                    var payloadSize = BitConverter.ToUInt16(this.ReadBuffer, 0);
                    var payload = new byte[payloadSize];
                    var payloadFilling = 0;

                    this.Status = EndPointStatus.ReadPayload;
                    while (payloadFilling < payloadSize)
                    {
                        // Spins in 1 ms sleeps until data is available or Poll reports the socket
                        // readable. A closed peer also reads as readable, so the next Read returns
                        // 0 and throws.
                        if (!stream.CanRead)
                        {
                            this.Status = EndPointStatus.ContinueWhileCanRead;
                            while (!stream.CanRead)
                            {
                                Thread.Sleep(1);
                            }
                        }
                        if (!stream.DataAvailable)
                        {
                            this.Status = EndPointStatus.ContinueWhileDataAvailable;
                            while (!stream.DataAvailable && !this.TcpClient.Client.Poll(0, SelectMode.SelectRead))
                            {
                                Thread.Sleep(1);
                            }
                        }
                        // Reads at most the bytes still missing, capped by ReadBuffer's length,
                        // and appends them to payload.
                        bytesRead = stream.Read(this.ReadBuffer, 0, Math.Min(payloadSize - payloadFilling, this.ReadBuffer.Length));
                        if (bytesRead < 1)
                        {
                            throw new EndPointStreamReadException("Read payload fail");
                        }

                        Buffer.BlockCopy(this.ReadBuffer, 0, payload, payloadFilling, bytesRead);
                        payloadFilling += bytesRead;
                    }
                    this.Status = EndPointStatus.HandlePayload;
                    // Handling runs on this I/O callback thread before the next read is started,
                    // so slow handling delays reading.
                    this.HandlePayloadData(payload);

                    this.Status = EndPointStatus.BeginRead;
                    stream.BeginRead(this.ReadBuffer, 0, PayloadSizeDataLength, this.OnStreamRead, stream);
                }
            }
            catch (ObjectDisposedException e)
            {
                Logger.Instance.Debug("Stream disposed: {0}", e.Message ?? e.ToString());
            }
            catch (Exception e)
            {
                Logger.Instance.Warning(e.Message ?? e.ToString());
                // Any other failure closes the client and then raises OnDisconnected once. The
                // event is copied to a local first.
                this.Close();

                var onDisconnected = this.OnDisconnected;
                if (onDisconnected != null)
                    onDisconnected(this);
            }
        }

        /// <summary>
        /// Dispatches on payload[0], and only type 0 is handled, so other types are silently
        /// ignored. A zero-length payload makes payload[0] throw, which OnStreamRead treats as a
        /// read failure.
        /// </summary>
        private void HandlePayloadData(byte[] payload)
        {
            switch (payload[0])
            {
                case 0:
                    // Strips the type byte, decompresses the rest and parses it.
                    var data = new byte[payload.Length - 1];
                    Buffer.BlockCopy(payload, 1, data, 0, data.Length);
                    if (Compress)
                        data = ZlibStream.UncompressBuffer(data);
                    var protocol = ProtocolBase.ParseProtocolData(data);
                    if (protocol != null)
                    {
                        // A MultipleProtocol is queued as its split parts, in order, inside one
                        // lock, so a consumer never sees half a batch.
                        var multipleProtocol = protocol as TELRELIN.Network.Protocols.MultipleProtocol;
                        if (multipleProtocol != null)
                        {
                            // MultipleProtocol 은 해체된 프로토콜 인스턴스를 삽입한다.

                            lock (this.QueueToken)
                            {
                                foreach (var splited in multipleProtocol.SplitProtocols())
                                {
                                    this.Protocols.Enqueue(splited);
                                }
                            }
                        }
                        else
                        {
                            lock (this.QueueToken)
                            {
                                this.Protocols.Enqueue(protocol);
                            }
                        }
                    }
                    else
                    {
                        // An unparseable message is dropped and logged, and the connection stays
                        // open.
                        Logger.Instance.Warning("Parse protocol data fail");
                    }
                    break;
            }
        }

        /// <summary>
        /// 수신된 프로토콜을 한개 가져온다.
        /// </summary>
        /// <returns>만약 없으면 null 을 반환한다.</returns>
        public ProtocolBase DequeueProtocol()
        {
            // Does not block: returns null when the queue is empty.
            ProtocolBase protocol = null;
            lock (this.QueueToken)
            {
                if (this.Protocols.Count > 0)
                {
                    protocol = this.Protocols.Dequeue();
                }
            }
            return protocol;
        }

        /// <summary>
        /// 수신된 프로토콜을 지정된 큐에 넣는다.
        /// </summary>
        /// <param name="outQueue">Protocol은 이 큐에 넣어진다.</param>
        /// <remarks>
        /// <paramref name="outQueue"/>가 thread-safe하지 않다면 경쟁 조건이 발생할 수 있다.
        /// </remarks>
        public void DequeueProtocols(Queue<ProtocolBase> outQueue)
        {
            // Moves every queued protocol in arrival order while holding the lock once.
            lock (this.QueueToken)
            {
                while (this.Protocols.Count > 0)
                {
                    outQueue.Enqueue(this.Protocols.Dequeue());
                }
            }
        }

        /// <summary>
        /// Closes the stream, then the client. Each failure is logged and swallowed, including when
        /// no client was ever created, so Close never throws.
        /// </summary>
        public void Close()
        {
            try
            {
                this.TcpClient.GetStream().Close();
            }
            catch
            {
                Logger.Instance.Debug("Close stream fail");
            }

            try
            {
                this.TcpClient.Close();
            }
            catch
            {
                Logger.Instance.Debug("Close client fail");
            }
        }

        /// <summary>
        /// Only closes. No event is raised.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Protocol을 remote point에 전송한다.
        /// </summary>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public SendResult Send(ProtocolBase protocol)
        {
            if (this.TcpClient == null || !this.TcpClient.Connected)
            {
                // Returned without packing or compressing anything.
                return SendResult.NotConnected;
            }

            try
            {
                var data = protocol.Pack();
                if (Compress)
                {
                    data = ZlibStream.CompressBuffer(data);
                }

                // 페이로드 크기 한계
                if (data.Length>65531)
                {
                    // The limit is on the compressed size. With the type byte added the maximum is
                    // 65532, which fits the ushort header.
                    return SendResult.Overflow;
                }

                var signalData = BitConverter.GetBytes((ushort)(data.Length + 1)); // data type + data
                var stream = this.TcpClient.GetStream();
                // Keeps the three writes of one frame together when several threads send at once.
                lock (this.StreamWriteToken)
                {
                    if (!stream.CanWrite)
                    {
                        return SendResult.InvalidStatus;
                    }

                    // A blocked write throws after 300 ms. That case is handled below by closing
                    // the client and returning BufferFull.
                    stream.WriteTimeout = 300;

                    // 프로토콜 길이 신호
                    stream.Write(signalData, 0, PayloadSizeDataLength);

                    // 프로토콜 종류 : 0 BINARY
                    stream.Write(new byte[1], 0, 1);

                    // 실제 프로토콜 바이트 배열
                    stream.Write(data, 0, data.Length);
                }
                return SendResult.Success;
            }
            catch (System.IO.IOException e) when ((e.InnerException as SocketException)?.SocketErrorCode == SocketError.TimedOut)
            {
                // 전송 버퍼가 가득 차서 WriteTimeout 안에 쓰지 못함
                Logger.Instance.Error(e);
                this.Close();
                return SendResult.BufferFull;
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e);
                // Any other failure is logged and returned, and the client is left open.
                return SendResult.APIExcepted;
            }
        }

        /// <summary>
        /// Fire-and-forget: the SendResult is discarded, and separate calls may reach the stream in
        /// any order.
        /// </summary>
        public void SendWithThreadPool(ProtocolBase protocol)
        {
            ThreadPool.QueueUserWorkItem(obj => this.Send(protocol));
        }
    }
}
