namespace TELRELIN.Network
{
    /// <summary>
    /// UI专用消息标记, 全部消息采用无ID结构
    /// </summary>
    public class UIProtocolIdAttribute : System.Attribute
    {
    }
}
