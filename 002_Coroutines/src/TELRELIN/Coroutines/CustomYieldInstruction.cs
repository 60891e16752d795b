/*
 * Base for waits: a coroutine stays paused while KeepWaiting is true.
 */
namespace TELRELIN.Coroutines
{
	public abstract class CustomYieldInstruction
	{
		internal abstract bool KeepWaiting { get; }
	}
}
