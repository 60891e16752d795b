/*
 * Declares NetworkError codes, where Success is zero and each later value counts upward by one.
 */
namespace TELRELIN.Network
{
    public enum NetworkError {
        Success = 0,
        InvalidArguments,
        InvalidStatus,
        APIExcepted,
        Overflow,
        NotFound,
        SocketError,
    };
}
