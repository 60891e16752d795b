// Stand-in for the Unity engine (not rebuilt): coroutine handles and the yield instructions the loop understands.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Child, Async }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal Wait m_Wait;
		internal object m_WaitObject;
		internal float m_ResumeAt;
		internal int m_Frame;
		internal bool m_Done;
		internal bool m_Finished;
		internal Coroutine m_Parent;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Yielded, it runs as a nested routine that waits while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	/// <summary>An asynchronous load; the stand-in's loads finish at once, so a yield resumes next frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		bool m_IsDone = true;
		Action<AsyncOperation> m_Completed;

		public bool isDone { get { return m_IsDone; } internal set { m_IsDone = value; if (value) m_Completed?.Invoke(this); } }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, which reports the fraction loaded while the operation
		/// runs.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public int priority { get; set; }
		public event Action<AsyncOperation> completed
		{
			add { if (m_IsDone) value(this); else m_Completed += value; }
			remove { m_Completed -= value; }
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object[] m_Assets = new Object[0];
		public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }
	}
}
