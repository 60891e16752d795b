/*
 * Exposes nParam slots 0 and 1 of the inherited event array as properties.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_AddMoney : _EVENT_
	{
		public int EventFail
		{
			get { return nParam[0]; }
   		}

		public int Add
		{
			get { return nParam[1]; }
		}
	}
}
