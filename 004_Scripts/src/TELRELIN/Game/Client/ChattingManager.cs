/*
 * Tracks the client's chat state: the rooms the player belongs to and their message queues, which
 * room is current for each chat type, and the open private-chat target. The current room is kept
 * as three remembered ids, one each for guild, party and other rooms. The NowChatRoom setter
 * writes whichever slot matches the room's kind, while the getter reads the slot picked by
 * ChatTypeNow, so ChatTypeNow must match before a set room reads back. Every lookup goes through
 * m_MyChatRoomList, so a remembered id whose room is no longer in that map reads as null.
 */
using System.Collections.Generic;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public class ChatManager
    {
        protected readonly ICharacter m_Character;

        /// <summary>
        /// Rooms keyed by lUniqueID; every current-room getter resolves its remembered id through
        /// this map.
        /// </summary>
        public readonly IDictionary<long, DB_ChatRoom_Data> m_MyChatRoomList = new Dictionary<long, DB_ChatRoom_Data>();


        /// <summary>
        /// Message queues keyed by room id; NowChatUnit reads the current room's queue from here.
        /// </summary>
        public readonly IDictionary<long, Queue<ChatUnit>> m_MyChatRoomContent = new Dictionary<long, Queue<ChatUnit>>();
        /// <summary>
        /// 目前正在聊聊天的聊天对象
        /// </summary>
        private DB_CLIENT_DATA m_NowPrivateChat = null;
        /// <summary>
        /// 储存私聊的聊天记录
        /// wSortIndex:排序索引,私聊此处唯一
        /// </summary>
        public System.Collections.Generic.SortedList<long, DB_ChatRecord> m_PrivateChatRecord;

        public HashSet<long> m_ChatTarget = new HashSet<long>();
        public CHAT.TYPE ChatTypeNow;
        /// <summary>
        /// Returns 0 when no common room resolves, so 0 doubles as "none".
        /// </summary>
        public long NowChatRoomCommonId // 興趣公會還有不能編輯的聊天室都用這個
        {
            get { return NowChatRoomCommon == null ? 0 : NowChatRoomCommon.lUniqueID; }
        }

        public long NowChatRoomId
        {
            get { return NowChatRoom == null ? 0 : NowChatRoom.lUniqueID; }
        }

        /// <summary>
        /// Remembered room ids per kind; 0 means nothing chosen, and NowChatRoomUnset zeroes any
        /// slot holding a given id.
        /// </summary>
        private long m_NowRoomIdCommon;
        private long m_NowRoomIdParty;
        private long m_NowRoomIdGuild;

        public readonly IDictionary<CHAT.TYPE, Queue<ChatUnit>> ChatQueue = new Dictionary<CHAT.TYPE, Queue<ChatUnit>>();

        public enum PrivateTargetIs : byte
        {
            OK = 0,
            FAILED_OFFLINE = 1,
            FAILED_SELF = 2,
        }

        public Queue<byte> WorldChatColorQueue = new Queue<byte>();

        public ChatManager(ICharacter chara)
        {
            m_Character = chara;
        }

        public DB_CLIENT_DATA NowPrivateTarget
        {
            set { m_NowPrivateChat = value; }
            get { return m_NowPrivateChat; }
        }
        /// <summary>
        /// ChatTypeNow 改變的時候得跟著改
        /// </summary>
        public DB_ChatRoom_Data NowChatRoom
        {
            set
            {
                // A null room is refused with an error log and leaves every slot unchanged;
                // clearing goes through NowChatRoomUnset.
                if (value == null)
                {
                    Logger.Instance.Error("NowChatRoom assign null is illegal, please use NowChatRoomUnset instead.");
                    return;
                }

                // Guild is tested before party, so a room matching both checks is stored as the
                // guild room.
                if (CHAT.IsGuildChatRoom(value))
                {
                    m_NowRoomIdGuild = value.lUniqueID;
                    Logger.Instance.Debug("#DEBUG NowChatRoom set m_NowRoomIdGuild.{0}", m_NowRoomIdGuild);
                }
                else if (CHAT.IsPartyChatRoom(value))
                {
                    m_NowRoomIdParty = value.lUniqueID;
                    Logger.Instance.Debug("#DEBUG NowChatRoom set m_NowRoomIdParty.{0}", m_NowRoomIdParty);
                }
                else
                {
                    m_NowRoomIdCommon = value.lUniqueID;
                    Logger.Instance.Debug("#DEBUG NowChatRoom set m_NowRoomIdCommon.{0}", m_NowRoomIdCommon);
                }
            }
            get
            {
                DB_ChatRoom_Data result;

                // Any type other than TEAM and UNION reads the common slot.
                switch (ChatTypeNow)
                {
                    default:
                        m_MyChatRoomList.TryGetValue(m_NowRoomIdCommon, out result);
                        break;
                    case CHAT.TYPE.TEAM:
                        m_MyChatRoomList.TryGetValue(m_NowRoomIdParty, out result);
                        break;
                    case CHAT.TYPE.UNION:
                        // With no guild room remembered yet, the first guild room found in the
                        // list is adopted and remembered; if none exists the id stays 0 and the
                        // lookup below returns null unless a room is keyed 0.
                        if (m_NowRoomIdGuild == 0)
                        {
                            foreach (var room in m_MyChatRoomList)
                            {
                                if (CHAT.IsGuildChatRoom(room.Value))
                                {
                                    m_NowRoomIdGuild = room.Key;
                                    result = room.Value;
                                    Logger.Instance.Debug("#DEBUG NowChatRoom find GuildChatRoom.id.{0}", m_NowRoomIdGuild);
                                    break;
                                }
                            }
                        }
                        // This lookup runs in both cases and is what supplies the returned room,
                        // also after the scan above.
                        m_MyChatRoomList.TryGetValue(m_NowRoomIdGuild, out result);
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// 這是不能被影響到聊天視窗的聊天ROOM...
        /// </summary>
        public DB_ChatRoom_Data NowChatRoomCommon
        {
            // Writes only the common slot, so it changes what NowChatRoom returns whenever
            // ChatTypeNow falls to the default case.
            set { m_NowRoomIdCommon = value.lUniqueID; }
            get
            {
                DB_ChatRoom_Data result;
                m_MyChatRoomList.TryGetValue(m_NowRoomIdCommon, out result);
                return result;
            }
        }

        /// <summary>
        /// One id can sit in several slots, so each is checked on its own; an id held in none
        /// leaves everything unchanged.
        /// </summary>
        public void NowChatRoomUnset(long roomId)
        {
            if (roomId == m_NowRoomIdCommon)
                m_NowRoomIdCommon = 0;
            if (roomId == m_NowRoomIdGuild)
                m_NowRoomIdGuild = 0;
            if (roomId == m_NowRoomIdParty)
                m_NowRoomIdParty = 0;
        }

        /// <summary>
        /// 目前選擇的聊天室清單內含聊天內容
        /// </summary>
        public Queue<ChatUnit> NowChatUnit
        {
            get
            {
                Queue<ChatUnit> result;
                // Null when no room is current (id 0) or the room has no queue yet.
                m_MyChatRoomContent.TryGetValue(NowChatRoomId, out result);
                return result;
            }
        }

        /// <summary>
        /// 是否可以进行远距离私聊
        /// </summary>
        /// <param name="clientDB">聊天对象</param>
        /// <returns>可以私聊时返回 OK</returns>
        public PrivateTargetIs CheckPrivateTarget(DB_CLIENT_DATA clientDB)
        {
            //对方离线了
            if (clientDB.LastLogoutTime >= clientDB.LastLoginTime)
                return PrivateTargetIs.FAILED_OFFLINE;
            
            //是自己
            if (clientDB.login_id == m_Character.LoginID)
                return PrivateTargetIs.FAILED_SELF;

            // Offline is tested before self, so a logged-out target that is the player yields
            // FAILED_OFFLINE; a target counts as offline whenever its last logout is no earlier
            // than its last login, equal times included.
            return PrivateTargetIs.OK;
        }

        /// <summary>
        /// Maps a check result to a text id for the error message; OK and any unlisted value give
        /// 0, meaning no message.
        /// </summary>
        public uint ErrorStringID(PrivateTargetIs pti)
        {
            switch (pti)
            {
                case PrivateTargetIs.OK:
                    return 0;
                case PrivateTargetIs.FAILED_OFFLINE:
                    return 1070;
                case PrivateTargetIs.FAILED_SELF:
                    return 4492;
            }
            return 0;
        }

        /// <summary>
        /// 私人聊天只在世界聊天顏色有刷新
        /// </summary>
        public bool IsPrivateChatUpdateOnlyWorld(M2C_Note recvparam)
        {
            // True only when a private chat is open and the note's lSenderID and extraID both
            // differ from that target's login id; with no target open it returns false.
            if (m_NowPrivateChat != null
                && m_NowPrivateChat.login_id != recvparam.lSenderID
                && m_NowPrivateChat.login_id != recvparam.extraID)
            {
                return true;
            }
            return false;
        }
    }
}
