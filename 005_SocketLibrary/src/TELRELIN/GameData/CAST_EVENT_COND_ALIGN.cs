/*
 * Reads nParam slots 0 through 2 of the inherited event array through read-only properties.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
public class _EVENT_CondAlign: _EVENT_
{
		public int EventNone
		{
			get { return nParam[0]; }
   		}

		public int Event1
		{
			get { return nParam[1]; }
   		}

		public int Event2
		{
			get { return nParam[2]; }
   		}

}
}
