/*
 * Defines a set of network messages, each a ProtocolBase subclass that fixes its own ProtocolID in
 * the constructor and adds zero or more public fields. Each message converts to and from two
 * forms: a binary buffer and a comma-separated text line. For binary, DefaultPack optionally
 * writes the ID and then calls PackMembers, which writes the base members first and then this
 * class's fields in a fixed order. UnpackMembers must read those fields back in exactly that
 * order. For text, DefaultToString wraps the base class's text in braces and then appends each
 * field in hex. DefaultParse strips that braced prefix and reads the fields back in the same
 * sequence.
 */
using TELRELIN.Network.Protocols.Structure;
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 世界BOSS奖励次数
    /// </summary>
    public class M2C_AddWorldBossTimes : ProtocolBase
    {
        #region Protocol Construct
        /// <summary>
        /// Setting ID here means a packed instance carries this message's tag whenever DefaultPack
        /// is asked to include it.
        /// </summary>
        public M2C_AddWorldBossTimes()
        {
            ID = ProtocolID.M2C_AddWorldBossTimes;
        }
        #endregion

        #region Instance Load
        /// <summary>
        /// Builds a fresh instance and fills it from the bytes through the base Unpack, so callers
        /// never see a half-constructed object with the wrong ID.
        /// </summary>
        public static M2C_AddWorldBossTimes Load(byte[] d)
        {
            M2C_AddWorldBossTimes p = new M2C_AddWorldBossTimes();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// The instance is returned whatever Parse makes of the text, so fields that fail to parse
        /// keep their defaults.
        /// </summary>
        public static M2C_AddWorldBossTimes Load(string s)
        {
            M2C_AddWorldBossTimes p = new M2C_AddWorldBossTimes();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        /// <summary>
        /// When packID is true the ID goes first as an unsigned 32-bit value, so the reading side
        /// must pass the same flag to DefaultUnpack or every later field is read from the wrong
        /// offset.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// Base members are written before anything else so that derived fields always follow the
        /// inherited ones; this class adds none.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        /// <summary>
        /// Reads the ID only when unpackID is set and returns the reader's Index after the members,
        /// which tells the caller where in d this message stopped.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        /// <summary>
        /// Mirrors PackMembers: base members first, then nothing more for this class.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
        }
        #endregion

        #region Default To String
        /// <summary>
        /// Takes a pooled builder that must go back through GetStringAndRelease. Non-empty base
        /// text is wrapped, so base text "7," becomes "{7,},". Empty base text adds nothing, and
        /// the whole result is then an empty string.
        /// </summary>
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        /// <summary>
        /// Null or empty input is accepted as success and leaves every field unchanged.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            // A leading '{' marks the base-class section written by DefaultToString; without it
            // the whole string is treated as this class's own fields.
            if (p[0] == '{')
            {
                // Drops the opening brace and hands the rest to the base parser, which may advance
                // m past what it consumed.
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    // Finds the first "}," in what the base parser left and moves p just past it,
                    // so "{7,},ff," leaves "ff," for this class's fields. If the base parser
                    // fails, p keeps its leading brace.
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }

            // No fields follow, so parsing succeeds whenever the method is reached.
            return true;
        }
        #endregion

    }

    /// <summary>
    /// 申请加入具体帮派
    /// </summary>
    public class C2M_ApplyGroup : ProtocolBase
    {
        public long inviter;

        #region Protocol Construct
        public C2M_ApplyGroup()
        {
            ID = ProtocolID.C2M_ApplyGroup;
        }
        #endregion

        #region Instance Load
        public static C2M_ApplyGroup Load(byte[] d)
        {
            C2M_ApplyGroup p = new C2M_ApplyGroup();
            p.Unpack(d);
            return p;
        }

        public static C2M_ApplyGroup Load(string s)
        {
            C2M_ApplyGroup p = new C2M_ApplyGroup();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// The inviter is written after the base members; UnpackMembers reads it back at the same
        /// position.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(inviter);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            // Must stay in the same position as Pack_int64 in PackMembers, or the value would be
            // read from the wrong bytes.
            inviter = p.Get_int64();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // The long is printed in lowercase hex without a prefix, so 255 prints as "ff," and -1
            // as "ffffffffffffffff,", the two's complement form.
            b.AppendFormat("{0:x}", inviter); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Reads the next comma-separated value into inviter; a failure makes the whole parse
            // report false.
            if (!ParseLong(ref p, ref inviter)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 申请加入具体帮派
    /// </summary>
    public class M2A_ApplyGroup : ProtocolBase
    {
        public long inviter;
        public long invitee;
        public bool bAuto;

        #region Protocol Construct
        public M2A_ApplyGroup()
        {
            ID = ProtocolID.M2A_ApplyGroup;
        }
        #endregion

        #region Instance Load
        public static M2A_ApplyGroup Load(byte[] d)
        {
            M2A_ApplyGroup p = new M2A_ApplyGroup();
            p.Unpack(d);
            return p;
        }

        public static M2A_ApplyGroup Load(string s)
        {
            M2A_ApplyGroup p = new M2A_ApplyGroup();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Field order here defines the wire layout; reordering these three calls without doing
            // the same in UnpackMembers would swap inviter and invitee on the receiving side.
            p.Pack_int64(inviter);
            p.Pack_int64(invitee);
            p.Pack_boolean(bAuto);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            inviter = p.Get_int64();
            invitee = p.Get_int64();
            // Read last, matching Pack_boolean being the last write in PackMembers.
            bAuto = p.Get_boolean();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // With empty base text, inviter 16, invitee 32 and bAuto true print as "10,20,1,".
            b.AppendFormat("{0:x}", inviter); b.Append(',');
            b.AppendFormat("{0:x}", invitee); b.Append(',');
            // The flag is printed as a digit rather than true/false, which is the form ParseBool
            // below reads back.
            b.Append(bAuto ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Fields are parsed in print order and parsing stops at the first failure, so values
            // already read stay assigned while later ones keep their previous contents.
            if (!ParseLong(ref p, ref inviter)) return false;
            if (!ParseLong(ref p, ref invitee)) return false;
            if (!ParseBool(ref p, ref bAuto)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 申请加入帮派
    /// </summary>
    public class M2C_ApplyGroup : ProtocolBase
    {
        public long inviter;
        /// <summary>
        /// Starts as an empty string rather than null, so a new instance packs and prints a name
        /// without first being assigned.
        /// </summary>
        public string inviter_name = string.Empty;

        #region Protocol Construct
        public M2C_ApplyGroup()
        {
            ID = ProtocolID.M2C_ApplyGroup;
        }
        #endregion

        #region Instance Load
        public static M2C_ApplyGroup Load(byte[] d)
        {
            M2C_ApplyGroup p = new M2C_ApplyGroup();
            p.Unpack(d);
            return p;
        }

        public static M2C_ApplyGroup Load(string s)
        {
            M2C_ApplyGroup p = new M2C_ApplyGroup();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(inviter);
            // The name is written after the id; Get_string in UnpackMembers reads it back from
            // that same position.
            p.Pack_string(inviter_name);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            inviter = p.Get_int64();
            inviter_name = p.Get_string();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // With empty base text, inviter 255 and name "Bob" print as "ff,Bob,". The name is
            // printed as-is, not hex-encoded.
            b.AppendFormat("{0:x}", inviter); b.Append(',');
            b.Append(inviter_name); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            if (!ParseLong(ref p, ref inviter)) return false;
            // The string is the last field, read after the id just as it was printed.
            if (!ParseString(ref p, ref inviter_name)) return false;
            return true;
        }
        #endregion

    }

    /// <summary>
    /// Message with no fields beyond the base, handled the same way as the other field-less
    /// messages here.
    /// </summary>
    public class M2C_AskForRate : ProtocolBase
    {
        #region Protocol Construct
        public M2C_AskForRate()
        {
            ID = ProtocolID.M2C_AskForRate;
        }
        #endregion

        #region Instance Load
        public static M2C_AskForRate Load(byte[] d)
        {
            M2C_AskForRate p = new M2C_AskForRate();
            p.Unpack(d);
            return p;
        }

        public static M2C_AskForRate Load(string s)
        {
            M2C_AskForRate p = new M2C_AskForRate();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        /// <summary>
        /// Only the optional braced base section is consumed; there are no fields of its own to
        /// read.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Carries a single byte after the base members.
    /// </summary>
    public class C2M_AskRevive : ProtocolBase
    {
        /// <summary>
        /// One byte on the wire, so only values 0 to 255 can be carried.
        /// </summary>
        public byte ClientQstState;

        #region Protocol Construct
        public C2M_AskRevive()
        {
            ID = ProtocolID.C2M_AskRevive;
        }
        #endregion

        #region Instance Load
        public static C2M_AskRevive Load(byte[] d)
        {
            C2M_AskRevive p = new C2M_AskRevive();
            p.Unpack(d);
            return p;
        }

        public static C2M_AskRevive Load(string s)
        {
            C2M_AskRevive p = new C2M_AskRevive();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Packed as a single byte, and UnpackMembers reads it with Get_byte in the same
            // position.
            p.Pack_byte(ClientQstState);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            ClientQstState = p.Get_byte();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // Printed in hex, so a value of 10 prints as "a," and 255 as "ff,".
            b.AppendFormat("{0:x}", ClientQstState); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // ParseByte must accept the hex text written above for the round trip to give back the
            // same value.
            if (!ParseByte(ref p, ref ClientQstState)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 请求奖励记录
    /// </summary>
    public class C2M_AwardRecord : ProtocolBase
    {
        #region Protocol Construct
        public C2M_AwardRecord()
        {
            ID = ProtocolID.C2M_AwardRecord;
        }
        #endregion

        #region Instance Load
        public static C2M_AwardRecord Load(byte[] d)
        {
            C2M_AwardRecord p = new C2M_AwardRecord();
            p.Unpack(d);
            return p;
        }

        public static C2M_AwardRecord Load(string s)
        {
            C2M_AwardRecord p = new C2M_AwardRecord();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 返回奖励记录
    /// </summary>
    public class M2C_AwardReocrd : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a new instance has zero records until one
        /// is unpacked or parsed.
        /// </summary>
        public DB_AWARD_RECORD[] AwardRecords = new DB_AWARD_RECORD[0];
        #region Protocol Construct
        public M2C_AwardReocrd()
        {
            ID = ProtocolID.M2C_AwardReocrd;
        }
        #endregion

        #region Instance Load
        public static M2C_AwardReocrd Load(byte[] d)
        {
            M2C_AwardReocrd p = new M2C_AwardReocrd();
            p.Unpack(d);
            return p;
        }

        public static M2C_AwardReocrd Load(string s)
        {
            M2C_AwardReocrd p = new M2C_AwardReocrd();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The whole array goes through PackArray as one field; GetArray_ProtocolBase in
            // UnpackMembers reads it back at the same position.
            p.PackArray(AwardRecords);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            // The generic type argument must match the element type that was packed, because it
            // decides how each element is rebuilt.
            AwardRecords = p.GetArray_ProtocolBase<DB_AWARD_RECORD>();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // The array is rendered by ArrayToString as one field and then followed by the usual
            // comma separator.
            b.Append(ArrayToString(AwardRecords)); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Because the array is an out argument, ParseArray must assign it on every normal
            // return, so AwardRecords is replaced even when the result is false.
            if (!ParseArray<DB_AWARD_RECORD>(ref p, out AwardRecords)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Carries a byte selector and a 64-bit parameter, packed in that order.
    /// </summary>
    public class A2M_BackendDeleteData : ProtocolBase
    {
        public byte cType;
        public long lParam;
        #region Protocol Construct
        public A2M_BackendDeleteData()
        {
            ID = ProtocolID.A2M_BackendDeleteData;
        }
        #endregion

        #region Instance Load
        public static A2M_BackendDeleteData Load(byte[] d)
        {
            A2M_BackendDeleteData p = new A2M_BackendDeleteData();
            p.Unpack(d);
            return p;
        }

        public static A2M_BackendDeleteData Load(string s)
        {
            A2M_BackendDeleteData p = new A2M_BackendDeleteData();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Byte first, then the long; UnpackMembers reads them back in the same order, or each
            // value would be read from the wrong bytes.
            p.Pack_byte(cType);
            p.Pack_int64(lParam);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            cType = p.Get_byte();
            lParam = p.Get_int64();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // Both values print as lowercase hex, so cType 3 with lParam 4096 gives "3,1000,".
            b.AppendFormat("{0:x}", cType); b.Append(',');
            b.AppendFormat("{0:x}", lParam); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Parses the byte and then the long, matching the print order; the first failure ends
            // the parse with false.
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseLong(ref p, ref lParam)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Carries a 64-bit time value followed by a 32-bit shop id.
    /// </summary>
    public class C2M_BallotItem : ProtocolBase
    {
        public long NowTime;//当前点击时的时间
        public uint uShopID;

        #region Protocol Construct
        public C2M_BallotItem()
        {
            ID = ProtocolID.C2M_BallotItem;
        }
        #endregion

        #region Instance Load
        public static C2M_BallotItem Load(byte[] d)
        {
            C2M_BallotItem p = new C2M_BallotItem();
            p.Unpack(d);
            return p;
        }

        public static C2M_BallotItem Load(string s)
        {
            C2M_BallotItem p = new C2M_BallotItem();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // NowTime is written before uShopID, and UnpackMembers reads them back in that order.
            p.Pack_int64(NowTime);
            p.Pack_uint32(uShopID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            NowTime = p.Get_int64();
            uShopID = p.Get_uint32();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // Hex output, so a shop id of 26 prints as "1a,".
            b.AppendFormat("{0:x}", NowTime); b.Append(',');
            b.AppendFormat("{0:x}", uShopID); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Both fields are read in print order; if NowTime fails, uShopID is left untouched.
            if (!ParseLong(ref p, ref NowTime)) return false;
            if (!ParseUInt(ref p, ref uShopID)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Carries a flag, an unsigned type and a signed index, in that order on the wire.
    /// </summary>
    public class M2C_BallotItem : ProtocolBase
    {
        public bool m_AsynchronousTimeFlag;
        public uint Type;
        /// <summary>
        /// This public field is separate from the unpacker's Index that DefaultUnpack returns;
        /// p.Index there refers to the reader, not to this field.
        /// </summary>
        public int Index;

        #region Protocol Construct
        public M2C_BallotItem()
        {
            ID = ProtocolID.M2C_BallotItem;
        }
        #endregion

        #region Instance Load
        public static M2C_BallotItem Load(byte[] d)
        {
            M2C_BallotItem p = new M2C_BallotItem();
            p.Unpack(d);
            return p;
        }

        public static M2C_BallotItem Load(string s)
        {
            M2C_BallotItem p = new M2C_BallotItem();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_boolean(m_AsynchronousTimeFlag);
            p.Pack_uint32(Type);
            // A signed 32-bit write, read back by Get_int32 in UnpackMembers.
            p.Pack_int32(Index);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            // Returns the reader's position, not the Index field of this message.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            m_AsynchronousTimeFlag = p.Get_boolean();
            Type = p.Get_uint32();
            Index = p.Get_int32();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // The flag comes first and prints as "1," or "0,"; the two numbers follow in hex.
            b.Append(m_AsynchronousTimeFlag ? "1," : "0,");
            b.AppendFormat("{0:x}", Type); b.Append(',');
            // A negative Index prints in two's complement hex, so -1 becomes "ffffffff,".
            b.AppendFormat("{0:x}", Index); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            if (!ParseBool(ref p, ref m_AsynchronousTimeFlag)) return false;
            if (!ParseUInt(ref p, ref Type)) return false;
            // Parsing follows the order flag, Type, Index, matching the order in which
            // DefaultToString prints them.
            if (!ParseInt(ref p, ref Index)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 投张玩家提交投诉
    /// </summary>
    public class C2M_BugReport : ProtocolBase
    {
        /// <summary>
        /// Has no initializer, so it is null on a new instance until it is assigned, unpacked or
        /// parsed.
        /// </summary>
        public string Content;

        #region Protocol Construct
        public C2M_BugReport()
        {
            ID = ProtocolID.C2M_BugReport;
        }
        #endregion

        #region Instance Load
        public static C2M_BugReport Load(byte[] d)
        {
            C2M_BugReport p = new C2M_BugReport();
            p.Unpack(d);
            return p;
        }

        public static C2M_BugReport Load(string s)
        {
            C2M_BugReport p = new C2M_BugReport();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Content is packed as-is; nothing here replaces a null value before it is written.
            p.Pack_string(Content);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            Content = p.Get_string();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            // The text is appended without encoding and then followed by the separator comma.
            b.Append(Content); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // ParseString reads the next field back into Content, matching where it was printed.
            if (!ParseString(ref p, ref Content)) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Carries an item id, a signed count and a shop id, and also implements UIProtocol.
    /// </summary>
    public class C2M_BuyNPCShopItem : ProtocolBase, UIProtocol
    {
        public uint uItemID;
        public int nBuyCount;
        public uint uShopID;
        #region Protocol Construct
        public C2M_BuyNPCShopItem()
        {
            ID = ProtocolID.C2M_BuyNPCShopItem;
        }
        #endregion

        #region Instance Load
        public static C2M_BuyNPCShopItem Load(byte[] d)
        {
            C2M_BuyNPCShopItem p = new C2M_BuyNPCShopItem();
            p.Unpack(d);
            return p;
        }

        public static C2M_BuyNPCShopItem Load(string s)
        {
            C2M_BuyNPCShopItem p = new C2M_BuyNPCShopItem();
            p.Parse(s);
            return p;
        }
        #endregion

        #region Default Pack
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Order is item id, count, shop id; UnpackMembers must read them back in that order
            // because both ids have the same width and swapping them would not be caught.
            p.Pack_uint32(uItemID);
            p.Pack_int32(nBuyCount);
            p.Pack_uint32(uShopID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            uItemID = p.Get_uint32();
            // The count is read as a signed value, so a negative count sent by the other side
            // arrives as a negative number.
            nBuyCount = p.Get_int32();
            uShopID = p.Get_uint32();
        }
        #endregion

        #region Default To String
        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire();
            b.Append(base.DefaultToString());
            if (b.Length > 0)
            {
                b.Insert(0, '{');
                b.Append("},");
            }
            b.AppendFormat("{0:x}", uItemID); b.Append(',');
            // A count of 5 prints as "5,", and -1 prints as "ffffffff,".
            b.AppendFormat("{0:x}", nBuyCount); b.Append(',');
            b.AppendFormat("{0:x}", uShopID); b.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }
        #endregion

        #region Default Parse
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string m = p.Substring(1);
                if (base.DefaultParse(ref m))
                {
                    int e = m.IndexOf("},", StringComparison.Ordinal);
                    if (e >= 0) p = m.Substring(e + 2);
                }
            }
            // Reads the three values in print order, and the first failure makes the parse report
            // false with the fields read so far kept.
            if (!ParseUInt(ref p, ref uItemID)) return false;
            if (!ParseInt(ref p, ref nBuyCount)) return false;
            if (!ParseUInt(ref p, ref uShopID)) return false;
            return true;
        }
        #endregion
    }
}
