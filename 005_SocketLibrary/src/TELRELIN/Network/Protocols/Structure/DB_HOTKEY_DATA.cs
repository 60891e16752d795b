/*
 * Holds one hotkey entry (a slot index, a kind byte and an id) and moves it between a binary
 * layout (PackMembers/UnpackMembers, base members first) and a comma-separated hex text
 * (DefaultToString/DefaultParse). Both pairs must list the three fields in the same order. The
 * Type property views the kind byte as HOTKEY_TYPE.
 */
using System;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_HOTKEY_DATA : ProtocolBase
    {
        public DB_HOTKEY_DATA()
        {
            this.ID = ProtocolID.DB_HOTKEY_DATA;
        }

        public static DB_HOTKEY_DATA Load(byte[] d)
        {
            DB_HOTKEY_DATA ret = new DB_HOTKEY_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_HOTKEY_DATA Load(string d)
        {
            DB_HOTKEY_DATA ret = new DB_HOTKEY_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The ID is written only when packID is set; DefaultUnpack must be told the same thing
            // to stay aligned.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // cIndex and cType take one byte each and lId takes eight, so the record adds ten
            // bytes after the base members; UnpackMembers must read them in this order.
            p.Pack_byte(this.cIndex);
            p.Pack_byte(this.cType);
            p.Pack_int64(this.lId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)binaryUnpacker.GetU32();
            this.UnpackMembers(ref binaryUnpacker);
            // The value returned is the number of bytes consumed, counting the ID when it was
            // read.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.cIndex = (u.Get_byte());
            this.cType = (u.Get_byte());
            this.lId = (u.Get_int64());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // For example, cIndex 10, cType 1 and lId 300 print as "a,1,12c,".
            stringBuilder.AppendFormat("{0:x}", this.cIndex).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.cType).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.lId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // p moves past base-class text only when the base parse succeeds and "}," is
                // present.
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
                // Parse order mirrors DefaultToString; a failure on any field returns false with
                // earlier fields already overwritten.
                if (!ProtocolBase.ParseByte(ref p, ref this.cIndex))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cType))
                {
                    return false;
                }
                if (!ProtocolBase.ParseLong(ref p, ref this.lId))
                {
                    return false;
                }
            }
            // A null or empty input returns true and leaves the fields unchanged.
            return true;
        }

        public HOTKEY_TYPE Type
        {
            get
            {
                // The cast does not validate, so a stored byte of 7 comes back as HOTKEY_TYPE 7,
                // not as SKILL or ITEM; the setter stores the enum's byte value unchanged.
                return (HOTKEY_TYPE)this.cType;
            }
            set
            {
                this.cType = (byte)value;
            }
        }

        public enum HOTKEY_TYPE : byte
        {
            /// <summary>
            /// SKILL is 0 and ITEM is 1, the values cType holds when set through Type.
            /// </summary>
            SKILL,
            ITEM
        }

        public const int MAX_HOTKEY = 5;

        public byte cIndex;

        public byte cType;

        public long lId;
    }
}
