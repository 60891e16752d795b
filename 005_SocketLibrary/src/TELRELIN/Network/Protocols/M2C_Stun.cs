/*
 * Converts a message holding a 64-bit target and a 16-bit stun value between an object, a binary
 * buffer and a text line. Binary order is an optional u32 ID, the base members, target, then stun.
 * The text form is an optional "{base}," group followed by both values in hex, in the same order.
 * The unpack and parse methods read fields only by position, so they must list target before stun,
 * matching the pack and print methods.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class M2C_Stun
        : ProtocolBase
    {
        
        public long target;
        /// <summary>
        /// Packed with Pack_int16 and read with Get_int16, so its range is that of short, -32768 to
        /// 32767.
        /// </summary>
        public short stun;
    
        public M2C_Stun()
        {
            ID = ProtocolID.M2C_Stun;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2C_Stun Load(byte[] d)
        {
            M2C_Stun p = new M2C_Stun();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2C_Stun Load(string s)
        {
            M2C_Stun p = new M2C_Stun();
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
            // Base members come first, then target, then stun.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(target);
            p.Pack_int16(stun);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // Returns the unpacker's index after stun.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            target = u.Get_int64();
            stun = u.Get_int16();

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
            sb.AppendFormat("{0:x}", target).Append(',');
            // A short prints in two's complement hex: -1 becomes "ffff,", 300 becomes "12c,".
            sb.AppendFormat("{0:x}", stun).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Empty text is a successful no-op.
                return true;
            }

            // Only a leading '{' triggers the base parse. p is then cut after the first "}," left
            // in t, and if no cut is made p is parsed from the '{'.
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

            // The parse returns false at the first failure; target may already be set if stun then
            // fails.
            if(!ParseLong(ref p, ref target)) return false;
            if(!ParseShort(ref p, ref stun)) return false;


            return true;
        }
    }
}
