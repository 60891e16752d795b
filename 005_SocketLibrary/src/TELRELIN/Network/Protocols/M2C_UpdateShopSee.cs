/*
 * Sends an array of DB_SHOP_RECORD entries under the M2C_UpdateShopSee ID. PackMembers writes the
 * array after the base members, and UnpackMembers replaces ShopRecords with the array that
 * GetArray_ProtocolBase builds. DefaultToString and DefaultParse carry the same array in text,
 * after any braced base section.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class M2C_UpdateShopSee : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array instead of null, so packing or printing a new message has an
        /// array to work on.
        /// </summary>
        public DB_SHOP_RECORD[] ShopRecords = new DB_SHOP_RECORD[0];

        public M2C_UpdateShopSee()
        {
            ID = ProtocolID.M2C_UpdateShopSee;
        }

        public static M2C_UpdateShopSee Load(byte[] d)
        {
            M2C_UpdateShopSee p = new M2C_UpdateShopSee();
            p.Unpack(d);
            return p;
        }

        public static M2C_UpdateShopSee Load(string s)
        {
            M2C_UpdateShopSee p = new M2C_UpdateShopSee();
            p.Parse(s);
            return p;
        }

        #region Protocol implementation

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID is written only when packID is true, and the reader must use the same flag.
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Each record is packed through PackArray, and UnpackMembers must read it back with
            // GetArray_ProtocolBase<DB_SHOP_RECORD>.
            p.PackArray(ShopRecords);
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
            // Assigns a new array, which replaces any records held before.
            ShopRecords = u.GetArray_ProtocolBase<DB_SHOP_RECORD>();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The records are printed through ArrayToString, followed by a single comma.
            sb.Append(ArrayToString(ShopRecords)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and keeps the current array.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                if (base.DefaultParse(ref ps))
                {
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // Because ShopRecords is an out argument, ParseArray assigns it on every return,
            // including a failing one.
            if (!ParseArray(ref p, out ShopRecords))
                return false;
            return true;
        }

        #endregion
    }
}
