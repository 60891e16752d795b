/*
 * Declares ConnectedResult as an int enum with Success zero, TimeOut one and Failure two.
 */
namespace TELRELIN.Network
{
    public enum ConnectedResult : int { 
        Success = 0, 
        TimeOut, 
        Failure,
    };
}
