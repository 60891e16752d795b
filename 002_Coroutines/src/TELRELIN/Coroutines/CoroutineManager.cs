/*
 * Keeps live coroutines keyed by handle and advances each one step per Execute call. Entries whose
 * step returns false are removed. Stopping a coroutine only removes its entry, so it is no longer
 * stepped and no longer counts as running for anything yielding on it. Slow frames and cycles are
 * logged to the console.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace TELRELIN.Coroutines
{
	public class CoroutineManager
	{
		private readonly Dictionary<uint, Coroutine> Coroutines = new Dictionary<uint, Coroutine>(200);		
		/// <summary>
		/// Static, so handles are unique across all managers.
		/// </summary>
		private static uint HandleCounter;
		private readonly Stopwatch FrameStopwatch = new Stopwatch();
		private readonly Stopwatch CycleStopwatch = new Stopwatch();

		public Coroutine CurrentCoroutine { get; private set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Handle 0 is skipped, also after the counter wraps.
			if (HandleCounter == 0) HandleCounter++;
			return Coroutines[HandleCounter] = new Coroutine(this, HandleCounter++, routine);
		}

		public void StopCoroutine(Coroutine coroutine)
		{
			if (coroutine!= null) Coroutines.Remove(coroutine.Handle);
		}
			
		public void StopCurrentCoroutine()
		{
			if (CurrentCoroutine != null) Coroutines.Remove(CurrentCoroutine.Handle);
		}

		public void StopAllCoroutines()
		{
			Coroutines.Clear();
		}

		public bool HaveCoroutine(Coroutine coroutine)
		{
			return Coroutines.ContainsKey(coroutine.Handle);
		}

		//NB : Not thread safe
		public virtual bool Execute()
		{
			StepDebugFlag = StepDebugFlag.None;
			CycleStopwatch.Reset();
			CycleStopwatch.Start();
			// Iterating a snapshot lets routines start or stop coroutines during a step.
			// Coroutines started during the cycle first run in the next cycle.
			var copy = new Dictionary<uint, Coroutine>(Coroutines);
			foreach (var pair in copy)
			{
				// Skips entries stopped earlier in this same cycle.
				if (!Coroutines.ContainsKey(pair.Key)) continue;
				CurrentCoroutine = pair.Value;
				FrameStopwatch.Reset();
				FrameStopwatch.Start();
				StepDebugFlag = StepDebugFlag.Frame_Begin;
				if (!CurrentCoroutine.Execute())
				{
					StepDebugFlag = StepDebugFlag.Frame_Remove;
					// Removal is harmless if the routine already stopped itself.
					Coroutines.Remove(CurrentCoroutine.Handle);
				}
				FrameStopwatch.Stop();
				if (FrameStopwatch.ElapsedMilliseconds > 100)
					System.Console.WriteLine("Execute coroutine frame slowly {0} ms @ {1}", FrameStopwatch.ElapsedMilliseconds, CurrentCoroutine);
				StepDebugFlag = StepDebugFlag.Frame_End;
			}
			CycleStopwatch.Stop();
			if (CycleStopwatch.ElapsedMilliseconds > 300)
				System.Console.WriteLine("Execute {0} coroutines slowly {1} ms", copy.Count, CycleStopwatch.ElapsedMilliseconds);
			StepDebugFlag = StepDebugFlag.Execute_End;
			CurrentCoroutine = null;
			// Callers keep looping until this returns false.
			return Coroutines.Count > 0;
		}

		//for debug
		internal volatile StepDebugFlag StepDebugFlag;

		public void DumpCoroutines()
		{
			try
			{
				// A snapshot is dumped, and any failure while formatting is printed instead of
				// thrown.
				DumpCoroutines(new Dictionary<uint, Coroutine>(Coroutines));
			}
			catch (System.Exception e)
			{
				System.Console.Error.WriteLine("DumpCoroutines fail: {0}", e);
			}
		}

		private void DumpCoroutines(IDictionary<uint, Coroutine> coroutines)
		{
			System.Console.WriteLine(
				coroutines.Values.Aggregate(
					new StringBuilder().Append(GetType()).Append(" contain ").Append(coroutines.Count).AppendLine(" coroutines"),
						(sb, c) => sb.Append(c).AppendLine()));
		}
	}
}
