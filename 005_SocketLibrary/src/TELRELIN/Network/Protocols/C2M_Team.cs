/*
 * Converts a message with two bytes, team and pos, and a flag, IsCancel, between an object, a
 * binary buffer and a text line. Binary order is an optional u32 ID, the base members, team, pos,
 * then IsCancel. The text order matches: an optional "{base}," group, team and pos in hex, then 1
 * or 0 for the flag. Pack and unpack must list the fields in this same order, as must print and
 * parse.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class C2M_Team
        : ProtocolBase
    {
        
        public byte team;
        public byte pos;
        /// <summary>
        /// Packed with Pack_boolean and printed as "1," or "0,".
        /// </summary>
        public bool IsCancel;
    
        public C2M_Team()
        {
            ID = ProtocolID.C2M_Team;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static C2M_Team Load(byte[] d)
        {
            C2M_Team p = new C2M_Team();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static C2M_Team Load(string s)
        {
            C2M_Team p = new C2M_Team();
            p.Parse(s);
            return p;
        }
    
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            // Because team and pos are both bytes, swapping them here but not in UnpackMembers
            // would go unnoticed and exchange the two values.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_byte(team);
            p.Pack_byte(pos);
            p.Pack_boolean(IsCancel);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // Returns the unpacker's position after IsCancel, so the caller knows how far into d
            // this message reached.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            team = u.Get_byte();
            pos = u.Get_byte();
            IsCancel = u.Get_boolean();

        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Example: team 10, pos 2 and IsCancel true give "a,2,1," when the base adds no text.
            sb.AppendFormat("{0:x}", team).Append(',');
            sb.AppendFormat("{0:x}", pos).Append(',');
            sb.Append(IsCancel ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Empty input succeeds and changes nothing.
                return true;
            }

            // Base text is skipped only when it opens the line; p then restarts after the first
            // "}," left in t by base.DefaultParse.
            if (p[0] == '{')
            {
                var t = p.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", System.StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = t.Substring(i + 2);
                    }
                }
            }

            // Parsing stops at the first failure; if pos fails, team has already been overwritten.
            if(!ParseByte(ref p, ref team)) return false;
            if(!ParseByte(ref p, ref pos)) return false;
            if(!ParseBool(ref p, ref IsCancel)) return false;


            return true;
        }
    }
}
