/*
 * Holds one cooldown entry: an identifier, its full length in milliseconds and the time it ends.
 * It follows the same scheme as the other protocol records. It packs and unpacks id, total_msec
 * and expire in that order after the base members, and writes or parses the same three fields as a
 * comma-separated text line with the base part in braces.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_COOLDOWN_DATA : ProtocolBase
    {
        public DB_COOLDOWN_DATA() { ID = ProtocolID.DB_COOLDOWN_DATA; }
		public static DB_COOLDOWN_DATA Load(byte[] d) { DB_COOLDOWN_DATA p = new DB_COOLDOWN_DATA(); p.Unpack( d ); return p; }
		public static DB_COOLDOWN_DATA Load(string s) { DB_COOLDOWN_DATA p = new DB_COOLDOWN_DATA(); p.Parse( s ); return p; }

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID) { p.PackU32((uint)ID); }
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
            base.PackMembers(ref p);
            p.Pack_uint32(id);
            // total_msec is a signed 32-bit count, so one cooldown can hold at most 2,147,483,647
            // ms, about 24.8 days.
            p.Pack_int32(total_msec);
            p.Pack_datetime(expire);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)p.GetU32(); }
			UnpackMembers(ref p);
			return p.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
            base.UnpackMembers(ref u);
            id = u.Get_uint32();
            total_msec = u.Get_int32();
            expire = u.Get_datetime();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", id).Append(',');
            sb.AppendFormat("{0:x}", total_msec).Append(',');
            // The text form of expire stops at whole seconds, so any milliseconds are lost on the
            // way to text.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", expire).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text succeeds without changing any field.
			if (string.IsNullOrEmpty(p)) { return true; }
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
            // Fields are read in the order DefaultToString writes them. The first failure returns
            // false, and fields read before it are already set.
            if (!ParseUInt(ref p, ref id)) { return false; }
            if (!ParseInt(ref p, ref total_msec)) { return false; }
            if (!ParseTime(ref p, ref expire)) { return false; }

			return true;
		}
public uint id;
public int total_msec;
public DateTime expire;
    }
}
