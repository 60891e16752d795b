namespace TELRELIN
{
    /// <summary>
    /// One message of the Logger, handed to every ILogTarget
    /// </summary>
    public class LogRecord
    {
        /// <summary>
        /// Both fields are fixed at construction, so every target receives the same unchanging
        /// record.
        /// </summary>
        public readonly LogLevel Level;
        public readonly string Message;

        public LogRecord(LogLevel level, string message)
        {
            Level = level;
            Message = message;
        }
    }
}
