/*
 * Carries a login identifier and a DB_WORLDBOSS_DATA record under the A2M_UpdateWorldBoss ID,
 * converting both to and from binary and text. Every path keeps one order: base members, then
 * LoginID, then WorldBoss. PackMembers and UnpackMembers follow that order in binary, and
 * DefaultToString and DefaultParse follow it in text.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class A2M_UpdateWorldBoss : ProtocolBase
    {
        public long LoginID;

        /// <summary>
        /// Starts as a fresh instance, but UnpackMembers and DefaultParse each assign a new object
        /// to the field rather than filling this one.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

        public A2M_UpdateWorldBoss()
        {
            ID = ProtocolID.A2M_UpdateWorldBoss;
        }

        public static A2M_UpdateWorldBoss Load(byte[] d)
        {
            A2M_UpdateWorldBoss p = new A2M_UpdateWorldBoss();
            p.Unpack(d);
            return p;
        }

        public static A2M_UpdateWorldBoss Load(string s)
        {
            A2M_UpdateWorldBoss p = new A2M_UpdateWorldBoss();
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
            // LoginID goes as a signed 64-bit value ahead of the nested record, and swapping these
            // two lines would break decoding by UnpackMembers.
            p.Pack_int64(LoginID);
            p.PackProtocolBase(WorldBoss);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index after the last field has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            LoginID = u.Get_int64();
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>();
        }


        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // LoginID prints in lowercase hex, so 255 becomes "ff," and -1 becomes
            // "ffffffffffffffff,".
            sb.AppendFormat("{0:x}", LoginID).Append(',');
            sb.Append('{').Append(WorldBoss).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                // The base parse gets its own copy, so if it fails, p is left untouched and still
                // starts with '{'.
                if (base.DefaultParse(ref ps))
                {
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // Fields are read in the order DefaultToString writes them, and a false from either
            // parser stops at once.
            if (!ParseLong(ref p, ref LoginID))
                return false;
            // Because WorldBoss is an out argument, it is assigned on every return from
            // ParseProtocol, even a failing one.
            if (!ParseProtocol(ref p, out WorldBoss))
                return false;
            return true;
        }

        #endregion
    }
}
