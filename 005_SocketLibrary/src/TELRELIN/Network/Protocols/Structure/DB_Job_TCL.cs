/*
 * Holds one job record (a job type id, a level and an experience total) and converts it to and
 * from a binary layout and a comma-separated hex text. Each pair keeps the same field order after
 * the base members. JobData resolves the job definition (_JOB_) for uType and keeps it in
 * m_JobData for later reads.
 */
using System;
using TELRELIN.GameData;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_JOB_DATA : ProtocolBase
    {
        public DB_JOB_DATA()
        {
            this.ID = ProtocolID.DB_JOB_DATA;
        }

        public static DB_JOB_DATA Load(byte[] d)
        {
            DB_JOB_DATA ret = new DB_JOB_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_JOB_DATA Load(string d)
        {
            DB_JOB_DATA ret = new DB_JOB_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The 32-bit ID is written only when requested, and the unpack side must be told the
            // same.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The layout is a 4-byte type, a 1-byte level and an 8-byte exp, and UnpackMembers
            // must read them in this order.
            p.Pack_uint32(this.uType);
            p.Pack_byte(this.cLevel);
            p.Pack_int64(this.lExp);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)binaryUnpacker.GetU32();
            this.UnpackMembers(ref binaryUnpacker);
            // Returns the bytes consumed: the base members plus 13, plus 4 when the ID was read.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.uType = (u.Get_uint32());
            this.cLevel = (u.Get_byte());
            this.lExp = (u.Get_int64());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // For example, uType 12, cLevel 30 and lExp 1000 print as "c,1e,3e8,".
            stringBuilder.AppendFormat("{0:x}", this.uType).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.cLevel).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.lExp).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // p skips braced base-class text only when the base parse succeeds and "}," is
                // found.
                if (p[0] == '{')
                {
                    string text = p.Substring(1);
                    if (base.DefaultParse(ref text))
                    {
                        int num = text.IndexOf("},", StringComparison.Ordinal);
                        if (num >= 0)
                        {
                            p = text.Substring(num + 2);
                        }
                    }
                }
                // Fields follow the printed order, and any failure returns false with earlier
                // fields already overwritten.
                if (!ProtocolBase.ParseUInt(ref p, ref this.uType))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cLevel))
                {
                    return false;
                }
                if (!ProtocolBase.ParseLong(ref p, ref this.lExp))
                {
                    return false;
                }
            }
            // A null or empty input returns true with nothing changed.
            return true;
        }

        public _JOB_ JobData
        {
            get
            {
                // m_JobData is passed both as the current value and by ref, so the lookup can
                // store the definition it finds.
                return Verification.EnsureAvailable<uint, _JOB_>(this.m_JobData, this.uType, ref this.m_JobData);
            }
        }

        public uint uType;

        /// <summary>
        /// The level is a byte, so it ranges from 0 to 255 in both forms.
        /// </summary>
        public byte cLevel;

        public long lExp;

        /// <summary>
        /// Protected, so derived classes can read or set the cached definition.
        /// </summary>
        protected _JOB_ m_JobData;
    }
}
