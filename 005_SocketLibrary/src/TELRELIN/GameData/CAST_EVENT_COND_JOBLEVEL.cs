/*
 * Reads nParam slots 0 through 4 of the inherited event array; Job reinterprets slot 3 as
 * unsigned, and Level keeps only slot 4's low byte, so 300 becomes 44.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_CondJobLevel : _EVENT_
	{
		public int EventLess
		{
			get { return nParam[0]; }
   		}
		public int EventEqual
		{
			get { return nParam[1]; }
   		}
		public int EventGreater
		{
			get { return nParam[2]; }
   		}
		public uint Job
		{
			get { return (uint)nParam[3]; }
   		}
		public byte Level
		{
			get { return (byte)nParam[4]; }
   		}
	}
}
