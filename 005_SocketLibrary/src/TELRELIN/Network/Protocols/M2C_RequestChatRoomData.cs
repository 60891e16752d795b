/*
 * Wraps one DB_ChatRoom_Data record so it can be sent as a binary buffer or exchanged as
 * comma-separated text. Each form carries the base members followed by the room record. The static
 * Load overloads rebuild an instance from bytes through the inherited Unpack or from text through
 * Parse.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 聊天室属性 关键帧
    /// </summary>
    public class M2C_RequestChatRoomData : ProtocolBase
    {
        public M2C_RequestChatRoomData()
        {
            this.ID = ProtocolID.M2C_RequestChatRoomData;
        }

        public static M2C_RequestChatRoomData Load(byte[] d)
        {
            M2C_RequestChatRoomData p = new M2C_RequestChatRoomData();
            p.Unpack(d);
            return p;
        }
        public static M2C_RequestChatRoomData Load(string s)
        {
            M2C_RequestChatRoomData p = new M2C_RequestChatRoomData();
            p.Parse(s);
            return p;
        }
        /// <summary>
        /// Starts as a fresh record, so there is an object to pack and print even when the field
        /// was never assigned.
        /// </summary>
        public DB_ChatRoom_Data ChatRoom = new DB_ChatRoom_Data();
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
            // The nested record is written with the false flag, and UnpackMembers reads it back
            // with the same false flag.
            p.PackProtocolBase(this.ChatRoom, false);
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
            // Assigns the record that GetProtocolBase returns, replacing the one set by the field
            // initializer.
            this.ChatRoom = u.GetProtocolBase<DB_ChatRoom_Data>(false);
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // The record's own text is enclosed as "{...},", after any "{base}," prefix.
            s.Append('{').Append(this.ChatRoom).Append("},");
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
                // ParseProtocol writes ChatRoom through an out parameter, so the field is
                // reassigned whether or not parsing succeeds.
                if (!ProtocolBase.ParseProtocol<DB_ChatRoom_Data>(ref p, out this.ChatRoom))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
