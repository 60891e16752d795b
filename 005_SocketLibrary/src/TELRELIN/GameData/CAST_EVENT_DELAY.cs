/*
 * Exposes nParam slot 0 as MSec, with no unit conversion applied.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_Delay : _EVENT_
	{
		public int MSec
		{
			get { return nParam[0]; }
		}
	}
}
