using TELRELIN;

namespace TELRELIN.GameData
{
	/// <summary>
	/// The slot order is fixed: stage, tag, party flag, fail branch, then the quest-check flag.
	/// </summary>
	public class _EVENT_ChangeMap : _EVENT_
	{
		public uint Stage
		{
			get { return (uint) nParam[0]; }
   		}

		public byte Tag
		{
			get { return (byte)nParam[1]; }
   		}

		public bool IsIncludeParty
		{
			get { return (nParam[2] != 0); }
		}

		/// <summary>
		/// 존 등록 퀘스트가 진행되지 않았을 경우 이 이벤트를 실행한다.
		/// </summary>
		public int EventFail
		{
			get { return nParam[3]; }
		}

		/// <summary>
		/// 퀘스트 체크 여부를 확인해서 체크한다.
		/// </summary>
		public bool IsCheckQuest
		{
            // This flag is inverted. A 0 in slot 4 turns the quest check on, and any other value
            // turns it off.
            get { return (nParam[4] == 0); }
		}
	}
}
