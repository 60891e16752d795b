/*
 * Converts a message with two 64-bit values, lLoginID then lTargetID, between an object, a binary
 * buffer and a text line. Binary order is an optional u32 ID, the base members, then the two int64
 * values. The text form is an optional "{base}," group and both values in hex. Pack and unpack
 * must keep the same field order, as must print and parse.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class M2A_TrackFriend
        : ProtocolBase
    {
        
        public long lLoginID;
        /// <summary>
        /// Both fields are int64, so swapping their order in only one method would not fail; it
        /// would silently exchange login and target.
        /// </summary>
        public long lTargetID;
    
        public M2A_TrackFriend()
        {
            ID = ProtocolID.M2A_TrackFriend;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2A_TrackFriend Load(byte[] d)
        {
            M2A_TrackFriend p = new M2A_TrackFriend();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2A_TrackFriend Load(string s)
        {
            M2A_TrackFriend p = new M2A_TrackFriend();
            p.Parse(s);
            return p;
        }
    
        /// <summary>
        /// Starts a new buffer, optionally writes the u32 ID, then delegates to PackMembers.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            p.Pack_int64(lTargetID);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // The unpacker's position after lTargetID, i.e. the end of this message in d.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            lTargetID = u.Get_int64();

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
            // Example with no base text: lLoginID 16 and lTargetID 255 give "10,ff,"; a negative
            // value prints as 16 two's-complement hex digits.
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            sb.AppendFormat("{0:x}", lTargetID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Null or empty input is accepted and both IDs keep their values.
                return true;
            }

            // Skips a leading "{base}," group by cutting p after the first "}," left once the base
            // parse has run.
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

            // If lTargetID fails, lLoginID has already been overwritten, and the method returns
            // false.
            if(!ParseLong(ref p, ref lLoginID)) return false;
            if(!ParseLong(ref p, ref lTargetID)) return false;


            return true;
        }
    }
}
