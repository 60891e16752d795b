namespace TELRELIN.Network
{
    using System;

    /// <summary>
    /// 접속 되었을 때.
    /// </summary>
    public class ConnectedEventArgs : EventArgs
    {
        public TcpEndPoint RemoteEndPoint; // 지금접속했으면 접속한 주체가 된다.
        public ConnectedResult Result;

        /// <summary>
        /// TcpEndPoint passes itself as the remote end point, so it matches the event sender.
        /// </summary>
        public ConnectedEventArgs(ConnectedResult result, TcpEndPoint remoteEndPoint)
        {
            this.Result = result;
            this.RemoteEndPoint = remoteEndPoint;
        }
    }
}
