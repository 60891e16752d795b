using System;
using System.Collections.Generic;

namespace TELRELIN
{
    /// <summary>
    /// The Logger engine: formats a message and hands it to the attached targets
    /// </summary>
    public class Logger
    {
        public static readonly Logger Instance = new Logger();

        private readonly List<ILogTarget> m_Targets = new List<ILogTarget>();

        public void AttachTarget(ILogTarget target)
        {
            lock (m_Targets)
                m_Targets.Add(target);
        }

        private void Log(LogLevel level, string message)
        {
            LogRecord record = new LogRecord(level, message);
            ILogTarget[] targets;
            // Targets are copied under the lock and called outside it. A target may then attach
            // another target, or block, without holding the lock.
            lock (m_Targets)
                targets = m_Targets.ToArray();
            foreach (ILogTarget target in targets)
                target.Log(record);
        }

        private void Log(LogLevel level, string format, object[] args)
        {
            // With no arguments the text goes out unformatted, so braces in a plain message never
            // reach string.Format and cannot make it throw.
            Log(level, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public void Debug(string format, params object[] args) { Log(LogLevel.Debug, format, args); }
        public void Notice(string format, params object[] args) { Log(LogLevel.Notice, format, args); }
        public void Warning(string format, params object[] args) { Log(LogLevel.Warning, format, args); }
        public void Error(string format, params object[] args) { Log(LogLevel.Error, format, args); }

        /// <summary>
        /// Convert.ToString turns a null message into an empty string instead of throwing.
        /// </summary>
        public void Notice(object message) { Log(LogLevel.Notice, Convert.ToString(message)); }
        public void Warning(object message) { Log(LogLevel.Warning, Convert.ToString(message)); }
        public void Error(object message) { Log(LogLevel.Error, Convert.ToString(message)); }
    }
}
