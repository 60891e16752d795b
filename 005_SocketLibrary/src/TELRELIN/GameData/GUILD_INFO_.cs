/*
 * Holds a static table of guild facilities built from stage and object data, keyed by the guild
 * level that unlocks each one. The table is filled lazily on first access to GuildFacilities
 * through Setup, which adds rooms before maids, and FacilitiesClear empties it so the next access
 * rebuilds it. The lookup methods filter that table by type and level. The two count methods scan
 * level-indexed values to find the next level where a guild limit changes.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
namespace TELRELIN.GameData
{
	public class _GUILD_FACILITY_
	{
		public enum TYPE : byte
		{
			GUILD_ROOM		// c: cid, s: [0,exits], room_upgrade_lists	//-- 公會練功房到達 Rank 指定等級會開放設施給所有會員使用
			, GUILD_MAID	// c: oid, s: [0,???]						//-- 公會會長於指定角色上設定此指定設施，讓升等到指定公會 Rank 的公會會員可使用
		}

		public const uint ROOM_ID_DEFAULT = 61;
		
		public byte cGLV;
		public byte cType;
		public uint uId;
		public string sAtlas = string.Empty;
		public string sSprite = string.Empty;
	}

	public class _GUILD_INFO_
	{
		/// <summary>
		/// Only one facility is kept per guild level, and the first one added wins.
		/// </summary>
		private static SortedList<byte, _GUILD_FACILITY_> g_GuildFacilities = new SortedList<byte, _GUILD_FACILITY_>();

		public static void FacilitiesClear()
		{
			g_GuildFacilities.Clear();
		}

		public static SortedList<byte, _GUILD_FACILITY_> GuildFacilities
		{
			get
			{
				// An empty table triggers Setup on every access, including when Setup finds
				// nothing to add.
				if (g_GuildFacilities.Count == 0)
					Setup();

				return g_GuildFacilities;
			}
		}

		public static bool IsValidGuildMaid(byte mid, byte cLV) { return GetGuildMaids(cLV).Contains(mid); }
		public static bool IsValidGuildRoom(uint rid, byte cLV) { return GetGuildRooms(cLV).Contains(rid); }

		public static bool IsGuildMaid(uint mid) { return IsGuildFacilities(mid, _GUILD_FACILITY_.TYPE.GUILD_MAID); }
		public static bool IsGuildRoom(uint rid) { return IsGuildFacilities(rid, _GUILD_FACILITY_.TYPE.GUILD_ROOM); }

		public static bool IsGuildFacilities(uint fId, _GUILD_FACILITY_.TYPE fType)
		{
			byte cType = (byte)fType;
			return GuildFacilities.Values.Where((gf) => cType == gf.cType && fId == gf.uId).Any();
		}

		public static List<uint> GetGuildMaids(byte cLV) { return GetGuildFacilities(cLV, _GUILD_FACILITY_.TYPE.GUILD_MAID);}
		public static List<uint> GetGuildRooms(byte cLV) { return GetGuildFacilities(cLV, _GUILD_FACILITY_.TYPE.GUILD_ROOM); }

		public static List<uint> GetGuildFacilities(byte cLV, _GUILD_FACILITY_.TYPE fType)
		{
			byte cType = (byte)fType;
			// Returns the ids of every facility of the given type whose unlock level is at or
			// below cLV.
			return  GuildFacilities
					.Select(pair => new { NeedLv = pair.Key, Facility = pair.Value })
					.Where(x => cLV >= x.NeedLv && cType == x.Facility.cType)
					.Select(x => x.Facility.uId).ToList();
		}
		public static _GUILD_FACILITY_ GetNextGuildFacilityAndGLV(byte cLV, out byte nLV)
		{
			nLV = cLV;
			_GUILD_FACILITY_ f = null;
			// SortedList values are in ascending level order, so the first entry above cLV is the
			// next unlock. If there is none, the method returns null and nLV stays cLV.
			for (int i=0; i< GuildFacilities.Count; i++)
			{
				if (GuildFacilities.Values[i].cGLV > cLV) {
					nLV = GuildFacilities.Values[i].cGLV;
					f = GuildFacilities.Values[i];
					break;
				}
			}
			return f;
		}

		public static int GetNextSkillCountAndGLV(byte cLV, out byte nLV)
		{
			nLV = cLV;
			var cur = _EXP_.g_GuildSkillNumber.GetExp(cLV);
			var next = cur;
			// Steps up one level at a time until the value differs from cLV's. For example, with
			// values 1, 1, 2 at levels 1, 2, 3 and cLV 1, the result is 2 and nLV is 3. On
			// reaching the max level it stops without reading that level and returns the last
			// value read.
			while (true) {
				nLV += 1;
				if (nLV >= _EXP_.g_GuildSkillNumber.GetMaxLevel()) {
					break;
				}
				next = _EXP_.g_GuildSkillNumber.GetExp(nLV);

				if (cur == next) continue;

				break;
			}
			return (int)next;
		}
		public static int GetNextMemberCountAndGLV(byte cLV, out byte nLV)
		{
			nLV = cLV;
			var cur = _EXP_.g_GuildMemberNumber.GetExp(cLV);
			var next = cur;
			// Same scan as GetNextSkillCountAndGLV, run over the member-count table.
			while (true) {
				nLV += 1;
				if (nLV >= _EXP_.g_GuildMemberNumber.GetMaxLevel()) {
					break;
				}
				next = _EXP_.g_GuildMemberNumber.GetExp(nLV);

				if (cur == next) continue;

				break;
			}
			return (int)next;
		}

		public static void Setup()
		{
			// Rooms are added first, so a maid at the same level as a room is dropped.
			foreach (var stg in _STAGE_.GetDataList())
			{
				SetupGuildRoom(stg);
			}
			foreach (var maid in _OBJECT_.GetDataList())
			{
				SetupGuildMaid(maid);
			}
		}


		public static void SetupGuildMaid(_OBJECT_ maid)
		{
			// Only talkable objects with a nonzero nParam1 count as maids. nParam1 is cast to byte
			// to give the unlock level.
			if (Game.StageSyatem.ObjectType.TALKABLE == maid.cType && maid.nParam1 != 0)
			{
				_GUILD_FACILITY_ gf = new _GUILD_FACILITY_();
				gf.cGLV = (byte)maid.nParam1;
				gf.cType = (byte)_GUILD_FACILITY_.TYPE.GUILD_MAID;
				gf.uId = maid.tag;
				gf.sAtlas = maid.GetGuildMaidAtlas();
				gf.sSprite = maid.GetGuildMaidSprite();
				if (!g_GuildFacilities.ContainsKey(gf.cGLV))
					g_GuildFacilities.Add(gf.cGLV, gf);

			}
		}

		public static void SetupGuildRoom(_STAGE_ stg)
		{
			if (stg.GetGuildLV() != 0)
			{
				_GUILD_FACILITY_ gf = new _GUILD_FACILITY_();
				gf.cGLV = stg.GetGuildLV();
				gf.cType = (byte)_GUILD_FACILITY_.TYPE.GUILD_ROOM;
				gf.uId = stg.id;

				// A duplicate level is logged and skipped here, while a duplicate maid is skipped
				// without a log.
				if (g_GuildFacilities.ContainsKey(gf.cGLV))
				{
					Logger.Instance.Notice("Guild Facility already existed in GLV:" + gf.cGLV + " StageId(" + stg.id +")");
					return;
				}
				g_GuildFacilities.Add(gf.cGLV, gf);
			}
		}

	} // end of class _GUILD_INFO_
} // end of namespace TELRELIN.GameData
