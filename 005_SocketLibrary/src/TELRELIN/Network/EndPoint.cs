/*
 * Declares EndPointStatus as a byte-backed enum, numbered from None (0) through HandlePayload (7)
 * in declaration order.
 */
namespace TELRELIN.Network {
    public enum EndPointStatus : byte {
        None = 0,
        BeginConnect,
        BeginRead,
        ReadLength,
        ReadPayload,
        ContinueWhileCanRead,
        ContinueWhileDataAvailable,
        HandlePayload,
    };
}
