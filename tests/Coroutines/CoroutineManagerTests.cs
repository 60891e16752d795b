/*
 * Tests CoroutineManager, which is stepped by calling Execute until it returns false. A yielded
 * WaitForSeconds, a WaitUntil or a nested IEnumerator holds the routine until it completes, and
 * StopCoroutine ends a routine before its body finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Coroutines;
using Xunit;

namespace Tests.Coroutines
{
	public class CoroutineManagerTests
	{
		[Fact]
		public void RoutineWaitsOnInstructionsAndNestedRoutineUntilExecuteEnds()
		{
			var log = new List<string>();
			var manager = new CoroutineManager();
			bool open = false;
			IEnumerator Inner()
			{
				log.Add("inner");
				yield return null;
				log.Add("inner done");
			}
			IEnumerator Outer()
			{
				log.Add("start");
				yield return new WaitForSeconds(0.05);
				log.Add("waited");
				yield return new WaitUntil(() => open);
				log.Add("opened");
				yield return Inner();
				log.Add("end");
			}
			manager.StartCoroutine(Outer());
			var started = DateTime.UtcNow;
			int ticks = 0;
			while (manager.Execute())
			{
				// By the third tick only a few milliseconds have passed, well short of the 50 ms
				// wait, so "waited" must not be logged yet.
				if (++ticks == 3) Assert.DoesNotContain("waited", log);
				// The WaitUntil condition opens only after 100 ms, which is why the final check
				// can require at least that much elapsed time.
				if (DateTime.UtcNow - started > TimeSpan.FromMilliseconds(100)) open = true;
				System.Threading.Thread.Sleep(1);
			}
			Assert.Equal(new[] { "start", "waited", "opened", "inner", "inner done", "end" }, log);
			Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(100));
		}

		[Fact]
		public void StopCoroutineEndsItEarly()
		{
			var manager = new CoroutineManager();
			int steps = 0;
			IEnumerator Forever() { while (true) { steps++; yield return null; } }
			var routine = manager.StartCoroutine(Forever());
			manager.Execute();
			manager.Execute();
			// Two Execute calls ran the body twice. After the stop, Execute reports that nothing
			// is left and the step count stays at 2.
			manager.StopCoroutine(routine);
			Assert.False(manager.HaveCoroutine(routine));
			Assert.False(manager.Execute());
			Assert.Equal(2, steps);
		}
	}
}
