/*
 * Exposes nParam slots 0 and 1 and pParam slot 0 of the inherited event arrays.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_SetEventVariable : _EVENT_
	{
		public int Add
		{
			get { return nParam[0]; }
   		}

		public int Set
		{
			get { return nParam[1]; }
   		}

		public string Name
		{
			get { return pParam[0]; }
		}
	}
}
