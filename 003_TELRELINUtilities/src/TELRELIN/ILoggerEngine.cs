namespace TELRELIN
{
    /// <summary>
    /// This is the backend interface for the Logger engine
    /// </summary>
    public interface ILogTarget
    {
        /// <summary>
        /// Each implementation decides where and how a record is written.
        /// </summary>
        void Log(LogRecord log);
    }
}
