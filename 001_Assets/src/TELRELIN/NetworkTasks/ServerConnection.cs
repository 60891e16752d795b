/*
 * Stores the host, port and timeout for a server connection in a serializable class, and adds
 * predicate extensions on ConnectStatus; IsConnected also writes a warning log on each call.
 */
using UnityEngine;

namespace TELRELIN.NetworkTasks
{
    [System.Serializable]
    public class ServerConnection
    {
        public string Host;
        public ushort Port;
        public float Timeout;

        public ServerConnection(string host, ushort port, float timeout)
        {
            Host = host;
            Port = port;
            Timeout = timeout;
        }
    }

    public static class ConnectStatusExtension
    {
        public static bool IsDisconnected(this ConnectStatus s)
        {
            return s == ConnectStatus.Disconnected;
        }

        /// <summary>
        /// Returns true only for Idel and Connecting; every other status falls through to false.
        /// </summary>
        public static bool IsIdelOrConnecting(this ConnectStatus s)
        {
            switch (s)
            {
                case ConnectStatus.Idel:
                case ConnectStatus.Connecting:
                    return true;
            }

            return false;
        }

        public static bool IsConnected(this ConnectStatus s)
        {
            // Logs at warning level on every check, so polling this emits one log line per call.
            Logger.Instance.Warning(" ConnectStatus=" + s);
            return s == ConnectStatus.Connected;
        }
    }
}
