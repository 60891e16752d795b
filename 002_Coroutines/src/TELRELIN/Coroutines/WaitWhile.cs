/*
 * Pauses a coroutine while the predicate returns true. The predicate is called once per step while
 * waiting.
 */
using System;

namespace TELRELIN.Coroutines
{
	public class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> Predicate;

		internal override bool KeepWaiting
		{
			get { return Predicate(); }
		}

		public WaitWhile(Func<bool> predicate)
		{
			if (predicate == null) throw new NullReferenceException("Parameter 'condition' not be a null.");
			Predicate = predicate;
		}
	}
}
