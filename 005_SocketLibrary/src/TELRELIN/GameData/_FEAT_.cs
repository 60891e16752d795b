/*
 * Loads feat records from rows of string dictionaries and indexes them by group and id. Load
 * empties the static g_Groups and passes the rows to the base _GAME_SETTING_ loader. Each record
 * built there registers itself from its constructor, so the index is rebuilt while the records are
 * created. The period, interval and start/end properties parse pParam lazily according to
 * cont_type and cache the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.GameData
{
	public sealed class _FEAT_ : _GAME_SETTING_<_FEAT_>
	{
		/// <summary>
		/// A null list returns before clearing, so the previous index stays intact.
		/// </summary>
		public static void Load (List< Dictionary<string, string> > Data_list)
		{
			if (Data_list == null)
				return;
			g_Groups.Clear ();
			_GAME_SETTING_<_FEAT_>.Load (Data_list);
		}

		public enum CONT_TYPE : byte
		{
			NONE = 1,       //不持续也不循环
			LOOP = 2,       //持续循环
			ONCE = 3,       //持续不循环
		}

		public enum UI_TAB : byte
		{
			None = 0,
			FIXED = 1,
			DAILY = 2,
			EVENT = 3,
			LOGINTIME = 4
		}

		public uint uGroup = GetUInt ("group_id");
		public bool isHide = GetByte ("hide") != 0;     // 客户端是否显示(日常信使/开服信使 0-显示，1-不显示(针对第二个信使制作一些对话))

		/// <summary>
		/// The outer key is the group id and the inner key the record id, both kept in ascending
		/// order. This index is shared by all instances and cleared only in Load.
		/// </summary>
		private readonly static SortedList<uint, SortedList<uint, _FEAT_>> g_Groups = new SortedList<uint, SortedList<uint, _FEAT_>> ();

		/// <summary>
		/// Field initializers run before this body, so uGroup is already set. Records with group or
		/// id 0 are not indexed, and a repeated id within one group makes SortedList.Add throw.
		/// </summary>
		public _FEAT_ ()
		{
			if (uGroup > 0 && id > 0) {
				SortedList<uint, _FEAT_> records;
				if (!g_Groups.TryGetValue (uGroup, out records)) {
					records = new SortedList<uint, _FEAT_> ();
					g_Groups.Add (uGroup, records);
				}
				records.Add (id, this);
			}
		}

		/// <summary>
		/// Returns the record with the lowest id in the group, so ids 12 and 7 yield 7. An unknown
		/// group gives null.
		/// </summary>
		public static _FEAT_ GetSymbol (uint group)
		{
			SortedList<uint, _FEAT_> ht;
			if (g_Groups.TryGetValue (group, out ht)) {
				return ht.Values.FirstOrDefault ();
			}
			return null;
		}

		public static IList<uint> GetAllGroups ()
		{
			return g_Groups.Keys;
		}

		public static IList<_FEAT_> GetGroupFeats (uint uGroup)
		{
			SortedList<uint, _FEAT_> ht;
			if (g_Groups.TryGetValue (uGroup, out ht)) {
				return ht.Values;
			}
			return null;
		}

		public string pName = GetString ("name");
		public UI_TAB UI_tab = (UI_TAB)GetUInt ("tab");

		public CONT_TYPE cont_type = (CONT_TYPE)GetUInt ("type");
		/// <summary>
		/// Slot 0 holds the start time, slot 1 holds the period days or the end time depending on
		/// cont_type, and slot 2 holds the interval days.
		/// </summary>
		public string[] pParam = GetMultipleAttributeToStringArray ("param", 3);
		public string pComment = GetString ("comment");

		public int priority = GetInt ("priority");

		private uint m_PeriodDays = uint.MaxValue; //针对循环的任务才有
		private uint m_IntervalDays = uint.MaxValue;
		private DateTime m_StartTime = DateTime.MinValue;
		private DateTime m_EndTime = DateTime.MinValue;

		/// <summary>
		/// Unparsable text is logged and yields 0, and the caller caches that 0 like a valid value.
		/// </summary>
		private uint GetParam (int idx)
		{
			uint result;
			if (uint.TryParse (pParam [idx], out result)) {
				return result;
			} else {
				Logger.Instance.Error ("Feat.{0} Invalid pParam[{1}]={2} as uPeriodDays", id, idx, pParam [idx]);
				return 0;
			}
		}

		public uint uPeriodDays {
			get {
				if (m_PeriodDays != uint.MaxValue)
					return m_PeriodDays;
				switch (cont_type) {
				case CONT_TYPE.LOOP:
					{
						m_PeriodDays = GetParam (1);
					}
					break;
				default:
					m_PeriodDays = 0;
					break;
				}
				return m_PeriodDays;
			}
		}


		public uint uIntervalDays {
			get {
				if (m_IntervalDays != uint.MaxValue)
					return m_IntervalDays;
				if (cont_type == CONT_TYPE.LOOP) {
					m_IntervalDays = GetParam (2);
				} else {
					m_IntervalDays = 0;
				}
				return m_IntervalDays;
			}
		}

		/// <summary>
		/// NONE, or an unnamed type value, gets DateTime.MaxValue. If DateTime.Parse throws on bad
		/// text, the cache stays unset and the next read tries again.
		/// </summary>
		public DateTime StartTime {
			get {
				if (m_StartTime != DateTime.MinValue)
					return m_StartTime;
				switch (cont_type) {
				case CONT_TYPE.LOOP:
				case CONT_TYPE.ONCE:
					{

						m_StartTime = DateTime.Parse (pParam [0]); //格式如1234/1/1 0:0:0:000
					} 
					break;
				default:
					m_StartTime = DateTime.MaxValue;
					break;
				}
				return m_StartTime;
			}
		}

		public DateTime EndTime {
			get {
				if (m_EndTime != DateTime.MinValue)
					return m_EndTime;
				switch (cont_type) {
				case CONT_TYPE.NONE:
				case CONT_TYPE.LOOP:
					{

						m_EndTime = DateTime.MaxValue;
					}
					break;
				case CONT_TYPE.ONCE:
					{

						m_EndTime = DateTime.Parse (pParam [1]);
					}
					break;
				default:
					m_EndTime = DateTime.MaxValue;
					break;
				}
				return m_EndTime;
			}
		}
	}
}
