/*
 * Defines six message types on top of ProtocolBase, each able to turn its fields into a byte
 * buffer and back, and into comma-separated text and back. Packing can write the ProtocolID as an
 * unsigned 32-bit value ahead of the fields. PackMembers then writes the base members and then
 * this type's fields, and unpacking reads them in exactly the same order, so a change to field
 * order must be made on both sides at once. Text output and DefaultParse follow the same field
 * order, with any non-empty base text wrapped in braces at the front. Some types add helpers:
 * attribute lookup and conversion, a typed platform view, and indexed access to switch slots and
 * bit flags.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// Message carrying a DB_FEAT_COUNTER together with an end time and a group number; on the wire
    /// its fields go as end time, counter, then group.
    /// </summary>
    public class A_FEAT_COUNTER : ProtocolBase
    {
        public A_FEAT_COUNTER()
        {
            ID = ProtocolID.A_FEAT_COUNTER;
        }

        /// <summary>
        /// Builds a fresh instance, whose constructor has already set ID, and fills it by handing
        /// the buffer to the inherited Unpack.
        /// </summary>
        public static A_FEAT_COUNTER Load(byte[] d)
        {
            A_FEAT_COUNTER ret = new A_FEAT_COUNTER();
            ret.Unpack(d);
            return ret;
        }

        /// <summary>
        /// Text counterpart of the byte loader: the new instance is filled through the inherited
        /// Parse.
        /// </summary>
        public static A_FEAT_COUNTER Load(string s)
        {
            A_FEAT_COUNTER ret = new A_FEAT_COUNTER();
            ret.Parse(s);
            return ret;
        }

        /// <summary>
        /// When packID is true the ID is written before the members, and DefaultUnpack must be
        /// given the same flag, or it reads the ID as field data or a field as the ID.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// Base members go first so the layout matches UnpackMembers, which reads the base part
        /// before lEndTime, Counter and uGroup.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lEndTime);
            // The false argument is mirrored by GetProtocolBase(false) in UnpackMembers; the two
            // must stay equal for the nested counter to be read back from the right position.
            p.PackProtocolBase(Counter, false);
            p.Pack_uint32(uGroup);
        }

        /// <summary>
        /// Returns the unpacker's Index after the last field, which tells a caller how much of d
        /// was read.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lEndTime = u.Get_int64();
            Counter = u.GetProtocolBase<DB_FEAT_COUNTER>(false);
            uGroup = u.Get_uint32();
        }

        /// <summary>
        /// Builds the base part first, then writes each field followed by a comma, with numbers in
        /// lowercase hex: an lEndTime of 255 appears as "ff,". The nested counter's own text is
        /// placed inside braces.
        /// </summary>
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            // Only non-empty base text is wrapped, giving "{base}," at the front; DefaultParse
            // looks for that leading brace to decide whether to read a base part.
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.AppendFormat("{0:x}", lEndTime).Append(',');
            sb.Append('{').Append(Counter).Append("},");
            sb.AppendFormat("{0:x}", uGroup).Append(',');
            // The builder came from Acquire and is handed back here along with its text; it is not
            // touched after this call.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Reads fields in the order DefaultToString writes them, consuming p from the front. Null
        /// or empty text counts as success and leaves the fields unchanged. The first field that
        /// fails returns false at once, so fields read before it keep their new values.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            // A leading brace marks base text. The base parses a copy with the brace removed, and
            // p moves past the first "}," left in that copy only when the base parse succeeds and
            // that marker is found.
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            if (!ProtocolBase.ParseLong(ref p, ref lEndTime))
            {
                return false;
            }
            if (!ProtocolBase.ParseProtocol<DB_FEAT_COUNTER>(ref p, out Counter))
            {
                return false;
            }
            if (!ProtocolBase.ParseUInt(ref p, ref uGroup))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null counter only logs a warning; the object is still built and Counter is stored as
        /// null, so later packing and text output see a null counter.
        /// </summary>
        public A_FEAT_COUNTER(uint groupID, long endTime, DB_FEAT_COUNTER c) : this()
        {
            if (c == null)
            {
                TELRELIN.Logger.Instance.Warning(" new A_FEAT_COUNTER with NULL DB_FEAT_COUNTER ? ");
            }
            uGroup = groupID;
            lEndTime = endTime;
            Counter = c;
        }

        public long lEndTime;
        public DB_FEAT_COUNTER Counter;
        public uint uGroup;
    }


    /// <summary>
    /// Attribute table sent as two parallel int arrays: Indexs holds attribute keys and Values
    /// holds the number at the same position, so position i of one belongs with position i of the
    /// other.
    /// </summary>
    public class AttribData : ProtocolBase
    {
        public AttribData()
        {
            ID = ProtocolID.AttribData;
        }

        public static AttribData Load(byte[] d)
        {
            AttribData ret = new AttribData();
            ret.Unpack(d);
            return ret;
        }

        public static AttribData Load(string s)
        {
            AttribData ret = new AttribData();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// The two arrays are written one after the other, with no check that their lengths match;
        /// UnpackMembers reads them back in the same order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(Indexs);
            p.PackArray(Values);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Indexs = u.GetArray_int32();
            Values = u.GetArray_int32();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Each array is rendered by ArrayToString and followed by a comma, Indexs first, which
            // is the order DefaultParse reads them in.
            sb.Append(ProtocolBase.ArrayToString(Indexs)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(Values)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Empty input succeeds and leaves both arrays unchanged. Because the arrays are out
        /// arguments, each ParseArray call must assign its array even when it fails.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            if (!ProtocolBase.ParseArray(ref p, out Indexs))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray(ref p, out Values))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the key's position in Indexs and returns the value at that position. A missing key
        /// gives -1 from Array.IndexOf, and ElementAtOrDefault turns that into 0, as it does for a
        /// Values array too short to reach the position. Example: with Indexs {3,7} and Values
        /// {10,20}, key 7 returns 20 and key 5 returns 0. With a repeated key the first occurrence
        /// wins.
        /// </summary>
        public int this[TELRELIN.GameData._ATTRIB_.Index index]
        {
            get { return Values.ElementAtOrDefault(Array.IndexOf(Indexs, (int)index)); }
        }

        /// <summary>
        /// Calls GetKeys twice, once for keys and once for values, and relies on both calls
        /// yielding keys in the same order so each value lands at its key's position. ID is set by
        /// the parameterless constructor, which runs before the initializer.
        /// </summary>
        public static AttribData FromSetting(TELRELIN.GameData._ATTRIB_ setting)
        {
            return new AttribData
            {
                Indexs = setting.GetKeys().Select(i => (int)i).ToArray(),
                Values = setting.GetKeys().Select(i => setting[i]).ToArray(),
            };
        }
        /// <summary>
        /// Writes each key with the value at the same position; a missing value becomes 0, and for
        /// a repeated key the later position is written last.
        /// </summary>
        public TELRELIN.GameData._ATTRIB_ ToSetting()
        {
            var ret = new TELRELIN.GameData._ATTRIB_();
            for (int i = 0, size = Indexs.Length; i < size; ++i)
            {
                ret[(TELRELIN.GameData._ATTRIB_.Index)Indexs[i]] = Values.ElementAtOrDefault(i);
            }
            return ret;
        }

        /// <summary>
        /// Both arrays start empty rather than null, so on a new instance the indexer returns 0 and
        /// ToSetting returns an empty setting.
        /// </summary>
        public int[] Indexs = new int[0];
        public int[] Values = new int[0];
    }

    /// <summary>
    /// Cover image record for one player: a 64-bit player ID followed by raw image bytes.
    /// </summary>
    public class CharacterCoverData : ProtocolBase
    {
        public CharacterCoverData()
        {
            ID = ProtocolID.CharacterCoverData;
        }

        public static CharacterCoverData Load(byte[] d)
        {
            CharacterCoverData ret = new CharacterCoverData();
            ret.Unpack(d);
            return ret;
        }

        public static CharacterCoverData Load(string s)
        {
            CharacterCoverData ret = new CharacterCoverData();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // PlayerID comes before RawImage here and in UnpackMembers, DefaultToString and
            // DefaultParse, since all four walk the fields in this order.
            p.Pack_int64(PlayerID);
            p.PackArray(RawImage);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            PlayerID = u.Get_int64();
            RawImage = u.GetArray_byte();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // PlayerID is written in hex, so 4096 becomes "1000,"; the byte array goes through
            // ArrayToString.
            sb.AppendFormat("{0:x}", PlayerID).Append(',');
            sb.Append(ProtocolBase.ArrayToString(RawImage)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            // ParseLong gets PlayerID by ref, while ParseArray gets RawImage as an out argument
            // that it must assign, so a failed image parse can still replace the bytes.
            if (!ProtocolBase.ParseLong(ref p, ref PlayerID))
            {
                return false;
            }
            if (!ProtocolBase.ParseArray(ref p, out RawImage))
            {
                return false;
            }
            return true;
        }

        public Int64 PlayerID;
        /// <summary>
        /// Starts as an empty array, not null.
        /// </summary>
        public Byte[] RawImage = new Byte[0];
    }

    /// <summary>
    /// Describes the client with a platform code byte, a platform version string and a device
    /// information string, in that wire order.
    /// </summary>
    public class ClientInfo : ProtocolBase
    {
        public ClientInfo()
        {
            ID = ProtocolID.ClientInfo;
        }

        public static ClientInfo Load(byte[] d)
        {
            ClientInfo ret = new ClientInfo();
            ret.Unpack(d);
            return ret;
        }

        public static ClientInfo Load(string s)
        {
            ClientInfo ret = new ClientInfo();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Only the byte is sent; ClientPlatform is a view over PlatformCode, not a separate
            // field, so it adds nothing to the buffer.
            p.Pack_byte(PlatformCode);
            p.Pack_string(PlatformVersion);
            p.Pack_string(DeviceInfo);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            PlatformCode = u.Get_byte();
            PlatformVersion = u.Get_string();
            DeviceInfo = u.Get_string();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // The code byte is printed in hex, so 10 appears as "a,", while the two strings are
            // appended unchanged.
            sb.AppendFormat("{0:x}", PlatformCode).Append(',');
            sb.Append(PlatformVersion).Append(',');
            sb.Append(DeviceInfo).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            // Reads the byte, then the version, then the device string, the same order as packing;
            // a failure returns false with earlier fields already set.
            if (!ProtocolBase.ParseByte(ref p, ref PlatformCode))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref PlatformVersion))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref DeviceInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Typed view over PlatformCode: the getter casts the byte to ClientPlatform and the setter
        /// stores the value cast to a byte, so both names refer to one stored value.
        /// </summary>
        public ClientPlatform ClientPlatform
        {
            get { return (ClientPlatform)PlatformCode; }
            set { PlatformCode = (Byte)value; }
        }
        public Byte PlatformCode;
        /// <summary>
        /// Both strings start as "(None)" rather than empty or null.
        /// </summary>
        public String PlatformVersion = "(None)";
        public String DeviceInfo = "(None)";
    }

    /// <summary>
    /// Array of 64-bit switches, one slot per FLAG value, whose FunctionFlags slot also serves as a
    /// bit set of FunctionFlag values.
    /// </summary>
    public class FunctionSwitch : ProtocolBase
    {
        public FunctionSwitch()
        {
            ID = ProtocolID.FunctionSwitch;
        }

        public static FunctionSwitch Load(byte[] d)
        {
            FunctionSwitch ret = new FunctionSwitch();
            ret.Unpack(d);
            return ret;
        }

        public static FunctionSwitch Load(string s)
        {
            FunctionSwitch ret = new FunctionSwitch();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(flags);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // flags is replaced by the received array, whose length need not equal FLAG.MAX.
            flags = u.GetArray_int64();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.Append(ProtocolBase.ArrayToString(flags)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            if (!ProtocolBase.ParseArray(ref p, out flags))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Direct slot access by FLAG cast to a byte index; an array shorter than that index throws
        /// IndexOutOfRangeException, which can happen once flags has been replaced by unpacked or
        /// parsed data.
        /// </summary>
        public Int64 this[FLAG flag]
        {
            get { return flags[(Byte)flag]; }
            set { flags[(Byte)flag] = value; }
        }

        /// <summary>
        /// Reads and changes bits in the FunctionFlags slot, index 4. The getter is true only when
        /// every bit of the given flag is set, so None is always true. Example: a slot value of 5,
        /// binary 101, gives true for MonthlyLogin25DayRewards and KeepLogin10DayRewards and false
        /// for AccumulationLogin30DayRewards.
        /// </summary>
        public Boolean this[FunctionFlag flag]
        {
            get { return (flags[(Byte)FLAG.FunctionFlags] & (Int64)flag) == (Int64)flag; }
            set
            {
                if (value)
                {
                    flags[(Byte)FLAG.FunctionFlags] |= (Int64)flag;
                }
                else
                {
                    // Clearing ANDs with the complement, so only the given bits drop and the other
                    // switches in the slot keep their state.
                    flags[(Byte)FLAG.FunctionFlags] &= ~(Int64)flag;
                }
            }
        }

        /// <summary>
        /// Values are array positions; MAX is 5 and sizes the default array, so a new entry must go
        /// before MAX to get a slot.
        /// </summary>
        public enum FLAG : byte
        {
            HIDE_QSTCATCH_RWDLIST = 0,
            HIDE_QSTCATCH_MOB3D = 1,
            HIDE_QSTCATCH_ALL = 2,
            TEST_QSTCATCH_AS_ITEMROOT = 3,
            FunctionFlags = 4,
            MAX,
        }

        /// <summary>
        /// Each member is one bit of the FunctionFlags slot, so members can be combined with OR and
        /// tested together.
        /// </summary>
        [Flags]
        public enum FunctionFlag : long
        {
            None = 0,
            MonthlyLogin25DayRewards = 1L << 0,
            AccumulationLogin30DayRewards = 1L << 1,
            KeepLogin10DayRewards = 1L << 2,
            DailyWheelLottery = 1L << 3,
        }

        /// <summary>
        /// Five zeroed slots by default, one for each FLAG value below MAX.
        /// </summary>
        public Int64[] flags = new Int64[(byte)FLAG.MAX];
    }

    /// <summary>
    /// Shop item entry with product, price, icon number, atlas and sprite names, display name,
    /// comment and expiry time.
    /// </summary>
    public class IabShopData : ProtocolBase
    {
        public IabShopData()
        {
            ID = ProtocolID.IabShopData;
        }

        public static IabShopData Load(byte[] d)
        {
            IabShopData ret = new IabShopData();
            ret.Unpack(d);
            return ret;
        }

        public static IabShopData Load(string s)
        {
            IabShopData ret = new IabShopData();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// Eight fields in a fixed order; UnpackMembers, DefaultToString and DefaultParse follow
        /// the same sequence, so an added field needs the same place in each.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_string(Product);
            p.Pack_int32(Price);
            p.Pack_int32(Icon);
            p.Pack_string(Atlas);
            p.Pack_string(Sprite);
            p.Pack_string(Name);
            p.Pack_string(Comment);
            p.Pack_int64(ExpireTime);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Product = u.Get_string();
            Price = u.Get_int32();
            Icon = u.Get_int32();
            Atlas = u.Get_string();
            Sprite = u.Get_string();
            Name = u.Get_string();
            Comment = u.Get_string();
            ExpireTime = u.Get_int64();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // Strings are appended unchanged, while Price, Icon and ExpireTime are written in hex:
            // a price of 300 appears as "12c,".
            sb.Append(Product).Append(',');
            sb.AppendFormat("{0:x}", Price).Append(',');
            sb.AppendFormat("{0:x}", Icon).Append(',');
            sb.Append(Atlas).Append(',');
            sb.Append(Sprite).Append(',');
            sb.Append(Name).Append(',');
            sb.Append(Comment).Append(',');
            sb.AppendFormat("{0:x}", ExpireTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string inner = p.Substring(1);
                if (base.DefaultParse(ref inner))
                {
                    var i = inner.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                    {
                        p = inner.Substring(i + 2);
                    }
                }
            }

            // Each call takes the next field from the front of p; the first failure returns false,
            // leaving the fields before it already filled.
            if (!ProtocolBase.ParseString(ref p, ref Product))
            {
                return false;
            }
            if (!ProtocolBase.ParseInt(ref p, ref Price))
            {
                return false;
            }
            if (!ProtocolBase.ParseInt(ref p, ref Icon))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref Atlas))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref Sprite))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref Name))
            {
                return false;
            }
            if (!ProtocolBase.ParseString(ref p, ref Comment))
            {
                return false;
            }
            if (!ProtocolBase.ParseLong(ref p, ref ExpireTime))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// String fields start as string.Empty rather than null.
        /// </summary>
        public String Product = string.Empty;
        public Int32 Price;
        public Int32 Icon;
        public String Atlas = string.Empty;
        public String Sprite = string.Empty;
        public String Name = string.Empty;
        public String Comment = string.Empty;
        public Int64 ExpireTime;
    }
}
