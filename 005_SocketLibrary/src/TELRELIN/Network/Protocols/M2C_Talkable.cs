/*
 * Converts a message carrying a 64-bit id and an unsigned 64-bit object_key between an object, a
 * binary buffer and a text line. Binary order is an optional u32 ID, the base members, id, then
 * object_key. The text line follows the same order after an optional "{base}," group. ObjectData
 * is a read-only view derived from object_key through GameData.Verification.EnsureAvailable; it is
 * not packed, printed or parsed.
 */
using System.Text;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
    public class M2C_Talkable
        : ProtocolBase
    {
        /// <summary>
        /// Only ever written through the ref argument in the ObjectData getter; it plays no part in
        /// any of the serialized forms.
        /// </summary>
        private TELRELIN.GameData._OBJECT_ m_ObjectData;
		
        public TELRELIN.GameData._OBJECT_ ObjectData
        {
			get
			{
				// Passes the current field, object_key and a ref to the same field to
				// EnsureAvailable and returns that call's result.
				return GameData.Verification.EnsureAvailable(m_ObjectData, object_key, ref m_ObjectData);
			}
        }
        
        public long id;
        /// <summary>
        /// Unsigned, so it uses Pack_uint64, Get_uint64 and ParseULong, while id uses the signed
        /// counterparts.
        /// </summary>
        public ulong object_key;
    
        public M2C_Talkable()
        {
            ID = ProtocolID.M2C_Talkable;
        }
        
        /// <summary>
        /// barray转换为class
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static M2C_Talkable Load(byte[] d)
        {
            M2C_Talkable p = new M2C_Talkable();
            p.Unpack(d);
            return p;
        }
    
        /// <summary>
        /// string转换为class
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static M2C_Talkable Load(string s)
        {
            M2C_Talkable p = new M2C_Talkable();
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
            PackMembers(ref p);
            // Returns the buffer after the optional ID, the base members, id and object_key.
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(id);
            p.Pack_uint64(object_key);

        }
    
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // The unpacker's position after object_key.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            id = u.Get_int64();
            object_key = u.Get_uint64();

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
            sb.AppendFormat("{0:x}", id).Append(',');
            // Both values are printed in hex; id -1 becomes "ffffffffffffffff," and object_key 255
            // becomes "ff,".
            sb.AppendFormat("{0:x}", object_key).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
    
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                // Null or empty input succeeds without changing id or object_key.
                return true;
            }

            // A leading '{' is treated as base text. p is cut after the first "}," left once the
            // base parse has run; otherwise it keeps the '{'.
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

            // Stops with false at the first failing field; id may already be updated when
            // object_key fails.
            if(!ParseLong(ref p, ref id)) return false;
            if(!ParseULong(ref p, ref object_key)) return false;


            return true;
        }
    }
}
