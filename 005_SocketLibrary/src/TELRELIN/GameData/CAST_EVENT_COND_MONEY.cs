/*
 * Exposes nParam slots 0 through 3 of the inherited event array as read-only properties, with
 * Money taken from slot 3.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_CondMoney : _EVENT_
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

		public int Money
		{
			get { return nParam[3]; }
		}
	}
}
