/*
 * Phase markers that CoroutineManager.Execute stores while stepping.
 */
using System;

namespace TELRELIN.Coroutines
{
	[Flags]
	internal enum StepDebugFlag : byte
	{
		None = 0,
		Frame_Begin = 2,
		Frame_Remove = 4,
		Frame_End = 15,
		Execute_End = 255
	}
}
