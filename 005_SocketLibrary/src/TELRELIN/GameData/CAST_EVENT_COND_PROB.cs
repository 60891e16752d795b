/*
 * Reads nParam slots 0 through 2 of the inherited event array; Prob is returned unscaled.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_CondProb : _EVENT_
	{
		public int EventSuccess
		{
			get { return nParam[0]; }
   		}

		public int EventFail
		{
			get { return nParam[1]; }
   		}

		public int Prob
		{
			get { return nParam[2]; }
		}
	}
}
