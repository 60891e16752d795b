/*
 * Reinterprets inherited nParam slot 0 as unsigned, so a stored -1 reads as 4294967295.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_Effect : _EVENT_
	{
		public uint Effect
		{
			get { return (uint)nParam[0]; }
		}
	}
}
