/*
 * Sends a list of unsigned 32-bit shop IDs under the C2M_UpdateShopSee ID. PackMembers writes the
 * array after the base members, and UnpackMembers replaces ShopIds with the array it reads.
 * DefaultToString and DefaultParse keep the same order in text.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class C2M_UpdateShopSee : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array instead of null, so packing or printing a new message has an
        /// array to work on.
        /// </summary>
        public uint[] ShopIds = new uint[0];

        public C2M_UpdateShopSee()
        {
            ID = ProtocolID.C2M_UpdateShopSee;
        }

        public static C2M_UpdateShopSee Load(byte[] d)
        {
            C2M_UpdateShopSee p = new C2M_UpdateShopSee();
            p.Unpack(d);
            return p;
        }

        public static C2M_UpdateShopSee Load(string s)
        {
            C2M_UpdateShopSee p = new C2M_UpdateShopSee();
            p.Parse(s);
            return p;
        }

        #region Protocol implementation

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The array layout comes from PackArray, and UnpackMembers must read it back with the
            // matching GetArray_uint32.
            p.PackArray(ShopIds);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Assigns a new array, so any ShopIds set before unpacking is dropped.
            ShopIds = u.GetArray_uint32();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The array text comes from ArrayToString and is followed by a single comma.
            sb.Append(ArrayToString(ShopIds)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                // The base parse runs on a copy without the leading '{'.
                if (base.DefaultParse(ref ps))
                {
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // Because ShopIds is an out argument, ParseArray assigns it on every return, including
            // a failing one.
            if (!ParseArray(ref p, out ShopIds))
                return false;
            return true;
        }

        #endregion
    }
}
