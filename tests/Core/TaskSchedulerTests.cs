/*
 * Drives the TaskScheduler singleton by hand through Awake, Start, Update and LateUpdate. LogTask
 * writes its name to a shared list when it is added, updated and released, so each test can check
 * the run order and when a release takes effect. Each test calls Awake on the shared instance
 * before it adds any tasks.
 */
using System.Collections.Generic;
using TELRELIN.Tasks.Base;
using Xunit;

namespace Tests.Core
{
	[Collection("GameSettings")]
	public class TaskSchedulerTests
	{
		/// <summary>
		/// HandleMessage answers "name:id", so a reply shows which task took the message.
		/// </summary>
		class LogTask : Task
		{
			readonly List<string> m_Log;
			readonly string m_Name;

			public LogTask(TaskType type, int priority, string name, List<string> log)
				: base(type, priority)
			{
				m_Name = name;
				m_Log = log;
			}

			public override void OnAddTask() { m_Log.Add(m_Name + ".add"); }
			public override void OnRelease() { m_Log.Add(m_Name + ".release"); }
			public override void Update() { m_Log.Add(m_Name); }
			/// <summary>
			/// Replies with the task's name and the message ID so the test can tell which task
			/// answered.
			/// </summary>
			public override object HandleMessage(Message msg) { return m_Name + ":" + msg.ID; }
		}

		[Fact]
		public void TasksRunByPriorityAndLeaveAtTheLateUpdateAfterTheirRelease()
		{
			var log = new List<string>();
			var scheduler = TaskScheduler.Instance;
			scheduler.Awake();
			scheduler.Start();

			scheduler.AddTask(new LogTask(TaskType.TITLE, 10, "title", log));
			scheduler.AddTask(new LogTask(TaskType.MAIN, 50, "main", log));
			scheduler.AddTask(new LogTask(TaskType.QuestTask, 50, "quest", log));
			Assert.Equal(new[] { "title.add", "main.add", "quest.add" }, log);

			log.Clear();
			scheduler.Update();
			// Higher priority numbers run first. Main and quest share 50 and run in the order they
			// were added, and title (10) runs last.
			Assert.Equal(new[] { "main", "quest", "title" }, log);

			log.Clear();
			// The released task leaves the lookup and the update loop at once, but its OnRelease
			// is deferred.
			scheduler.ReleaseTask(TaskType.MAIN);
			Assert.Null(scheduler.GetTask(TaskType.MAIN));
			scheduler.Update();
			Assert.Equal(new[] { "quest", "title" }, log);
			scheduler.LateUpdate();
			scheduler.LateUpdate();
			// OnRelease runs at the first LateUpdate, and the second LateUpdate does not release
			// it again, so "main.release" appears once.
			Assert.Equal(new[] { "quest", "title", "main.release" }, log);
		}

		[Fact]
		public void ATaskAddedAfterReleaseAllStaysAndTakesTheMessagesOfItsType()
		{
			var log = new List<string>();
			var scheduler = TaskScheduler.Instance;
			scheduler.Awake();

			scheduler.AddTask(new LogTask(TaskType.TITLE, 50, "old", log));
			scheduler.AddTask(new LogTask(TaskType.MAIN, 50, "main", log));
			// ReleaseAllTask marks both old tasks. The new TITLE task is added before LateUpdate
			// and survives it, while the old ones are released.
			scheduler.ReleaseAllTask();
			var title = new LogTask(TaskType.TITLE, 50, "new", log);
			scheduler.AddTask(title);
			scheduler.LateUpdate();

			Assert.Same(title, scheduler.GetTask(TaskType.TITLE));
			Assert.Null(scheduler.GetTask(TaskType.MAIN));
			Assert.Equal("new:20001", scheduler.SendMessage(TaskType.TITLE, new Message(20001)));
			// SendMessage to a type that has no task returns null.
			Assert.Null(scheduler.SendMessage(TaskType.MAIN, new Message(1)));
			Assert.Equal(new[] { "old.add", "main.add", "new.add", "old.release", "main.release" }, log);
		}
	}
}
