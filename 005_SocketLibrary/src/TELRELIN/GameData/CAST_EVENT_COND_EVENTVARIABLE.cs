/*
 * Exposes nParam slots 0 through 4 and pParam slot 0 of the inherited event arrays as read-only
 * properties; nothing is validated or cached, and each getter reads the array directly.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_CondEventVariable : _EVENT_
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

		public int Value
		{
			get { return nParam[3]; }
   		}

		public int DefaultValue
		{
			get { return nParam[4]; }
   		}

		public string Name
		{
			get { return pParam[0]; }
		}

	}
}
