/*
 * Defines item messages. M2C_ItemExpand carries a 64-bit and a 32-bit value. C2M_ItemMerge sends a
 * MixType byte, a target item id and an array of further item ids. M2C_ItemMerge returns a success
 * flag, a message, a nested DB_ITEM_DATA and an id array. C2M_ItemRefine sends a single target
 * item id. Each class stamps its ProtocolID in the constructor and converts between its fields and
 * two forms: binary, through PackMembers and UnpackMembers wrapped by DefaultPack and
 * DefaultUnpack with an optional 32-bit ID prefix, and comma-separated text, through
 * DefaultToString and DefaultParse. The two C2M classes also implement UIProtocol.
 */
using System;
using System.Text;

using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 物品增加可使用次数, M->C
    /// </summary>
    public class M2C_ItemExpand : ProtocolBase
    {
        /// <summary>
        /// lPoint is sent as 64 bits and nLimitAdd as 32 bits. The reader uses the same widths in
        /// the same order, so changing either type changes the wire layout.
        /// </summary>
        public long lPoint = 0;
        public int nLimitAdd = 0;
  
        public M2C_ItemExpand()
        {
            // Stamps this class's ProtocolID, which DefaultPack writes first when packID is true.
            ID = ProtocolID.M2C_ItemExpand;
        }

        public static M2C_ItemExpand Load(byte[] d)
        {
            M2C_ItemExpand ret = new M2C_ItemExpand();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_ItemExpand Load(string s)
        {
            M2C_ItemExpand ret = new M2C_ItemExpand();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                // With packID false no ID is written, and the data must then be read with unpackID
                // false.
                bp.PackU32((uint)ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(this.lPoint);
            // nLimitAdd follows lPoint directly and takes 4 bytes.
            p.Pack_int32(this.nLimitAdd);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)bu.GetU32();
            }
            this.UnpackMembers(ref bu);
            // The returned Index marks where reading stopped after nLimitAdd.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.lPoint = u.Get_int64();
            // Reads a 32-bit value to match the Pack_int32 call in PackMembers.
            this.nLimitAdd = u.Get_int32();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            // Base text, when present, is wrapped as '{base},' for DefaultParse to skip.
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", this.lPoint).Append(',');
            // nLimitAdd is an int, so -1 prints as "ffffffff,", while lPoint at -1 prints as
            // sixteen f's.
            sb.AppendFormat("{0:x}", this.nLimitAdd).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and leaves both fields unchanged.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // The base prefix is skipped only when its parse succeeds and "}," is found.
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }

            if (!ParseLong(ref p, ref this.lPoint))
            {
                return false;
            }
            // ParseInt reads the 32-bit field after the long; the first failure returns false.
            if (!ParseInt(ref p, ref this.nLimitAdd))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 物品合并/拆分 C->M
    /// </summary>
    public class C2M_ItemMerge : ProtocolBase, UIProtocol
    {
        /// <summary>
        /// MixType names the values of ItemMixType: MERGER is 0 and BREAK is 1. The field itself is
        /// a raw byte, so other values pass through unchecked.
        /// </summary>
        public enum MixType : byte
        {
            MERGER = 0,
            BREAK = 1
        }

        /// <summary>
        /// Filled by a cast from MixType; for example, (byte)MixType.BREAK gives 1.
        /// </summary>
        public byte ItemMixType = 0;
        public long TargetItemID = 0;
        /// <summary>
        /// Starts as an empty array and is sent after TargetItemID as a single array field.
        /// </summary>
        public long[] SacrificeItemID = new long[0];

        public C2M_ItemMerge()
        {
            ID = ProtocolID.C2M_ItemMerge;
        }

        public static C2M_ItemMerge Load(byte[] d)
        {
            C2M_ItemMerge ret = new C2M_ItemMerge();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_ItemMerge Load(string s)
        {
            C2M_ItemMerge ret = new C2M_ItemMerge();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                bp.PackU32((uint)ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The order is mix type byte, target id, then id array, and UnpackMembers reads them
            // the same way.
            p.Pack_byte(this.ItemMixType);
            p.Pack_int64(this.TargetItemID);
            p.PackArray(this.SacrificeItemID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)bu.GetU32();
            }
            this.UnpackMembers(ref bu);
            // Index after the array has been read is returned.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.ItemMixType = u.Get_byte();
            this.TargetItemID = u.Get_int64();
            // Replaces SacrificeItemID with the array the unpacker returns.
            this.SacrificeItemID = u.GetArray_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // ItemMixType prints in hex, so BREAK appears as "1,".
            sb.AppendFormat("{0:x}", this.ItemMixType).Append(',');
            sb.AppendFormat("{0:x}", this.TargetItemID).Append(',');
            sb.Append(ArrayToString(this.SacrificeItemID)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // An empty string counts as success without changing any field.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }

            // ParseByte, ParseLong and ParseArray run in print order, and the first failure ends
            // the parse.
            if (!ParseByte(ref p, ref this.ItemMixType))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.TargetItemID))
            {
                return false;
            }
            // The out argument replaces SacrificeItemID even when the call returns false.
            if (!ParseArray(ref p, out this.SacrificeItemID))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 物品合并返回 M->C
    /// </summary>
    public class M2C_ItemMerge : ProtocolBase
    {
        /// <summary>
        /// isSuccess is a boolean in binary and is printed as "1," or "0," in text.
        /// </summary>
        public bool isSuccess = false;
        public string pMessage = null;
        /// <summary>
        /// Starts as a fresh DB_ITEM_DATA. UnpackMembers and DefaultParse both assign whatever
        /// object GetProtocolBase and ParseProtocol return, so a reference taken before a load
        /// still points to the old object.
        /// </summary>
        public DB_ITEM_DATA MergeItem = new DB_ITEM_DATA();
        /// <summary>
        /// Starts as an empty array, so a fresh instance packs and prints an empty list.
        /// </summary>
        public long[] DeleterItems = new long[0];

        public M2C_ItemMerge()
        {
            ID = ProtocolID.M2C_ItemMerge;
        }

        public static M2C_ItemMerge Load(byte[] d)
        {
            M2C_ItemMerge ret = new M2C_ItemMerge();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_ItemMerge Load(string s)
        {
            M2C_ItemMerge ret = new M2C_ItemMerge();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                // The ID prefix is written only when packID is true; DefaultUnpack must be called
                // with the same choice.
                bp.PackU32((uint)ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The order is flag, message, nested item, id array.
            p.Pack_boolean(this.isSuccess);
            p.Pack_string(pMessage);
            // The nested item is packed with false and read back with
            // GetProtocolBase<DB_ITEM_DATA>(false). Both calls must pass the same flag so that the
            // nested layout matches.
            p.PackProtocolBase(this.MergeItem, false);
            p.PackArray(this.DeleterItems);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)bu.GetU32();
            }
            this.UnpackMembers(ref bu);
            // Index after DeleterItems has been read is returned to the caller.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.isSuccess = u.Get_boolean();
            this.pMessage = u.Get_string();
            // The nested item comes between pMessage and DeleterItems, so its layout decides where
            // the array starts.
            this.MergeItem = u.GetProtocolBase<DB_ITEM_DATA>(false);
            this.DeleterItems = u.GetArray_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The flag is written as a digit rather than as True or False.
            sb.Append(isSuccess ? "1," : "0,");
            sb.Append(pMessage).Append(',');
            // The nested item is enclosed in '{' and "},". Its text comes from
            // StringBuilder.Append(object), which calls MergeItem's ToString.
            sb.Append('{').Append(this.MergeItem).Append("},");
            sb.Append(ArrayToString(this.DeleterItems)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true, and the fields keep their current values.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }

            // The flag is read first, then the message, the nested item and the array, mirroring
            // DefaultToString.
            if (!ParseBool(ref p, ref this.isSuccess))
            {
                return false;
            }
            if (!ParseString(ref p, ref pMessage))
            {
                return false;
            }
            // ParseProtocol assigns MergeItem through out, so the field is replaced even when the
            // call returns false.
            if (!ParseProtocol(ref p, out this.MergeItem))
            {
                return false;
            }
            if (!ParseArray(ref p, out this.DeleterItems))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 物品精炼 C->M
    /// </summary>
    public class C2M_ItemRefine : ProtocolBase, UIProtocol
    {
        /// <summary>
        /// Only this target item id follows the base members in both forms.
        /// </summary>
        public long TargetItemID = 0;

        public C2M_ItemRefine()
        {
            ID = ProtocolID.C2M_ItemRefine;
        }

        public static C2M_ItemRefine Load(byte[] d)
        {
            C2M_ItemRefine ret = new C2M_ItemRefine();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_ItemRefine Load(string s)
        {
            C2M_ItemRefine ret = new C2M_ItemRefine();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                // With packID false only the members are written, and the reader must use unpackID
                // false.
                bp.PackU32((uint)ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The single 64-bit field comes right after the base members.
            p.Pack_int64(this.TargetItemID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)bu.GetU32();
            }
            this.UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads the id from the position PackMembers wrote it to.
            this.TargetItemID = u.Get_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Prints the id in hex; for example, 4096 gives "1000,".
            sb.AppendFormat("{0:x}", this.TargetItemID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Empty text returns true and leaves TargetItemID unchanged.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }
            // After the optional base prefix, the id is the only field, and a failure to read it
            // returns false.
            if (!ParseLong(ref p, ref this.TargetItemID))
            {
                return false;
            }

            return true;
        }
    }
}
