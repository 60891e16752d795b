/*
 * Sends HP, MP and OCP as signed 32-bit values, followed by a nested AttribData record, under the
 * M2C_UpdateState ID. Binary packing and unpacking, text output and text parsing all use one
 * order: the base class part, then HP, MP, OCP and AttribData. Any change to that order must be
 * made in all four methods.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class M2C_UpdateState : ProtocolBase
    {
        public int HP;

        public int MP;
        public int OCP;

        /// <summary>
        /// Starts as a fresh instance, but UnpackMembers and DefaultParse each assign a new object
        /// to the field.
        /// </summary>
        public AttribData AttribData = new AttribData();

        public M2C_UpdateState()
        {
            ID = ProtocolID.M2C_UpdateState;
        }

        public static M2C_UpdateState Load(byte[] d)
        {
            M2C_UpdateState p = new M2C_UpdateState();
            p.Unpack(d);
            return p;
        }

        public static M2C_UpdateState Load(string s)
        {
            M2C_UpdateState p = new M2C_UpdateState();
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
            // The three ints are written as four bytes each, in the order HP, MP, OCP, before the
            // nested record.
            p.Pack_int32(HP);
            p.Pack_int32(MP);
            p.Pack_int32(OCP);
            p.PackProtocolBase(AttribData);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index after AttribData has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            HP = u.Get_int32();
            MP = u.Get_int32();
            OCP = u.Get_int32();
            // Assigns a new AttribData, which replaces the one made by the field initializer.
            AttribData = u.GetProtocolBase<AttribData>();
        }


        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Each int prints in hex, so HP 100 becomes "64," and -1 becomes "ffffffff,".
            sb.AppendFormat("{0:x}", HP).Append(',');
            sb.AppendFormat("{0:x}", MP).Append(',');
            sb.AppendFormat("{0:x}", OCP).Append(',');
            // The nested record is wrapped as "{...},", in the same way as the base section.
            sb.Append('{').Append(AttribData).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and leaves every field unchanged.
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
            // The ints are parsed in the order they were written, and the first false stops the
            // parse before any later field is read.
            if (!ParseInt(ref p, ref HP))
                return false;
            if (!ParseInt(ref p, ref MP))
                return false;
            if (!ParseInt(ref p, ref OCP))
                return false;
            // Because AttribData is an out argument, ParseProtocol assigns it on every return,
            // including a failing one.
            if (!ParseProtocol(ref p, out AttribData))
                return false;
            return true;
        }

        #endregion
    }
}
