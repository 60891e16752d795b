/*
 * Carries one DB_WORLDBOSS_DATA record under the M2C_UpdateWorldBoss ID and converts it to and
 * from binary and text. In binary, PackMembers and UnpackMembers place the record after the base
 * members. In text, DefaultToString and DefaultParse place it after any braced base section.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class M2C_UpdateWorldBoss : ProtocolBase
    {
        /// <summary>
        /// Starts as a fresh instance, but UnpackMembers and DefaultParse each assign a new object
        /// to the field rather than filling this one.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

        public M2C_UpdateWorldBoss()
        {
            ID = ProtocolID.M2C_UpdateWorldBoss;
        }

        public static M2C_UpdateWorldBoss Load(byte[] d)
        {
            M2C_UpdateWorldBoss p = new M2C_UpdateWorldBoss();
            p.Unpack(d);
            return p;
        }

        public static M2C_UpdateWorldBoss Load(string s)
        {
            M2C_UpdateWorldBoss p = new M2C_UpdateWorldBoss();
            p.Parse(s);
            return p;
        }

        #region Protocol implementation

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID is written only when packID is true, and DefaultUnpack must get the same
            // flag.
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The nested record follows the base members and is read back at the same position by
            // GetProtocolBase<DB_WORLDBOSS_DATA>.
            p.PackProtocolBase(WorldBoss);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index after the record has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The record text is wrapped as "{...},", in the same way as the base section.
            sb.Append('{').Append(WorldBoss).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and keeps the current WorldBoss.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                if (base.DefaultParse(ref ps))
                {
                    // Drops the braced base section up to and including the first "},".
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // Because WorldBoss is an out argument, ParseProtocol assigns it on every return,
            // including a failing one.
            if (!ParseProtocol(ref p, out WorldBoss))
                return false;
            return true;
        }

        #endregion
    }
}
