using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
    /// <summary>
    /// Holds the loaded friend list keyed by login ID, plus the track, target and blacklist ID
    /// sets.
    /// </summary>
    public abstract class FriendManagerBase
    {
        public const uint DefaultFriendLimit = 100; // 기본 친구 숫자 제한

        public uint m_FriendLimitEx; //추가로 늘어난 친구 숫자 제한
        public long m_lRecognizedFriend; //마지막으로 확인한 친구 Login ID (MurMurHash)
        public System.Collections.Generic.ICollection<Int64> TrackFriendIDs { get; protected set; }// 친구 Login ID
        public System.Collections.Generic.ICollection<Int64> TargetFriendIDs { get; protected set; }// 친구 Login ID
        public System.Collections.Generic.ICollection<Int64> BlackListIDs { get; protected set; }// 친구 Login ID

        /// <summary>
        /// 친구들 Login ID => DB_CLIENT_DATA
        /// </summary>
        protected readonly System.Collections.Generic.IDictionary<Int64, DB_CLIENT_DATA> FriendID2ClientData = new
            System.Collections.Generic.Dictionary<long, DB_CLIENT_DATA>();

		protected readonly System.Collections.Generic.IDictionary<string, DB_CHECKFRIEND_DATA> InviteID2CheckFriend = new
			System.Collections.Generic.Dictionary<string, DB_CHECKFRIEND_DATA>();

        /// <summary>
        /// The sets start empty so they are not null before the Load methods run.
        /// </summary>
        protected FriendManagerBase()
        {
            TrackFriendIDs = new System.Collections.Generic.HashSet<Int64>();
            TargetFriendIDs = new System.Collections.Generic.HashSet<Int64>();
            BlackListIDs = new System.Collections.Generic.HashSet<Int64>();
        }

        /// <summary>
        /// Counts only friends loaded by LoadFriend, not entries in InviteID2CheckFriend.
        /// </summary>
        public int FriendCount { get { return FriendID2ClientData.Count; } }
        public System.Collections.Generic.IEnumerable<DB_CHECKFRIEND_DATA> CheckFriends { get { return InviteID2CheckFriend.Values; } }

        #region Extension
        /// <summary>
        /// 친구들 정보 로드하기 (로비서버 로드시 전송)
        /// </summary>
        public void LoadFriend(System.Collections.Generic.IEnumerable<DB_CLIENT_DATA> datas)
        {
            // Replaces the whole list. A repeated login_id keeps the last entry instead of
            // throwing.
            FriendID2ClientData.Clear();
            foreach (DB_CLIENT_DATA data in datas)
            {
                FriendID2ClientData[data.login_id] = data;
            }
        }

        /// <summary>
        /// 추적 친구 Login ID 임시 로드하기 (로비서버 로드시 전송)
        /// </summary>
        public void LoadTrackFriendIDs(System.Collections.Generic.IEnumerable<Int64> ids)
        {
            // A new set is assigned rather than the old one cleared, so references taken earlier
            // keep the old IDs. Duplicate IDs collapse to one.
            TrackFriendIDs = new System.Collections.Generic.HashSet<Int64>(ids);
        }

        /// <summary>
        /// 조준 친구 Login ID 임시 로드하기 (로비서버 로드시 전송)
        /// </summary>
        public void LoadTargetFriendIDs(System.Collections.Generic.IEnumerable<Int64> ids)
        {
            TargetFriendIDs = new System.Collections.Generic.HashSet<Int64>(ids);
        }

        /// <summary>
        /// 블랙리스트 수신 : 로드시 처리
        /// </summary>
        public void LoadBlackListIDs(System.Collections.Generic.IEnumerable<Int64> ids)
        {
            BlackListIDs = new System.Collections.Generic.HashSet<Int64>(ids);
        }

        /// <summary>
        /// 친구 검색 : 친구 ID로 검색
        /// </summary>
        public bool TryGetFriendClient(Int64 loginId, out DB_CLIENT_DATA data)
        {
            // On a miss this returns false and data is set to its default.
            return FriendID2ClientData.TryGetValue(loginId, out data);
        }
        #endregion
    }
}
