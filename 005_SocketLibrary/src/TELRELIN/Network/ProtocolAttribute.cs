namespace TELRELIN.Network
{
    /// <summary>
    /// 协议标记: a protocol class and its description
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class ProtocolAttribute : System.Attribute
    {
        public string Description { get; private set; }

        /// <summary>
        /// Description is optional; when it is omitted the attribute keeps null, not an empty
        /// string.
        /// </summary>
        public ProtocolAttribute(string description = null)
        {
            Description = description;
        }
    }
}
