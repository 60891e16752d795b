/*
 * Holds the chat constants and the room-name rules: the chat type enum, a check for which types go
 * through a chat room, and prefix tests that sort room names into special, party and guild rooms.
 * Party and guild room names are built by joining a prefix to a numeric id. Both of those prefixes
 * start with the special prefix, so every built name also counts as special. IsValidChatRoomName
 * rejects any special name, so a user-chosen room can never take a party or guild name.
 */
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
	public static class CHAT
	{
        /// <summary>
        /// 特殊房间名
        /// </summary>
        public const String ROOM_PREFIX_SP = "_";

        public const String ROOM_PREFIX_PARTY = "_p";
        public const String ROOM_PREFIX_GUILD = "_g";

        /// <summary>
        /// 用于聊天简化信息之间的间隔符
        /// </summary>
        public const String SPLIT_CHAR = ":";

        /// <summary>
        /// 聊天室和消息框中，消息的最大行数
        /// </summary>
        public const Int32 MAX_LINE = 100;

        /// <summary>
        /// 聊天室和消息框中，消息的最大字节数
        /// </summary>
        public const Int32 MAX_WIDTH = 999;

        /// <summary>
        /// 聊天室每个房间的最大人硬
        /// </summary>
        public const Int32 CHATROOM_MAX_MEMBER = 99;

        /// <summary>
        /// 每个玩家能使用的聊天室数量
        /// </summary>
        public const Int32 CHATROOM_MAX_COUNT_PER_PLAYER = 10;

        /// <summary>
        /// 聊天类型
        /// </summary>
        public enum TYPE : byte
        {
            WORLD = 0,    //全世界
            REGION = 1,   //当前区域
            CHATROOM = 2,  //公开聊天室
            TEAM = 3,    //私有队伍
            UNION = 4,   //临时聊天室
            PRIVATE = 5,  //私聊
            POPUP = 6,    //弹出物品
        }

        /// <summary>
        /// Only CHATROOM and UNION are backed by a chat room; every other type, including any cast
        /// value outside the enum, returns false.
        /// </summary>
        public static bool IsUsingChatRoom(CHAT.TYPE type)
        {
            if (type == TYPE.CHATROOM || type == TYPE.UNION)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 聊天室名字是否有效
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsValidChatRoomName(String name)
        {
            //空的不算
            if (String.IsNullOrEmpty(name))
            {
                // Null and empty fail here first, which also keeps the later prefix test from
                // calling IndexOf on a null string.
                return false;
            }

            //后面SQL有参数所以过滤掉'
            if (name.Contains("'"))
            {
                // A single quote anywhere in the name rejects it, not only one at the start or
                // end.
                return false;
            }

            //保护字不算
            if (_RESERVED_.IsReservedWord(name))
            {
                return false;
            }

            //特殊字符不算
            if (IsSpecialChatRoomName(name))
            {
                // Any name starting with an underscore fails, which covers the party and guild
                // forms such as "_p7" and "_g7".
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是不是特殊名字（特殊房间前缀）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsSpecialChatRoomName(String name)
        {
            // IndexOf(...) == 0 with ordinal comparison acts as a case-sensitive prefix test; a
            // null name throws here, so callers must check for null first, as IsValidChatRoomName
            // does.
            if (name.IndexOf(CHAT.ROOM_PREFIX_SP, System.StringComparison.Ordinal) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是不是队伍房间名字
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsPartyChatRoomName(String name)
        {
            // For "_p42" this returns true; "_g42" and "_P42" return false because the comparison
            // is ordinal.
            if (name.IndexOf(CHAT.ROOM_PREFIX_PARTY, System.StringComparison.Ordinal) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是不是公会聊天室名字
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsGuildChatRoomName(String name)
        {
            if (name.IndexOf(CHAT.ROOM_PREFIX_GUILD, System.StringComparison.Ordinal) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否该聊天室是特殊聊天室
        /// </summary>
        /// <param name="chatRoom"></param>
        /// <returns></returns>
        public static bool IsSpecialChatRoom(this DB_ChatRoom_Data chatRoom)
        {
            // The extension reads only pName, so a room record whose pName is null throws inside
            // the name test.
            if (IsSpecialChatRoomName(chatRoom.pName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否该聊天室是是公会聊天室
        /// </summary>
        /// <param name="chatRoom"></param>
        /// <returns></returns>
        public static bool IsGuildChatRoom(this DB_ChatRoom_Data chatRoom)
        {
            if (IsGuildChatRoomName(chatRoom.pName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否该聊天室是是队伍聊天室
        /// </summary>
        /// <param name="chatRoom"></param>
        /// <returns></returns>
        public static bool IsPartyChatRoom(this DB_ChatRoom_Data chatRoom)
        {
            if (IsPartyChatRoomName(chatRoom.pName))
            {
                return true;
            }

            return false;
        }

        public static string PartyChatRoomName(long partyID)
        {
            // The id is appended with its default string form, so party id 42 gives "_p42", which
            // both IsPartyChatRoomName and IsSpecialChatRoomName accept.
            return CHAT.ROOM_PREFIX_PARTY + partyID;
        }

        public static string GuildChatRoomName(long guildId)
        {
            // Guild id 7 gives "_g7"; such a name never passes IsValidChatRoomName because it
            // starts with the special prefix.
            return CHAT.ROOM_PREFIX_GUILD + guildId;
        }
	}
}
