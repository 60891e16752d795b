/*
 * Defines the group-invite and multi-member chat-room invite messages. A2M_InviteGroup,
 * C2M_InviteGroup and M2A_InviteGroup carry single player ids. C2M_InviteMultiChatRoomMembers and
 * M2A_InviteMultiChatRoomMembers carry a room id, a room name and an array of player ids, and the
 * M2A form adds a login id and a blacklist array. Every class follows one pattern: the constructor
 * stamps the ProtocolID, Load fills an instance from bytes or text, DefaultPack and DefaultUnpack
 * wrap PackMembers and UnpackMembers with an optional 32-bit ID prefix, and DefaultToString and
 * DefaultParse write and read a comma-separated text form. A2M_InviteGroup and M2A_InviteGroup
 * have the same field layout in both forms; only their ProtocolID differs.
 */
using System.Text;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
    using System;

    /// <summary>
    /// 邀请多人入聊天室, A2M
    /// </summary>
    public class A2M_InviteGroup : ProtocolBase
    {
        // 邀请者
        public long inviter = 0;
        // 被邀请者的角色id
        public long invitee = 0;
        // 邀请者的name
        public string inviter_name = string.Empty;

        /// <summary>
        /// The fields are declared with invitee before inviter_name, but PackMembers and
        /// DefaultToString send inviter, inviter_name, invitee. Any change must keep the pack,
        /// unpack, print and parse orders in step with each other; the declaration order does not
        /// matter.
        /// </summary>
        public A2M_InviteGroup()
        {
            ID = ProtocolID.A2M_InviteGroup;
        }

        public static A2M_InviteGroup Load(byte[] d)
        {
            A2M_InviteGroup ret = new A2M_InviteGroup();
            // Creates a fresh instance and fills it through the base class's Unpack; the string
            // overload uses Parse instead.
            ret.Unpack(d);
            return ret;
        }

        public static A2M_InviteGroup Load(string s)
        {
            A2M_InviteGroup ret = new A2M_InviteGroup();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            // When packID is false, the output starts directly with the base members.
            // DefaultUnpack must then be called with unpackID false, or the first four bytes of
            // the members would be read as the ID.
            if (packID)
            {
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Wire order is inviter, inviter_name, invitee, after the base members, and
            // UnpackMembers reads them in exactly this order.
            base.PackMembers(ref p);
            p.Pack_int64(this.inviter);
            p.Pack_string(this.inviter_name);
            p.Pack_int64(this.invitee);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            // The returned Index is where the unpacker stopped after invitee.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.inviter = u.Get_int64();
            this.inviter_name = u.Get_string();
            this.invitee = u.Get_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            // Base text, when there is any, is enclosed as '{base},' so that DefaultParse can skip
            // over it.
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Ids print as lowercase hex, so an inviter of 4096 gives "1000,". inviter_name is
            // written as it is, between the two ids.
            sb.AppendFormat("{0:x}", this.inviter).Append(',');
            sb.Append(this.inviter_name).Append(',');
            sb.AppendFormat("{0:x}", this.invitee).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Empty or null input returns true without touching any field.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // Base text is parsed from the character after '{'. p is moved past the first "},"
            // only if that parse succeeds and the marker exists.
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

            // The three fields are read in print order, and parsing stops with false at the first
            // one that fails.
            if (!ParseLong(ref p, ref this.inviter))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.inviter_name))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.invitee))
            {
                return false;
            }

            return true;
        }
    }    
    
    /// <summary>
    /// 邀请多人入聊天室, C2M
    /// </summary>
    public class C2M_InviteGroup : ProtocolBase
    {
        // 被邀请者的角色id
        public long invitee = 0;

        /// <summary>
        /// This message carries only the invitee id after the base members; no inviter fields are
        /// sent.
        /// </summary>
        public C2M_InviteGroup()
        {
            ID = ProtocolID.C2M_InviteGroup;
        }

        public static C2M_InviteGroup Load(byte[] d)
        {
            C2M_InviteGroup ret = new C2M_InviteGroup();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_InviteGroup Load(string s)
        {
            C2M_InviteGroup ret = new C2M_InviteGroup();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                // Without the ID prefix, the output holds just the base members and the 8-byte
                // invitee.
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // invitee is the only field of this class, written as 64 bits.
            p.Pack_int64(this.invitee);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads invitee back from the same position PackMembers wrote it to.
            this.invitee = u.Get_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Because invitee is a long, -1 prints as sixteen f's followed by a comma.
            sb.AppendFormat("{0:x}", this.invitee).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // Skips the '{base},' prefix only when the base parse succeeds and "}," is found.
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

            // A failure here leaves invitee unchanged and makes the whole parse return false.
            if (!ParseLong(ref p, ref this.invitee))
            {
                return false;
            }

            return true;
        }
    }
    

    /// <summary>
    /// 邀请多人入聊天室, M2A
    /// </summary>
    public class M2A_InviteGroup : ProtocolBase
    {
        // 邀请者
        public long inviter = 0;
        // 被邀请者的角色id
        public long invitee = 0;
        // 邀请者的name
        public string inviter_name = string.Empty;

        /// <summary>
        /// The fields and their order in both forms match A2M_InviteGroup; only the ProtocolID
        /// stamped here differs.
        /// </summary>
        public M2A_InviteGroup()
        {
            ID = ProtocolID.M2A_InviteGroup;
        }

        public static M2A_InviteGroup Load(byte[] d)
        {
            M2A_InviteGroup ret = new M2A_InviteGroup();
            ret.Unpack(d);
            return ret;
        }

        public static M2A_InviteGroup Load(string s)
        {
            M2A_InviteGroup ret = new M2A_InviteGroup();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                // The ID prefix is written only when packID is true, and the reader must make the
                // same choice.
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The order is inviter, inviter_name, invitee, the same as in A2M_InviteGroup and
            // different from the declaration order above.
            p.Pack_int64(this.inviter);
            p.Pack_string(this.inviter_name);
            p.Pack_int64(this.invitee);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.inviter = u.Get_int64();
            // The string sits between the two ids, so it has to be read before invitee.
            this.inviter_name = u.Get_string();
            this.invitee = u.Get_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Each value ends with a comma, and ids are hex; for example, invitee 255 gives "ff,".
            sb.AppendFormat("{0:x}", this.inviter).Append(',');
            sb.Append(this.inviter_name).Append(',');
            sb.AppendFormat("{0:x}", this.invitee).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Empty text is treated as a successful parse that changes nothing.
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

            // Reads in print order and stops at the first field that fails.
            if (!ParseLong(ref p, ref this.inviter))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.inviter_name))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.invitee))
            {
                return false;
            }

            return true;
        }
    }    
    
    /// <summary>
    /// 邀请多人聊天室成员协议, CA-> C
    /// </summary>
    public class C2M_InviteMultiChatRoomMembers : ProtocolBase
    {
        /// <summary>
        /// pRoomName starts as null, which StringBuilder.Append writes as nothing, so a fresh
        /// instance prints an empty name between two commas.
        /// </summary>
        public long lRoomID = 0;
        public string pRoomName = null;
        /// <summary>
        /// Holds the invited player ids. It goes through PackArray and GetArray_int64 in binary,
        /// and through ArrayToString and ParseArray in text, as a single field.
        /// </summary>
        public long[] lPlayerID = new long[0];

        public C2M_InviteMultiChatRoomMembers()
        {
            // Sets this class's ProtocolID, which DefaultPack writes first when packID is true.
            ID = ProtocolID.C2M_InviteMultiChatRoomMembers;
        }

        public static C2M_InviteMultiChatRoomMembers Load(byte[] d)
        {
            C2M_InviteMultiChatRoomMembers ret = new C2M_InviteMultiChatRoomMembers();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_InviteMultiChatRoomMembers Load(string s)
        {
            C2M_InviteMultiChatRoomMembers ret = new C2M_InviteMultiChatRoomMembers();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The order is room id, room name, player-id array, and UnpackMembers reads them in
            // the same order.
            p.Pack_int64(this.lRoomID);
            p.Pack_string(this.pRoomName);
            p.PackArray(this.lPlayerID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.lRoomID = u.Get_int64();
            this.pRoomName = u.Get_string();
            // Replaces lPlayerID with the array the unpacker returns, instead of filling the old
            // one.
            this.lPlayerID = u.GetArray_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The room id prints in hex, then the name as it is, then the array text from
            // ArrayToString, each followed by a comma.
            sb.AppendFormat("{0:x}", this.lRoomID).Append(',');
            sb.Append(this.pRoomName).Append(',');
            sb.Append(ArrayToString(this.lPlayerID)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true and keeps the current field values.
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

            if (!ParseLong(ref p, ref this.lRoomID))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.pRoomName))
            {
                return false;
            }
            // ParseArray assigns lPlayerID through out, so the field is replaced even when the
            // call returns false.
            if (!ParseArray(ref p, out this.lPlayerID))
            {
                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// 邀请多人聊天室成员协议, CA-> M 
    /// </summary>
    public class M2A_InviteMultiChatRoomMembers : ProtocolBase
    {
        public long lRoomID = 0;
        public string pRoomName = null;
        public long[] lPlayerID = new long[0];
        /// <summary>
        /// loginID sits between the two arrays, in both binary and text order.
        /// </summary>
        public long loginID = 0;
        /// <summary>
        /// Starts as an empty array, like lPlayerID, so a fresh instance never hands null to
        /// PackArray or ArrayToString.
        /// </summary>
        public long[] InBlackList = new long[0];
        
        public M2A_InviteMultiChatRoomMembers()
        {
            // Sets this class's ProtocolID; a matching DefaultUnpack with unpackID true overwrites
            // it from the data.
            ID = ProtocolID.M2A_InviteMultiChatRoomMembers;
        }

        public static M2A_InviteMultiChatRoomMembers Load(byte[] d)
        {
            M2A_InviteMultiChatRoomMembers ret = new M2A_InviteMultiChatRoomMembers();
            ret.Unpack(d);
            return ret;
        }

        public static M2A_InviteMultiChatRoomMembers Load(string s)
        {
            M2A_InviteMultiChatRoomMembers ret = new M2A_InviteMultiChatRoomMembers();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(this.lRoomID);
            p.Pack_string(this.pRoomName);
            // The five fields go in this order: room id, room name, player ids, login id,
            // blacklist. Inserting a field means changing UnpackMembers, DefaultToString and
            // DefaultParse at the same position.
            p.PackArray(this.lPlayerID);
            p.Pack_int64(this.loginID);
            p.PackArray(this.InBlackList);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            // Index after the blacklist array is read is returned to the caller.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.lRoomID = u.Get_int64();
            this.pRoomName = u.Get_string();
            this.lPlayerID = u.GetArray_int64();
            this.loginID = u.Get_int64();
            // The second array is read last, after loginID, which mirrors the order used by
            // PackMembers.
            this.InBlackList = u.GetArray_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Each field ends with a comma, so a fresh instance prints "0," and an empty name
            // before the two array texts.
            sb.AppendFormat("{0:x}", this.lRoomID).Append(',');
            sb.Append(this.pRoomName).Append(',');
            sb.Append(ArrayToString(this.lPlayerID)).Append(',');
            sb.AppendFormat("{0:x}", this.loginID).Append(',');
            sb.Append(ArrayToString(this.InBlackList)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading '{' means base-class text comes first, and it is skipped up to the first
            // "}," after a successful base parse.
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

            if (!ParseLong(ref p, ref this.lRoomID))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.pRoomName))
            {
                return false;
            }
            // The out argument replaces lPlayerID whether or not the parse succeeds.
            if (!ParseArray(ref p, out this.lPlayerID))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.loginID))
            {
                return false;
            }
            // The blacklist is the last field. A failure here returns false after the four fields
            // before it have already been updated.
            if (!ParseArray(ref p, out this.InBlackList))
            {
                return false;
            }

            return true;
        }
    }
}
