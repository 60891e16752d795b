/*
 * Pauses a coroutine until an absolute time, checked once per step.
 */
using System;

namespace TELRELIN.Coroutines
{
	public class WaitToTime : CustomYieldInstruction
	{
		internal readonly DateTime Expire;

		public WaitToTime(DateTime expire)
		{
			if(expire.Kind == DateTimeKind.Unspecified) throw new ArgumentException("Not supported for unspecified DateTime.");
			// Stored in UTC to compare with UtcNow; Unspecified times are rejected because their
			// zone is unknown.
			Expire = expire.Kind == DateTimeKind.Utc ? expire : expire.ToUniversalTime();
		}

		internal override bool KeepWaiting
		{
			get { return DateTime.UtcNow < Expire; }
		}
	}
}
