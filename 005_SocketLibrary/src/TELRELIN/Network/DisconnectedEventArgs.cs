/*
 * Carries the endpoint whose connection closed to Disconnected handlers.
 */
namespace TELRELIN.Network
{
    using System;

    /// <summary>
    /// 접속 끊겼을 때.
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// The endpoint that closed, set once at construction.
        /// </summary>
        public TcpEndPoint RemoteEndPoint;

        public DisconnectedEventArgs(TcpEndPoint remoteEndPoint)
        {
            this.RemoteEndPoint = remoteEndPoint;
        }
    }
}
