/*
 * Wraps a caught exception so it can be raised as an event.
 */
namespace TELRELIN.Network
{
	/// <summary>
	/// 예외.
	/// </summary>
	public class ExceptionEventArgs : System.EventArgs
	{
		public System.Exception Exception;

		public ExceptionEventArgs(System.Exception exception)
        {
            Exception = exception;
        }
	}
}
