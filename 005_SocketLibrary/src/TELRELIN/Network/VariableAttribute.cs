namespace TELRELIN.Network
{
    /// <summary>
    /// 协议成员标记: the member's place in the protocol and its description
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class VariableAttribute : System.Attribute
    {
        public int Index { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// An index of -1 means none was given; the description may stay null.
        /// </summary>
        public VariableAttribute(int index = -1, string description = null)
        {
            Index = index;
            Description = description;
        }

        public VariableAttribute(string description)
            : this(-1, description)
        {
        }
    }
}
