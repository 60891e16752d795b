/*
 * Pairs a chat room ID with an array of DB_ChatRoom_Content entries and converts the pair to a
 * binary buffer or to comma-separated text. The base members come first in every form, then
 * roomID, then Contents, and the unpack and parse paths read them back in that order. Load(byte[])
 * and Load(string) create an instance and fill it through the inherited Unpack or Parse.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 聊天室信息
    /// </summary>
    public class M2C_RequestChatRoomContent : ProtocolBase
    {
        /// <summary>
        /// roomID is declared above the constructor and Contents below the Load methods, but both
        /// are serialized with roomID first.
        /// </summary>
        public long roomID;
        public M2C_RequestChatRoomContent()
        {
            this.ID = ProtocolID.M2C_RequestChatRoomContent;
        }
        public static M2C_RequestChatRoomContent Load(byte[] d)
        {
            M2C_RequestChatRoomContent p = new M2C_RequestChatRoomContent();
            p.Unpack(d);
            return p;
        }
        public static M2C_RequestChatRoomContent Load(string s)
        {
            M2C_RequestChatRoomContent p = new M2C_RequestChatRoomContent();
            p.Parse(s);
            return p;
        }
        /// <summary>
        /// Starts as an empty array, so a reply with no entries packs and prints as a zero-length
        /// list.
        /// </summary>
        public DB_ChatRoom_Content[] Contents = new DB_ChatRoom_Content[0];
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
            p.Pack_int64(this.roomID);

            p.PackArray(this.Contents);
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
            this.roomID = u.Get_int64();

            // Contents is assigned the array read from the buffer, replacing the initial empty
            // one.
            this.Contents = u.GetArray_ProtocolBase<DB_ChatRoom_Content>();
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // roomID prints as lowercase hex, so room 4096 is written "1000,", and the array text
            // follows it.
            s.AppendFormat("{0:x}", this.roomID).Append(',');

            s.Append(ProtocolBase.ArrayToString(this.Contents)).Append(',');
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
                if (!ProtocolBase.ParseLong(ref p, ref this.roomID))
                {
                    return false;
                }

                // Runs only after roomID parsed, so a failure here returns false with roomID
                // already set from the text.
                if (!ProtocolBase.ParseArray(ref p, out this.Contents))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
