/*
 * Reports a signed 64-bit id together with an unsigned 64-bit object_key. The two values are
 * packed with Pack_int64 and Pack_uint64 after the base members, read back in the same order,
 * printed in hex and parsed with ParseLong and ParseULong. The ObjectData property adds a cached
 * _OBJECT_ obtained through Verification.EnsureAvailable using object_key. That cache is not part
 * of either serialized form.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
    public class M2C_Collider : ProtocolBase
    {
        public long id;
        public ulong object_key;

        public M2C_Collider() : base()
        {
            ID = ProtocolID.M2C_Collider;
        }

        public static M2C_Collider Load(byte[] d) { M2C_Collider ret = new M2C_Collider(); ret.Unpack(d); return ret; }
        public static M2C_Collider Load(string s) { M2C_Collider ret = new M2C_Collider(); ret.Parse(s); return ret; }
        public override byte[] DefaultPack(Boolean packID)
        {
            BinaryPacker packer = new BinaryPacker();

            if (packID)
            {
                packer.PackU32((UInt32)ID);
            }

            PackMembers(ref packer);

            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(id);
            p.Pack_uint64(object_key);
        }

        public override int DefaultUnpack(byte[] d, Boolean unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)( unpacker.GetU32() );
            }

            UnpackMembers(ref unpacker);

            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            id = u.Get_int64();
            object_key = u.Get_uint64();
        }

        public override string DefaultToString()
        {
            var builder = ProtocolStringBuilderCache.Acquire();

            builder.Append(base.DefaultToString());

            if (builder.Length > 0)
            {
                builder.Insert(0, '{').Append("},");
            }

            builder.AppendFormat("{0:x}", id).Append(',');
            // object_key is unsigned, so its hex text never carries a sign; 16 prints as '10,'.
            builder.AppendFormat("{0:x}", object_key).Append(',');
            

            return ProtocolStringBuilderCache.GetStringAndRelease(builder);
        }

        public override Boolean DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p))
            {
                return true;
            }

            if (p[0] == '{')
            {
                String temp = p.Substring(1);

                if (base.DefaultParse(ref temp))
                {
                    int pos = temp.IndexOf("},", StringComparison.Ordinal);

                    if (pos >= 0)
                    {
                        p = temp.Substring(pos + 2);
                    }
                }
            }

            if (!ParseLong(ref p, ref id))
            {
                return false;
            }
            // id is parsed before object_key, matching the text order, and a failure on either
            // returns false.
            if (!ParseULong(ref p, ref object_key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// m_ObjectData is reached only through ObjectData. Pack, Unpack, ToString and Parse never
        /// touch it, so changing object_key does not clear it here.
        /// </summary>
        protected _OBJECT_ m_ObjectData;
        /// <summary>
        /// The cached field is passed both by value and by ref, together with object_key. The ref
        /// argument lets EnsureAvailable store a different object in m_ObjectData while returning
        /// the one to use.
        /// </summary>
        public _OBJECT_ ObjectData { get { return Verification.EnsureAvailable<ulong, _OBJECT_>(m_ObjectData, object_key, ref m_ObjectData); } }
    }
}
