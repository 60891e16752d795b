namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// The kinds of task: the scheduler holds one live task of each.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// GetTask and SendMessage use the first live task of a type, in priority order.
        /// </summary>
        TITLE,
        MAIN,
        QuestTask,
    }
}
