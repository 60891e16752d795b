using System.Collections.Generic;

namespace TELRELIN.Tasks.Base
{
    /// <summary>
    /// Runs the game's tasks. GameMainObject drives it from Unity's events.
    /// </summary>
    public class TaskScheduler
    {
        private static readonly TaskScheduler instance = new TaskScheduler();

        public static TaskScheduler Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The tasks by priority, higher first; equal priorities keep the order they came in.
        /// </summary>
        private readonly List<Task> m_Tasks = new List<Task>();

        public void Awake()
        {
            // Marks every task released, then runs LateUpdate at once, so all tasks are dropped
            // and get OnRelease now instead of on the next frame.
            ReleaseAllTask();
            LateUpdate();
        }

        public void Start()
        {
        }

        /// <summary>
        /// Adds a task and calls its OnAddTask at once.
        /// </summary>
        public void AddTask(Task task)
        {
            // Finds the first task with a strictly lower priority. Inserting before it puts the
            // new task after all tasks of equal priority. Example: adding priority 3 to [5,3,3,1]
            // gives [5,3,3,3,1].
            int index = m_Tasks.FindIndex(t => t.Priority < task.Priority);
            m_Tasks.Insert(index < 0 ? m_Tasks.Count : index, task);
            // OnAddTask runs after the insert, so it can already find this task through GetTask.
            task.OnAddTask();
        }

        /// <summary>
        /// The live task of the type, or null.
        /// </summary>
        public Task GetTask(TaskType type)
        {
            // A released task stays in the list until the next LateUpdate, but it is no longer
            // visible here.
            return m_Tasks.Find(t => t.Type == type && !t.IsReleased);
        }

        /// <summary>
        /// Releases the tasks of the type: they get OnRelease and leave at the next LateUpdate.
        /// </summary>
        public void ReleaseTask(TaskType type)
        {
            foreach (Task task in m_Tasks)
            {
                if (task.Type == type)
                    task.IsReleased = true;
            }
        }

        public void ReleaseAllTask()
        {
            foreach (Task task in m_Tasks)
                task.IsReleased = true;
        }

        /// <summary>
        /// Hands a message to the live task of the type and returns its answer (null if there is no such task).
        /// </summary>
        public object SendMessage(TaskType type, Message message)
        {
            Task task = GetTask(type);
            return task == null ? null : task.HandleMessage(message);
        }

        public void FixedUpdate()
        {
            // Loops over a copy, so a task may add or release tasks during its call. A task added
            // here gets its first call on the next pass.
            foreach (Task task in m_Tasks.ToArray())
            {
                if (!task.IsReleased)
                    task.FixedUpdate();
            }
        }

        public void Update()
        {
            foreach (Task task in m_Tasks.ToArray())
            {
                if (!task.IsReleased)
                    task.Update();
            }
        }

        public void LateUpdate()
        {
            foreach (Task task in m_Tasks.ToArray())
            {
                if (!task.IsReleased)
                    task.LateUpdate();
            }

            // Tasks are removed only after every live task has had its LateUpdate. Each task is
            // out of the list before its OnRelease runs. A task released during this LateUpdate is
            // dropped in the same call.
            foreach (Task task in m_Tasks.FindAll(t => t.IsReleased))
            {
                m_Tasks.Remove(task);
                task.OnRelease();
            }
        }
    }
}
