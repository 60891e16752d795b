/*
 * Carries one nested DB_WORLDBOSS_DATA record after the base members. The record is written with
 * PackProtocolBase and read with GetProtocolBase, both passed false. Its text form is wrapped in
 * its own braces, and ParseProtocol reads it back at the same point in the sequence.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class A2D_InsertWorldBoss : ProtocolBase
    {
        /// <summary>
        /// No initializer, so a new message holds the type's default value until it is set,
        /// unpacked or parsed.
        /// </summary>
        public DB_WORLDBOSS_DATA WorldBoss;

        public A2D_InsertWorldBoss()
        {
            ID = ProtocolID.A2D_InsertWorldBoss;
        }

        public static A2D_InsertWorldBoss Load(byte[] d)
        {
            var p = new A2D_InsertWorldBoss();
            p.Unpack(d);
            return p;
        }

        public static A2D_InsertWorldBoss Load(string s)
        {
            var p = new A2D_InsertWorldBoss();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID) { p.PackU32((uint)ID); }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The false here is paired with the false given to GetProtocolBase in UnpackMembers.
            // Keep the two the same so writer and reader treat the nested record alike.
            p.PackProtocolBase(WorldBoss, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID) { ID = (ProtocolID)u.GetU32(); }
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The record is rebuilt from the buffer at the reader's current index, right after the
            // base members.
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // The nested record gets its own "{...}," wrapper. For example, base text "1" and a
            // record printing "x,y," give "{1},{x,y,},".
            sb.Append('{').Append(WorldBoss).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text is treated as success, and WorldBoss keeps its current value.
            if (string.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string temp = p.Substring(1);
                if (base.DefaultParse(ref temp))
                {
                    int index = temp.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = temp.Substring(index + 2);
                    }
                }
            }
            // The out parameter always reassigns WorldBoss, even when ParseProtocol fails.
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) { return false; }
            return true;
        }
    }
}
