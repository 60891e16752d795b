namespace TELRELIN.Network
{
    /// <summary>
    /// UI专用消息标记: the requests a window sends (the same ones [UIProtocolId] marks in ProtocolID)
    /// </summary>
    public interface UIProtocol
    {
    }
}
