namespace TELRELIN.Network
{
    /// <summary>
    /// TCP 소켓 Stream 읽기 실패 예외.
    /// </summary>
    public class EndPointStreamReadException : System.Exception
    {
        /// <summary>
        /// Only a message is kept, so read-failure details must go into its text.
        /// </summary>
        public EndPointStreamReadException(string message) : base(message) { }
    }
}
