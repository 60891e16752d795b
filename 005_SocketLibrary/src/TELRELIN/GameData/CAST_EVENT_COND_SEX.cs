/*
 * Exposes nParam slots 0 and 1 of the inherited event array.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
public class _EVENT_CondSex: _EVENT_
{
		public int EventGirl
		{
			get { return nParam[0]; }
   		}

		public int EventBoy
		{
			get { return nParam[1]; }
   		}

}
}
