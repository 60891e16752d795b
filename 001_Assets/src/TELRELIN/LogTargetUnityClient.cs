namespace TELRELIN
{
    /// <summary>
    /// Writes the Logger's records to Unity's console.
    /// </summary>
    public class LogTargetUnityClient : ILogTarget
    {
        public void Log(LogRecord log)
        {
            switch (log.Level)
            {
                case LogLevel.Warning:
                    UnityEngine.Debug.LogWarning(log.Message);
                    break;
                // Severe shares the Error console channel. Any level without its own case, known
                // or not, goes to the plain log.
                case LogLevel.Severe:
                case LogLevel.Error:
                    UnityEngine.Debug.LogError(log.Message);
                    break;
                default:
                    UnityEngine.Debug.Log(log.Message);
                    break;
            }
        }
    }
}
