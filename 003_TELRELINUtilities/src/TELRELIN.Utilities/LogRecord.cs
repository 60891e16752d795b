using System;

namespace TELRELIN
{
    /// <summary>
    /// One message of the Logger, handed to every ILogTarget
    /// </summary>
    public class LogRecord
    {
        public readonly LogLevel Level;
        public readonly string Message;
        public readonly DateTime Time;

        public LogRecord(LogLevel level, string message)
        {
            Level = level;
            Message = message;
            Time = DateTime.Now;
        }

        public override string ToString()
        {
            return string.Format("{0:yyyy/MM/dd HH:mm:ss} [{1}] {2}", Time, Level, Message);
        }
    }
}
