/*
 * Carries a received byte payload to BinaryReceived handlers, together with the endpoint it
 * arrived on and its byte count.
 */
namespace TELRELIN.Network
{
    using System;

    /// <summary>
    /// 데이터(이진데이터) 받았을 때.
    /// </summary>
    public class BinaryReceivedEventArgs : EventArgs
    {
        public TcpEndPoint RemoteEndPoint;
        /// <summary>
        /// Can be longer than Size when the array is reused, so read only the first Size bytes.
        /// </summary>
        public byte[] Data;
        public int Size;

        public BinaryReceivedEventArgs(TcpEndPoint remoteEndPoint, byte[] data, int size)
        {
            this.RemoteEndPoint = remoteEndPoint;
            this.Data = data;
            this.Size = size;
        }
    }
}
