/*
 * Provides the shared base for network messages: a registry that maps a numeric protocol ID to a
 * loader, virtual hooks for binary packing and text conversion that do nothing in the base, and
 * static helpers for a comma-separated text form. Incoming bytes go through UnpackProtocolID, and
 * ParseProtocolData then hands the whole buffer to the Load registered for that ID. In the text
 * form, integers are lowercase hex and every value ends with a comma. Objects sit in braces and
 * arrays in brackets. The Parse helpers consume a ref string from the front. The only static state
 * is the registry, which the shown code only reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network
{
    /// <summary>
    /// Base type for messages. Its virtual members return empty or neutral results (an empty byte
    /// array, 0, an empty string, false), so a type deriving from it gets real behaviour only by
    /// overriding the Default* hooks. The static helpers below work without any instance.
    /// </summary>
    public class ProtocolBase
    {
        /// <summary>
        /// The ID is meant to be set by the type itself through the protected setter. Nothing in
        /// the base assigns it, so it keeps the enum's default until a derived type sets it.
        /// </summary>
        public ProtocolID ID { get; protected set; }

        /// <summary>
        /// Dispatch table used by ParseProtocolData. It is built once, when the type is
        /// initialized. A collection initializer calls Add for every entry, so a key listed twice
        /// makes the initializer throw and the type unusable. Any ID that has no entry here is
        /// never parsed: ParseProtocolData returns null for it. A new message type therefore needs
        /// its own line here, pairing its ProtocolID with its static Load.
        /// </summary>
        private static readonly IDictionary<ProtocolID, Func<byte[], ProtocolBase>> ID2Parser =
            new Dictionary<ProtocolID, Func<byte[], ProtocolBase>>
            {
                {ProtocolID.MultipleProtocol, MultipleProtocol.Load},
                {ProtocolID.A2D_AccountContinue, A2D_AccountContinue.Load},
                {ProtocolID.A2M_AccountLock, A2M_AccountLock.Load},
                {ProtocolID.C2M_AccountLock, C2M_AccountLock.Load},
                {ProtocolID.M2A_AccountLock, M2A_AccountLock.Load},
                {ProtocolID.M2C_AccountLock, M2C_AccountLock.Load},
                {ProtocolID.A2M_AddBlackList, A2M_AddBlackList.Load},
                {ProtocolID.C2M_AddBlackList, C2M_AddBlackList.Load},
                {ProtocolID.M2A_AddBlackList, M2A_AddBlackList.Load},
                {ProtocolID.M2C_AddBlackList, M2C_AddBlackList.Load},
                {ProtocolID.C2M_AddChatRoomMember, C2M_AddChatRoomMember.Load},
                {ProtocolID.M2A_AddChatRoomMember, M2A_AddChatRoomMember.Load},
                {ProtocolID.A2M_AddFriendApply, A2M_AddFriendApply.Load},
                {ProtocolID.C2M_AddFriendApply, C2M_AddFriendApply.Load},
                {ProtocolID.M2A_AddFriendApply, M2A_AddFriendApply.Load},
                {ProtocolID.M2C_AddFriendApply, M2C_AddFriendApply.Load},
                {ProtocolID.C2M_AddQuestByPlayer, C2M_AddQuestByPlayer.Load},
                {ProtocolID.M2C_AddQuestByPlayer, M2C_AddQuestByPlayer.Load},
                {ProtocolID.C2M_AddQuest, C2M_AddQuest.Load},
                {ProtocolID.M2C_AddQuest, M2C_AddQuest.Load},
                {ProtocolID.M2A_AddWorldBossScore, M2A_AddWorldBossScore.Load},
                {ProtocolID.M2A_AddWorldBossTimes, M2A_AddWorldBossTimes.Load},
                {ProtocolID.M2C_AddWorldBossTimes, M2C_AddWorldBossTimes.Load},
                {ProtocolID.C2M_ApplyGroup, C2M_ApplyGroup.Load},
                {ProtocolID.M2A_ApplyGroup, M2A_ApplyGroup.Load},
                {ProtocolID.M2C_ApplyGroup, M2C_ApplyGroup.Load},
                {ProtocolID.M2C_AskForRate, M2C_AskForRate.Load},
                {ProtocolID.C2M_AskRevive, C2M_AskRevive.Load},
                {ProtocolID.C2M_AwardRecord, C2M_AwardRecord.Load},
                {ProtocolID.M2C_AwardReocrd, M2C_AwardReocrd.Load},
                {ProtocolID.A2M_BackendDeleteData, A2M_BackendDeleteData.Load},
                {ProtocolID.C2M_BallotItem, C2M_BallotItem.Load},
                {ProtocolID.M2C_BallotItem, M2C_BallotItem.Load},
                {ProtocolID.C2M_BugReport, C2M_BugReport.Load},
                {ProtocolID.C2M_BuyNPCShopItem, C2M_BuyNPCShopItem.Load},
                {ProtocolID.M2C_BuyNPCShopItem, M2C_BuyNPCShopItem.Load},
                {ProtocolID.C2M_BuyShopItem, C2M_BuyShopItem.Load},
                {ProtocolID.M2C_BuyShopItem, M2C_BuyShopItem.Load},
                {ProtocolID.M2C_CanCatchQuest, M2C_CanCatchQuest.Load},
                {ProtocolID.M2C_Cast, M2C_Cast.Load},
                {ProtocolID.C2M_CastPos, C2M_CastPos.Load},
                {ProtocolID.A2M_CastTarget, A2M_CastTarget.Load},
                {ProtocolID.C2M_CastTarget, C2M_CastTarget.Load},
                {ProtocolID.M2C_CastTargetGuild, M2C_CastTargetGuild.Load},
                {ProtocolID.M2A_CastTarget, M2A_CastTarget.Load},
                {ProtocolID.C2M_ChangeJob, C2M_ChangeJob.Load},
                {ProtocolID.M2C_ChangeJob, M2C_ChangeJob.Load},
                {ProtocolID.A2M_ChangeMap, A2M_ChangeMap.Load},
                {ProtocolID.M2A_ChangeMap, M2A_ChangeMap.Load},
                {ProtocolID.C2M_ChangeMapServer, C2M_ChangeMapServer.Load},
                {ProtocolID.A2M_ChangeMapToSelectPlayer, A2M_ChangeMapToSelectPlayer.Load},
                {ProtocolID.C2M_ChangeMapToSelectPlayer, C2M_ChangeMapToSelectPlayer.Load},
                {ProtocolID.M2A_ChangeMapToSelectPlayer, M2A_ChangeMapToSelectPlayer.Load},
                {ProtocolID.C2M_ChangePlayerIcon, C2M_ChangePlayerIcon.Load},
                {ProtocolID.M2C_ChangePlayerIcon, M2C_ChangePlayerIcon.Load},
                {ProtocolID.C2M_ChangeStage, C2M_ChangeStage.Load},
                {ProtocolID.C2M_ChangeToFormalGroupMember, C2M_ChangeToFormalGroupMember.Load},
                {ProtocolID.M2A_ChangeToFormalGroupMember, M2A_ChangeToFormalGroupMember.Load},
                {ProtocolID.M2C_Charge, M2C_Charge.Load},
                {ProtocolID.M2C_Char, M2C_Char.Load},
                {ProtocolID.A2M_Chat, A2M_Chat.Load},
                {ProtocolID.C2M_Chat, C2M_Chat.Load},
                {ProtocolID.A2M_ChatGroup, A2M_ChatGroup.Load},
                {ProtocolID.M2A_Chat, M2A_Chat.Load},
                {ProtocolID.A2M_ChatPrivate, A2M_ChatPrivate.Load},
                {ProtocolID.A2M_ChatRoom, A2M_ChatRoom.Load},
                {ProtocolID.C2M_ChatRoomApply, C2M_ChatRoomApply.Load},
                {ProtocolID.M2A_ChatRoomApply, M2A_ChatRoomApply.Load},
                {ProtocolID.A2M_ChatRoomSearch, A2M_ChatRoomSearch.Load},
                {ProtocolID.C2M_ChatRoomSearch, C2M_ChatRoomSearch.Load},
                {ProtocolID.M2A_ChatRoomSearch, M2A_ChatRoomSearch.Load},
                {ProtocolID.M2C_ChatRoomSearch, M2C_ChatRoomSearch.Load},
                {ProtocolID.C2M_CheckAdd, C2M_CheckAdd.Load},
                {ProtocolID.A2C_CheckContinueCode, A2C_CheckContinueCode.Load},
                {ProtocolID.C2A_CheckContinueCode, C2A_CheckContinueCode.Load},
                {ProtocolID.C2M_ClearPoolDrawRecord, C2M_ClearPoolDrawRecord.Load},
                {ProtocolID.M2C_ClearPoolDrawRecord, M2C_ClearPoolDrawRecord.Load},
                {ProtocolID.C2M_ClearTeam, C2M_ClearTeam.Load},
                {ProtocolID.M2A_ClientDisconnect, M2A_ClientDisconnect.Load},
                {ProtocolID.C2M_CollectAward, C2M_CollectAward.Load},
                {ProtocolID.M2C_CollectAward, M2C_CollectAward.Load},
                {ProtocolID.M2C_Collider, M2C_Collider.Load},
                {ProtocolID.C2M_CountAchieveOnlineTime, C2M_CountAchieveOnlineTime.Load},
                {ProtocolID.A2D_CreateAccount, A2D_CreateAccount.Load},
                {ProtocolID.D2A_CreateAccount, D2A_CreateAccount.Load},
                {ProtocolID.A2C_CreateCharacter, A2C_CreateCharacter.Load},
                {ProtocolID.C2A_CreateCharacter, C2A_CreateCharacter.Load},
                {ProtocolID.C2M_CreateChatRoom, C2M_CreateChatRoom.Load},
                {ProtocolID.M2A_CreateChatRoom, M2A_CreateChatRoom.Load},
                {ProtocolID.C2M_CurrentQuestProgressUpdate, C2M_CurrentQuestProgressUpdate.Load},
                {ProtocolID.M2C_DataError, M2C_DataError.Load},
                {ProtocolID.C2M_DayBallotInfo, C2M_DayBallotInfo.Load},
                {ProtocolID.M2C_DayBallotInfo, M2C_DayBallotInfo.Load},
                {ProtocolID.M2A_DecPointsLog, M2A_DecPointsLog.Load},
                {ProtocolID.M2A_DelActivitySoloAward, M2A_DelActivitySoloAward.Load},
                {ProtocolID.A2M_DelCharacter, A2M_DelCharacter.Load},
                {ProtocolID.A2D_DeleteActivitySoloAward, A2D_DeleteActivitySoloAward.Load},
                {ProtocolID.A2D_DeleteItems, A2D_DeleteItems.Load},
                {ProtocolID.A2D_DelMail, A2D_DelMail.Load},
                {ProtocolID.C2M_DelMail, C2M_DelMail.Load},
                {ProtocolID.M2C_DelMail, M2C_DelMail.Load},
                {ProtocolID.M2A_DelNotify, M2A_DelNotify.Load},
                {ProtocolID.C2M_Dialog, C2M_Dialog.Load},
                {ProtocolID.C2M_DialogDiscard, C2M_DialogDiscard.Load},
                {ProtocolID.M2C_Dialog, M2C_Dialog.Load},
                {ProtocolID.A2M_DisconnectClient, A2M_DisconnectClient.Load},
                {ProtocolID.M2A_DisconnectClient, M2A_DisconnectClient.Load},
                {ProtocolID.M2C_DisconnectClient, M2C_DisconnectClient.Load},
                {ProtocolID.C2M_DropQuest, C2M_DropQuest.Load},
                {ProtocolID.C2M_Echo, C2M_Echo.Load},
                {ProtocolID.M2C_Echo, M2C_Echo.Load},
                {ProtocolID.C2M_EditPlayerMessage, C2M_EditPlayerMessage.Load},
                {ProtocolID.M2C_EditPlayerMessage, M2C_EditPlayerMessage.Load},
                {ProtocolID.M2C_Effect, M2C_Effect.Load},
                {ProtocolID.C2M_Emotion, C2M_Emotion.Load},
                {ProtocolID.M2C_Emotion, M2C_Emotion.Load},
                {ProtocolID.A2C_EntryWorld, A2C_EntryWorld.Load},
                {ProtocolID.M2C_EntryWorld, M2C_EntryWorld.Load},
                {ProtocolID.C2M_EqpsetLoad, C2M_EqpsetLoad.Load},
                {ProtocolID.M2C_EqpsetLoad, M2C_EqpsetLoad.Load},
                {ProtocolID.C2M_EqpsetSave, C2M_EqpsetSave.Load},
                {ProtocolID.M2C_EqpsetSave, M2C_EqpsetSave.Load},
                {ProtocolID.M2C_ErrorQuestReport, M2C_ErrorQuestReport.Load},
                {ProtocolID.C2M_ExchangeShop, C2M_ExchangeShop.Load},
                {ProtocolID.M2C_ExchangeShop, M2C_ExchangeShop.Load},
                {ProtocolID.C2M_FeatClaim, C2M_FeatClaim.Load},
                {ProtocolID.M2C_FeatCounterUpdate, M2C_FeatCounterUpdate.Load},
                {ProtocolID.C2M_FeatLoad, C2M_FeatLoad.Load},
                {ProtocolID.M2C_FeatLoad, M2C_FeatLoad.Load},
                {ProtocolID.C2M_FeatRefresh, C2M_FeatRefresh.Load},
                {ProtocolID.M2C_FeatRefresh, M2C_FeatRefresh.Load},
                {ProtocolID.C2M_FeatsClaim, C2M_FeatsClaim.Load},
                {ProtocolID.C2M_FeatUpLoginTime, C2M_FeatUpLoginTime.Load},
                {ProtocolID.M2C_FinishTutorial, M2C_FinishTutorial.Load},
                {ProtocolID.C2M_FriendExpand, C2M_FriendExpand.Load},
                {ProtocolID.M2C_FriendExpand, M2C_FriendExpand.Load},
                {ProtocolID.A2M_FriendIDSearch, A2M_FriendIDSearch.Load},
                {ProtocolID.C2M_FriendIDSearch, C2M_FriendIDSearch.Load},
                {ProtocolID.M2A_FriendIDSearch, M2A_FriendIDSearch.Load},
                {ProtocolID.M2C_FriendIDSearch, M2C_FriendIDSearch.Load},
                {ProtocolID.A2M_FriendNameSearch, A2M_FriendNameSearch.Load},
                {ProtocolID.C2M_FriendNameSearch, C2M_FriendNameSearch.Load},
                {ProtocolID.M2A_FriendNameSearch, M2A_FriendNameSearch.Load},
                {ProtocolID.M2C_FriendNameSearch, M2C_FriendNameSearch.Load},
                {ProtocolID.C2M_GetAchieveAward, C2M_GetAchieveAward.Load},
                {ProtocolID.M2A_GetActivityAward, M2A_GetActivityAward.Load},
                {ProtocolID.C2M_GetActivity, C2M_GetActivity.Load},
                {ProtocolID.M2C_GetActivity, M2C_GetActivity.Load},
                {ProtocolID.C2M_GetAward, C2M_GetAward.Load},
                {ProtocolID.M2C_GetAward, M2C_GetAward.Load},
                {ProtocolID.C2M_GetCheckFriend, C2M_GetCheckFriend.Load},
                {ProtocolID.M2C_GetCheckFriend, M2C_GetCheckFriend.Load},
                {ProtocolID.C2M_GetFriend, C2M_GetFriend.Load},
                {ProtocolID.M2C_GetFriend, M2C_GetFriend.Load},
                {ProtocolID.C2M_GetGift, C2M_GetGift.Load},
                {ProtocolID.M2C_GetGift, M2C_GetGift.Load},
                {ProtocolID.M2C_GetNotifyData, M2C_GetNotifyData.Load},
                {ProtocolID.C2M_GetWorldBossAward, C2M_GetWorldBossAward.Load},
                {ProtocolID.M2C_GetWorldBossAward, M2C_GetWorldBossAward.Load},
                {ProtocolID.A2M_GetWorldBossRank, A2M_GetWorldBossRank.Load},
                {ProtocolID.C2M_GetWorldBossRank, C2M_GetWorldBossRank.Load},
                {ProtocolID.M2A_GetWorldBossRank, M2A_GetWorldBossRank.Load},
                {ProtocolID.M2C_GetWorldBossRank, M2C_GetWorldBossRank.Load},
                {ProtocolID.C2M_Government, C2M_Government.Load},
                {ProtocolID.M2C_Government, M2C_Government.Load},
                {ProtocolID.C2M_GroupAssignDropPriorityChange, C2M_GroupAssignDropPriorityChange.Load},
                {ProtocolID.M2A_GroupAssignDropPriorityChange, M2A_GroupAssignDropPriorityChange.Load},
                {ProtocolID.C2M_GroupAssignDropTypeChange, C2M_GroupAssignDropTypeChange.Load},
                {ProtocolID.M2A_GroupAssignDropTypeChange, M2A_GroupAssignDropTypeChange.Load},
                {ProtocolID.A2M_GroupDisband, A2M_GroupDisband.Load},
                {ProtocolID.C2M_GroupDisband, C2M_GroupDisband.Load},
                {ProtocolID.M2A_GroupDisband, M2A_GroupDisband.Load},
                {ProtocolID.M2C_GroupDisband, M2C_GroupDisband.Load},
                {ProtocolID.C2M_GroupKick, C2M_GroupKick.Load},
                {ProtocolID.C2M_GroupLeave, C2M_GroupLeave.Load},
                {ProtocolID.M2A_GroupLeave, M2A_GroupLeave.Load},
                {ProtocolID.M2C_GUILDAPPLICANT_DATA, M2C_GUILDAPPLICANT_DATA.Load},
                {ProtocolID.M2C_GuildApplicantAdd, M2C_GuildApplicantAdd.Load},
                {ProtocolID.A2M_GuildApplicantGet, A2M_GuildApplicantGet.Load},
                {ProtocolID.C2M_GuildApplicantGet, C2M_GuildApplicantGet.Load},
                {ProtocolID.M2A_GuildApplicantGet, M2A_GuildApplicantGet.Load},
                {ProtocolID.M2C_GuildApplicantGet, M2C_GuildApplicantGet.Load},
                {ProtocolID.A2M_GuildApply, A2M_GuildApply.Load},
                {ProtocolID.A2M_GuildApplyAccept, A2M_GuildApplyAccept.Load},
                {ProtocolID.M2C_GuildApplyAccept, M2C_GuildApplyAccept.Load},
                {ProtocolID.C2M_GuildApply, C2M_GuildApply.Load},
                {ProtocolID.C2M_GuildApplyCheck, C2M_GuildApplyCheck.Load},
                {ProtocolID.M2A_GuildApplyCheck, M2A_GuildApplyCheck.Load},
                {ProtocolID.A2M_GuildApplyDeny, A2M_GuildApplyDeny.Load},
                {ProtocolID.M2C_GuildApplyDeny, M2C_GuildApplyDeny.Load},
                {ProtocolID.M2A_GuildApply, M2A_GuildApply.Load},
                {ProtocolID.M2C_GuildApply, M2C_GuildApply.Load},
                {ProtocolID.A2M_GuildContribution, A2M_GuildContribution.Load},
                {ProtocolID.C2M_GuildContribution, C2M_GuildContribution.Load},
                {ProtocolID.M2A_GuildContribution, M2A_GuildContribution.Load},
                {ProtocolID.M2C_GuildContribution, M2C_GuildContribution.Load},
                {ProtocolID.A2M_GuildCreate, A2M_GuildCreate.Load},
                {ProtocolID.C2M_GuildCreate, C2M_GuildCreate.Load},
                {ProtocolID.M2A_GuildCreate, M2A_GuildCreate.Load},
                {ProtocolID.M2C_GuildCreate, M2C_GuildCreate.Load},
                {ProtocolID.A2M_GuildDelete, A2M_GuildDelete.Load},
                {ProtocolID.C2M_GuildDelete, C2M_GuildDelete.Load},
                {ProtocolID.M2A_GuildDelete, M2A_GuildDelete.Load},
                {ProtocolID.M2C_GuildDelete, M2C_GuildDelete.Load},
                {ProtocolID.A2M_GuildExistCheck, A2M_GuildExistCheck.Load},
                {ProtocolID.C2M_GuildExistCheck, C2M_GuildExistCheck.Load},
                {ProtocolID.M2A_GuildExistCheck, M2A_GuildExistCheck.Load},
                {ProtocolID.A2M_GuildExpUpdate, A2M_GuildExpUpdate.Load},
                {ProtocolID.M2A_GuildExpUpdate, M2A_GuildExpUpdate.Load},
                {ProtocolID.M2C_GuildExpUpdate, M2C_GuildExpUpdate.Load},
                {ProtocolID.A2M_GuildGet, A2M_GuildGet.Load},
                {ProtocolID.C2M_GuildGet, C2M_GuildGet.Load},
                {ProtocolID.M2A_GuildGet, M2A_GuildGet.Load},
                {ProtocolID.M2C_GuildGet, M2C_GuildGet.Load},
                {ProtocolID.A2M_GuildLevelUp, A2M_GuildLevelUp.Load},
                {ProtocolID.C2M_GuildLevelUp, C2M_GuildLevelUp.Load},
                {ProtocolID.M2A_GuildLevelUp, M2A_GuildLevelUp.Load},
                {ProtocolID.M2C_GuildLevelUp, M2C_GuildLevelUp.Load},
                {ProtocolID.A2M_GuildLogGet, A2M_GuildLogGet.Load},
                {ProtocolID.C2M_GuildLogGet, C2M_GuildLogGet.Load},
                {ProtocolID.M2A_GuildLogGet, M2A_GuildLogGet.Load},
                {ProtocolID.M2C_GuildLogGet, M2C_GuildLogGet.Load},
                {ProtocolID.A2M_GuildMasterChange, A2M_GuildMasterChange.Load},
                {ProtocolID.C2M_GuildMasterChange, C2M_GuildMasterChange.Load},
                {ProtocolID.M2A_GuildMasterChange, M2A_GuildMasterChange.Load},
                {ProtocolID.M2C_GuildMasterChange, M2C_GuildMasterChange.Load},
                {ProtocolID.A2M_GuildMemberDelete, A2M_GuildMemberDelete.Load},
                {ProtocolID.C2M_GuildMemberDelete, C2M_GuildMemberDelete.Load},
                {ProtocolID.M2A_GuildMemberDelete, M2A_GuildMemberDelete.Load},
                {ProtocolID.M2C_GuildMemberDelete, M2C_GuildMemberDelete.Load},
                {ProtocolID.A2M_GuildMemberGet, A2M_GuildMemberGet.Load},
                {ProtocolID.C2M_GuildMemberGet, C2M_GuildMemberGet.Load},
                {ProtocolID.M2A_GuildMemberGet, M2A_GuildMemberGet.Load},
                {ProtocolID.M2C_GuildMemberGet, M2C_GuildMemberGet.Load},
                {ProtocolID.A2M_GuildQuit, A2M_GuildQuit.Load},
                {ProtocolID.C2M_GuildQuit, C2M_GuildQuit.Load},
                {ProtocolID.M2A_GuildQuit, M2A_GuildQuit.Load},
                {ProtocolID.M2C_GuildQuit, M2C_GuildQuit.Load},
                {ProtocolID.A2M_GuildSearch, A2M_GuildSearch.Load},
                {ProtocolID.C2M_GuildSearch, C2M_GuildSearch.Load},
                {ProtocolID.M2A_GuildSearch, M2A_GuildSearch.Load},
                {ProtocolID.M2C_GuildSearch, M2C_GuildSearch.Load},
                {ProtocolID.C2M_GuildSet, C2M_GuildSet.Load},
                {ProtocolID.M2A_GuildSet, M2A_GuildSet.Load},
                {ProtocolID.C2M_GuildSetNotice, C2M_GuildSetNotice.Load},
                {ProtocolID.M2A_GuildSetNotice, M2A_GuildSetNotice.Load},
                {ProtocolID.A2M_GuildUpdate, A2M_GuildUpdate.Load},
                {ProtocolID.M2C_GuildUpdate, M2C_GuildUpdate.Load},
                {ProtocolID.C2M_InAppPurchase, C2M_InAppPurchase.Load},
                {ProtocolID.A2C_InputContinueCode, A2C_InputContinueCode.Load},
                {ProtocolID.C2A_InputContinueCode, C2A_InputContinueCode.Load},
                {ProtocolID.A2D_InsertActivitySoloAward, A2D_InsertActivitySoloAward.Load},
                {ProtocolID.D2A_InsertActivitySoloAward, D2A_InsertActivitySoloAward.Load},
                {ProtocolID.A2D_InsertItem, A2D_InsertItem.Load},
                {ProtocolID.A2D_InsertWorldBoss, A2D_InsertWorldBoss.Load},
                {ProtocolID.A2M_InviteAllAutoGroupMember, A2M_InviteAllAutoGroupMember.Load},
                {ProtocolID.C2M_InviteAllAutoGroupMember, C2M_InviteAllAutoGroupMember.Load},
                {ProtocolID.M2A_InviteAllAutoGroupMember, M2A_InviteAllAutoGroupMember.Load},
                {ProtocolID.M2C_InviteAllAutoGroupMember, M2C_InviteAllAutoGroupMember.Load},
                {ProtocolID.A2M_InviteChatRoomMember, A2M_InviteChatRoomMember.Load},
                {ProtocolID.C2M_InviteChatRoomMember, C2M_InviteChatRoomMember.Load},
                {ProtocolID.M2A_InviteChatRoomMember, M2A_InviteChatRoomMember.Load},
                {ProtocolID.M2C_InviteChatRoomMember, M2C_InviteChatRoomMember.Load},
                {ProtocolID.A2M_InviteGroup, A2M_InviteGroup.Load},
                {ProtocolID.C2M_InviteGroup, C2M_InviteGroup.Load},
                {ProtocolID.M2A_InviteGroup, M2A_InviteGroup.Load},
                {ProtocolID.C2M_InviteMultiChatRoomMembers, C2M_InviteMultiChatRoomMembers.Load},
                {ProtocolID.M2A_InviteMultiChatRoomMembers, M2A_InviteMultiChatRoomMembers.Load},
                {ProtocolID.M2C_ItemExpand, M2C_ItemExpand.Load},
                {ProtocolID.C2M_ItemMerge, C2M_ItemMerge.Load},
                {ProtocolID.M2C_ItemMerge, M2C_ItemMerge.Load},
                {ProtocolID.C2M_ItemRefine, C2M_ItemRefine.Load},
                {ProtocolID.M2C_ItemRefine, M2C_ItemRefine.Load},
                {ProtocolID.M2C_Items, M2C_Items.Load},
                {ProtocolID.M2C_ItemsRemoveUpdate, M2C_ItemsRemoveUpdate.Load},
                {ProtocolID.C2M_ItemStorage, C2M_ItemStorage.Load},
                {ProtocolID.M2C_JumpHP, M2C_JumpHP.Load},
                {ProtocolID.M2C_JumpMP, M2C_JumpMP.Load},
                {ProtocolID.M2C_JumpMulti, M2C_JumpMulti.Load},
                {ProtocolID.M2C_JumpOCP, M2C_JumpOCP.Load},
                {ProtocolID.C2M_KeepLogin, C2M_KeepLogin.Load},
                {ProtocolID.M2C_KeepLogin, M2C_KeepLogin.Load},
                {ProtocolID.M2C_KillMobMoney, M2C_KillMobMoney.Load},
                {ProtocolID.C2M_LeaderChange, C2M_LeaderChange.Load},
                {ProtocolID.M2A_LeaderChange, M2A_LeaderChange.Load},
                {ProtocolID.A2C_LinkAuthId, A2C_LinkAuthId.Load},
                {ProtocolID.C2A_LinkAuthToken, C2A_LinkAuthToken.Load},
                {ProtocolID.M2C_LinkPurchaseBuyEnd, M2C_LinkPurchaseBuyEnd.Load},
                {ProtocolID.C2M_LinkPurchaseBuyStart, C2M_LinkPurchaseBuyStart.Load},
                {ProtocolID.M2C_LinkPurchaseBuyStart, M2C_LinkPurchaseBuyStart.Load},
                {ProtocolID.M2C_LoadAchieve, M2C_LoadAchieve.Load},
                {ProtocolID.A2D_LoadActivityLog, A2D_LoadActivityLog.Load},
                {ProtocolID.D2A_LoadActivityLog, D2A_LoadActivityLog.Load},
                {ProtocolID.A2D_LoadActivitySoloAward, A2D_LoadActivitySoloAward.Load},
                {ProtocolID.D2A_LoadActivitySoloAward, D2A_LoadActivitySoloAward.Load},
                {ProtocolID.A2D_LoadAward, A2D_LoadAward.Load},
                {ProtocolID.D2A_LoadAward, D2A_LoadAward.Load},
                {ProtocolID.A2D_LoadCharacterCover, A2D_LoadCharacterCover.Load},
                {ProtocolID.D2A_LoadCharacterCover, D2A_LoadCharacterCover.Load},
                {ProtocolID.A2D_LoadItem, A2D_LoadItem.Load},
                {ProtocolID.D2A_LoadItem, D2A_LoadItem.Load},
                {ProtocolID.M2C_LoadMagicUpgrades, M2C_LoadMagicUpgrades.Load},
                {ProtocolID.A2D_LoadMail, A2D_LoadMail.Load},
                {ProtocolID.D2A_LoadMail, D2A_LoadMail.Load},
                {ProtocolID.A2D_LoadPlayer, A2D_LoadPlayer.Load},
                {ProtocolID.A2D_LoadPlayerByAccount, A2D_LoadPlayerByAccount.Load},
                {ProtocolID.D2A_LoadPlayerByAccount, D2A_LoadPlayerByAccount.Load},
                {ProtocolID.A2D_LoadPlayerByInviteID, A2D_LoadPlayerByInviteID.Load},
                {ProtocolID.D2A_LoadPlayerByInviteID, D2A_LoadPlayerByInviteID.Load},
                {ProtocolID.A2D_LoadPlayerByName, A2D_LoadPlayerByName.Load},
                {ProtocolID.D2A_LoadPlayerByName, D2A_LoadPlayerByName.Load},
                {ProtocolID.D2A_LoadPlayer, D2A_LoadPlayer.Load},
                {ProtocolID.A2D_LoadPlayers, A2D_LoadPlayers.Load},
                {ProtocolID.D2A_LoadPlayers, D2A_LoadPlayers.Load},
                {ProtocolID.A2D_LoadWorldBoss, A2D_LoadWorldBoss.Load},
                {ProtocolID.D2A_LoadWorldBoss, D2A_LoadWorldBoss.Load},
                {ProtocolID.C2M_LockFriend, C2M_LockFriend.Load},
                {ProtocolID.M2C_LockFriend, M2C_LockFriend.Load},
                {ProtocolID.C2M_LockItem, C2M_LockItem.Load},
                {ProtocolID.A2D_LockMail, A2D_LockMail.Load},
                {ProtocolID.C2M_LockMail, C2M_LockMail.Load},
                {ProtocolID.M2C_LockMail, M2C_LockMail.Load},
                {ProtocolID.A2M_Login, A2M_Login.Load},
                {ProtocolID.C2A_Login, C2A_Login.Load},
                {ProtocolID.C2M_LoginGetItem, C2M_LoginGetItem.Load},
                {ProtocolID.M2C_LoginGetItem, M2C_LoginGetItem.Load},
                {ProtocolID.M2A_Login, M2A_Login.Load},
                {ProtocolID.M2C_MagicCoolDown, M2C_MagicCoolDown.Load},
                {ProtocolID.M2C_MaintainServer, M2C_MaintainServer.Load},
                {ProtocolID.A2M_MapLogin, A2M_MapLogin.Load},
                {ProtocolID.C2M_MapLogin, C2M_MapLogin.Load},
                {ProtocolID.M2A_MapLogin, M2A_MapLogin.Load},
                {ProtocolID.M2C_MapLogin, M2C_MapLogin.Load},
                {ProtocolID.M2C_Miss, M2C_Miss.Load},
                {ProtocolID.M2C_MobilityAcc, M2C_MobilityAcc.Load},
                {ProtocolID.M2C_Mobility, M2C_Mobility.Load},
                {ProtocolID.C2M_ModifyCharacterFlag, C2M_ModifyCharacterFlag.Load},
                {ProtocolID.M2C_ModifyCharacterFlag, M2C_ModifyCharacterFlag.Load},
                {ProtocolID.M2C_Monster, M2C_Monster.Load},
                {ProtocolID.M2C_MoveSegment, M2C_MoveSegment.Load},
                {ProtocolID.C2M_News_Act, C2M_News_Act.Load},
                {ProtocolID.A2C_NoAccount, A2C_NoAccount.Load},
                {ProtocolID.C2M_NormalAttack, C2M_NormalAttack.Load},
                {ProtocolID.M2C_NormalAttack, M2C_NormalAttack.Load},
                {ProtocolID.A2C_Note, A2C_Note.Load},
                {ProtocolID.A2M_Note, A2M_Note.Load},
                {ProtocolID.M2C_Note, M2C_Note.Load},
                {ProtocolID.A2M_Notes, A2M_Notes.Load},
                {ProtocolID.M2A_Notes, M2A_Notes.Load},
                {ProtocolID.M2A_Notify, M2A_Notify.Load},
                {ProtocolID.C2A_NotifyToken, C2A_NotifyToken.Load},
                {ProtocolID.M2A_OnlineCount, M2A_OnlineCount.Load},
                {ProtocolID.M2C_OpenUI, M2C_OpenUI.Load},
                {ProtocolID.C2M_Option, C2M_Option.Load},
                {ProtocolID.M2C_Outlook, M2C_Outlook.Load},
                {ProtocolID.C2M_PetAI, C2M_PetAI.Load},
                {ProtocolID.M2C_PetAI, M2C_PetAI.Load},
                {ProtocolID.M2C_PetAttrib, M2C_PetAttrib.Load},
                {ProtocolID.M2C_Pet, M2C_Pet.Load},
                {ProtocolID.M2C_Player, M2C_Player.Load},
                {ProtocolID.C2M_PlayerMail, C2M_PlayerMail.Load},
                {ProtocolID.M2C_PlayerMail, M2C_PlayerMail.Load},
                {ProtocolID.C2M_PlayerNaming, C2M_PlayerNaming.Load},
                {ProtocolID.M2C_PlayerNaming, M2C_PlayerNaming.Load},
                {ProtocolID.C2M_PointRecord, C2M_PointRecord.Load},
                {ProtocolID.M2C_PointRecord, M2C_PointRecord.Load},
                {ProtocolID.A2M_PointUpdate, A2M_PointUpdate.Load},
                {ProtocolID.C2M_PointUpdate, C2M_PointUpdate.Load},
                {ProtocolID.M2C_PointUpdate, M2C_PointUpdate.Load},
                {ProtocolID.C2M_PoolDraw, C2M_PoolDraw.Load},
                {ProtocolID.M2C_PoolDraw, M2C_PoolDraw.Load},
                {ProtocolID.C2M_QuestBeforeCatchEvent, C2M_QuestBeforeCatchEvent.Load},
                {ProtocolID.C2M_QuestDoneEvent, C2M_QuestDoneEvent.Load},
                {ProtocolID.M2C_QuestFail, M2C_QuestFail.Load},
                {ProtocolID.M2C_QuestFinishByParners, M2C_QuestFinishByParners.Load},
                {ProtocolID.C2M_QuestGetAll, C2M_QuestGetAll.Load},
                {ProtocolID.M2C_QuestReported, M2C_QuestReported.Load},
                {ProtocolID.C2M_QuestWarpToTarget, C2M_QuestWarpToTarget.Load},
                {ProtocolID.A2M_RaidReset, A2M_RaidReset.Load},
                {ProtocolID.M2A_RaidReset, M2A_RaidReset.Load},
                {ProtocolID.C2M_RankingGet, C2M_RankingGet.Load},
                {ProtocolID.M2A_RankingGet, M2A_RankingGet.Load},
                {ProtocolID.M2C_RankingPlayer, M2C_RankingPlayer.Load},
                {ProtocolID.A2M_RankingPlayers, A2M_RankingPlayers.Load},
                {ProtocolID.M2C_RankingPlayers, M2C_RankingPlayers.Load},
                {ProtocolID.C2M_ReadMail, C2M_ReadMail.Load},
                {ProtocolID.M2C_ReadMail, M2C_ReadMail.Load},
                {ProtocolID.M2C_ReceiveReward, M2C_ReceiveReward.Load},
                {ProtocolID.C2M_Reconnect, C2M_Reconnect.Load},
                {ProtocolID.M2C_Reconnect, M2C_Reconnect.Load},
                {ProtocolID.A2M_ReloadActivity, A2M_ReloadActivity.Load},
                {ProtocolID.A2M_ReloadGift, A2M_ReloadGift.Load},
                {ProtocolID.A2M_ReloadGovernment, A2M_ReloadGovernment.Load},
                {ProtocolID.A2M_ReloadSetting, A2M_ReloadSetting.Load},
                {ProtocolID.M2C_ReloadSetting, M2C_ReloadSetting.Load},
                {ProtocolID.M2C_RemoveBuff, M2C_RemoveBuff.Load},
                {ProtocolID.A2M_RemoveChatRoomMember, A2M_RemoveChatRoomMember.Load},
                {ProtocolID.C2M_RemoveChatRoomMember, C2M_RemoveChatRoomMember.Load},
                {ProtocolID.M2A_RemoveChatRoomMember, M2A_RemoveChatRoomMember.Load},
                {ProtocolID.M2C_RemoveChatRoomMember, M2C_RemoveChatRoomMember.Load},
                {ProtocolID.M2C_RemoveQuest, M2C_RemoveQuest.Load},
                {ProtocolID.C2M_ReportQuest, C2M_ReportQuest.Load},
                {ProtocolID.C2M_RequestAchieve, C2M_RequestAchieve.Load},
                {ProtocolID.C2M_RequestAllPrivateChat, C2M_RequestAllPrivateChat.Load},
                {ProtocolID.M2A_RequestAllPrivateChat, M2A_RequestAllPrivateChat.Load},
                {ProtocolID.C2M_RequestCharacterCover, C2M_RequestCharacterCover.Load},
                {ProtocolID.M2C_RequestCharacterCover, M2C_RequestCharacterCover.Load},
                {ProtocolID.A2M_RequestChatGuyData, A2M_RequestChatGuyData.Load},
                {ProtocolID.C2M_RequestChatGuyData, C2M_RequestChatGuyData.Load},
                {ProtocolID.M2A_RequestChatGuyData, M2A_RequestChatGuyData.Load},
                {ProtocolID.M2C_RequestChatGuyData, M2C_RequestChatGuyData.Load},
                {ProtocolID.C2M_RequestChatRoomContent, C2M_RequestChatRoomContent.Load},
                {ProtocolID.M2C_RequestChatRoomContent, M2C_RequestChatRoomContent.Load},
                {ProtocolID.A2M_RequestChatRoomData, A2M_RequestChatRoomData.Load},
                {ProtocolID.C2M_RequestChatRoomData, C2M_RequestChatRoomData.Load},
                {ProtocolID.M2A_RequestChatRoomData, M2A_RequestChatRoomData.Load},
                {ProtocolID.M2C_RequestChatRoomData, M2C_RequestChatRoomData.Load},
                {ProtocolID.A2M_RequestFriend, A2M_RequestFriend.Load},
                {ProtocolID.C2M_RequestFriend, C2M_RequestFriend.Load},
                {ProtocolID.M2A_RequestFriend, M2A_RequestFriend.Load},
                {ProtocolID.M2C_RequestFriend, M2C_RequestFriend.Load},
                {ProtocolID.C2M_RequestIabShopData, C2M_RequestIabShopData.Load},
                {ProtocolID.M2C_RequestIabShopData, M2C_RequestIabShopData.Load},
                {ProtocolID.A2D_RequestLockAccount, A2D_RequestLockAccount.Load},
                {ProtocolID.D2A_RequestLockAccount, D2A_RequestLockAccount.Load},
                {ProtocolID.C2M_RequestLotteryInfo, C2M_RequestLotteryInfo.Load},
                {ProtocolID.M2C_RequestLotteryInfo, M2C_RequestLotteryInfo.Load},
                {ProtocolID.A2M_RequestMapList, A2M_RequestMapList.Load},
                {ProtocolID.C2M_RequestMapList, C2M_RequestMapList.Load},
                {ProtocolID.M2A_RequestMapList, M2A_RequestMapList.Load},
                {ProtocolID.M2C_RequestMapList, M2C_RequestMapList.Load},
                {ProtocolID.C2M_RequestMate, C2M_RequestMate.Load},
                {ProtocolID.M2C_RequestMate, M2C_RequestMate.Load},
                {ProtocolID.A2M_RequestMessageLog, A2M_RequestMessageLog.Load},
                {ProtocolID.C2M_RequestMessageLog, C2M_RequestMessageLog.Load},
                {ProtocolID.M2A_RequestMessageLog, M2A_RequestMessageLog.Load},
                {ProtocolID.M2C_RequestMessageLog, M2C_RequestMessageLog.Load},
                {ProtocolID.C2M_RequestMove, C2M_RequestMove.Load},
                {ProtocolID.C2M_RequestPoint, C2M_RequestPoint.Load},
                {ProtocolID.C2M_RequestPoolDrawData, C2M_RequestPoolDrawData.Load},
                {ProtocolID.M2C_RequestPoolDrawData, M2C_RequestPoolDrawData.Load},
                {ProtocolID.C2M_RequestStage, C2M_RequestStage.Load},
                {ProtocolID.C2M_RequestTalk, C2M_RequestTalk.Load},
                {ProtocolID.A2M_RequestTeamChat, A2M_RequestTeamChat.Load},
                {ProtocolID.C2M_RequestTeamChat, C2M_RequestTeamChat.Load},
                {ProtocolID.M2A_RequestTeamChat, M2A_RequestTeamChat.Load},
                {ProtocolID.M2C_RequestTeamChat, M2C_RequestTeamChat.Load},
                {ProtocolID.C2M_ResetOutlook, C2M_ResetOutlook.Load},
                {ProtocolID.M2C_Resources, M2C_Resources.Load},
                {ProtocolID.A2D_SaveAward, A2D_SaveAward.Load},
                {ProtocolID.A2D_SaveCharacterCover, A2D_SaveCharacterCover.Load},
                {ProtocolID.D2A_SaveCharacterCover, D2A_SaveCharacterCover.Load},
                {ProtocolID.A2D_SaveItem, A2D_SaveItem.Load},
                {ProtocolID.A2D_SaveMail, A2D_SaveMail.Load},
                {ProtocolID.M2A_SaveMember, M2A_SaveMember.Load},
                {ProtocolID.A2D_SavePlayer, A2D_SavePlayer.Load},
                {ProtocolID.D2A_SavePlayer, D2A_SavePlayer.Load},
                {ProtocolID.C2M_ScoringGame, C2M_ScoringGame.Load},
                {ProtocolID.A2D_SearchPlayerByInviteId, A2D_SearchPlayerByInviteId.Load},
                {ProtocolID.D2A_SearchPlayerByInviteId, D2A_SearchPlayerByInviteId.Load},
                {ProtocolID.M2C_SelfData, M2C_SelfData.Load},
                {ProtocolID.C2M_SelfRevive, C2M_SelfRevive.Load},
                {ProtocolID.C2M_SellItem, C2M_SellItem.Load},
                {ProtocolID.M2C_SellItem, M2C_SellItem.Load},
                {ProtocolID.A2M_SendMail, A2M_SendMail.Load},
                {ProtocolID.M2A_SendMail, M2A_SendMail.Load},
                {ProtocolID.M2C_SendMail, M2C_SendMail.Load},
                {ProtocolID.A2M_ServerSwitchChange, A2M_ServerSwitchChange.Load},
                {ProtocolID.C2M_SetEquipSkillReplace, C2M_SetEquipSkillReplace.Load},
                {ProtocolID.C2M_SetHotkey, C2M_SetHotkey.Load},
                {ProtocolID.M2C_SetHotkey, M2C_SetHotkey.Load},
                {ProtocolID.C2M_SetNudeOutlook, C2M_SetNudeOutlook.Load},
                {ProtocolID.C2M_ShopRecommend, C2M_ShopRecommend.Load},
                {ProtocolID.M2C_ShopRecommend, M2C_ShopRecommend.Load},
                {ProtocolID.M2C_ShowDrop, M2C_ShowDrop.Load},
                {ProtocolID.C2M_SkillCoolDownGet, C2M_SkillCoolDownGet.Load},
                {ProtocolID.M2C_SkillCoolDownGet, M2C_SkillCoolDownGet.Load},
                {ProtocolID.M2C_StageCharEffect, M2C_StageCharEffect.Load},
                {ProtocolID.M2C_StageData, M2C_StageData.Load},
                {ProtocolID.C2M_StageReady, C2M_StageReady.Load},
                {ProtocolID.M2C_StartTutorial, M2C_StartTutorial.Load},
                {ProtocolID.C2M_Stop, C2M_Stop.Load},
                {ProtocolID.M2C_Stop, M2C_Stop.Load},
                {ProtocolID.A2M_StopTrackFriend, A2M_StopTrackFriend.Load},
                {ProtocolID.C2M_StopTrackFriend, C2M_StopTrackFriend.Load},
                {ProtocolID.M2A_StopTrackFriend, M2A_StopTrackFriend.Load},
                {ProtocolID.M2C_StopTrackFriend, M2C_StopTrackFriend.Load},
                {ProtocolID.M2C_Stun, M2C_Stun.Load},
                {ProtocolID.C2M_SwitchEqpset, C2M_SwitchEqpset.Load},
                {ProtocolID.M2C_Talkable, M2C_Talkable.Load},
                {ProtocolID.A2M_Team, A2M_Team.Load},
                {ProtocolID.C2M_Team, C2M_Team.Load},
                {ProtocolID.M2A_Team, M2A_Team.Load},
                {ProtocolID.A2M_TrackFriend, A2M_TrackFriend.Load},
                {ProtocolID.C2M_TrackFriend, C2M_TrackFriend.Load},
                {ProtocolID.M2A_TrackFriend, M2A_TrackFriend.Load},
                {ProtocolID.M2C_TrackFriend, M2C_TrackFriend.Load},
                {ProtocolID.M2C_TriggerMagicFirstHitVoice, M2C_TriggerMagicFirstHitVoice.Load},
                {ProtocolID.A2M_UpdataActivity, A2M_UpdataActivity.Load},
                {ProtocolID.A2M_UpdataActivityAward, A2M_UpdataActivityAward.Load},
                {ProtocolID.A2M_UpdataDrawUp, A2M_UpdataDrawUp.Load},
                {ProtocolID.M2C_UpdateAchieve, M2C_UpdateAchieve.Load},
                {ProtocolID.M2C_UpdateActiveMarquee, M2C_UpdateActiveMarquee.Load},
                {ProtocolID.M2C_UpdateBuffs, M2C_UpdateBuffs.Load},
                {ProtocolID.C2M_UpdateCharacterCover, C2M_UpdateCharacterCover.Load},
                {ProtocolID.A2M_UpdateChatRoom, A2M_UpdateChatRoom.Load},
                {ProtocolID.M2C_UpdateChatRoom, M2C_UpdateChatRoom.Load},
                {ProtocolID.A2M_UpdateClientData, A2M_UpdateClientData.Load},
                {ProtocolID.M2A_UpdateClientData, M2A_UpdateClientData.Load},
                {ProtocolID.M2C_UpdateClientData, M2C_UpdateClientData.Load},
                {ProtocolID.M2A_UpdateClientDatas, M2A_UpdateClientDatas.Load},
                {ProtocolID.M2C_UpdateEquip, M2C_UpdateEquip.Load},
                {ProtocolID.M2C_UpdateEquipSkillReplace, M2C_UpdateEquipSkillReplace.Load},
                {ProtocolID.M2C_UpdateEXP, M2C_UpdateEXP.Load},
                {ProtocolID.C2M_UpdateFriendNumber, C2M_UpdateFriendNumber.Load},
                {ProtocolID.M2C_UpdateFriendNumber, M2C_UpdateFriendNumber.Load},
                {ProtocolID.C2M_UpdateGovernment, C2M_UpdateGovernment.Load},
                {ProtocolID.A2M_UpdateGroupData, A2M_UpdateGroupData.Load},
                {ProtocolID.M2C_UpdateGroupData, M2C_UpdateGroupData.Load},
                {ProtocolID.M2C_UpdateHP, M2C_UpdateHP.Load},
                {ProtocolID.M2C_UpdateJob, M2C_UpdateJob.Load},
                {ProtocolID.M2C_UpdateMobRecord, M2C_UpdateMobRecord.Load},
                {ProtocolID.M2C_UpdateMP, M2C_UpdateMP.Load},
                {ProtocolID.M2C_UpdateOCP, M2C_UpdateOCP.Load},
                {ProtocolID.M2C_UpdateOutlook, M2C_UpdateOutlook.Load},
                {ProtocolID.A2M_UpdatePoint, A2M_UpdatePoint.Load},
                {ProtocolID.A2M_UpdatePrivateChat, A2M_UpdatePrivateChat.Load},
                {ProtocolID.A2M_UpdatePrivateChatClient, A2M_UpdatePrivateChatClient.Load},
                {ProtocolID.M2C_UpdatePrivateChatClient, M2C_UpdatePrivateChatClient.Load},
                {ProtocolID.M2C_UpdatePrivateChat, M2C_UpdatePrivateChat.Load},
                {ProtocolID.M2C_UpdateQuestDemand, M2C_UpdateQuestDemand.Load},
                {ProtocolID.M2C_UpdateQuestDemands, M2C_UpdateQuestDemands.Load},
                {ProtocolID.M2C_UpdateQuests, M2C_UpdateQuests.Load},
                {ProtocolID.C2M_UpdateQuestState, C2M_UpdateQuestState.Load},
                {ProtocolID.C2M_UpdateShopSee, C2M_UpdateShopSee.Load},
                {ProtocolID.M2C_UpdateShopSee, M2C_UpdateShopSee.Load},
                {ProtocolID.M2C_UpdateStageVisited, M2C_UpdateStageVisited.Load},
                {ProtocolID.M2C_UpdateState, M2C_UpdateState.Load},
                {ProtocolID.A2D_UpdateWorldBoss, A2D_UpdateWorldBoss.Load},
                {ProtocolID.A2M_UpdateWorldBoss, A2M_UpdateWorldBoss.Load},
                {ProtocolID.C2M_UpdateWorldBoss, C2M_UpdateWorldBoss.Load},
                {ProtocolID.M2A_UpdateWorldBoss, M2A_UpdateWorldBoss.Load},
                {ProtocolID.M2C_UpdateWorldBoss, M2C_UpdateWorldBoss.Load},
                {ProtocolID.C2M_UpgradeMagic, C2M_UpgradeMagic.Load},
                {ProtocolID.C2M_UseItem, C2M_UseItem.Load},
            };

        /// <summary>
        /// Peeks at the message ID without building a message. It reads one U32 value with a fresh
        /// BinaryUnpacker over the buffer, so the ID is the first field the unpacker yields. The
        /// unpacker is local and discarded, so the caller's buffer and any other unpacker are not
        /// advanced.
        /// </summary>
        public static ProtocolID UnpackProtocolID(byte[] data)
        {
            var u = new BinaryUnpacker(data);
            // The cast from the unsigned value to the enum always succeeds, even for a number that
            // has no named ProtocolID member. Such a value simply fails the registry lookup later.
            return (ProtocolID) u.GetU32();
        }

        /// <summary>
        /// Turns a raw buffer into a typed message. It reads the ID, picks the loader from
        /// ID2Parser and lets that loader build the object. The result is null when the ID is
        /// unknown, so callers must check for null before use.
        /// </summary>
        public static ProtocolBase ParseProtocolData(byte[] data)
        {
            var id = UnpackProtocolID(data);
            Func<byte[], ProtocolBase> parser;
            // TryGetValue keeps an unknown ID from throwing KeyNotFoundException. Unregistered or
            // garbage IDs end up on the null path instead.
            if (!ID2Parser.TryGetValue(id, out parser))
            {
                return null;
            }
            // The loader receives the same buffer, ID field included, not a slice after the ID.
            // Each Load therefore has to read or skip the ID itself.
            return parser(data);
        }

        /// <summary>
        /// Convenience form that always asks for the ID to be written. It is not virtual; derived
        /// types change packing by overriding Pack(bool) or DefaultPack.
        /// </summary>
        public byte[] Pack()
        {
            return Pack(true);
        }

        /// <summary>
        /// The flag is only forwarded here. The base result comes from DefaultPack and ignores
        /// whether the ID was requested.
        /// </summary>
        public virtual byte[] Pack(bool packID)
        {
            return DefaultPack(packID);
        }

        /// <summary>
        /// Base packing yields an empty array, so a type that does not override it sends zero
        /// bytes.
        /// </summary>
        public virtual byte[] DefaultPack(bool packID)
        {
            return new byte[0];
        }

        /// <summary>
        /// Hook for writing fields into a packer that the caller supplies. The packer is passed by
        /// ref so an override can append to the caller's own packer. The base writes nothing.
        /// </summary>
        public virtual void PackMembers(ref BinaryPacker p)
        {
        }

        /// <summary>
        /// Convenience form that reads the ID first. The count returned by Unpack(byte[], bool) is
        /// dropped, so a caller that needs to know how much was consumed must call the two-argument
        /// form.
        /// </summary>
        public void Unpack(byte[] d)
        {
            Unpack(d, true);
        }

        /// <summary>
        /// Returns whatever DefaultUnpack reports. In the base that is 0, and nothing is read from
        /// the buffer.
        /// </summary>
        public virtual int Unpack(byte[] d, bool unpackID)
        {
            return DefaultUnpack(d, unpackID);
        }

        /// <summary>
        /// Base unpacking reads nothing and reports 0. The object's state, including ID, is left as
        /// it was.
        /// </summary>
        public virtual int DefaultUnpack(byte[] d, bool unpackID)
        {
            return 0;
        }

        /// <summary>
        /// Counterpart of PackMembers. An override reads fields from an unpacker shared by ref with
        /// the caller, so the caller's read position moves. The base reads nothing.
        /// </summary>
        public virtual void UnpackMembers(ref BinaryUnpacker u)
        {
        }

        /// <summary>
        /// Static methods are not virtual, so calling ProtocolBase.Load always returns null,
        /// whatever the buffer holds. The registry refers to each type's own Load by its class
        /// name, which is how the typed loader is reached.
        /// </summary>
        public static ProtocolBase Load(byte[] data)
        {
            return null;
        }

        /// <summary>
        /// Text counterpart of Load(byte[]). In the base it returns null for any input, including
        /// null or empty strings.
        /// </summary>
        public static ProtocolBase Load(string str)
        {
            return null;
        }

        /// <summary>
        /// Routes ToString through the overridable DefaultToString. ArrayToString(ProtocolBase[])
        /// calls this for every element, so an override of DefaultToString controls how nested
        /// messages look inside arrays.
        /// </summary>
        public override string ToString()
        {
            return DefaultToString();
        }

        /// <summary>
        /// Base text form is empty. A type that does not override this appears as "{}" inside a
        /// rendered array of messages.
        /// </summary>
        public virtual string DefaultToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// p is taken by value and then passed by ref to DefaultParse. The caller's string is
        /// therefore not advanced; only this method's copy is consumed.
        /// </summary>
        public virtual bool Parse(string p)
        {
            return DefaultParse(ref p);
        }

        /// <summary>
        /// Base parse reports failure for every input, so ParseProtocol on a type that does not
        /// override this always returns false.
        /// </summary>
        public virtual bool DefaultParse(ref string p)
        {
            return false;
        }

        #region Array
        #region ToString
        /// <summary>
        /// Bytes are written in lowercase hex with no prefix and no padding. For example {1, 255}
        /// renders as "[1,ff,]", with the trailing comma that ParseArray expects after every
        /// element.
        /// </summary>
        public static string ArrayToString(byte[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// Lowercase hex, as for bytes. For example 4096 renders as "1000", and ParseArray(out
        /// ushort[]) reads it back through ParseLong.
        /// </summary>
        public static string ArrayToString(ushort[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// Lowercase hex. The largest value, 4294967295, renders as "ffffffff" and parses back
        /// exactly through the long-based element parser.
        /// </summary>
        public static string ArrayToString(uint[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// Lowercase hex of up to 16 digits. ParseArray(out ulong[]) reads this back with ulong
        /// parsing, so values above long.MaxValue survive the round trip.
        /// </summary>
        public static string ArrayToString(ulong[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// The "x" format writes a negative signed value as its two's complement at the type's own
        /// width. So -1 renders as "ff", and ParseArray(out sbyte[]) turns 255 back into -1 through
        /// its unchecked cast.
        /// </summary>
        public static string ArrayToString(sbyte[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// A negative short renders in 16-bit two's complement. For example -2 becomes "fffe", and
        /// the parser reads 65534 and casts it back to -2.
        /// </summary>
        public static string ArrayToString(short[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// A negative int renders in 32-bit two's complement. For example -1 becomes "ffffffff";
        /// the element parser reads 4294967295 into a long, and the cast to int gives -1 again.
        /// </summary>
        public static string ArrayToString(int[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// A negative long renders with 16 hex digits. For example -1 becomes "ffffffffffffffff",
        /// which a hex parse into long reads directly as -1.
        /// </summary>
        public static string ArrayToString(long[] values)
        {
            return ArrayToString(values, (v) => v.ToString("x"));
        }

        /// <summary>
        /// Floats use the invariant culture, so the decimal mark is always '.' and never a comma
        /// that would split the element. ParseFloat reads them back with the same culture.
        /// </summary>
        public static string ArrayToString(float[] values)
        {
            return ArrayToString(values, (v) => v.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Doubles use the same invariant formatting as floats, which keeps ',' free to act only as
        /// the separator.
        /// </summary>
        public static string ArrayToString(double[] values)
        {
            return ArrayToString(values, (v) => v.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Strings are written unchanged and unquoted. A string containing ',' would be split into
        /// two elements by ParseString, and one starting with ']' or '}' would end the array early
        /// on parse.
        /// </summary>
        public static string ArrayToString(string[] values)
        {
            return ArrayToString(values, (v) => v);
        }

        /// <summary>
        /// Times are written to whole seconds in the fixed invariant pattern that ParseTime
        /// expects. Fractions of a second and the DateTimeKind are not kept, so a round trip yields
        /// a DateTime with those dropped.
        /// </summary>
        public static string ArrayToString(DateTime[] values)
        {
            return ArrayToString(values, (v) => v.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Each message is wrapped in braces, giving for example "[{a,b,},{c,},]", which is the
        /// shape ParseArray&lt;T&gt; and ParseProtocol read. Every element must be non-null,
        /// because its ToString is called directly.
        /// </summary>
        public static string ArrayToString(ProtocolBase[] values)
        {
            return ArrayToString(values, (sb, v) => sb.Append('{').Append(v.ToString()).Append('}'));
        }

        /// <summary>
        /// Shared renderer for the value overloads. It opens '[', appends every converted element
        /// followed by ',', and closes with ']'. An empty array gives "[]". A null array makes
        /// Array.ForEach throw ArgumentNullException.
        /// </summary>
        private static string ArrayToString<T>(T[] values, Func<T, string> elementConverter)
        {
            // The builder comes from ProtocolStringBuilderCache with a requested capacity of 128,
            // rather than being allocated per call.
            var sb = ProtocolStringBuilderCache.Acquire(128).Append('[');
            Array.ForEach(values, v => sb.Append(elementConverter(v)).Append(','));
            // The closing bracket is appended before the builder goes to GetStringAndRelease; sb
            // is not touched after that call.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb.Append(']'));
        }

        /// <summary>
        /// Variant for elements that write straight into the builder instead of producing a string
        /// first. It is used for nested messages, so braces and content go into the same buffer.
        /// </summary>
        private static string ArrayToString<T>(T[] values, Func<StringBuilder, T, StringBuilder> packager)
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append('[');
            // Aggregate seeds with sb and threads the builder through every element. The packager
            // must return the builder it appended to, because ',' is appended to that return
            // value. A null array throws ArgumentNullException here.
            values.Aggregate(sb, (b, v) => packager(b, v).Append(','));
            return ProtocolStringBuilderCache.GetStringAndRelease(sb.Append(']'));
        }
        #endregion

        #region ValueToString
        /// <summary>
        /// The value helpers share one contract. Empty input, or input starting with '}', counts as
        /// success and leaves both value and p untouched, so fields missing at the end of an object
        /// keep their defaults. Otherwise the token runs up to the first ',', is parsed, and p
        /// moves past that comma.
        /// </summary>
        protected static bool ParseBool(ref string p, ref bool value)
        {
            // This early success is what lets an object's text end before all its fields are
            // listed. For example "}" leaves every later field at its current value.
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            // idx < 1 rejects both a missing comma (-1) and an empty token (0). So a final token
            // needs its trailing comma; for example "1}" fails.
            if (idx < 1) return false;
            long n;
            // HexNumber accepts hex digits with surrounding whitespace, but no sign and no "0x"
            // prefix. For example "-1" fails while "ff" gives 255.
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            // Any nonzero value is true, so "1", "ff" and "10" all read as true and only "0" reads
            // as false.
            value = n != 0;
            // On every failure path above, p is left unchanged, so the caller can inspect where
            // parsing stopped.
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Same contract as the numeric helpers, except the token is taken verbatim. For example
        /// "abc,rest" sets value to "abc" and leaves p as "rest".
        /// </summary>
        protected static bool ParseString(ref string p, ref string value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            // Only a missing comma fails here. An empty token is allowed, so ",x" yields an empty
            // string, unlike the numeric helpers.
            if (idx < 0) return false;
            value = p.Substring(0, idx);
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Token up to the first comma, parsed as a float in the invariant culture. For example
        /// "1.5,x" sets 1.5 and leaves p as "x".
        /// </summary>
        protected static bool ParseFloat(ref string p, ref float value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            // value is passed straight to TryParse as its out argument, so a failed parse resets
            // the field to 0 rather than keeping its old value, while p is left unadvanced.
            // AllowThousands never sees a group comma, because the token already ends at the first
            // ','.
            if (!float.TryParse(p.Substring(0, idx), NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture, out value)) return false;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Double counterpart of ParseFloat, with the same tokenizing and invariant parsing.
        /// </summary>
        protected static bool ParseDouble(ref string p, ref double value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            // As with floats, failure overwrites value with 0 through the out argument before
            // false is returned.
            if (!double.TryParse(p.Substring(0, idx), NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture, out value)) return false;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// The token is parsed as a long and then narrowed. The intermediate long lets any hex
        /// token that fits in 64 bits be accepted before the cast.
        /// </summary>
        protected static bool ParseByte(ref string p, ref byte value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            // The cast keeps only the low 8 bits in the default unchecked context. For example
            // "1ff" is 511 and becomes 255.
            value = (byte)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Reads the two's-complement form that ArrayToString writes. For example "ff" is 255, and
        /// the unchecked cast gives -1. On failure, value keeps its old contents, because parsing
        /// goes into the local n.
        /// </summary>
        protected static bool ParseSByte(ref string p, ref sbyte value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = (sbyte)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Narrows a long to 16 bits. For example "10000" is 65536 and becomes 0 after the cast,
        /// and "ffff" gives 65535.
        /// </summary>
        protected static bool ParseUShort(ref string p, ref ushort value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = (ushort)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Narrows to a signed 16-bit value. For example "fffe" is 65534, and the cast turns it
        /// into -2, matching how a negative short is rendered.
        /// </summary>
        protected static bool ParseShort(ref string p, ref short value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = (short)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Narrows to 32 bits unsigned. For example "ffffffff" is 4294967295 and is kept exactly; a
        /// nine-digit token such as "100000000" wraps to 0.
        /// </summary>
        protected static bool ParseUInt(ref string p, ref uint value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = (uint)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Narrows to a signed 32-bit value. For example "ffffffff" is parsed as the long
        /// 4294967295 and cast to -1, undoing the two's-complement rendering of a negative int.
        /// </summary>
        protected static bool ParseInt(ref string p, ref int value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            long n;
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = (int)n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Parses directly as ulong, so all 16-digit values up to "ffffffffffffffff"
        /// (ulong.MaxValue) fit. On failure, value is untouched because the result goes into the
        /// local n first.
        /// </summary>
        protected static bool ParseULong(ref string p, ref ulong value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            ulong n;
            if (!ulong.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out n)) return false;
            value = n;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Parses straight into value. A 16-digit token with the top bit set, for example
        /// "ffffffffffffffff", reads as a negative number (-1). The array parsers for every integer
        /// type except ulong go through this method.
        /// </summary>
        protected static bool ParseLong(ref string p, ref long value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            // Because value is the out argument, a failed parse sets it to 0, unlike the narrowing
            // helpers above that parse into a local. Array element parsing is not affected, since
            // that starts from a fresh local.
            if (!long.TryParse(p.Substring(0, idx), NumberStyles.HexNumber, null, out value)) return false;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Reads a time written by ArrayToString(DateTime[]). The token must match the pattern
        /// exactly, including two-digit fields and a single space. For example "2020/01/02
        /// 03:04:05," parses to that instant.
        /// </summary>
        protected static bool ParseTime(ref string p, ref DateTime value)
        {
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            var idx = p.IndexOf(',');
            if (idx < 1) return false;
            // This pattern has to stay identical to the one in ArrayToString(DateTime[]), or
            // rendered times will no longer parse back.
            const string format = "yyyy/MM/dd HH:mm:ss";
            // With DateTimeStyles.None the result has an unspecified kind. A failed parse
            // overwrites value with DateTime.MinValue through the out argument.
            if (!DateTime.TryParseExact(p.Substring(0, idx), format, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out value)) return false;
            p = p.Substring(idx + 1);
            return true;
        }

        /// <summary>
        /// Parses one nested message of the form "{fields},". A new T is created first, so value is
        /// never null, even when nothing is parsed. Empty input or a leading '}' returns that fresh
        /// instance as a success.
        /// </summary>
        public static bool ParseProtocol<T>(ref string p, out T value) where T : ProtocolBase, new()
        {
            value = new T();
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            // Anything other than '{' at this point, such as a stray value, makes the whole parse
            // fail. Returning false here also ensures ParseArray<T> always consumes at least one
            // character per element or stops.
            if (p[0] != '{') return false;
            p = p.Substring(1);
            // DefaultParse is called directly rather than the virtual Parse, so it consumes from
            // this same p. When it returns, p points at whatever the message did not read.
            if (!value.DefaultParse(ref p)) return false;
            const string format = "},";
            // After the fields, the parser skips to just past the first "},". This also jumps over
            // any fields the message left unread. If no "}," remains, for example at "}]", p stays
            // where DefaultParse left it and the caller's bracket handling takes over.
            var idx = p.IndexOf(format, StringComparison.Ordinal);
            if (idx >= 0)
            {
                p = p.Substring(idx + format.Length);
            }
            return true;
        }
        #endregion

        #region StringToArray
        /// <summary>
        /// The array parsers share one shape. They expect '[', parse elements until ']', '}' or the
        /// end of the input, then drop a ']' and one following ','. For example "[1,0,ff,],x" gives
        /// {true,false,true} and leaves p as "x".
        /// </summary>
        public static bool ParseArray(ref string p, out bool[] values)
        {
            // values starts as an empty array and is replaced only on success. On failure the
            // caller gets an empty array, never null, and p may be partly consumed.
            values = new bool[0];
            // Like the value helpers, an absent array, that is empty input or a leading '}',
            // counts as success with zero elements.
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<bool>();
            p = p.Substring(1);
            // Stopping at '}' as well as ']' keeps an unclosed array from reading into the
            // enclosing object. Every element parser either advances p or fails on any input that
            // passes this check, so the loop always ends.
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                // Elements are read as longs rather than through ParseBool, but the result is the
                // same: any nonzero hex value is true.
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add(v != 0);
            }
            values = lst.ToArray();
            // The closing bracket is optional here, so input ending in '}' or at the end of the
            // string is still accepted.
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            // Only one comma after the array is removed, which is the separator before the next
            // field of the enclosing object.
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Parses a standalone string. p is a by-value copy, so the caller's variable is not
        /// advanced.
        /// </summary>
        public static bool ParseArray(string p, out bool[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements go through ParseString, so each one ends at the next ','. For example "[a,,b,]"
        /// gives {"a","","b"}, because empty elements are allowed.
        /// </summary>
        public static bool ParseArray(ref string p, out string[] values)
        {
            values = new string[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<string>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = "";
                if (!ParseString(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form of the string-array parser. The caller's string is left as it was.
        /// </summary>
        public static bool ParseArray(string p, out string[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Floats are parsed in the invariant culture, matching ArrayToString(float[]). For example
        /// "[1.5,-2,]" gives {1.5f, -2f}.
        /// </summary>
        public static bool ParseArray(ref string p, out float[] values)
        {
            values = new float[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<float>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0f;
                if (!ParseFloat(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out float[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Double counterpart of the float-array parser, with the same invariant format and
        /// trailing-comma rule.
        /// </summary>
        public static bool ParseArray(ref string p, out double[] values)
        {
            values = new double[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<double>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0.0;
                if (!ParseDouble(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out double[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements are read as longs and cast to byte, so only the low 8 bits are kept. For
        /// example "[ff,100,]" gives {255, 0}.
        /// </summary>
        public static bool ParseArray(ref string p, out byte[] values)
        {
            values = new byte[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<byte>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((byte)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out byte[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// The unchecked cast turns the hex form back into signed values. For example "[ff,7f,]"
        /// gives {-1, 127}.
        /// </summary>
        public static bool ParseArray(ref string p, out sbyte[] values)
        {
            values = new sbyte[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<sbyte>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((sbyte)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out sbyte[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Read as longs and cast to 16 bits. For example "[ffff,]" gives {65535}.
        /// </summary>
        public static bool ParseArray(ref string p, out ushort[] values)
        {
            values = new ushort[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<ushort>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((ushort)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out ushort[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Read as longs and cast to a signed 16-bit value. For example "[fffe,]" gives {-2}, which
        /// matches the rendering of -2.
        /// </summary>
        public static bool ParseArray(ref string p, out short[] values)
        {
            values = new short[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<short>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((short)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out short[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Read as longs and cast to 32 bits. For example "[ffffffff,]" keeps 4294967295 exactly.
        /// </summary>
        public static bool ParseArray(ref string p, out uint[] values)
        {
            values = new uint[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<uint>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((uint)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out uint[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Read as longs and cast to int. For example "[ffffffff,a,]" gives {-1, 10}.
        /// </summary>
        public static bool ParseArray(ref string p, out int[] values)
        {
            values = new int[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<int>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add((int)v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out int[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements use ParseULong rather than ParseLong, so 16-digit values above long.MaxValue
        /// parse as unsigned instead of negative.
        /// </summary>
        public static bool ParseArray(ref string p, out ulong[] values)
        {
            values = new ulong[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<ulong>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0ul;
                if (!ParseULong(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out ulong[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements go straight through ParseLong with no cast, so "[ffffffffffffffff,]" gives
        /// {-1}.
        /// </summary>
        public static bool ParseArray(ref string p, out long[] values)
        {
            values = new long[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<long>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = 0L;
                if (!ParseLong(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out long[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Elements use the fixed time pattern, which contains no comma, so each time ends cleanly
        /// at its separator. For example "[2020/01/02 03:04:05,]" gives one element.
        /// </summary>
        public static bool ParseArray(ref string p, out DateTime[] values)
        {
            values = new DateTime[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<DateTime>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                var v = DateTime.MinValue;
                if (!ParseTime(ref p, ref v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form; the caller's string is not advanced.
        /// </summary>
        public static bool ParseArray(string p, out DateTime[] values)
        {
            return ParseArray(ref p, out values);
        }

        /// <summary>
        /// Parses an array of nested messages as rendered by ArrayToString(ProtocolBase[]). For
        /// example "[{…},{…},]" yields one new T per pair of braces. A '}' at the start of an
        /// element is caught by the loop condition, so ParseProtocol's empty case never adds an
        /// element here.
        /// </summary>
        public static bool ParseArray<T>(ref string p, out T[] values) where T : ProtocolBase, new()
        {
            values = new T[0];
            if (string.IsNullOrEmpty(p) || p[0] == '}') return true;
            if (p[0] != '[') return false;
            var lst = new List<T>();
            p = p.Substring(1);
            while (!string.IsNullOrEmpty(p) && p[0] != ']' && p[0] != '}')
            {
                T v;
                // ParseProtocol consumes the element and its "}," terminator, so after it p starts
                // at the next '{' or at the closing ']'.
                if (!ParseProtocol(ref p, out v)) return false;
                lst.Add(v);
            }
            values = lst.ToArray();
            if (!string.IsNullOrEmpty(p) && p[0] == ']') p = p.Substring(1);
            if (!string.IsNullOrEmpty(p) && p[0] == ',') p = p.Substring(1);
            return true;
        }

        /// <summary>
        /// Standalone form for parsing an array of messages from a string the caller wants to keep
        /// unchanged.
        /// </summary>
        public static bool ParseArray<T>(string p, out T[] values) where T : ProtocolBase, new()
        {
            return ParseArray(ref p, out values);
        }
        #endregion
        #endregion
    }
}
