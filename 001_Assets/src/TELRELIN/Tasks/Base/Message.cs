namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// A message handed to a task (Task.HandleMessage).
    /// </summary>
    public class Message
    {
        /// <summary>
        /// What an id means is up to the HandleMessage of the task that receives it.
        /// </summary>
        public readonly int ID;

        public Message(int id)
        {
            ID = id;
        }
    }
}
