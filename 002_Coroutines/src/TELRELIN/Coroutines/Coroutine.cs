/*
 * Steps one iterator routine once per Execute call. When a step yields a Coroutine,
 * CustomYieldInstruction, WaitForTimeSpan, IAsyncResult or IEnumerator, the current iterator is
 * pushed on a stack and replaced by an enumerator that keeps yielding until that wait ends. When
 * the replacement finishes, its parent is popped and resumed. Any other yielded value, null
 * included, just ends the step. Frame count, elapsed time and the creating call site are kept for
 * ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace TELRELIN.Coroutines
{
	public sealed class Coroutine
	{
		internal readonly uint Handle;
		private readonly CoroutineManager Manager;
		private IEnumerator CurrentRoutine;
		private Stopwatch Stopwatch;

		public readonly StackFrame Source;

		public uint FrameCount { get; private set; }

		public TimeSpan Elapsed { get { return Stopwatch == null ? TimeSpan.FromSeconds(0) : Stopwatch.Elapsed; }}

		internal Coroutine(CoroutineManager manager, uint handle, IEnumerator routine)
		{
			Manager = manager;
			Handle = handle;
			CurrentRoutine = routine;
			FrameCount = 0;
			// Skipping two frames passes over this constructor and
			// CoroutineManager.StartCoroutine, so frame 0 is the code that started the coroutine.
			Source = new StackTrace(2, true).GetFrame(0);
		}

		/// <summary>
		/// The first matching type wins. A null result means the value is not waited on.
		/// </summary>
		private IEnumerator GetEnumerator(object frame)
		{
			var coroutine = frame as Coroutine;
			if (coroutine != null) return UnfoldCoroutine(coroutine);
			var yieldInstruction = frame as CustomYieldInstruction;
			if (yieldInstruction != null) return UnfoldYieldInstruction(yieldInstruction);
			var waitForTimeSpan = frame as WaitForTimeSpan;
			if (waitForTimeSpan != null) return UnfoldWaitForTimeSpan(waitForTimeSpan);
			var asyncResult = frame as IAsyncResult;
			if (asyncResult != null) return UnfoldAsyncResult(asyncResult);
			var enumerator = frame as IEnumerator;
			if (enumerator != null) return enumerator;
			return null;
		}

		/// <summary>
		/// Holds the parent until the other coroutine leaves the manager, either finished or
		/// stopped.
		/// </summary>
		private IEnumerator UnfoldCoroutine(Coroutine coroutine)
		{
			while (Manager.HaveCoroutine(coroutine)) yield return null;
		}

		private IEnumerator UnfoldAsyncResult(IAsyncResult asyncResult)
		{
			while (!asyncResult.IsCompleted) yield return null;
		}

		private IEnumerator UnfoldWaitForTimeSpan(WaitForTimeSpan waitForTimeSpan)
		{
			// The iterator body runs only on its first MoveNext, so the wait starts at the next
			// Execute, not at the yield.
			var expire = DateTime.UtcNow.Add(waitForTimeSpan.TimeSpan);
			while (DateTime.UtcNow < expire) yield return null;
		}

		private IEnumerator UnfoldYieldInstruction(CustomYieldInstruction yieldInstruction)
		{
			while (yieldInstruction.KeepWaiting) yield return null;
		}

		/// <summary>
		/// Suspended parent iterators, with the most recently suspended on top.
		/// </summary>
		private readonly Stack<IEnumerator> StackFrame = new Stack<IEnumerator>();

		public override string ToString()
		{
			var elapsed = Elapsed;
			var totalSecs = elapsed.TotalSeconds;
			// Under ten seconds, 2.5 s prints as "2,500 ms"; longer times use TimeSpan formatting.
			var elapsedString = totalSecs < 10 ? elapsed.TotalMilliseconds.ToString("N0") + " ms" : elapsed.ToString();
			var coroutineString = string.Format("{0}: {1} frames elapsed {2}\nSrc: {3}", CurrentRoutine, FrameCount, elapsedString, Source);
			if (StackFrame.Count == 0) return coroutineString;
			var frames =
				new StringBuilder(coroutineString).Append(" depth ").Append(StackFrame.Count).AppendLine()
					.Append(StackFrame.ToArray().Reverse().Aggregate(new StringBuilder(), (sb, c) => sb.Append("^ ").Append(c)));
			return frames.ToString();
		}

		//Execute frame until return false
		public bool Execute()
		{
			// Counts every call, including calls that only pop a finished wait.
			FrameCount++;
			if (Stopwatch == null) Stopwatch = Stopwatch.StartNew();
			if (CurrentRoutine.MoveNext())
			{
				var enumerator = GetEnumerator(CurrentRoutine.Current);
				if (enumerator != null)
				{
					StackFrame.Push(CurrentRoutine);
					CurrentRoutine = enumerator;
				}
				return true;
			}
			// A finished nested enumerator resumes its parent, but the parent only advances on the
			// next call.
			if (StackFrame.Count > 0)
			{
				CurrentRoutine = StackFrame.Pop();
				return true;
			}
			// Reached only when the outermost routine ends with nothing stacked.
			Stopwatch.Stop();
			return false;
		}
	}
}
