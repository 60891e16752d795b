/*
 * Carries one player's stored character record in two interchangeable forms, a binary buffer and a
 * comma-separated text line. The record holds the login id, names, map and stage, group settings,
 * position, chat-room memberships, login times, job, strength, guild, current quest and account.
 * PackMembers and UnpackMembers write and read the fields in one fixed order after the base
 * class's own members. DefaultToString and DefaultParse walk the same order in text, with the base
 * part wrapped in braces. All four member lists must stay in step: inserting a field in only one
 * of them shifts every later field and misreads the rest of the record.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    using Game;
    public class DB_CLIENT_DATA : ProtocolBase, IActionLogPlayer
    {
        /// <summary>
        /// The constructor stamps the protocol ID. DefaultPack writes that ID first when packID is
        /// true, and DefaultUnpack overwrites it from the buffer when unpackID is true.
        /// </summary>
        public DB_CLIENT_DATA() { ID = ProtocolID.DB_CLIENT_DATA; }
		/// <summary>
		/// Both Load overloads build a fresh instance that starts from the field defaults below.
		/// This one fills it from bytes through Unpack, and the next one fills it from text through
		/// Parse.
		/// </summary>
		public static DB_CLIENT_DATA Load(byte[] d) { DB_CLIENT_DATA p = new DB_CLIENT_DATA(); p.Unpack( d ); return p; }
		public static DB_CLIENT_DATA Load(string s) { DB_CLIENT_DATA p = new DB_CLIENT_DATA(); p.Parse( s ); return p; }

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			// The ID goes first as an unsigned 32-bit value, so a buffer packed with packID must
			// be unpacked with unpackID for the fields to line up.
			if (packID) { p.PackU32((uint)ID); }
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
            // Base members come before this class's fields, and UnpackMembers reads them back in
            // the same position.
            base.PackMembers(ref p);
            p.Pack_int64(login_id);

            p.Pack_string(invite_id);
            p.Pack_string(name);

            p.Pack_uint32(MapServerID);
            p.Pack_uint32(stage);

            p.Pack_byte(tag);

            p.Pack_int64(group_id);

            p.Pack_int32(hp_rate);
            p.Pack_int32(mp_rate);
            p.Pack_boolean(bAutoGroup);

            // vPos and ChatRoomMemberData are written as nested protocol data rather than flat
            // values, and UnpackMembers reads them back as Vector and DB_ChatRoom_Member.
            p.PackProtocolBase(vPos);

            p.Pack_byte(GroupDropPriority);

            p.PackArray(ChatRoomMemberData);

            p.Pack_byte(cPlayerIcon);

            p.Pack_datetime(LastLoginTime);
            p.Pack_datetime(LastLogoutTime);

            p.Pack_uint32(CurrentJobType);
            p.Pack_byte(CurrentJobLevel);

            p.Pack_int32(BattleStrength);
            p.Pack_int64(guildId);
            p.Pack_uint32(uNowQuestID);

            p.Pack_string(sAccount);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)p.GetU32(); }
			UnpackMembers(ref p);
			// Returns the unpacker's Index once the last field, sAccount, has been read.
			return p.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();

            invite_id = u.Get_string();

            name = u.Get_string();

            MapServerID = u.Get_uint32();
            stage = u.Get_uint32();

            tag = u.Get_byte();

            group_id = u.Get_int64();

            hp_rate = u.Get_int32();
            mp_rate = u.Get_int32();

            bAutoGroup = u.Get_boolean();

            vPos = u.GetProtocolBase<Vector>();

            GroupDropPriority = u.Get_byte();

            ChatRoomMemberData = u.GetArray_ProtocolBase<DB_ChatRoom_Member>();

            cPlayerIcon = u.Get_byte();

            LastLoginTime = u.Get_datetime();
            LastLogoutTime = u.Get_datetime();

            CurrentJobType = u.Get_uint32();
            CurrentJobLevel = u.Get_byte();

            BattleStrength = u.Get_int32();
            guildId = u.Get_int64();
            uNowQuestID = u.Get_uint32();

            sAccount = u.Get_string();
		}
		public override string DefaultToString()
		{
			// Starts from the base class's text. When that text is non-empty it becomes "{base},",
			// so DefaultParse can find and skip it; with no base text the line starts straight at
			// login_id.
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            
			// Numbers are written as lowercase hex without a prefix, so login_id 255 gives "ff,".
			// Every field, including the last one, ends with a comma.
			sb.AppendFormat("{0:x}", login_id).Append(',');
            sb.Append(invite_id).Append(',');
            sb.Append(name).Append(',');
            
            sb.AppendFormat("{0:x}", MapServerID).Append(',');
            sb.AppendFormat("{0:x}", stage).Append(',');
            sb.AppendFormat("{0:x}", tag).Append(',');

			sb.AppendFormat("{0:x}", group_id).Append(',');

            sb.AppendFormat("{0:x}", hp_rate).Append(',');
            sb.AppendFormat("{0:x}", mp_rate).Append(',');
            // bAutoGroup is written as 1 or 0, and vPos is wrapped in its own braces.
            sb.Append(bAutoGroup ? "1," : "0,");
            sb.Append('{').Append(vPos).Append("},");

            sb.AppendFormat("{0:x}", GroupDropPriority).Append(',');
            sb.Append(ArrayToString(ChatRoomMemberData)).Append(',');

            sb.AppendFormat("{0:x}", cPlayerIcon).Append(',');

            // Times use the yyyy/MM/dd HH:mm:ss pattern, so fractions of a second are dropped in
            // the text form.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", LastLoginTime).Append(',');
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", LastLogoutTime).Append(',');

            sb.AppendFormat("{0:x}", CurrentJobType).Append(',');
            sb.AppendFormat("{0:x}", CurrentJobLevel).Append(',');

            sb.AppendFormat("{0:x}", BattleStrength).Append(',');
            sb.AppendFormat("{0:x}", guildId).Append(',');
            sb.AppendFormat("{0:x}", uNowQuestID).Append(',');

            sb.Append(sAccount).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			// A null or empty line counts as success and leaves every field at its default, such
			// as bAutoGroup true and GroupDropPriority 2.
			if (string.IsNullOrEmpty(p)) { return true; }

			// A leading brace marks the base-class part. That part is parsed from the text after
			// the brace, and p then advances past the first "}," found. If the base parse fails or
			// no "}," exists, p is left as it was.
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int e = s.IndexOf("},", StringComparison.Ordinal);
					if (e >= 0)
					{
						p = s.Substring(e + 2);
					}
				}
			}
            // Fields are read in the same order DefaultToString writes them. The first helper that
            // returns false ends the parse with false, and fields assigned before it keep their
            // new values.
            if (!ParseLong(ref p, ref login_id)) { return false; }
            if (!ParseString(ref p, ref invite_id)) { return false; }
            if (!ParseString(ref p, ref name)) { return false; }
            if (!ParseUInt(ref p, ref MapServerID)) { return false; }
            if (!ParseUInt(ref p, ref stage)) { return false; }
            if (!ParseByte(ref p, ref tag)) { return false; }
            if (!ParseLong(ref p, ref group_id)) { return false; }
            if (!ParseInt(ref p, ref hp_rate)) { return false; }
            if (!ParseInt(ref p, ref mp_rate)) { return false; }
            if (!ParseBool(ref p, ref bAutoGroup)) { return false; }
            if (!ParseProtocol(ref p, out vPos)) { return false; }
            if (!ParseByte(ref p, ref GroupDropPriority)) { return false; }
            if (!ParseArray(ref p, out ChatRoomMemberData)) { return false; }
            if (!ParseByte(ref p, ref cPlayerIcon)) { return false; }
            if (!ParseTime(ref p, ref LastLoginTime)) { return false; }
            if (!ParseTime(ref p, ref LastLogoutTime)) { return false; }
            if (!ParseUInt(ref p, ref CurrentJobType)) { return false; }
            if (!ParseByte(ref p, ref CurrentJobLevel)) { return false; }
            if (!ParseInt(ref p, ref BattleStrength)) { return false; }
            if (!ParseLong(ref p, ref guildId)) { return false; }
            if (!ParseUInt(ref p, ref uNowQuestID)) { return false; }
            if (!ParseString(ref p, ref sAccount)) { return false; }

			return true;
		}
/// <summary>
/// Declaration order differs from wire order here; only the four serialization methods decide where
/// each field sits.
/// </summary>
public long login_id;
public string invite_id = string.Empty;
public string name = string.Empty;
public bool bAutoGroup = true;

public Vector vPos = Vector.zero;

public uint MapServerID;
public uint stage;
public byte tag;
public long group_id;
public int hp_rate;
public int mp_rate;
public byte GroupDropPriority = 2;
/// <summary>
/// Starts as an empty array rather than null, so packing and ArrayToString always receive an array
/// even before any member is added.
/// </summary>
public DB_ChatRoom_Member[] ChatRoomMemberData = new DB_ChatRoom_Member[0];
public byte cPlayerIcon;
/// <summary>
/// Both times start at DateTime.MinValue until they are unpacked or parsed.
/// </summary>
public DateTime LastLoginTime = DateTime.MinValue;
public DateTime LastLogoutTime = DateTime.MinValue;
public UInt32 CurrentJobType;
public byte CurrentJobLevel;
public Int32 BattleStrength;
public Int64  guildId;
public uint uNowQuestID;
public string sAccount = string.Empty;

/// <summary>
/// Read-only passthroughs of login_id, name and sAccount, so they always reflect the current field
/// values.
/// </summary>
public long LogActLoginID{get{return login_id;}}
public string LogActName{get{return name;}}
public string LogActAccount { get { return sAccount; } }
    }
}
