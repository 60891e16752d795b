/*
 * Yielded to pause a coroutine for a duration. WaitForSeconds takes seconds.
 */
using System;

namespace TELRELIN.Coroutines
{
	public class WaitForTimeSpan
	{
		internal readonly TimeSpan TimeSpan;

		public WaitForTimeSpan(TimeSpan span)
		{
			TimeSpan = span;
		}
	}

	public class WaitForSeconds : WaitForTimeSpan
	{
		public WaitForSeconds(double seconds) : base(TimeSpan.FromSeconds(seconds))
		{
		}
	}
}
