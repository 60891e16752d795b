using System;

namespace TELRELIN.Game.Client
{
    /// <summary>
    /// One line of chat as the chat window shows it.
    /// </summary>
    public class ChatUnit
    {
        /// <summary>
        /// The sender (0: the system).
        /// </summary>
        public readonly long login_id;
        public readonly string text;
        public readonly byte icon;
        public readonly DateTime time;

        /// <summary>
        /// Stamps the line with the local clock (DateTime.Now), not with server time.
        /// </summary>
        public ChatUnit(long login_id, string text, byte icon)
            : this(login_id, text, icon, DateTime.Now)
        {
        }

        /// <summary>
        /// Keeps the time as given, so a line can carry a time other than now.
        /// </summary>
        public ChatUnit(long login_id, string text, byte icon, DateTime time)
        {
            this.login_id = login_id;
            this.text = text;
            this.icon = icon;
            this.time = time;
        }
    }
}
