namespace TELRELIN.Network
{
    /// <summary>
    /// 접속 실패 등의 예외.
    /// </summary>
    public class EndPointConnectException : System.Exception
    {
        /// <summary>
        /// Holds only a message, with no inner exception or end point attached.
        /// </summary>
        public EndPointConnectException(string message) : base(message) { }
    }
}
