/*
 * Represents a sparse set of integer character attributes keyed by Index, plus a static table of
 * such sets loaded from rows of string columns. Load walks each row, reads its id and builds an
 * entry through LoadAttribData, whose dictionary overload parses columns into ints and feeds the
 * delegate overload that fills the fixed set of stats. Entries combine through merge-style
 * operators that walk two sorted key lists together, treating any missing key as zero and dropping
 * zero results. Power is a weighted sum cached until the indexer setter or Add changes a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Utilities;

namespace TELRELIN.GameData
{
	public sealed class _ATTRIB_ : _GAME_SETTING_<uint, _ATTRIB_>
	{
		/// <summary>
		/// NONE is the largest uint, so it sorts after every real key and serves as the sentinel in
		/// the merges; 28–34 and 35–41 are seven-slot element damage and resist blocks.
		/// </summary>
		public enum Index : uint {
			NONE		= 0xFFFFFFFF,
			MAX_HP		= 1,
			MAX_MP		= 2,
			ATTACK		= 3,
			DEFEND		= 4,
			MAGIC_ATTACK= 5,
			MAGIC_DEFEND= 6,
			HIT			= 7,
			DODGE		= 8,
			CRITICAL	= 9,
			MAX_HP_RATE			= 10,
			MAX_MP_RATE			= 11,
			ATTACK_RATE			= 12,
			DEFEND_RATE			= 13,
			MAGIC_ATTACK_RATE	= 14,
			MAGIC_DEFEND_RATE	= 15,
			HIT_RATE			= 16,
			DODGE_RATE			= 17,
			CRITICAL_RATE		= 18,
			MOVE_SPEED 			= 19, //额外減速
			ATTACK_SPEED        = 20,
			CHARGE_SPEED		= 21,
			HP_RECOVER			= 22,
			MP_RECOVER			= 23,
			MOVE_SPEED_RATE		= 24, //基本減速
			RESIST_DEBUFF		= 25,
			RESIST_STUN			= 26,
			RESIST_BUMP			= 27,
			ELEMENT_DAMAGE_BEGIN= 28,
			ELEMENT_RESIST_BEGIN= 35,
			OFTEN_NUM			= 42,
		}

		public uint id ;

		/// <summary>
		/// A null list returns early and keeps the current table.
		/// </summary>
		public static void Load(List<Dictionary<string, string>> Data_list)
		{
			if(Data_list == null)return;
		    
			//===============================================移除舊資料===============================================
			var Data = m_datas;
			m_datas = null;
			if(Data != null)
			{
				foreach(var item in Data.Values)item.Valid = false;
				Data.Clear();
			}

			Data = new SortedList<uint, _ATTRIB_>(Data_list.Count);

			//===============================================讀取新資料===============================================
			foreach(var row in Data_list)
			{
				m_Table = row;
				var id = GetUInt("id");
				// Rows with id 0 or no usable id are skipped.
				if(id == 0)continue;
				var data = LoadAttribData(m_Table);
				// A repeated id makes SortedList.Add throw, and m_datas then stays null.
				Data.Add(id, data);
				data.id = id;
			}
			m_Table = null;
			m_datas = Data;
		}

		/// <summary>
		/// Returns the live key list, which can include keys that Add stored with a zero total.
		/// </summary>
		public IList<Index> GetKeys()
		{
			return m_Sorted.Keys;
		}

		public int Count {
			get {
				return m_Sorted.Count;
			}
		}

		/// <summary>
		/// Sparse storage: a key that is absent reads as 0.
		/// </summary>
		private readonly SortedList<Index, int> m_Sorted = new SortedList<Index, int>();
		private int? _Power = null;
		/// <summary>
		/// Computed on first read and cached; the indexer setter and Add clear the cache.
		/// </summary>
		public int Power {
			get {
				return _Power ?? (_Power = CalcPower()).Value;
			}
		}
		/// <summary>
		/// With MAX_HP 100, ATTACK 10 and DODGE 2, the result is 100 + 40 + 40 = 180.
		/// </summary>
		int CalcPower(){
			return 0
				+ this[Index.MAX_HP] * 1
				+ this[Index.MAX_MP] * 2
				+ this[Index.ATTACK] * 4
				+ this[Index.MAGIC_ATTACK] * 4
				+ this[Index.DEFEND] * 5
				+ this[Index.MAGIC_DEFEND] * 5
				+ this[Index.DODGE] * 20
				+ this[Index.HIT] * 20
				;
		}

		public _ATTRIB_ (){}

		/// <summary>
		/// Copies the entries into a new list; a null source yields an empty set.
		/// </summary>
		public _ATTRIB_ (_ATTRIB_ attr)
		{
			if (attr != null)
				this.m_Sorted = new SortedList<Index, int>(attr.m_Sorted);
		}

		/// <summary>
		/// A missing or empty column reads as 0, and a non-integer value throws an
		/// ArgumentException that names the column.
		/// </summary>
		public static _ATTRIB_ LoadAttribData(IDictionary<string, string> table) {
			return LoadAttribData(delegate (string name) {
				string value;
				if(!table.TryGetValue(name, out value) || string.IsNullOrEmpty(value)) {
					return 0;
				}
				
				int result;
				if (int.TryParse(value, out result)) {
					return result;
				}

				throw new ArgumentException("Have value but format fail. '" + value + "'", name);
			});
		}

		/// <summary>
		/// Because the setter ignores values equal to the current 0, zero columns add no keys.
		/// </summary>
		public static _ATTRIB_ LoadAttribData(Func<string, int> paramParser) {
			var result = new _ATTRIB_ ();

			// max_hp
			result [_ATTRIB_.Index.MAX_HP] = paramParser ("max_hp");
			
			// max_mp
			result [_ATTRIB_.Index.MAX_MP] = paramParser ("max_mp");

			// attack
			result [_ATTRIB_.Index.ATTACK] = paramParser ("attack");

			// defend
			result [_ATTRIB_.Index.DEFEND] = paramParser ("defend");

			// magic_attack
			result [_ATTRIB_.Index.MAGIC_ATTACK] = paramParser ("magic_attack");

			// magic_defend
			result [_ATTRIB_.Index.MAGIC_DEFEND] = paramParser ("magic_defend");
			
			// hit
			result [_ATTRIB_.Index.HIT] = paramParser ("hit");
			
			// dodge
			result [_ATTRIB_.Index.DODGE] = paramParser ("dodge");
			
			// critical
			result [_ATTRIB_.Index.CRITICAL] = paramParser ("critical");
			
			// move_speed
			result [_ATTRIB_.Index.MOVE_SPEED] = paramParser ("move_speed");

			// attack_speed
			result [_ATTRIB_.Index.ATTACK_SPEED] = paramParser ("attack_speed");
			
			// charge_speed
			result [_ATTRIB_.Index.CHARGE_SPEED] = paramParser ("charge_speed");
			
			// hp_recover
			result [_ATTRIB_.Index.HP_RECOVER] = paramParser ("hp_recover");
			
			// mp_recover
			result [_ATTRIB_.Index.MP_RECOVER] = paramParser ("mp_recover");

			// resist_debuff
			result [_ATTRIB_.Index.RESIST_DEBUFF] = paramParser ("resist_debuff");

			// resist_stun
			result [_ATTRIB_.Index.RESIST_STUN] = paramParser("resist_stun");

			// resist_bump
			result [_ATTRIB_.Index.RESIST_BUMP] = paramParser("resist_bump");

			// Column element_damage0 maps to index 28 and element_resist6 to index 41.
			for(var i = 0u; i < 7u; ++i) {
				result[Index.ELEMENT_DAMAGE_BEGIN + i] = paramParser("element_damage" + i);
				result[Index.ELEMENT_RESIST_BEGIN + i] = paramParser("element_resist" + i);
			}

			return result;
		}

		/// <summary>
		/// The setter writes only on change, so assigning 0 to an absent key stores nothing and
		/// keeps Power cached.
		/// </summary>
		public int this[Index index] {
			get { 
				int result;
				m_Sorted.TryGetValue (index, out result);
				return result;
			}
			set {
				if (this[index] != value)
				{
					m_Sorted[index] = value;
					_Power = null;
				}
			}
		}

		public int MaxElementDamage {
			get {
				return ElementExtends.AllElements.Select (GetElementDamage).Max();
			}
		}

		public int MaxElementResist {
			get {
				return ElementExtends.AllElements.Select (GetElementResist).Max();
			}
		}

		public int GetElementDamage(Element element) {
			return this[(Index)((uint)Index.ELEMENT_DAMAGE_BEGIN + (uint)element)];
		}

		public int GetElementResist(Element element) {
			return this [(Index)((uint)Index.ELEMENT_RESIST_BEGIN + (uint)element)];
		}

		/// <summary>
		/// On equal damage the aggregate picks the right operand, so the last tied element in
		/// AllElements order wins.
		/// </summary>
		public Element FindMaxDamageElement() {
			return ElementExtends.AllElements
				.Select(e => new { e, d = GetElementDamage(e) })
				.Aggregate((l, r) => l.d > r.d ? l : r)
				.e;
		}

		public Element FindMaxResistElement() {
			return ElementExtends.AllElements
				.Select(e => new { e, r = GetElementResist(e) })
				.Aggregate((l, r) => l.r > r.r ? l : r)
				.e;
		}

		/// <summary>
		/// Unlike the setter, this always writes, even when the new total is 0.
		/// </summary>
		public int Add(Index index, int value) {
			_Power = null;
			
			int Original;
			m_Sorted.TryGetValue(index, out Original);

			return m_Sorted[index] = Original + value; 
		}

		public List<KeyValuePair<Index, int>> GetRange(Index lower, Index upper){
			return m_Sorted.Range(lower, upper);
		}

		/// <summary>
		/// Both inputs must be non-null. Each pass takes the smaller current key of the two lists,
		/// consumes it from whichever side holds it, and uses 0 for the other side. Keys come out
		/// ascending, so the adds append.
		/// </summary>
		private static _ATTRIB_ OperateForEach(_ATTRIB_ attr1, _ATTRIB_ attr2, Func<int, int, int> attribOperator) {
			var result = new _ATTRIB_();

			int i1 = 0, i2 = 0;
			while (i1 < attr1.m_Sorted.Keys.Count || i2 < attr2.m_Sorted.Keys.Count)
			{
				var index = Index.NONE;
				if (i1 < attr1.m_Sorted.Keys.Count)
					index = attr1.m_Sorted.Keys[i1];
				if (i2 < attr2.m_Sorted.Keys.Count && index > attr2.m_Sorted.Keys[i2])
					index = attr2.m_Sorted.Keys[i2];
				
				int attrValue1 = 0;
				if (i1 < attr1.m_Sorted.Keys.Count && index == attr1.m_Sorted.Keys[i1])
				{
					attrValue1 = attr1.m_Sorted.Values[i1];
					++i1;
				}
				
				int attrValue2 = 0;
				if (i2 < attr2.m_Sorted.Keys.Count && index == attr2.m_Sorted.Keys[i2])
				{
					attrValue2 = attr2.m_Sorted.Values[i2];
					++i2;
				}

				var value = attribOperator(attrValue1, attrValue2);
				if(value != 0)
					result.m_Sorted.Add(index, value);
			}
			return result;
		}

		public static _ATTRIB_ Lerp(_ATTRIB_ attr1, _ATTRIB_ attr2, int mul, int div) {
			var result = new _ATTRIB_();

			int i1 = 0, i2 = 0;
			while (i1 < attr1.m_Sorted.Keys.Count || i2 < attr2.m_Sorted.Keys.Count)
			{
				var index = Index.NONE;
				if (i1 < attr1.m_Sorted.Keys.Count)
					index = attr1.m_Sorted.Keys[i1];
				if (i2 < attr2.m_Sorted.Keys.Count && index > attr2.m_Sorted.Keys[i2])
					index = attr2.m_Sorted.Keys[i2];

				long attrValue1 = 0;
				if (i1 < attr1.m_Sorted.Keys.Count && index == attr1.m_Sorted.Keys[i1])
				{
					attrValue1 = attr1.m_Sorted.Values[i1];
					++i1;
				}
				
				long attrValue2 = 0;
				if (i2 < attr2.m_Sorted.Keys.Count && index == attr2.m_Sorted.Keys[i2])
				{
					attrValue2 = attr2.m_Sorted.Values[i2];
					++i2;
				}

				// Computed in long so the products don't overflow int, then truncated; for 10 and
				// 20 with mul 1 and div 4, (30 + 20) / 4 = 12. A mul of 0 gives attr1, and a mul
				// equal to div gives attr2.
				var value = (attrValue1 * (div-mul) + attrValue2 * mul) / div;
				if(value != 0)
					result.m_Sorted.Add(index, (int)value);
			}
			return result;
		}
		
		public static _ATTRIB_ operator +(_ATTRIB_ attr1, _ATTRIB_ attr2) {
			return OperateForEach(attr1, attr2, (value1, value2) => value1 + value2);
		}
		
		/// <summary>
		/// A key present on only one side multiplies by 0 and is dropped, so the result keeps only
		/// shared keys.
		/// </summary>
		public static _ATTRIB_ operator *(_ATTRIB_ attr1, _ATTRIB_ attr2) {
			return OperateForEach(attr1, attr2, (value1, value2) => value1 * value2);
		}

		/// <summary>
		/// A non-zero value in attr2 overrides attr1, and a zero in attr2 keeps attr1's value.
		/// </summary>
		public static _ATTRIB_ Replace(_ATTRIB_ attr1, _ATTRIB_ attr2){
			return OperateForEach(attr1, attr2, (value1, value2) => value2 != 0 ? value2 : value1);
		}


		public static _ATTRIB_ operator *(_ATTRIB_ left, int right) {
			var result = new _ATTRIB_();
			for (var i = 0; i < left.m_Sorted.Count; ++i){
				var value = left.m_Sorted.Values[i] * right;
				if(value != 0)
					result.m_Sorted.Add(left.m_Sorted.Keys[i], value);
			}
			return result;
		}

		/// <summary>
		/// Rounds toward positive infinity: 3 × 0.5 gives 2 and -3 × 0.5 gives -1.
		/// </summary>
		public static _ATTRIB_ operator *(_ATTRIB_ left, float right) {
			var result = new _ATTRIB_();
			for (var i = 0; i < left.m_Sorted.Count; ++i){
				var value = (int)Math.Ceiling(left.m_Sorted.Values[i] * right);
				if(value != 0)
					result.m_Sorted.Add(left.m_Sorted.Keys[i], value);
			}
			return result;
		}

		/// <summary>
		/// Truncates toward zero, so 5 / 2 gives 2 and values smaller than the divisor vanish; a
		/// zero divisor throws once any entry exists.
		/// </summary>
		public static _ATTRIB_ operator /(_ATTRIB_ left, int right) {
			var result = new _ATTRIB_();
			for (var i = 0; i < left.m_Sorted.Count; ++i){
				var value = left.m_Sorted.Values[i] / right;
				if(value != 0)
				result.m_Sorted.Add(left.m_Sorted.Keys[i], value);
			}
			return result;
		}

		public override string ToString ()
		{
			var sb = new StringBuilder("Attr: {").AppendLine();
			m_Sorted.Where(p => p.Value != 0)
				.Aggregate(sb, (sb1, p) => sb1.Append(p.Key).Append("=").Append(p.Value).AppendLine(","))
				.Append("}");
			return sb.ToString();
		}

		/// <summary>
		/// A defined name shrinks to the initials of its underscore parts, so MAGIC_ATTACK prints
		/// as MA. Undefined keys such as 29 inside the element block keep their numeric text.
		/// </summary>
		public string ToSimpleFormat() {
			var sb = new StringBuilder("Attr{");

			m_Sorted.Where(p => p.Value != 0)
				.Select(p => {
					var name = p.Key.ToString();
					if(Enum.IsDefined(typeof(Index), p.Key)) {
						name = new string(name.Split('_')
						                  .Select(s => s[0])
						                  .ToArray());
					}
				
					return new { name, p.Value };
				})
					.Aggregate(sb, (sb1, p) => sb1.Append(p.name).Append("=").Append(p.Value).Append(","))
					.Append("}");

			return sb.ToString();
		}
	}
}
