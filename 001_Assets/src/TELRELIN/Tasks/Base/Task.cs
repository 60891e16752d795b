namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// A task run by the TaskScheduler, in the order of its priority (higher first).
    /// </summary>
    public abstract class Task
    {
        public readonly TaskType Type;
        /// <summary>
        /// Tasks with a higher priority run earlier in each Unity event. Equal priorities keep the
        /// order they were added in (see TaskScheduler.AddTask).
        /// </summary>
        public readonly int Priority;

        /// <summary>
        /// Released: the scheduler drops the task at its next LateUpdate.
        /// </summary>
        public bool IsReleased { get; internal set; }

        protected Task(TaskType type, int priority)
        {
            Type = type;
            Priority = priority;
        }

        /// <summary>
        /// Called when the task joins the scheduler.
        /// </summary>
        public virtual void OnAddTask() { }

        /// <summary>
        /// Called when the scheduler drops the task.
        /// </summary>
        public virtual void OnRelease() { }

        /// <summary>
        /// Returns null by default. SendMessage also returns null when no live task of the type
        /// exists, so a null answer can mean either case.
        /// </summary>
        public virtual object HandleMessage(Message msg)
        {
            return null;
        }

        public virtual void FixedUpdate() { }

        public virtual void Update() { }

        public virtual void LateUpdate() { }
    }
}
