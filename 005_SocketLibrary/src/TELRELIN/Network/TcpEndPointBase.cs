namespace TELRELIN.Network
{
    using TELRELIN.Network.Protocols;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// 저수준 바이너리 데이터 송수신 처리, TCP소켓 접속 기반에 대한 로직 추상화 계층
    /// </summary>
    /// <remarks>
    /// 네트워크의 연결 계층 스택의 최하층부에 해당합니다.
    /// 
    /// [TcpEndPointBase] - TcpEndPoint - (Protocol Framing, Wrapping)
    /// </remarks>
    public class TcpEndPointBase
    {
        /// <summary>
        /// These values are written as the third byte of each frame and compared by the peer, so
        /// reordering or inserting members changes the wire format.
        /// </summary>
        protected enum ProtocolType : byte
        {
            BINARY,
            KEEPALIVE_PING,
            KEEPALIVE_PONG,
        }

        internal enum ReadState : int
        {
            IDLE,
            SIZE,
            DATA,
            READING,
        }

        // 패킷 압축을 할 것인지
        protected static readonly bool ProtocolCompress = true;

        // 패킷 데이터 버퍼 크기
        public const int BufferSize = 65531;

        // 소켓
        private TcpClient m_socket;

        public enum SocketState : int
        {
            SOCKET_NULL,
            SOCKET_CREATE,
            SOCKET_PRECONNECTING,
            SOCKET_CONNECTING,
            SOCKET_CONNECT,
            SOCKET_CLOSING,
            SOCKET_ERRORCLOSING,
        }

        /// <summary>
        /// Socket Connect Status
        /// </summary>
        public SocketState SocketStatus
        {
            get { return this.m_socketstate; }
            protected set
            {
                var oldstate = this.m_socketstate;
                this.m_socketstate = value;
				// Fires on every assignment, including ones that keep the same state.
				VC_SocketStatusChenge( oldstate, value );
            }
        }

        /// <summary>
        /// Socket Status
        /// </summary>
        private SocketState m_socketstate;

        /// <summary>
        /// 원격접속의 IP
        /// </summary>
        public string m_RemoteConnectingIP;

        /// <summary>
        /// 원격접속의 포트
        /// </summary>
        public ushort m_RemoteConnectingPort;

        /// <summary>
        /// 원격서버에 접속을 시작한 시간
        /// </summary>
        protected DateTime m_ConnectStartTime;

        /// <summary>
        /// 원격서버에 접속중 에러가 발생했을때 재접속까지 걸리는 시간
        /// </summary>
        protected int m_ConnectTimeOutTime;
        
        /// <summary>
        /// 마지막으로 메세지를 보낸 시간 ping 전송에 사용됨
        /// </summary>
        protected DateTime m_LastDoing;

        /// <summary>
        /// 패킷 사이즈를 읽을 버퍼
        /// </summary>
        protected byte[] ReadPacketSizeBuffer;

        /// <summary>
        /// 몇번에 걸쳐서 데이터를 읽을때 현재의 상태
        /// </summary>
        private ReadState ReadStatus;

        /// <summary>
        /// 현재 헤더에 세팅되어있는 읽을 데이터 사이즈
        /// </summary>
        private int PacketSize;

        /// <summary>
        /// 데이터를 읽을 버퍼
        /// </summary>
        private byte[] ReadPacketBuffer;

        /// <summary>
        /// 데이터를 분석할때 위치
        /// </summary>
        private int ReadPacketBufferPos;

        /// <summary>
        /// 진행 중인 접속 시도
        /// </summary>
        private IAsyncResult ClientConnectResult;

        private readonly object SyncObj = new object();
        private readonly List<ProtocolBase> AsyncMultipleSendQueue = new List<ProtocolBase>();
        private readonly object AsyncMultipleSendToken = new object();
        private DateTime MultipleSendTime = DateTime.MinValue;
        private static readonly TimeSpan MultipleSendDelay = TimeSpan.FromMilliseconds(33); // 1초에 30프레임, 1프레임에 30ms의 대기시간을 준다.
        protected readonly Stopwatch ReadPackageStopwatch = new Stopwatch();

        /// <summary>
        /// 원격지에 연결하기 위한 클라이언트 소켓을 생성한다.
        /// </summary>
        public TcpEndPointBase()
            : this(new TcpClient())
        {
            // This assigns the field, not the property, so no VC_SocketStatusChenge call reaches a
            // subclass whose constructor has not run yet. It overrides the SOCKET_CONNECT that the
            // chained constructor set for an accepted socket.
            this.m_socketstate = SocketState.SOCKET_NULL;
        }

        /// <summary>
        /// 수신되어온 접속상대랑 통신하기 위한 소켓을 구성한다.
        /// </summary>
        /// <param name="dstclient"></param>
        public TcpEndPointBase(TcpClient dstclient)
        {
            // 소켓 지정한다
            this.m_socket = dstclient;
            this.m_socket.NoDelay = true;

            // 몇번에 걸쳐서 데이터를 수신 받는지
            this.ReadStatus = ReadState.IDLE;

            // 세션 상태 설정
            this.m_socketstate = SocketState.SOCKET_CONNECT; // 리슬트가 성공일때 수신 가능한 소켓을 생성했다는 이야기이므로 이 메소드가 불리는 시점에서 데이터를 수신 할 수 있는 타이밍

            // 패킷 묶음 사이즈 받을 버퍼
            this.ReadPacketSizeBuffer = new byte[3]; // 사이즈 2바이트, 프로토콜 종류 1바이트

            // 패킷 분석 버퍼
            this.ReadPacketBuffer = new byte[BufferSize];
            this.ReadPacketBufferPos = 0;
            this.PacketSize = 0;
        }

        /// <summary>
        /// 연결되었음
        /// </summary>
        public bool IsConnected
        {
            get { return this.SocketStatus == SocketState.SOCKET_CONNECT; }
        }

        /// <summary>
        /// 데이터를 수신 했음
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public virtual bool VC_RecvBinary(byte[] binary, int size)
        {
            return true;
        }

        public virtual void VC_SocketStatusChenge(SocketState old, SocketState next)
        {
        }

        /// <summary>
        /// 접속 시도 결과
        /// </summary>
        /// <param name="result"></param>
        public virtual void VC_ConnectResult(ConnectedResult result)
        {
        }

        /// <summary>
        /// 접속이 끊겼음
        /// </summary>
        /// <param name="errorcode"></param>
        public virtual void VC_DisConnect(int errorcode)
        {
        }

        /// <summary>
        /// 치명적 예외
        /// </summary>
        /// <param name="e"></param>
        public virtual void VC_Exception(Exception e)
        {
        }

        /// <summary>
        /// Meant to be called repeatedly. Returns false once the endpoint has closed or has failed
        /// to connect in time, true otherwise.
        /// </summary>
        public virtual bool Think()
        {
            switch (this.SocketStatus)
            {
                case SocketState.SOCKET_PRECONNECTING: // 1차 접속 
                    // The state changes before BeginConnect so the next Think polls the attempt
                    // instead of starting another.
                    this.SocketStatus = SocketState.SOCKET_CONNECTING;

                    if (this.m_socket == null)
                    {
                        this.m_socket = new TcpClient();
                        this.m_socket.NoDelay = true;
                    }

                    // 접속을 시작한다.
                    this.ClientConnectResult = this.m_socket.BeginConnect(this.m_RemoteConnectingIP, this.m_RemoteConnectingPort, null, this);
                    break;

                case SocketState.SOCKET_CONNECTING: // 2차 접속 중 (폴링)
                    if (!(this.ClientConnectResult == null || !this.ClientConnectResult.IsCompleted))
                    {
                        try
                        {
                            // A failed attempt is only logged here; the Connected check below
                            // decides between success and retry.
                            this.m_socket.EndConnect(this.ClientConnectResult);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error("ConnectError | " + e);
                        }
                        this.ClientConnectResult = null;

                        if (this.m_socket.Connected)
                        {
                            this.SocketStatus = SocketState.SOCKET_CONNECT;
                            this.VC_ConnectResult(ConnectedResult.Success);
                        }
                        else
                        {
                            // The failed socket is discarded, and a new TcpClient is built on the
                            // next PRECONNECTING pass.
                            this.m_socket.Close();
                            this.m_socket = null;

                            // m_ConnectStartTime is set only by StartConnect or RestartConnect, so
                            // the timeout spans all retries rather than each attempt.
                            if ((DateTime.UtcNow - this.m_ConnectStartTime).TotalMilliseconds > this.m_ConnectTimeOutTime)
                            {
                                // 상당히 오래전에 접속 시도를 했다면 실패다
                                this.SocketStatus = SocketState.SOCKET_NULL;
                                this.VC_ConnectResult(ConnectedResult.TimeOut);
                                return false;
                            }

                            // 그게 아니면 여기서 다시 한번 스테이터스 지정해서 접속 시도한다.
                            this.SocketStatus = SocketState.SOCKET_PRECONNECTING;
                        }
                    }
                    else if (this.ClientConnectResult != null && (DateTime.UtcNow - this.m_ConnectStartTime).TotalMilliseconds > this.m_ConnectTimeOutTime)
                    {
                        // An attempt still pending after the timeout is abandoned by closing its
                        // socket.
                        this.m_socket.Close();
                        this.m_socket = null;
                        this.ClientConnectResult = null;
                        this.SocketStatus = SocketState.SOCKET_NULL;
                        this.VC_ConnectResult(ConnectedResult.TimeOut);
                        return false;
                    }
                    break;

                // 접속 완료
                case SocketState.SOCKET_CONNECT:
                    if (!this.m_socket.Connected)
                    {
                        SocketStatus = SocketState.SOCKET_CLOSING;
                        break;
                    }

                    // 핑전송 처리
                    if ((DateTime.UtcNow - m_LastDoing).TotalSeconds > 3)
                    {
                        // m_LastDoing moves on every successful send and every complete received
                        // frame, so a keepalive goes out only after more than 3 seconds with
                        // neither.
                        if (SendPong() != NetworkError.Success)
                        {
                            SocketStatus = SocketState.SOCKET_CLOSING;
                            break;
                        }
                    }

                    this.RecvStream();

                    // Flushes protocols left in the queue when no new SendBinaryAsync call arrives
                    // to trigger the send.
                    this.HandleMultipleSendQueue();

                    break;

                // 접속 종료요청
                case SocketState.SOCKET_CLOSING:
                    // The socket is shut here on the polling thread; CloseConnect and Close only
                    // request it.
                    if (this.m_socket != null && this.m_socket.Connected)
                    {
                        this.m_socket.GetStream().Close();
                        this.m_socket.Close();
                        this.m_socket = null;
                    }

                    this.SocketStatus = SocketState.SOCKET_NULL;
                    // Code 0 marks a requested or peer-initiated close; the error path passes 1.
                    this.VC_DisConnect(0);
                    return false;

                // 접속에러 발생
                case SocketState.SOCKET_ERRORCLOSING:
                    if (this.m_socket != null && this.m_socket.Connected)
                    {
                        this.m_socket.GetStream().Close();
                        this.m_socket.Close();
                        this.m_socket = null;
                    }

                    this.SocketStatus = SocketState.SOCKET_NULL;
                    this.VC_DisConnect(1);
                    return false;

                // 아무상태도 아님
                case SocketState.SOCKET_NULL:
                	break;
            }

            return true;
        }

        /// <summary>
        /// 접속을 실행한다.
        /// </summary>
        /// <param name="ipaddr"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public virtual NetworkError StartConnect(string ipaddr, ushort port, int connecttimeout)
        {
            if (this.SocketStatus != SocketState.SOCKET_NULL)
            {
                // Only an idle endpoint may start connecting.
                return NetworkError.InvalidStatus;
            }

            this.m_RemoteConnectingIP = ipaddr;
            this.m_RemoteConnectingPort = port;

            this.m_ConnectStartTime = DateTime.UtcNow;
            this.m_ConnectTimeOutTime = connecttimeout;

            this.m_LastDoing = DateTime.UtcNow;
            this.SocketStatus = SocketState.SOCKET_PRECONNECTING;
            return NetworkError.Success;
        }

        /// <summary>
        /// 접속을 실행한다.
        /// </summary>
        /// <param name="ipaddr"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public virtual NetworkError RestartConnect(string ipaddr, ushort port, int connecttimeout)
        {
            // Unlike StartConnect, this accepts any current state.
            this.m_RemoteConnectingIP = ipaddr;
            this.m_RemoteConnectingPort = port;

            this.m_ConnectStartTime = DateTime.UtcNow;
            this.m_ConnectTimeOutTime = connecttimeout;

            this.m_LastDoing = DateTime.UtcNow;
            this.SocketStatus = SocketState.SOCKET_PRECONNECTING;
            return NetworkError.Success;
        }

        /// <summary>
        /// 접속을 종료시킨다.
        /// </summary>
        /// <returns></returns>
        public NetworkError CloseConnect()
        {
            if (this.SocketStatus == SocketState.SOCKET_NULL)
            {
                return NetworkError.InvalidStatus;
            }

            // Only requests the close; the socket is shut on the next Think.
            this.Close();

            return NetworkError.Success;
        }

        protected void Close()
        {
            this.SocketStatus = SocketState.SOCKET_CLOSING;
        }

        /// <summary>
        /// 바이너리 데이터를 전송 한다.
        /// </summary>
        /// <param name="protocol"></param>
        /// <returns></returns>
        protected NetworkError SendBinary(ProtocolBase protocol, ProtocolType ptype)
        {
            byte[] binary;
            try
            {
                // Only BINARY frames are zlib-compressed; keepalive frames go out exactly as
                // packed.
                binary = protocol.Pack();
                if (ptype == ProtocolType.BINARY && ProtocolCompress)
                {
                    binary = Ionic.Zlib.ZlibStream.CompressBuffer(binary);
                }

                // 페이로드 크기 한계
                if (binary.Length > 65535 - 5 - 2)
                {
                    // Payloads above 65528 bytes are refused. The largest accepted one gives a
                    // length field of 65529, which fits a ushort and stays within the 65531-byte
                    // ReadPacketBuffer of the receiving side.
                    return NetworkError.Overflow;
                }

                // Frames are written both from the polling thread (keepalive) and from thread-pool
                // batches, so the lock keeps frames from interleaving on the stream.
                lock (this.SyncObj)
                {
                    var stream = this.m_socket.GetStream();

                    if (!stream.CanWrite)
                    {
                        SocketStatus = SocketState.SOCKET_ERRORCLOSING;
                        return NetworkError.InvalidStatus;
                    }

                    // stream은 disconnect일때 exception을 발생시키지 않는 경우가 있어 시간 제한을 걸어둔다 
                    stream.WriteTimeout = 300;

                    // 2바이트 배열에 데이터 사이즈를 기록하고 담는다
                    var buffer = new byte[binary.Length + 3];
                    // The length field counts the type byte as well as the payload. A 10-byte
                    // payload goes out as 13 bytes: length 11 in two bytes (in the byte order
                    // BitConverter uses on this machine), then the type byte, then the payload.
                    System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)(binary.Length + 1)), 0, buffer, 0, 2);
                    buffer[2] = (byte)ptype;
                    System.Buffer.BlockCopy(binary, 0, buffer, 3, binary.Length);

                    stream.Write(buffer, 0, buffer.Length);
                }

                m_LastDoing = DateTime.UtcNow;
            }
            catch
            {
                // Any failure here, including a write timeout or a missing socket, marks the
                // endpoint for error close; Think performs the actual close.
                this.SocketStatus = SocketState.SOCKET_ERRORCLOSING;
                return NetworkError.APIExcepted;
            }
            return NetworkError.Success;
        }

        protected void SendBinaryAsync(ProtocolBase protocol)
        {
            lock (this.AsyncMultipleSendToken)
            {
                this.AsyncMultipleSendQueue.Add(protocol);
                this.CheckMultipleSendTimeoutToSend();
            }
        }

        protected void HandleMultipleSendQueue()
        {
            lock (this.AsyncMultipleSendToken)
            {
                if (this.AsyncMultipleSendQueue.Count > 0)
                {
                    this.CheckMultipleSendTimeoutToSend();
                }
            }
        }

        private void CheckMultipleSendTimeoutToSend()
        {
            var now = DateTime.UtcNow;
            // Batches go out at most once per MultipleSendDelay; protocols added sooner wait in
            // the queue.
            if (now - this.MultipleSendTime < MultipleSendDelay)
                return;

            this.MultipleSendTime = now;

            // The queue is copied and emptied under the lock, so protocols added after this point
            // join the next batch.
            var queue = this.AsyncMultipleSendQueue.ToArray();
            this.AsyncMultipleSendQueue.Clear();

            ThreadPool.QueueUserWorkItem(this.OnAsyncSend, queue);
        }

        private void OnAsyncSend(object state)
        {
            var protocols = state as ProtocolBase[];
            var multipleProtocol = new MultipleProtocol();
            foreach (var protocol in protocols)
            {
                multipleProtocol.Add(protocol);
            }

            // split은 receive에서 처리함
            this.SendBinary(multipleProtocol, ProtocolType.BINARY);
        }

        /// <summary>
        /// Pong 신호를 보낸다.
        /// </summary>
        /// <returns></returns>
        public NetworkError SendPong()
        {
            return SendBinary(new Pong(), ProtocolType.KEEPALIVE_PONG);
        }

        /// <summary>
        /// NetworkStream에서 데이터를 수신한다
        /// </summary>
        public void RecvStream()
        {
            NetworkStream refstream;
            try
            {
                // GetStream throws when the socket is not connected, and that is handled as a
                // socket error.
                refstream = this.m_socket.GetStream();
            }
            catch (Exception e)
            {
                this.SocketExceptionError(e);
                return;
            }

            while (refstream.CanRead && refstream.DataAvailable)
            {
                // ReadPacket returns true only after a complete header or a frame accepted by
                // VC_RecvBinary. A partial read, or false from the callback, ends draining for
                // this Think.
                if (!this.ReadPacket(refstream))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 패킷을 분석하여 VC_RecvBinary로 보낸다.
        /// </summary>
        /// <param name="refstream"></param>
        /// <returns></returns>
        private bool ReadPacket(NetworkStream refstream)
        {
            // The stopwatch is reset only when a new frame starts. Across partial reads spread
            // over several Think calls, it sums the time spent reading one frame, not the time
            // waiting between calls.
            if (this.ReadStatus == ReadState.IDLE)
                this.ReadPackageStopwatch.Reset();

            this.ReadPackageStopwatch.Start();

            bool result;
            switch (this.ReadStatus)
            {
                case ReadState.IDLE:
                    result = this.ReadPacketIdle(refstream);
                    break;
                case ReadState.SIZE:
                    result = this.ReadPacketSize(refstream);
                    break;
                case ReadState.DATA:
                    result = this.ReadPacketData(refstream);
                    break;
                case ReadState.READING:
                    result = this.ReadPacketReading(refstream);
                    break;
                default:
                    result = false;
                    break;
            }

            this.ReadPackageStopwatch.Stop();

            return result;
        }

        /// <summary>
        /// 패킷 사이즈 읽기를 시작한다
        /// </summary>
        /// <returns></returns>
        private bool ReadPacketIdle(NetworkStream refstream)
        {
            int ReadSize = 0;
            try
            {
                ReadSize = refstream.Read(this.ReadPacketSizeBuffer, 0, 3);
            }
            catch (Exception e)
            {
                this.SocketExceptionError(e);
                return false;
            }

            // 어..? 아무것도 안읽었네? 그럼 이거 끝내자
            if (ReadSize == 0)
            {
                // Read returning 0 means the peer shut down the connection, so it is handled as a
                // normal close.
                this.SocketStatus = SocketState.SOCKET_CLOSING;
                return false;
            }

            // 응... 3바이트도 못 읽었으니 나중에 다시 하자
            if (ReadSize < 3)
            {
                this.ReadStatus = ReadState.SIZE;
                // ReadPacketBufferPos counts bytes already held for the current phase. It is
                // assigned on every entry to SIZE or READING, so a value left over from an earlier
                // frame is never used.
                this.ReadPacketBufferPos = ReadSize;
                return false;
            }

            // 내 헤더에 적혀있는 데이터 사이즈를 설정해준다
            this.PacketSize = BitConverter.ToUInt16(this.ReadPacketSizeBuffer, 0) - 1;

            // 데이터를 읽으러 가자
            this.ReadStatus = ReadState.DATA;
            // PacketSize is now the payload length, the header value minus the type byte; a header
            // of 11 gives 10 bytes to read.
            return true;
        }

        /// <summary>
        /// 몇번에 걸쳐서 패킷 사이즈를 읽어냄
        /// </summary>
        /// <returns></returns>
        private bool ReadPacketSize(NetworkStream refstream)
        {
            // 지난번에 읽은 부분 이후부터 다시 읽는다
            int ReadSize = 0;
            try
            {
                // Reads only the header bytes still missing; with 1 byte already held it asks for
                // 2 more at offset 1.
                ReadSize = refstream.Read(this.ReadPacketSizeBuffer, this.ReadPacketBufferPos, 3 - this.ReadPacketBufferPos); // 2바이트 사이즈, 1바이트 프로토콜 타입
            }
            catch (Exception e)
            {
                this.SocketExceptionError(e);
                return false;
            }

            // 어..? 아무것도 안읽었네? 그럼 이거 끝내자
            if (ReadSize == 0)
            {
                this.SocketStatus = SocketState.SOCKET_CLOSING;
                return false;
            }

            // 아.. 지난번이랑 합쳐서 3바이트 다 읽었네 이제 데이터 읽으러 가자
            if (ReadSize + this.ReadPacketBufferPos == 3)
            {
                // 엡!!!!!! 읽었다 오예!
                this.PacketSize = BitConverter.ToUInt16(this.ReadPacketSizeBuffer, 0) - 1;

                // 데이터를 읽으러 가자
                this.ReadStatus = ReadState.DATA;
                return true;
            }

            // 그게 아니네? 그럼 저번상태 다시 기억해서 다시 하자
            this.ReadPacketBufferPos += ReadSize;

            return false;
        }

        /// <summary>
        /// 패킷 분석 재실행
        /// </summary>
        /// <param name="refstream"></param>
        /// <returns></returns>
        private bool ReadPacketReading(NetworkStream refstream)
        {
            // 이전에 읽은 부분 이후부터 이어서 읽는다
            int ReadSize = 0;
            try
            {
                // With PacketSize 100 and 40 bytes held, this asks for up to 60 more at offset 40.
                ReadSize = refstream.Read(this.ReadPacketBuffer, this.ReadPacketBufferPos, this.PacketSize - this.ReadPacketBufferPos);
            }
            catch (Exception e)
            {
                this.SocketExceptionError(e);
                return false;
            }

            // 어..? 아무것도 안읽었네? 그럼 이거 끝내자
            if (ReadSize == 0)
            {
                this.SocketStatus = SocketState.SOCKET_CLOSING;
                return false;
            }

            // 꺄아아아악 다 읽어써!!!
            if (ReadSize + this.ReadPacketBufferPos == this.PacketSize)
            {
                // 그럼 다시 시작!
                this.ReadStatus = ReadState.IDLE;
                this.ReadPacketBufferPos = 0;

                m_LastDoing = DateTime.UtcNow;

                // 읽엇으니까 외부로 전달하자
                return this.VC_RecvBinary(this.ReadPacketBuffer, this.PacketSize);
            }

            // 응 아직 다 못읽었어
            this.ReadPacketBufferPos += ReadSize; // 읽은 길이 증가시켜주고

            return false;
        }

        /// <summary>
        /// 패킷 데이터 읽음
        /// </summary>
        /// <returns></returns>
        private bool ReadPacketData(NetworkStream refstream)
        {
            var ReadSize = 0;
            try
            {
                // The payload always starts at offset 0 of ReadPacketBuffer, and that same buffer
                // is reused for the next frame once VC_RecvBinary returns.
                ReadSize = refstream.Read(this.ReadPacketBuffer, 0, this.PacketSize);
            }
            catch (Exception e)
            {
                this.SocketExceptionError(e);
                ReadSize = 0;
            }

            // 어..? 아무것도 안읽었네? 그럼 이거 끝내자
            if (ReadSize == 0)
            {
                this.SocketStatus = SocketState.SOCKET_CLOSING;
                return false;
            }

            // 꺅 다 읽엇어
            if (ReadSize == this.PacketSize)
            {
                // 다시 처음으로 가서 기다린다
                this.ReadStatus = ReadState.IDLE;

                m_LastDoing = DateTime.UtcNow;

                // 읽엇으니 외부로 보여주자
                return this.VC_RecvBinary(this.ReadPacketBuffer, ReadSize);
            }

            // 읽으려 했던 데이터보다 더 적은 응답을 받았네? 다음에 이어서 받자
            this.ReadPacketBufferPos = ReadSize;

            // 읽기 재시도를 지시하자
            this.ReadStatus = ReadState.READING;

            // The rest of the frame is read on a later Think, continuing at ReadPacketBufferPos.
            return false;
        }

        private void SocketExceptionError(Exception e)
        {
            Logger.Instance.Error("SocketExceptionError | " + e);

            this.SocketStatus = SocketState.SOCKET_ERRORCLOSING;
            this.VC_Exception(e);
        }
    }
}
