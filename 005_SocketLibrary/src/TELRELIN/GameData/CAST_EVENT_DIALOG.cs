/*
 * Exposes integer slots 0 through 4 and string slots 0 through 5 from the inherited nParam and
 * pParam arrays as typed properties. HideBlackMask and KeepDialogWnd are true only when their slot
 * is exactly 1, Hazy is true for any positive value, and the emotion byte keeps only the low 8
 * bits.
 */
using TELRELIN;

namespace TELRELIN.GameData
{
	public class _EVENT_Dialog : _EVENT_
	{
		public int AutoMillSec
		{
			get { return nParam[0]; }
   		}

		public bool HideBlackMask
		{
			get { return 1 == nParam[1]; }
		}

		public byte PlayerCharacterEmotion
		{
			get { return (byte) nParam[2]; }
		}

		public bool Hazy
		{
			get { return (nParam[3] > 0); }
		}

		public bool KeepDialogWnd
		{
			get { return 1 == nParam[4]; }
		}

		public string Name
		{
			get { return pParam[0]; }
   		}

		public string Content
		{
			get { return pParam[1]; }
   		}

		public string Atlas
		{
			get { return pParam[2]; }
   		}

		public string Sprite
		{
			get { return pParam[3]; }
   		}

		public string Emot
		{
			get { return pParam[4]; }
   		}

		public string Voice
		{
			get { return pParam[5]; }
		}
	}
}
