/*
 * Reads nParam slots 0 through 2 and pParam slots 0 through 4 of the inherited arrays through
 * read-only properties. The numbered string slots sit two places after the matching integer slot:
 * Event1 is nParam[0] and Option1 is pParam[2].
 */
using TELRELIN;

namespace TELRELIN.GameData
{
public class _EVENT_Option: _EVENT_
{
		public int Event1
		{
			get { return nParam[0]; }
   		}

		public int Event2
		{
			get { return nParam[1]; }
   		}

		public int Event3
		{
			get { return nParam[2]; }
   		}

		public string Name
		{
			get { return pParam[0]; }
   		}

		public string Content
		{
			get { return pParam[1]; }
   		}

		public string Option1
		{
			get { return pParam[2]; }
   		}

		public string Option2
		{
			get { return pParam[3]; }
   		}

		public string Option3
		{
			get { return pParam[4]; }
   		}

}
}
