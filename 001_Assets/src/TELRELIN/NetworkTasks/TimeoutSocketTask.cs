/*
 * Connection states for a socket task, numbered 0 (Idel) to 3 (Disconnected).
 */
using System.Net.Sockets;

namespace TELRELIN.NetworkTasks
{
    public enum ConnectStatus
    {
        Idel        = 0,
        Connecting  = 1,
        Connected   = 2,
        Disconnected= 3
    }
}
