/*
 * Pauses a coroutine until the predicate returns true. The predicate is called once per step while
 * waiting.
 */
using System;

namespace TELRELIN.Coroutines
{
	public class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> Predicate;

		internal override bool KeepWaiting
		{
			get { return !Predicate.Invoke(); }
		}

		public WaitUntil(Func<bool> predicate)
		{
			if (predicate == null) throw new NullReferenceException("Parameter 'condition' not be a null.");
			Predicate = predicate;
		}
	}
}
