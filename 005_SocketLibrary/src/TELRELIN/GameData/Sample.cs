/*
 * Defines the rows of several game data tables: items, crafting groups, refining, drops, jobs and
 * skill upgrade costs. Each field initializer reads its value from static getters on the
 * _GAME_SETTING_ base class, given only a column name, so the values come from the row the base
 * class exposes while each instance is being built. _ITEM_ and _MAKE_ITEM_ wrap the base Load with
 * their own indexing, and _MAKE_ITEM_ instances record themselves in a static group map as they
 * are built. _MAGIC_UPGRADE_COST_.GetMaterials looks up ids with _ITEM_.GetData, so materials only
 * appear once the item table has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Utilities;

namespace TELRELIN.GameData
{
	/// <summary>
	/// 道具表
	/// </summary>
	public sealed class _ITEM_ : _GAME_SETTING_<_ITEM_>
	{
		/// <summary>
		/// _STRING_ Type index start at.
		/// </summary>
		public const uint TYPE_STR_START = 3801;

		#region Fields
		public enum ExpTarget : byte
		{
			None = 0,
			Player = 1,
		}

		public string	pName		= _GAME_SETTING_<_ITEM_>.GetString			("name");
		public string	pAtlas		= _GAME_SETTING_<_ITEM_>.GetString			("atlas");
		public string	pSprite		= _GAME_SETTING_<_ITEM_>.GetString			("sprite");
		public string	pOutlook0	= _GAME_SETTING_<_ITEM_>.GetString			("outlook_0");
		public string	pOutlook1	= _GAME_SETTING_<_ITEM_>.GetString			("outlook_1");
		public SexCond	SexCond		= (SexCond)_GAME_SETTING_<_ITEM_>.GetByte	("sex_cond");
		public ItemType	type		= (ItemType)_GAME_SETTING_<_ITEM_>.GetByte	("type");
		/// <summary>
		/// Reads four values of the param attribute. The properties below interpret them by
		/// position, and what a position means depends on the item type.
		/// </summary>
		public int[]	uParam		= _GAME_SETTING_<_ITEM_>.GetMultipleAttributeToIntArray("param", 4);


		/// <remarks>Column break_cost.</remarks>
		public float BreakCostBase	= _GAME_SETTING_<_ITEM_>.GetFloat("break_cost");
		public int nBuyPrice		= _GAME_SETTING_<_ITEM_>.GetInt ("buy");
		public int nPriceRate =	_GAME_SETTING_ <_ITEM_>.GetInt ("sell");
		public string pComment	= _GAME_SETTING_<_ITEM_>.GetString ("comment");
		public uint[] uSkill1	= _GAME_SETTING_<_ITEM_>.GetUIntArray	("skill1");
		public uint[] uSkill2	= _GAME_SETTING_<_ITEM_>.GetUIntArray	("skill2");
		public uint[] uSkill3	= _GAME_SETTING_<_ITEM_>.GetUIntArray	("skill3");
		public byte cMainElement = _GAME_SETTING_<_ITEM_>.GetByte		("element");
		/// <summary>
		/// Holds one reinforce cap per break-through stage. Its length is also what GetBreakLimit
		/// reports.
		/// </summary>
		public byte[] MaxReinforceLevel = _GAME_SETTING_<_ITEM_>.GetByteToArray("reinforce_limit");
		/// <summary>
		/// The loader passes in each attribute column name p, and the lambda reads that column as
		/// an int.
		/// </summary>
		public _ATTRIB_ Attr	 = _ATTRIB_.LoadAttribData(p => _GAME_SETTING_<_ITEM_>.GetInt(p));
		/// <summary>
		/// Reads the same attributes as Attr from columns with "_max" added, so for a name p the
		/// value comes from column p + "_max".
		/// </summary>
		public _ATTRIB_ AttrMax	 = _ATTRIB_.LoadAttribData(p => _GAME_SETTING_<_ITEM_>.GetInt(p + "_max"));


		#endregion

		/// <summary>
		/// RefineID and PetFoodFeedValue both read uParam[0], so which one applies depends on the
		/// item type. The cast to uint is unchecked by default, so a stored -1 becomes 4294967295.
		/// </summary>
		public uint RefineID		{ get { return (uint)uParam[0]; } }
		public uint MergeEXPBase	{ get { return (uint)uParam[1]; } }
		public uint MergeCostBase	{ get { return (uint)uParam[2]; } }
		public uint PetFoodFeedValue { get { return (uint)uParam[0]; } }


		/// <summary>
		/// True only for Head items whose fourth param is nonzero.
		/// </summary>
		public bool HideHair { get { return type == ItemType.Head && uParam[3] != 0; } }

		/// <summary>
		/// Every type except Gold and Quest can be locked.
		/// </summary>
		public bool Lockable
		{
			get
			{
				switch (type)
				{
				case ItemType.Gold:
				case ItemType.Quest:
					return false;
				default:
					return true;
				}
			}
		}

		/// <summary>
		/// The key predicate accepts a row only when its id reads as nonzero, so id-0 rows are not
		/// stored. After loading, the table is copied into a new dictionary, and GetData reads from
		/// that copy.
		/// </summary>
		public static void Load(List<Dictionary<string, string>> Data_list)
		{
			_GAME_SETTING_<uint, _ITEM_>.Load(Data_list, (out uint key) => (key = _GAME_SETTING_<uint, _ITEM_>.GetUInt("id", 0)) != 0);
			DictDatas = new Dictionary<uint, _ITEM_>(_GAME_SETTING_<uint, _ITEM_>.m_datas);;
		}

		/// <summary>
		/// Stays null until Load runs. Until then, GetData reads the base class's m_datas directly.
		/// </summary>
		static IDictionary<uint, _ITEM_> DictDatas;

		/// <summary>
		/// Returns null for an unknown id, because TryGetValue leaves ret at its default.
		/// </summary>
		public static _ITEM_ GetData(uint k)
		{
			_ITEM_ ret;
			if (DictDatas != null)
				DictDatas.TryGetValue(k, out ret);
			else
				_GAME_SETTING_<uint, _ITEM_>.m_datas.TryGetValue(k, out ret);
			
			return ret;
		}

		/// <summary>
		/// Only FemaleOnly and MaleOnly restrict the result; any other SexCond accepts every sex.
		/// </summary>
		public bool ForSex(Sex sex)
		{
			if (SexCond == SexCond.FemaleOnly && sex != Sex.Female)
				return false;
			if (SexCond == SexCond.MaleOnly && sex != Sex.Male)
				return false;
			return true;
		}

		/// <summary>
		/// An empty list means no cap, so the method returns 255. Stages past the end reuse the
		/// last entry. For example, with [5,10,15], breakThru 1 gives 10 and breakThru 7 gives 15.
		/// </summary>
		public byte GetMaxReinforceLevel(int breakThru)
		{
			if (MaxReinforceLevel.Length == 0) return byte.MaxValue;
			if (breakThru >= MaxReinforceLevel.Length)
				return MaxReinforceLevel.Last();
			return MaxReinforceLevel[breakThru];
		}

		public byte GetBreakLimit()
		{
			return (byte)MaxReinforceLevel.Length;
		}

		/// <summary>
		///		取得道具類型。
		/// </summary>
		/// <param name="type">The type.</param>
		/// <exception cref="ArgumentOutOfRangeException">Type code out of item type string range</exception>
		public static string GetTypeName(ItemType type)
		{
			// A uint plus a byte gives a uint code: for example, type value 2 gives 3803. The
			// range check assumes ItemType values run from 0 without gaps. With n enum values, the
			// valid codes are TYPE_STR_START through TYPE_STR_START+n-1.
			var tcode = TYPE_STR_START + (byte)type;
			
			if (tcode < TYPE_STR_START || tcode >= TYPE_STR_START + Types.Count())
				throw new ArgumentOutOfRangeException("type", "Type code out of item type string range");

			return _STRING_.GetString(tcode);
		}

		/// <summary>
		///		取得物品的堆疊數量上限。
		/// </summary>
		/// <returns>物品的堆疊數量上限</returns>
		public uint GetStackCount()
		{
			// Consumable and miscellaneous types stack to 999999. Every other type, such as
			// equipment, stacks to 1.
			switch (this.type)
			{
			case ItemType.Water:
			case ItemType.Reborn:
			case ItemType.Buff:
			case ItemType.Substitute:
			case ItemType.Gem:
			case ItemType.Lottery:
			case ItemType.Present:
			case ItemType.Others:
			case ItemType.PetFood:
			case ItemType.Quest:
			case ItemType.Exp:
				return 999999;
			default:
				return 1;
			}
		}

		public bool IsMaterial()
		{
			return type == ItemType.Gem || type == ItemType.Reinforce;
		}

		/// <summary>
		/// These four types are a subset of the stackable types in GetStackCount.
		/// </summary>
		public bool IsPotion()
		{
			switch (this.type)
			{
			case ItemType.Water:
			case ItemType.Reborn:
			case ItemType.Buff:
			case ItemType.Substitute:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Both arrays are built once, when the type is initialized. GetTypeName uses Types.Count()
		/// as the upper bound for string codes.
		/// </summary>
		public static IEnumerable<ItemRank> Ranks	= Enum.GetValues(typeof(ItemRank)).OfType<ItemRank>().ToArray();
		public static IEnumerable<ItemType> Types	= Enum.GetValues(typeof(ItemType)).OfType<ItemType>().ToArray();
	}

	/// <summary>
	/// 造兵表
	/// </summary>
	public	sealed class	_MAKE_ITEM_ : _GAME_SETTING_<_MAKE_ITEM_>
	{
		/// <summary>
		/// Maps a group number to the ids of the rows in that group. The constructor fills it, and
		/// Load clears it.
		/// </summary>
		private static readonly Dictionary<uint, HashSet<uint>> Groups = new Dictionary<uint, HashSet<uint>>();
		public uint Group		= _GAME_SETTING_<_MAKE_ITEM_>.GetUInt("group");
		public uint ItemId		= _GAME_SETTING_<_MAKE_ITEM_>.GetUInt("item_id");
		public ItemRank ItemRank= (ItemRank)_GAME_SETTING_<_MAKE_ITEM_>.GetByte("item_rank");
		public uint ItemCount	= _GAME_SETTING_<_MAKE_ITEM_>.GetUInt("item_count");

		/// <summary>
		/// Runs after the field initializers, so Group has already been read. Rows with Group 0 are
		/// not indexed.
		/// </summary>
		public _MAKE_ITEM_()
		{
			if (Group <= 0)
				return;

			HashSet<uint> Ids;
			if (!Groups.TryGetValue(Group, out Ids))
			{
				Ids = new HashSet<uint>();
				Groups[Group] = Ids;
			}
			// The check means a repeated id adds no second entry.
			if (!Ids.Contains(this.id))
				Ids.Add(this.id);
		}

		public static void Load(List<Dictionary<string, string>> Data_list)
		{
			// Clears the map first so that reloading does not keep ids from the previous load.
			// Each constructor call during the base Load then adds its row again.
			Groups.Clear();
			_GAME_SETTING_<_MAKE_ITEM_>.Load(Data_list);
		}

		/// <summary>
		/// Returns an empty dictionary for an unknown group. Rows with ItemId 0 or ItemCount 0 are
		/// skipped. Counts for the same item and rank are added together: for example, two rows for
		/// item 500, rank 1, with counts 2 and 3 give one entry with 5.
		/// </summary>
		public static IDictionary<ItemRankData, int> GetGroup(uint group)
		{
			var ret = new Dictionary<ItemRankData, int>();
			HashSet<uint> Ids;
			if (!Groups.TryGetValue(group, out Ids))
				return ret;

			foreach (_MAKE_ITEM_ m in Ids.Select(_GAME_SETTING_<uint, _MAKE_ITEM_>.GetData).Where(m => m.ItemId != 0).Where(m => m.ItemCount != 0))
			{
				var i = new ItemRankData(m.ItemId, m.ItemRank);
				int c;
				// If the key is new, TryGetValue leaves c at 0, so the first row starts the sum.
				ret.TryGetValue(i, out c);
				c += (int)m.ItemCount;
				ret[i] = c;
			}

			return ret;
		}
	}

	/// <summary>
	/// 精煉表
	/// </summary>
	public sealed class _REFINE_ : _GAME_SETTING_<_REFINE_>
	{
		/// <summary>
		/// A plain row with no lookup logic. The material ids are kept exactly as the flat array
		/// reads them.
		/// </summary>
		public long		lPrice			= _GAME_SETTING_<_REFINE_>.GetLong("price");
		public uint		uTarget			= _GAME_SETTING_<_REFINE_>.GetUInt("target");
		public uint[]	uMaterials		= _GAME_SETTING_<_REFINE_>.GetUIntArray("material");
		public uint		uProduct		= _GAME_SETTING_<_REFINE_>.GetUInt("product");
		public int		nSuccessRate	= _GAME_SETTING_<_REFINE_>.GetInt("success_rate");
	}
	/// <summary>
	/// Drop Table
	/// </summary>
	public sealed class _DROP_ : _GAME_SETTING_<_DROP_>
	{
		/// <summary>
		/// Chance per thousand that nothing drops.
		/// </summary>
		public uint		uNoDropProb		= _GAME_SETTING_<_DROP_>.GetUInt("no_drop_prob");

		/// <summary>
		/// Drop items.
		/// </summary>
		public uint[]	uDrop			= _GAME_SETTING_<_DROP_>.GetMultipleAttributeToUIntArray("drop", 20);
		/// <summary>
		/// cDropRank, DropNum and nDropProb run parallel to uDrop: the entries at one index
		/// describe a single drop outcome.
		/// </summary>
		public byte[]	cDropRank		= _GAME_SETTING_<_DROP_>.GetMultipleAttributeToByteArray("drop_rank", 20);
		public uint[]	DropNum			= _GAME_SETTING_<_DROP_>.GetMultipleAttributeToUIntArray("drop_num", 20);
		public int[]	nDropProb		= _GAME_SETTING_<_DROP_>.GetMultipleAttributeToIntArray("drop_prob", 20);
		
		/// <summary>
		/// Returns true with an item only if two steps pass. First the no-drop roll must fail, then
		/// the index chosen from nDropProb must fit every parallel array. Every failure path sets
		/// all three outputs to 0 and returns false.
		/// </summary>
		public bool TryProbOnce(out uint itemId, out byte itemRank, out uint itemCount)
		{
			bool found = false;

			// Dice for "yield anything"
			if(Utility.Prob1000((int)uNoDropProb))
			{
				itemId		= 0;
				itemRank	= 0;
				itemCount	= 0;
				return found;
			}

			// Picks an index weighted by nDropProb. The index is checked against each parallel
			// array separately, because the columns may have been read to different lengths.
			int prob_index = Utility.CumulativeDistribution(nDropProb, 0);

			// Each out-of-range case logs a warning that names the drop row and the array
			// involved, and no item is given.
			if(prob_index >= uDrop.Length) {

				Logger.Instance.Warning("drop#{0} prob out of ItemIds[{1}] range {2}", id, prob_index, uDrop.Length);
				itemId		= 0;
				itemRank	= 0;
				itemCount	= 0;
				return found;
			}

			if(prob_index >= cDropRank.Length) {

				Logger.Instance.Warning("drop#{0} prob out of ItemRanks[{1}] range {2}", id, prob_index, cDropRank.Length);
				itemId		= 0;
				itemRank	= 0;
				itemCount	= 0;
				return found;
			}

			if(prob_index >= DropNum.Length) {
				Logger.Instance.Warning("drop#{0} prob out of ItemCounts[{1}] range {2}", id, prob_index, DropNum.Length);
				itemId		= 0;
				itemRank	= 0;
				itemCount	= 0;
				return found;
			}

			// On success, all three outputs come from the same index.
			itemId		= uDrop[prob_index];
			itemRank	= cDropRank[prob_index];
			itemCount	= DropNum[prob_index];
			return true;
		}
	}

	/// <summary>
	/// 職業
	/// </summary>
	public sealed class _JOB_ : _GAME_SETTING_<_JOB_>
	{
		/// <summary>
		/// CharacterBasicId and StateWeightId are the ids of special job rows, which the
		/// CharacterBasic and StateWeight properties fetch.
		/// </summary>
		public const uint DefaultSuitItemID	= 11;
		public const uint CharacterBasicId	= 100;
		public const uint StateWeightId     = 101;
        public string pName = _GAME_SETTING_<_JOB_>.GetString("name");
        /// <summary>
        /// Each enable flag is read as a byte; any nonzero value means true.
        /// </summary>
        public bool bEnableShield = _GAME_SETTING_<_JOB_>.GetByte("enable_shield") != 0;
        public bool bEnableDagger = _GAME_SETTING_<_JOB_>.GetByte("enable_dagger") != 0;
        public bool bEnableSword = _GAME_SETTING_<_JOB_>.GetByte("enable_sword") != 0;
        public bool bEnableEpee = _GAME_SETTING_<_JOB_>.GetByte("enable_epee") != 0;
        public bool bEnableBow = _GAME_SETTING_<_JOB_>.GetByte("enable_bow") != 0;
        public bool bEnableBook = _GAME_SETTING_<_JOB_>.GetByte("enable_book") != 0;
        public bool bEnableStick = _GAME_SETTING_<_JOB_>.GetByte("enable_stick") != 0;
        public bool bEnableStaff = _GAME_SETTING_<_JOB_>.GetByte("enable_staff") != 0;
        public bool bEnableDual = _GAME_SETTING_<_JOB_>.GetByte("enable_dual") != 0;
        public bool bEnableGun = _GAME_SETTING_<_JOB_>.GetByte("enable_gun") != 0;
        public bool bEnableBoxing = _GAME_SETTING_<_JOB_>.GetByte("enable_boxing") != 0;
        public byte AssignCreateLevel = _GAME_SETTING_<_JOB_>.GetByte("assign_create_level");
        public byte LevelLimit = _GAME_SETTING_<_JOB_>.GetByte("level_limit");
        public uint uExp = _GAME_SETTING_<_JOB_>.GetUInt("exp");
        public uint uReplace = _GAME_SETTING_<_JOB_>.GetUInt("replace");
        /// <summary>
        /// The weapon type is read as a uint and cast straight to ItemType.
        /// </summary>
        public ItemType DefaultModelWeaponType = (ItemType)_GAME_SETTING_<_JOB_>.GetUInt("default_weapon");
        public uint uEffect = _GAME_SETTING_<_JOB_>.GetUInt("effect");
        public uint[] uPreJob = _GAME_SETTING_<_JOB_>.GetUIntArray("pre_job");
		public int HpGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("hp_grow_rate100");
		public int MpGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("mp_grow_rate100");
		public int AtkGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("atk_grow_rate100");
		public int DefGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("def_grow_rate100");
		public int MatkGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("matk_grow_rate100");
		public int MdefGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("mdef_grow_rate100");
		public int DodgGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("dodg_grow_rate100");
		public int HitGrowRate100	= _GAME_SETTING_<_JOB_>.GetInt("hit_grow_rate100");
        public string pComment = _GAME_SETTING_<_JOB_>.GetString("comment");

		/// <summary>
		/// Cached special rows. Each one is fetched again whenever the cache is null or its Valid
		/// is false. If GetData returns null, the next access queries again.
		/// </summary>
		static _JOB_ Basic, Weight;
		public static _JOB_ CharacterBasic
		{
			get
			{
				if (Basic != null && Basic.Valid)
					return Basic;

				return Basic = _GAME_SETTING_<uint, _JOB_>.GetData(CharacterBasicId);
			}
		}

		public static _JOB_ StateWeight
		{
			get
			{
				if (Weight != null && Weight.Valid)
					return Weight;

				return Weight = _GAME_SETTING_<uint, _JOB_>.GetData(StateWeightId);
			}
		}
        
        //給前端用的表，取得裝備種類對應的可裝備職業
		public static SortedList<byte, List<uint>> g_ItemtoEnableJob = new SortedList<byte, List<uint>>();
        /// <summary>
        /// Weapon types depend on this job's enable flags. Listed armor and accessory slots are
        /// allowed for every job. Any other type returns false.
        /// </summary>
        public bool IsAllowEquipType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Shield:
                    return bEnableShield;
                case ItemType.Dagger:
                    return bEnableDagger;
                case ItemType.Sword:
                    return bEnableSword;
                case ItemType.Epee:
                    return bEnableEpee;
                case ItemType.Bow:
                    return bEnableBow;
                case ItemType.Book:
                    return bEnableBook;
                case ItemType.Stick:
                    return bEnableStick;
                case ItemType.Staff:
                    return bEnableStaff;
                case ItemType.Dual:
                    return bEnableDual;
                case ItemType.Gun:
                    return bEnableGun;
                case ItemType.Boxing:
                    return bEnableBoxing;
                case ItemType.Suit:
                case ItemType.Head:
                case ItemType.Face:
                case ItemType.Back:
                case ItemType.Hair:
                case ItemType.Armor:
                case ItemType.Boots:
                case ItemType.Decoration:
                case ItemType.Ring:
                case ItemType.Wrist:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Scans every job row on each call and returns the ids of the jobs that can equip the
        /// type.
        /// </summary>
        public static List<uint> ItemTypeToEnableJob(ItemType type)
		{
			return GetDataList()
                   .Where(jd => jd.IsAllowEquipType(type))
                   .Select(jd => jd.id)
                   .ToList();
		}
	}

	public sealed class _MAGIC_UPGRADE_COST_ : _GAME_SETTING_<_MAGIC_UPGRADE_COST_>
	{
		public uint   uMagicID      = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUInt("magic_id");
		public uint   uJob          = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUInt("job");
		public uint[] uMaterial1    = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUIntArray("material_1");
        public uint[] uMaterial2 = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUIntArray("material_2");
        public uint[] uMaterial3 = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUIntArray("material_3");
        public uint[] uMaterial4 = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetUIntArray("material_4");
		public long   lCostMoney    = _GAME_SETTING_<_MAGIC_UPGRADE_COST_>.GetLong("cost_money");


		/// <summary>
		/// Each material array is read as [itemId, count]. A missing count becomes 0 through
		/// ElementAtOrDefault. Entries whose item id is not in the item table are left out. If two
		/// material columns name the same item, Dictionary.Add throws ArgumentException.
		/// </summary>
		public Dictionary<uint, uint> GetMaterials()
		{
			var ret_codes  = new Dictionary<uint, uint>();

			if (uMaterial1.Length != 0 && _ITEM_.GetData(uMaterial1[0]) != null)
				ret_codes.Add(uMaterial1[0], uMaterial1.ElementAtOrDefault(1));
			if (uMaterial2.Length != 0 && _ITEM_.GetData(uMaterial2[0]) != null)
				ret_codes.Add(uMaterial2[0], uMaterial2.ElementAtOrDefault(1));
			if (uMaterial3.Length != 0 && _ITEM_.GetData(uMaterial3[0]) != null)
				ret_codes.Add(uMaterial3[0], uMaterial3.ElementAtOrDefault(1));
			if (uMaterial4.Length != 0 && _ITEM_.GetData(uMaterial4[0]) != null)
				ret_codes.Add(uMaterial4[0], uMaterial4.ElementAtOrDefault(1));
			return ret_codes;
		}

	}
}
