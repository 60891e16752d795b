/*
 * Carries a login ID and a list of 64-bit room keys, with a binary form built by BinaryPacker and
 * a comma-separated text form. Both forms place the base members first, then login_id, then
 * RoomKey. UnpackMembers and DefaultParse read them back in that order, and Load(byte[]) or
 * Load(string) rebuild an instance from either form.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 聊天室属性 关键帧
    /// </summary>
    public class M2A_RequestChatRoomData : ProtocolBase
    {
        public M2A_RequestChatRoomData()
        {
            this.ID = ProtocolID.M2A_RequestChatRoomData;
        }
        public static M2A_RequestChatRoomData Load(byte[] d)
        {
            M2A_RequestChatRoomData p = new M2A_RequestChatRoomData();
            p.Unpack(d);
            return p;
        }
        public static M2A_RequestChatRoomData Load(string s)
        {
            M2A_RequestChatRoomData p = new M2A_RequestChatRoomData();
            p.Parse(s);
            return p;
        }
        public long login_id;
        /// <summary>
        /// Starts as an empty array, so packing or printing before it is set sees a zero-length
        /// list.
        /// </summary>
        public long[] RoomKey = new long[0];
        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(this.login_id);
            // RoomKey follows login_id, so on the reading side GetArray_int64 must come right
            // after Get_int64 to keep the stream aligned.
            p.PackArray(this.RoomKey);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.login_id = u.Get_int64();
            this.RoomKey = u.GetArray_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // login_id prints as lowercase hex with no prefix. For example, 26 becomes "1a,", and
            // -1 shows its two's-complement digits as "ffffffffffffffff,".
            s.AppendFormat("{0:x}", this.login_id).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.RoomKey)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        public override bool DefaultParse(ref string p)
        {
            if (!String.IsNullOrEmpty(p))
            {
                if (p[0] == '{')
                {
                    string s = p.Substring(1);
                    if (base.DefaultParse(ref s))
                    {
                        int i = s.IndexOf("},", StringComparison.Ordinal);
                        if (i >= 0)
                        {
                            p = s.Substring(i + 2);
                        }
                    }
                }
                // login_id must parse before RoomKey. Each step returns false at once if its field
                // cannot be read, and the later fields are left unchanged.
                if (!ProtocolBase.ParseLong(ref p, ref this.login_id))
                {
                    return false;
                }

                if (!ProtocolBase.ParseArray(ref p, out this.RoomKey))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
