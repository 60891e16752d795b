/*
 * Sits on top of TcpEndPointBase, turning its virtual callbacks into .NET events and unpacking
 * each received frame before handing it out. The base's Think loop reads frames and calls
 * VC_RecvBinary. That method uses the header's type byte to keep only BINARY frames, then
 * decompresses them and splits a MultipleProtocol into one BinaryReceived event per part. Events
 * are raised on whatever thread runs Think. Sending goes through the base: SendProtocol writes a
 * frame at once, and SendProtocolAsync batches.
 */
namespace TELRELIN.Network
{
    using TELRELIN.Network.Protocols;
    using System;
    using System.Net.Sockets;

    /// <summary>
    /// 고수준 편의 래핑, 실제 사용되는 TCP 소켓 클래스
    /// </summary>
    /// <remarks>
    /// 네트워크 연결 계층 스택의 최상층부에 해당합니다.
    /// 
    /// (Raw Stream/Binary) [TcpEndPointBase] - *[TcpEndPoint] - (Protocol Framing, Wrapping)
    /// </remarks>
    public class TcpEndPoint : TcpEndPointBase
    {
        // 접속이 성립 되면 불린다
        public event EventHandler<ConnectedEventArgs> Connected;
        /// <summary>
        /// Raised from VC_ConnectResult for both success and timeout, so handlers must check
        /// Result.
        /// </summary>
        protected virtual void OnConnected(ConnectedEventArgs e)
        {
            if (Connected != null) Connected(this, e);
        }

        // DisConnect 되었을 때
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        protected virtual void OnDisConnect(DisconnectedEventArgs e)
        {
            if (Disconnected != null) Disconnected(this, e);
        }

        // 데이터 받았을 때
        public event EventHandler<BinaryReceivedEventArgs>  BinaryReceived;
        protected virtual void OnBinaryReceived(BinaryReceivedEventArgs e)
        {
            if (BinaryReceived != null) BinaryReceived(this, e);
        }

        // 예외 발생 했을 때
        public event EventHandler<ExceptionEventArgs> Excepted;
        protected virtual void OnException(ExceptionEventArgs e)
        {
            if (Excepted != null) Excepted(this, e);
        }

        public TcpEndPoint()
            : base()
        {
        }

        /// <summary>
        /// For an accepted client. The base starts it in SOCKET_CONNECT, so Think reads from it
        /// immediately.
        /// </summary>
        public TcpEndPoint(TcpClient dstclient)
            : base(dstclient)
        {
        }

        /// <summary>
        /// 클라이언트에서 접속을 끊기 위해서 사용된다
        /// </summary>
        public void Disconnect()
        {
            // Only marks SOCKET_CLOSING. The socket is closed and Disconnected is raised on the
            // next Think.
            this.Close();
        }

        /// <summary>
        /// ConnectResult 콜백 구현
        /// </summary>
        /// <param name="result"></param>
        public override void VC_ConnectResult(ConnectedResult result)
        {
            // The endpoint itself is passed as RemoteEndPoint.
            this.OnConnected(new ConnectedEventArgs(result, this));
        }

        /// <summary>
        /// DisConnect 콜백 구현
        /// </summary>
        /// <param name="errorcode"></param>
        public override void VC_DisConnect(int errorcode)
        {
            // The error code (0 for a requested close, 1 after an error) is not passed on.
            this.OnDisConnect(new DisconnectedEventArgs(this));
        }

        /// <summary>
        /// Exception 콜백 구현
        /// </summary>
        /// <param name="e"></param>
        public override void VC_Exception(Exception e)
        {
            this.OnException(new ExceptionEventArgs(e));
        }

        /// <summary>
        /// RecvBinary 콜백 구현, 전송되어온 패킷을 분석한다.
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public override bool VC_RecvBinary(byte[] binary, int size)
        {
            // The type is taken from byte 2 of the 3-byte header buffer, because binary holds only
            // the payload. Ping and pong are accepted and dropped. Any other type marks the socket
            // closing and returns false, which stops the current RecvStream loop.
            var type = (ProtocolType)ReadPacketSizeBuffer[2];
            switch (type)
            {
                case ProtocolType.BINARY:
                    this.ReceiveProtocolBinary(binary, size);
                    break;
                case ProtocolType.KEEPALIVE_PING:
                case ProtocolType.KEEPALIVE_PONG:
                    break;
                default:
                    this.SocketStatus = SocketState.SOCKET_CLOSING;
                    Logger.Instance.Notice("Not Implement Protocol: {0}", binary[0]);
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Trims the reused receive buffer into a new array of exactly size bytes. When size
        /// already equals the buffer length, the shared buffer itself is passed on.
        /// </summary>
        private void ReceiveProtocolBinary(byte[] binary, int size)
        {
            if (binary.Length != size)
            {
                Array.Resize<byte>(ref binary, size);
            }

            // Bad compressed data or an unreadable ID is logged with the remote address and the
            // frame dropped. The connection stays open.
            if (ProtocolCompress)
            {
                try
                {
                    binary = Ionic.Zlib.ZlibStream.UncompressBuffer(binary);
                }
                catch (Ionic.Zlib.ZlibException e)
                {
                    Logger.Instance.Error("Bad data at UncompressBuffer by {0}", new { m_RemoteConnectingIP, m_RemoteConnectingPort });
                    Logger.Instance.Error(e);
                    return;
                }
            }

            ProtocolID id;
            try
            {
                id = ProtocolBase.UnpackProtocolID(binary);
            }
            catch(Exception e)
            {
                Logger.Instance.Error("Bad data at UnpackProtocolID by {0}", new { m_RemoteConnectingIP, m_RemoteConnectingPort });
                Logger.Instance.Error(e);
                return;
            }

            // Each part of a MultipleProtocol is raised as its own BinaryReceived event in order.
            // Any other ID is raised once with the whole decompressed array.
            if (id == ProtocolID.MultipleProtocol)
            {
                // 여러개의 Protocol을 한번에 받는 경우 떼어서 각각 호출한다.
                var mp = ProtocolBase.ParseProtocolData(binary) as MultipleProtocol;
                var splited = mp.SplitDatas();
                foreach(var data in splited)
                    OnBinaryReceived(new BinaryReceivedEventArgs(this, data, data.Length));
            }
            else
            {
                // 나머지는 그대로 전달한다.
                OnBinaryReceived(new BinaryReceivedEventArgs(this, binary, binary.Length));
            }

            // The base resets this stopwatch at the start of each frame and keeps it running while
            // this handler runs. The time therefore covers every partial read plus the event
            // handlers, and frames over 300 ms are logged.
            var elapsed = this.ReadPackageStopwatch.ElapsedMilliseconds;
            
            if (elapsed > 300)
            {
                Logger.Instance.Warning("ReceiveProtocolBinary {0} {1} ms", id, elapsed);
            }
        }

        /// <summary>
        /// 프로토콜을 전송한다
        /// </summary>
        /// <param name="protcol"></param>
        /// <returns></returns>
        public NetworkError SendProtocol(ProtocolBase protcol)
        {
            // Sends right away and returns the result. A write failure marks the socket for error
            // close, handled on the next Think.
            return this.SendBinary(protcol, ProtocolType.BINARY);
        }

        public void SendProtocolAsync(ProtocolBase protcol)
        {
            // Adds to a batch that is sent as one MultipleProtocol on the thread pool at most
            // every 33 ms. Think sends any batch still waiting.
            this.SendBinaryAsync(protcol);
        }
    }
}
