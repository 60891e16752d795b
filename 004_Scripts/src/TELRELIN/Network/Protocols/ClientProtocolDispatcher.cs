/*
 * Routes each incoming protocol object to a handler chosen by its ID. Dispatch switches on
 * protocol.ID, casts the object to the class tied to that ID and calls the protected virtual
 * method for that class. Every handler body here is empty, so this component on its own accepts
 * each listed message and does nothing with it. Real work comes from a subclass that overrides the
 * handlers it needs and leaves the rest as no-ops. The class declares no fields, so no state is
 * shared between calls and no call order is required. Because it derives from MonoBehaviour, which
 * UnityEngine provides, the working subclass exists as a component on a GameObject.
 */
using UnityEngine;

namespace TELRELIN.Network.Protocols
{
    public class ClientProtocolDispatcher : MonoBehaviour
    {
#pragma warning disable 0162

        /// <summary>
        /// 针对协议进行分派，调用与协议ID对应的处理函数。
        /// </summary>
        /// <param name="protocol">协议对象。</param>
        public void Dispatch(ProtocolBase protocol)
        {
            // The switch reads protocol.ID once, and a null protocol throws NullReferenceException
            // here, before any handler runs. An ID with no case matches nothing, and because there
            // is no default section the call returns quietly. Unknown or newly added IDs are
            // therefore dropped without any log or error. Each case label must be a distinct
            // constant, so two ProtocolID members with the same value would fail to compile. The
            // order of the cases has no effect on which handler runs.
            switch (protocol.ID)
            {
                // Every case follows the same three steps: cast to the class for that ID, call its
                // handler, then break. The break is required because C# does not let control fall
                // from one non-empty case section into the next. Deleting it gives a compile error
                // rather than a silent fall-through into the following handler.
                case ProtocolID.MultipleProtocol:
                    // The explicit cast throws InvalidCastException when an object reporting this
                    // ID is not a MultipleProtocol or a class derived from it. The ID a protocol
                    // object returns and its actual class therefore have to agree wherever such
                    // objects are built. A mismatch surfaces here as an exception out of Dispatch,
                    // not as a skipped message.
                    HandleMultipleProtocol((MultipleProtocol)protocol);
                    break;
                // Cases for M2C_ and A2C_ names share one switch. Only the ID decides the route,
                // so the prefix on a class name plays no part in dispatch.
                case ProtocolID.M2C_AccountLock:
                    HandleM2C_AccountLock((M2C_AccountLock)protocol);
                    break;
                case ProtocolID.M2C_AddBlackList:
                    HandleM2C_AddBlackList((M2C_AddBlackList)protocol);
                    break;
                case ProtocolID.M2C_AddFriendApply:
                    HandleM2C_AddFriendApply((M2C_AddFriendApply)protocol);
                    break;
                // M2C_AddQuestByPlayer and M2C_AddQuest have their own IDs and handlers.
                // Overriding HandleM2C_AddQuest does not catch messages carrying the
                // AddQuestByPlayer ID, and neither case passes control to the other.
                case ProtocolID.M2C_AddQuestByPlayer:
                    HandleM2C_AddQuestByPlayer((M2C_AddQuestByPlayer)protocol);
                    break;
                case ProtocolID.M2C_AddQuest:
                    HandleM2C_AddQuest((M2C_AddQuest)protocol);
                    break;
                case ProtocolID.M2C_AddWorldBossTimes:
                    HandleM2C_AddWorldBossTimes((M2C_AddWorldBossTimes)protocol);
                    break;
                case ProtocolID.M2C_ApplyGroup:
                    HandleM2C_ApplyGroup((M2C_ApplyGroup)protocol);
                    break;
                case ProtocolID.M2C_AskForRate:
                    HandleM2C_AskForRate((M2C_AskForRate)protocol);
                    break;
                case ProtocolID.M2C_AwardReocrd:
                    HandleM2C_AwardReocrd((M2C_AwardReocrd)protocol);
                    break;
                case ProtocolID.M2C_BallotItem:
                    HandleM2C_BallotItem((M2C_BallotItem)protocol);
                    break;
                case ProtocolID.M2C_BuyNPCShopItem:
                    HandleM2C_BuyNPCShopItem((M2C_BuyNPCShopItem)protocol);
                    break;
                case ProtocolID.M2C_BuyShopItem:
                    HandleM2C_BuyShopItem((M2C_BuyShopItem)protocol);
                    break;
                case ProtocolID.M2C_CanCatchQuest:
                    HandleM2C_CanCatchQuest((M2C_CanCatchQuest)protocol);
                    break;
                case ProtocolID.M2C_Cast:
                    HandleM2C_Cast((M2C_Cast)protocol);
                    break;
                case ProtocolID.M2C_CastTargetGuild:
                    HandleM2C_CastTargetGuild((M2C_CastTargetGuild)protocol);
                    break;
                case ProtocolID.M2C_ChangeJob:
                    HandleM2C_ChangeJob((M2C_ChangeJob)protocol);
                    break;
                case ProtocolID.M2C_ChangePlayerIcon:
                    HandleM2C_ChangePlayerIcon((M2C_ChangePlayerIcon)protocol);
                    break;
                // M2C_Charge and M2C_Char are separate entries even though their names start
                // alike. Each routes only to its own handler, because labels match an exact
                // constant value.
                case ProtocolID.M2C_Charge:
                    HandleM2C_Charge((M2C_Charge)protocol);
                    break;
                case ProtocolID.M2C_Char:
                    HandleM2C_Char((M2C_Char)protocol);
                    break;
                case ProtocolID.M2C_ChatRoomSearch:
                    HandleM2C_ChatRoomSearch((M2C_ChatRoomSearch)protocol);
                    break;
                // A2C_CheckContinueCode and A2C_InputContinueCode further down are routed
                // independently. Because the dispatcher keeps no state, it does not require one to
                // arrive before the other.
                case ProtocolID.A2C_CheckContinueCode:
                    HandleA2C_CheckContinueCode((A2C_CheckContinueCode)protocol);
                    break;
                case ProtocolID.M2C_ClearPoolDrawRecord:
                    HandleM2C_ClearPoolDrawRecord((M2C_ClearPoolDrawRecord)protocol);
                    break;
                case ProtocolID.M2C_CollectAward:
                    HandleM2C_CollectAward((M2C_CollectAward)protocol);
                    break;
                case ProtocolID.M2C_Collider:
                    HandleM2C_Collider((M2C_Collider)protocol);
                    break;
                case ProtocolID.A2C_CreateCharacter:
                    HandleA2C_CreateCharacter((A2C_CreateCharacter)protocol);
                    break;
                // An object with this ID reaches HandleM2C_DataError like any other message. The
                // dispatcher itself takes no special action for it, such as stopping or
                // disconnecting; any such effect exists only if a subclass adds it in its
                // override.
                case ProtocolID.M2C_DataError:
                    HandleM2C_DataError((M2C_DataError)protocol);
                    break;
                case ProtocolID.M2C_DayBallotInfo:
                    HandleM2C_DayBallotInfo((M2C_DayBallotInfo)protocol);
                    break;
                case ProtocolID.M2C_DelMail:
                    HandleM2C_DelMail((M2C_DelMail)protocol);
                    break;
                case ProtocolID.M2C_Dialog:
                    HandleM2C_Dialog((M2C_Dialog)protocol);
                    break;
                // Nothing here closes a connection on this ID either. The switch only hands the
                // object to the handler, and whatever follows depends entirely on an override.
                case ProtocolID.M2C_DisconnectClient:
                    HandleM2C_DisconnectClient((M2C_DisconnectClient)protocol);
                    break;
                // Traced example: an object whose ID is ProtocolID.M2C_Echo lands on this case, is
                // cast to M2C_Echo and is passed to HandleM2C_Echo. In this class that method
                // returns at once; in a subclass that overrides it, the override runs instead. The
                // break then ends the switch, and Dispatch returns to its caller.
                case ProtocolID.M2C_Echo:
                    HandleM2C_Echo((M2C_Echo)protocol);
                    break;
                case ProtocolID.M2C_EditPlayerMessage:
                    HandleM2C_EditPlayerMessage((M2C_EditPlayerMessage)protocol);
                    break;
                case ProtocolID.M2C_Effect:
                    HandleM2C_Effect((M2C_Effect)protocol);
                    break;
                case ProtocolID.M2C_Emotion:
                    HandleM2C_Emotion((M2C_Emotion)protocol);
                    break;
                // A2C_EntryWorld and M2C_EntryWorld, just below, are two IDs with two handlers. A
                // subclass that must react to both has to override both methods, since neither
                // case falls back on the other.
                case ProtocolID.A2C_EntryWorld:
                    HandleA2C_EntryWorld((A2C_EntryWorld)protocol);
                    break;
                case ProtocolID.M2C_EntryWorld:
                    HandleM2C_EntryWorld((M2C_EntryWorld)protocol);
                    break;
                // EqpsetLoad and EqpsetSave are dispatched independently. The switch does not
                // check that a save follows a load, or the other way round.
                case ProtocolID.M2C_EqpsetLoad:
                    HandleM2C_EqpsetLoad((M2C_EqpsetLoad)protocol);
                    break;
                case ProtocolID.M2C_EqpsetSave:
                    HandleM2C_EqpsetSave((M2C_EqpsetSave)protocol);
                    break;
                case ProtocolID.M2C_ErrorQuestReport:
                    HandleM2C_ErrorQuestReport((M2C_ErrorQuestReport)protocol);
                    break;
                case ProtocolID.M2C_ExchangeShop:
                    HandleM2C_ExchangeShop((M2C_ExchangeShop)protocol);
                    break;
                // The three Feat cases each reach only their own handler. The order in which they
                // are handled is simply the order in which Dispatch is called with them.
                case ProtocolID.M2C_FeatCounterUpdate:
                    HandleM2C_FeatCounterUpdate((M2C_FeatCounterUpdate)protocol);
                    break;
                case ProtocolID.M2C_FeatLoad:
                    HandleM2C_FeatLoad((M2C_FeatLoad)protocol);
                    break;
                case ProtocolID.M2C_FeatRefresh:
                    HandleM2C_FeatRefresh((M2C_FeatRefresh)protocol);
                    break;
                case ProtocolID.M2C_FinishTutorial:
                    HandleM2C_FinishTutorial((M2C_FinishTutorial)protocol);
                    break;
                // FriendExpand, FriendIDSearch and FriendNameSearch are matched separately. A
                // search by ID and a search by name reach different handlers even if a subclass
                // treats them alike, so treating them alike needs both overrides.
                case ProtocolID.M2C_FriendExpand:
                    HandleM2C_FriendExpand((M2C_FriendExpand)protocol);
                    break;
                case ProtocolID.M2C_FriendIDSearch:
                    HandleM2C_FriendIDSearch((M2C_FriendIDSearch)protocol);
                    break;
                case ProtocolID.M2C_FriendNameSearch:
                    HandleM2C_FriendNameSearch((M2C_FriendNameSearch)protocol);
                    break;
                case ProtocolID.M2C_GetActivity:
                    HandleM2C_GetActivity((M2C_GetActivity)protocol);
                    break;
                case ProtocolID.M2C_GetAward:
                    HandleM2C_GetAward((M2C_GetAward)protocol);
                    break;
                case ProtocolID.M2C_GetCheckFriend:
                    HandleM2C_GetCheckFriend((M2C_GetCheckFriend)protocol);
                    break;
                case ProtocolID.M2C_GetFriend:
                    HandleM2C_GetFriend((M2C_GetFriend)protocol);
                    break;
                case ProtocolID.M2C_GetGift:
                    HandleM2C_GetGift((M2C_GetGift)protocol);
                    break;
                case ProtocolID.M2C_GetNotifyData:
                    HandleM2C_GetNotifyData((M2C_GetNotifyData)protocol);
                    break;
                // The world boss IDs here, M2C_AddWorldBossTimes above and M2C_UpdateWorldBoss at
                // the end are spread through the list. Each reaches only its own handler, so a
                // subclass that keeps boss state has to override every one it depends on.
                case ProtocolID.M2C_GetWorldBossAward:
                    HandleM2C_GetWorldBossAward((M2C_GetWorldBossAward)protocol);
                    break;
                case ProtocolID.M2C_GetWorldBossRank:
                    HandleM2C_GetWorldBossRank((M2C_GetWorldBossRank)protocol);
                    break;
                case ProtocolID.M2C_Government:
                    HandleM2C_Government((M2C_Government)protocol);
                    break;
                case ProtocolID.M2C_GroupDisband:
                    HandleM2C_GroupDisband((M2C_GroupDisband)protocol);
                    break;
                // M2C_GUILDAPPLICANT_DATA, M2C_GuildApplicantAdd and M2C_GuildApplicantGet are
                // three separate IDs. Overriding one of their handlers leaves the other two at the
                // empty base version.
                case ProtocolID.M2C_GUILDAPPLICANT_DATA:
                    HandleM2C_GUILDAPPLICANT_DATA((M2C_GUILDAPPLICANT_DATA)protocol);
                    break;
                case ProtocolID.M2C_GuildApplicantAdd:
                    HandleM2C_GuildApplicantAdd((M2C_GuildApplicantAdd)protocol);
                    break;
                case ProtocolID.M2C_GuildApplicantGet:
                    HandleM2C_GuildApplicantGet((M2C_GuildApplicantGet)protocol);
                    break;
                // GuildApplyAccept, GuildApplyDeny and GuildApply each have their own case. An
                // accept or deny is not forwarded to HandleM2C_GuildApply, so a subclass tracking
                // applications must override each method it needs.
                case ProtocolID.M2C_GuildApplyAccept:
                    HandleM2C_GuildApplyAccept((M2C_GuildApplyAccept)protocol);
                    break;
                case ProtocolID.M2C_GuildApplyDeny:
                    HandleM2C_GuildApplyDeny((M2C_GuildApplyDeny)protocol);
                    break;
                case ProtocolID.M2C_GuildApply:
                    HandleM2C_GuildApply((M2C_GuildApply)protocol);
                    break;
                case ProtocolID.M2C_GuildContribution:
                    HandleM2C_GuildContribution((M2C_GuildContribution)protocol);
                    break;
                case ProtocolID.M2C_GuildCreate:
                    HandleM2C_GuildCreate((M2C_GuildCreate)protocol);
                    break;
                case ProtocolID.M2C_GuildDelete:
                    HandleM2C_GuildDelete((M2C_GuildDelete)protocol);
                    break;
                case ProtocolID.M2C_GuildExpUpdate:
                    HandleM2C_GuildExpUpdate((M2C_GuildExpUpdate)protocol);
                    break;
                case ProtocolID.M2C_GuildGet:
                    HandleM2C_GuildGet((M2C_GuildGet)protocol);
                    break;
                case ProtocolID.M2C_GuildLevelUp:
                    HandleM2C_GuildLevelUp((M2C_GuildLevelUp)protocol);
                    break;
                case ProtocolID.M2C_GuildLogGet:
                    HandleM2C_GuildLogGet((M2C_GuildLogGet)protocol);
                    break;
                case ProtocolID.M2C_GuildMasterChange:
                    HandleM2C_GuildMasterChange((M2C_GuildMasterChange)protocol);
                    break;
                case ProtocolID.M2C_GuildMemberDelete:
                    HandleM2C_GuildMemberDelete((M2C_GuildMemberDelete)protocol);
                    break;
                case ProtocolID.M2C_GuildMemberGet:
                    HandleM2C_GuildMemberGet((M2C_GuildMemberGet)protocol);
                    break;
                case ProtocolID.M2C_GuildQuit:
                    HandleM2C_GuildQuit((M2C_GuildQuit)protocol);
                    break;
                case ProtocolID.M2C_GuildSearch:
                    HandleM2C_GuildSearch((M2C_GuildSearch)protocol);
                    break;
                case ProtocolID.M2C_GuildUpdate:
                    HandleM2C_GuildUpdate((M2C_GuildUpdate)protocol);
                    break;
                case ProtocolID.A2C_InputContinueCode:
                    HandleA2C_InputContinueCode((A2C_InputContinueCode)protocol);
                    break;
                case ProtocolID.M2C_InviteAllAutoGroupMember:
                    HandleM2C_InviteAllAutoGroupMember((M2C_InviteAllAutoGroupMember)protocol);
                    break;
                case ProtocolID.M2C_InviteChatRoomMember:
                    HandleM2C_InviteChatRoomMember((M2C_InviteChatRoomMember)protocol);
                    break;
                // ItemExpand, ItemMerge and ItemRefine each reach their own method. The dispatcher
                // does not route them through a shared item handler, so any common logic has to
                // live in the subclass.
                case ProtocolID.M2C_ItemExpand:
                    HandleM2C_ItemExpand((M2C_ItemExpand)protocol);
                    break;
                case ProtocolID.M2C_ItemMerge:
                    HandleM2C_ItemMerge((M2C_ItemMerge)protocol);
                    break;
                case ProtocolID.M2C_ItemRefine:
                    HandleM2C_ItemRefine((M2C_ItemRefine)protocol);
                    break;
                // M2C_Items and M2C_ItemsRemoveUpdate go to different handlers. An override of
                // HandleM2C_Items will not see messages sent on the remove-update ID.
                case ProtocolID.M2C_Items:
                    HandleM2C_Items((M2C_Items)protocol);
                    break;
                case ProtocolID.M2C_ItemsRemoveUpdate:
                    HandleM2C_ItemsRemoveUpdate((M2C_ItemsRemoveUpdate)protocol);
                    break;
                // The four Jump cases here are separate from M2C_UpdateHP, M2C_UpdateMP and
                // M2C_UpdateOCP further down. An override for one family leaves the other family
                // on its empty base handler.
                case ProtocolID.M2C_JumpHP:
                    HandleM2C_JumpHP((M2C_JumpHP)protocol);
                    break;
                case ProtocolID.M2C_JumpMP:
                    HandleM2C_JumpMP((M2C_JumpMP)protocol);
                    break;
                case ProtocolID.M2C_JumpMulti:
                    HandleM2C_JumpMulti((M2C_JumpMulti)protocol);
                    break;
                case ProtocolID.M2C_JumpOCP:
                    HandleM2C_JumpOCP((M2C_JumpOCP)protocol);
                    break;
                case ProtocolID.M2C_KeepLogin:
                    HandleM2C_KeepLogin((M2C_KeepLogin)protocol);
                    break;
                case ProtocolID.M2C_KillMobMoney:
                    HandleM2C_KillMobMoney((M2C_KillMobMoney)protocol);
                    break;
                case ProtocolID.A2C_LinkAuthId:
                    HandleA2C_LinkAuthId((A2C_LinkAuthId)protocol);
                    break;
                // LinkPurchaseBuyEnd and LinkPurchaseBuyStart are routed on their own IDs, and the
                // switch does not pair them. An end message is handled even if no start message
                // was dispatched before it.
                case ProtocolID.M2C_LinkPurchaseBuyEnd:
                    HandleM2C_LinkPurchaseBuyEnd((M2C_LinkPurchaseBuyEnd)protocol);
                    break;
                case ProtocolID.M2C_LinkPurchaseBuyStart:
                    HandleM2C_LinkPurchaseBuyStart((M2C_LinkPurchaseBuyStart)protocol);
                    break;
                case ProtocolID.M2C_LoadMagicUpgrades:
                    HandleM2C_LoadMagicUpgrades((M2C_LoadMagicUpgrades)protocol);
                    break;
                case ProtocolID.M2C_LockFriend:
                    HandleM2C_LockFriend((M2C_LockFriend)protocol);
                    break;
                case ProtocolID.M2C_LockMail:
                    HandleM2C_LockMail((M2C_LockMail)protocol);
                    break;
                case ProtocolID.M2C_LoginGetItem:
                    HandleM2C_LoginGetItem((M2C_LoginGetItem)protocol);
                    break;
                // For dispatch purposes, M2C_MagicCoolDown here and M2C_SkillCoolDownGet below are
                // unrelated; each has its own handler and neither calls the other.
                case ProtocolID.M2C_MagicCoolDown:
                    HandleM2C_MagicCoolDown((M2C_MagicCoolDown)protocol);
                    break;
                case ProtocolID.M2C_MaintainServer:
                    HandleM2C_MaintainServer((M2C_MaintainServer)protocol);
                    break;
                case ProtocolID.M2C_MapLogin:
                    HandleM2C_MapLogin((M2C_MapLogin)protocol);
                    break;
                case ProtocolID.M2C_Miss:
                    HandleM2C_Miss((M2C_Miss)protocol);
                    break;
                // M2C_MobilityAcc is its own label, distinct from M2C_Mobility on the next case.
                // Both labels are constants, so C# matches them exactly, with no prefix or partial
                // matching involved.
                case ProtocolID.M2C_MobilityAcc:
                    HandleM2C_MobilityAcc((M2C_MobilityAcc)protocol);
                    break;
                case ProtocolID.M2C_Mobility:
                    HandleM2C_Mobility((M2C_Mobility)protocol);
                    break;
                case ProtocolID.M2C_ModifyCharacterFlag:
                    HandleM2C_ModifyCharacterFlag((M2C_ModifyCharacterFlag)protocol);
                    break;
                case ProtocolID.M2C_Monster:
                    HandleM2C_Monster((M2C_Monster)protocol);
                    break;
                case ProtocolID.M2C_MoveSegment:
                    HandleM2C_MoveSegment((M2C_MoveSegment)protocol);
                    break;
                case ProtocolID.A2C_NoAccount:
                    HandleA2C_NoAccount((A2C_NoAccount)protocol);
                    break;
                case ProtocolID.M2C_NormalAttack:
                    HandleM2C_NormalAttack((M2C_NormalAttack)protocol);
                    break;
                // A2C_Note and M2C_Note are two IDs with two handlers that share most of their
                // name. Overriding HandleM2C_Note does not cover messages carrying A2C_Note.
                case ProtocolID.A2C_Note:
                    HandleA2C_Note((A2C_Note)protocol);
                    break;
                case ProtocolID.M2C_Note:
                    HandleM2C_Note((M2C_Note)protocol);
                    break;
                case ProtocolID.M2C_OpenUI:
                    HandleM2C_OpenUI((M2C_OpenUI)protocol);
                    break;
                case ProtocolID.M2C_Outlook:
                    HandleM2C_Outlook((M2C_Outlook)protocol);
                    break;
                // The three Pet cases (PetAI, PetAttrib and Pet) are matched separately. A
                // subclass overrides whichever of the three it needs, and any it skips stay empty.
                case ProtocolID.M2C_PetAI:
                    HandleM2C_PetAI((M2C_PetAI)protocol);
                    break;
                case ProtocolID.M2C_PetAttrib:
                    HandleM2C_PetAttrib((M2C_PetAttrib)protocol);
                    break;
                case ProtocolID.M2C_Pet:
                    HandleM2C_Pet((M2C_Pet)protocol);
                    break;
                case ProtocolID.M2C_Player:
                    HandleM2C_Player((M2C_Player)protocol);
                    break;
                // The mail IDs sit in different places in the list: M2C_DelMail, M2C_LockMail,
                // M2C_PlayerMail, M2C_ReadMail and M2C_SendMail. Each has its own case, and none
                // is forwarded to another's handler.
                case ProtocolID.M2C_PlayerMail:
                    HandleM2C_PlayerMail((M2C_PlayerMail)protocol);
                    break;
                case ProtocolID.M2C_PlayerNaming:
                    HandleM2C_PlayerNaming((M2C_PlayerNaming)protocol);
                    break;
                case ProtocolID.M2C_PointRecord:
                    HandleM2C_PointRecord((M2C_PointRecord)protocol);
                    break;
                case ProtocolID.M2C_PointUpdate:
                    HandleM2C_PointUpdate((M2C_PointUpdate)protocol);
                    break;
                // M2C_PoolDraw, M2C_ClearPoolDrawRecord above and M2C_RequestPoolDrawData below
                // arrive on three IDs. The dispatcher holds no draw data of its own, so any record
                // kept between these messages lives in a subclass.
                case ProtocolID.M2C_PoolDraw:
                    HandleM2C_PoolDraw((M2C_PoolDraw)protocol);
                    break;
                case ProtocolID.M2C_QuestFail:
                    HandleM2C_QuestFail((M2C_QuestFail)protocol);
                    break;
                case ProtocolID.M2C_QuestFinishByParners:
                    HandleM2C_QuestFinishByParners((M2C_QuestFinishByParners)protocol);
                    break;
                case ProtocolID.M2C_QuestReported:
                    HandleM2C_QuestReported((M2C_QuestReported)protocol);
                    break;
                // M2C_RankingPlayer and M2C_RankingPlayers differ only in the final letter but
                // carry separate IDs, casts and handlers. Renaming either one needs the label,
                // cast, method and class changed together, or the case no longer compiles.
                case ProtocolID.M2C_RankingPlayer:
                    HandleM2C_RankingPlayer((M2C_RankingPlayer)protocol);
                    break;
                case ProtocolID.M2C_RankingPlayers:
                    HandleM2C_RankingPlayers((M2C_RankingPlayers)protocol);
                    break;
                case ProtocolID.M2C_ReadMail:
                    HandleM2C_ReadMail((M2C_ReadMail)protocol);
                    break;
                case ProtocolID.M2C_ReceiveReward:
                    HandleM2C_ReceiveReward((M2C_ReceiveReward)protocol);
                    break;
                // Dispatch does nothing special on this ID. Any reset of client state must come
                // from an override of HandleM2C_Reconnect, since this class has no state of its
                // own to reset.
                case ProtocolID.M2C_Reconnect:
                    HandleM2C_Reconnect((M2C_Reconnect)protocol);
                    break;
                case ProtocolID.M2C_ReloadSetting:
                    HandleM2C_ReloadSetting((M2C_ReloadSetting)protocol);
                    break;
                // M2C_RemoveBuff and M2C_UpdateBuffs are independent cases; the switch neither
                // merges nor orders them.
                case ProtocolID.M2C_RemoveBuff:
                    HandleM2C_RemoveBuff((M2C_RemoveBuff)protocol);
                    break;
                case ProtocolID.M2C_RemoveChatRoomMember:
                    HandleM2C_RemoveChatRoomMember((M2C_RemoveChatRoomMember)protocol);
                    break;
                case ProtocolID.M2C_RemoveQuest:
                    HandleM2C_RemoveQuest((M2C_RemoveQuest)protocol);
                    break;
                // The M2C_Request cases that follow are matched one by one, like every other
                // label. The shared word in their names gives them no common handler.
                case ProtocolID.M2C_RequestCharacterCover:
                    HandleM2C_RequestCharacterCover((M2C_RequestCharacterCover)protocol);
                    break;
                case ProtocolID.M2C_RequestChatGuyData:
                    HandleM2C_RequestChatGuyData((M2C_RequestChatGuyData)protocol);
                    break;
                case ProtocolID.M2C_RequestChatRoomContent:
                    HandleM2C_RequestChatRoomContent((M2C_RequestChatRoomContent)protocol);
                    break;
                case ProtocolID.M2C_RequestChatRoomData:
                    HandleM2C_RequestChatRoomData((M2C_RequestChatRoomData)protocol);
                    break;
                case ProtocolID.M2C_RequestFriend:
                    HandleM2C_RequestFriend((M2C_RequestFriend)protocol);
                    break;
                case ProtocolID.M2C_RequestIabShopData:
                    HandleM2C_RequestIabShopData((M2C_RequestIabShopData)protocol);
                    break;
                case ProtocolID.M2C_RequestLotteryInfo:
                    HandleM2C_RequestLotteryInfo((M2C_RequestLotteryInfo)protocol);
                    break;
                case ProtocolID.M2C_RequestMapList:
                    HandleM2C_RequestMapList((M2C_RequestMapList)protocol);
                    break;
                case ProtocolID.M2C_RequestMate:
                    HandleM2C_RequestMate((M2C_RequestMate)protocol);
                    break;
                case ProtocolID.M2C_RequestPoolDrawData:
                    HandleM2C_RequestPoolDrawData((M2C_RequestPoolDrawData)protocol);
                    break;
                case ProtocolID.M2C_RequestMessageLog:
                    HandleM2C_RequestMessageLog((M2C_RequestMessageLog)protocol);
                    break;
                case ProtocolID.M2C_RequestTeamChat:
                    HandleM2C_RequestTeamChat((M2C_RequestTeamChat)protocol);
                    break;
                case ProtocolID.M2C_Resources:
                    HandleM2C_Resources((M2C_Resources)protocol);
                    break;
                case ProtocolID.M2C_SelfData:
                    HandleM2C_SelfData((M2C_SelfData)protocol);
                    break;
                case ProtocolID.M2C_SellItem:
                    HandleM2C_SellItem((M2C_SellItem)protocol);
                    break;
                case ProtocolID.M2C_SendMail:
                    HandleM2C_SendMail((M2C_SendMail)protocol);
                    break;
                case ProtocolID.M2C_SetHotkey:
                    HandleM2C_SetHotkey((M2C_SetHotkey)protocol);
                    break;
                case ProtocolID.M2C_ShopRecommend:
                    HandleM2C_ShopRecommend((M2C_ShopRecommend)protocol);
                    break;
                case ProtocolID.M2C_ShowDrop:
                    HandleM2C_ShowDrop((M2C_ShowDrop)protocol);
                    break;
                case ProtocolID.M2C_SkillCoolDownGet:
                    HandleM2C_SkillCoolDownGet((M2C_SkillCoolDownGet)protocol);
                    break;
                case ProtocolID.M2C_StageCharEffect:
                    HandleM2C_StageCharEffect((M2C_StageCharEffect)protocol);
                    break;
                case ProtocolID.M2C_StageData:
                    HandleM2C_StageData((M2C_StageData)protocol);
                    break;
                // StartTutorial and FinishTutorial above are routed without any check that a
                // tutorial is running. Dispatch calls whichever handler matches each ID as it
                // arrives.
                case ProtocolID.M2C_StartTutorial:
                    HandleM2C_StartTutorial((M2C_StartTutorial)protocol);
                    break;
                case ProtocolID.M2C_Stop:
                    HandleM2C_Stop((M2C_Stop)protocol);
                    break;
                case ProtocolID.M2C_StopTrackFriend:
                    HandleM2C_StopTrackFriend((M2C_StopTrackFriend)protocol);
                    break;
                case ProtocolID.M2C_Stun:
                    HandleM2C_Stun((M2C_Stun)protocol);
                    break;
                case ProtocolID.M2C_Talkable:
                    HandleM2C_Talkable((M2C_Talkable)protocol);
                    break;
                // M2C_TrackFriend here and M2C_StopTrackFriend above are not paired by the
                // dispatcher, and either may be handled first.
                case ProtocolID.M2C_TrackFriend:
                    HandleM2C_TrackFriend((M2C_TrackFriend)protocol);
                    break;
                case ProtocolID.M2C_TriggerMagicFirstHitVoice:
                    HandleM2C_TriggerMagicFirstHitVoice((M2C_TriggerMagicFirstHitVoice)protocol);
                    break;
                case ProtocolID.M2C_UpdateActiveMarquee:
                    HandleM2C_UpdateActiveMarquee((M2C_UpdateActiveMarquee)protocol);
                    break;
                case ProtocolID.M2C_UpdateBuffs:
                    HandleM2C_UpdateBuffs((M2C_UpdateBuffs)protocol);
                    break;
                case ProtocolID.M2C_UpdateChatRoom:
                    HandleM2C_UpdateChatRoom((M2C_UpdateChatRoom)protocol);
                    break;
                case ProtocolID.M2C_UpdateClientData:
                    HandleM2C_UpdateClientData((M2C_UpdateClientData)protocol);
                    break;
                case ProtocolID.M2C_UpdateEquip:
                    HandleM2C_UpdateEquip((M2C_UpdateEquip)protocol);
                    break;
                case ProtocolID.M2C_UpdateEquipSkillReplace:
                    HandleM2C_UpdateEquipSkillReplace((M2C_UpdateEquipSkillReplace)protocol);
                    break;
                case ProtocolID.M2C_UpdateEXP:
                    HandleM2C_UpdateEXP((M2C_UpdateEXP)protocol);
                    break;
                case ProtocolID.M2C_UpdateFriendNumber:
                    HandleM2C_UpdateFriendNumber((M2C_UpdateFriendNumber)protocol);
                    break;
                case ProtocolID.M2C_UpdateGroupData:
                    HandleM2C_UpdateGroupData((M2C_UpdateGroupData)protocol);
                    break;
                case ProtocolID.M2C_UpdateHP:
                    HandleM2C_UpdateHP((M2C_UpdateHP)protocol);
                    break;
                // M2C_UpdateJob and M2C_ChangeJob are two separate routes. An override of one does
                // not receive messages sent on the other's ID.
                case ProtocolID.M2C_UpdateJob:
                    HandleM2C_UpdateJob((M2C_UpdateJob)protocol);
                    break;
                case ProtocolID.M2C_UpdateMobRecord:
                    HandleM2C_UpdateMobRecord((M2C_UpdateMobRecord)protocol);
                    break;
                case ProtocolID.M2C_UpdateMP:
                    HandleM2C_UpdateMP((M2C_UpdateMP)protocol);
                    break;
                case ProtocolID.M2C_UpdateOCP:
                    HandleM2C_UpdateOCP((M2C_UpdateOCP)protocol);
                    break;
                case ProtocolID.M2C_UpdateOutlook:
                    HandleM2C_UpdateOutlook((M2C_UpdateOutlook)protocol);
                    break;
                // M2C_UpdatePrivateChatClient is listed before M2C_UpdatePrivateChat. Because
                // labels match exactly, the longer name does not shadow the shorter one, and both
                // cases are reachable.
                case ProtocolID.M2C_UpdatePrivateChatClient:
                    HandleM2C_UpdatePrivateChatClient((M2C_UpdatePrivateChatClient)protocol);
                    break;
                case ProtocolID.M2C_UpdatePrivateChat:
                    HandleM2C_UpdatePrivateChat((M2C_UpdatePrivateChat)protocol);
                    break;
                // M2C_UpdateQuestDemand and M2C_UpdateQuestDemands are separate IDs and handlers.
                // Dispatch does not split the plural message into calls to the singular handler;
                // each message reaches exactly one handler.
                case ProtocolID.M2C_UpdateQuestDemand:
                    HandleM2C_UpdateQuestDemand((M2C_UpdateQuestDemand)protocol);
                    break;
                case ProtocolID.M2C_UpdateQuestDemands:
                    HandleM2C_UpdateQuestDemands((M2C_UpdateQuestDemands)protocol);
                    break;
                case ProtocolID.M2C_UpdateQuests:
                    HandleM2C_UpdateQuests((M2C_UpdateQuests)protocol);
                    break;
                case ProtocolID.M2C_UpdateStageVisited:
                    HandleM2C_UpdateStageVisited((M2C_UpdateStageVisited)protocol);
                    break;
                case ProtocolID.M2C_UpdateState:
                    HandleM2C_UpdateState((M2C_UpdateState)protocol);
                    break;
                // To route a new protocol, add a case here in the same cast, call, break shape,
                // together with a matching virtual handler below. Adding only the ProtocolID
                // member makes objects with that ID pass through Dispatch unhandled.
                case ProtocolID.M2C_UpdateWorldBoss:
                    HandleM2C_UpdateWorldBoss((M2C_UpdateWorldBoss)protocol);
                    break;
            }
        }

        //---------------------------------------------
        // Protocol handling.
        //---------------------------------------------

        protected virtual void HandleMultipleProtocol(MultipleProtocol protocol) { }
        /// <summary>
        /// Each handler is protected virtual, so only derived classes can call or override it. An
        /// override need not call the base version, which does nothing. The override must keep the
        /// exact parameter type: a method with the same name but a different parameter type is a
        /// new overload, and Dispatch would still call the empty base method.
        /// </summary>
        protected virtual void HandleM2C_AccountLock(M2C_AccountLock protocol) { }
        /// <summary>
        /// An override receives the object already cast by Dispatch, so it can read
        /// M2C_AddBlackList members directly. The argument is never null when called from Dispatch,
        /// since Dispatch has already read its ID.
        /// </summary>
        protected virtual void HandleM2C_AddBlackList(M2C_AddBlackList protocol) { }
        protected virtual void HandleM2C_AddFriendApply(M2C_AddFriendApply protocol) { }
        protected virtual void HandleM2C_AddQuestByPlayer(M2C_AddQuestByPlayer protocol) { }
        protected virtual void HandleM2C_AddQuest(M2C_AddQuest protocol) { }
        protected virtual void HandleM2C_AddWorldBossTimes(M2C_AddWorldBossTimes protocol) { }
        protected virtual void HandleM2C_ApplyGroup(M2C_ApplyGroup protocol) { }
        protected virtual void HandleM2C_AskForRate(M2C_AskForRate protocol) { }
        protected virtual void HandleM2C_AwardReocrd(M2C_AwardReocrd protocol) { }
        protected virtual void HandleM2C_BallotItem(M2C_BallotItem protocol) { }
        protected virtual void HandleM2C_BuyNPCShopItem(M2C_BuyNPCShopItem protocol) { }
        protected virtual void HandleM2C_BuyShopItem(M2C_BuyShopItem protocol) { }
        protected virtual void HandleM2C_CanCatchQuest(M2C_CanCatchQuest protocol) { }
        protected virtual void HandleM2C_Cast(M2C_Cast protocol) { }
        protected virtual void HandleM2C_CastTargetGuild(M2C_CastTargetGuild protocol) { }
        protected virtual void HandleM2C_ChangeJob(M2C_ChangeJob protocol) { }
        protected virtual void HandleM2C_ChangePlayerIcon(M2C_ChangePlayerIcon protocol) { }
        protected virtual void HandleM2C_Charge(M2C_Charge protocol) { }
        protected virtual void HandleM2C_Char(M2C_Char protocol) { }
        protected virtual void HandleM2C_ChatRoomSearch(M2C_ChatRoomSearch protocol) { }
        /// <summary>
        /// A2C_ handlers sit in the same list as the M2C_ ones and are overridden in the same way.
        /// The dispatcher applies no separate rules to them.
        /// </summary>
        protected virtual void HandleA2C_CheckContinueCode(A2C_CheckContinueCode protocol) { }
        protected virtual void HandleM2C_ClearPoolDrawRecord(M2C_ClearPoolDrawRecord protocol) { }
        protected virtual void HandleM2C_CollectAward(M2C_CollectAward protocol) { }
        protected virtual void HandleM2C_Collider(M2C_Collider protocol) { }
        protected virtual void HandleA2C_CreateCharacter(A2C_CreateCharacter protocol) { }
        /// <summary>
        /// An exception thrown by an override, here or in any other handler, passes straight out of
        /// Dispatch to its caller, since nothing in this class catches it. Handling of that message
        /// stops at the point of the throw.
        /// </summary>
        protected virtual void HandleM2C_DataError(M2C_DataError protocol) { }
        protected virtual void HandleM2C_DayBallotInfo(M2C_DayBallotInfo protocol) { }
        protected virtual void HandleM2C_DelMail(M2C_DelMail protocol) { }
        protected virtual void HandleM2C_Dialog(M2C_Dialog protocol) { }
        /// <summary>
        /// Handlers run synchronously on the thread that called Dispatch, and Dispatch returns only
        /// after the handler does. A subclass that uses Unity objects from a handler therefore
        /// needs Dispatch to be called on Unity's main thread.
        /// </summary>
        protected virtual void HandleM2C_DisconnectClient(M2C_DisconnectClient protocol) { }
        protected virtual void HandleM2C_Echo(M2C_Echo protocol) { }
        protected virtual void HandleM2C_EditPlayerMessage(M2C_EditPlayerMessage protocol) { }
        protected virtual void HandleM2C_Effect(M2C_Effect protocol) { }
        protected virtual void HandleM2C_Emotion(M2C_Emotion protocol) { }
        protected virtual void HandleA2C_EntryWorld(A2C_EntryWorld protocol) { }
        protected virtual void HandleM2C_EntryWorld(M2C_EntryWorld protocol) { }
        protected virtual void HandleM2C_EqpsetLoad(M2C_EqpsetLoad protocol) { }
        protected virtual void HandleM2C_EqpsetSave(M2C_EqpsetSave protocol) { }
        protected virtual void HandleM2C_ErrorQuestReport(M2C_ErrorQuestReport protocol) { }
        protected virtual void HandleM2C_ExchangeShop(M2C_ExchangeShop protocol) { }
        protected virtual void HandleM2C_FeatCounterUpdate(M2C_FeatCounterUpdate protocol) { }
        protected virtual void HandleM2C_FeatLoad(M2C_FeatLoad protocol) { }
        protected virtual void HandleM2C_FeatRefresh(M2C_FeatRefresh protocol) { }
        protected virtual void HandleM2C_FinishTutorial(M2C_FinishTutorial protocol) { }
        protected virtual void HandleM2C_FriendExpand(M2C_FriendExpand protocol) { }
        protected virtual void HandleM2C_FriendIDSearch(M2C_FriendIDSearch protocol) { }
        protected virtual void HandleM2C_FriendNameSearch(M2C_FriendNameSearch protocol) { }
        protected virtual void HandleM2C_GetActivity(M2C_GetActivity protocol) { }
        protected virtual void HandleM2C_GetAward(M2C_GetAward protocol) { }
        protected virtual void HandleM2C_GetCheckFriend(M2C_GetCheckFriend protocol) { }
        protected virtual void HandleM2C_GetFriend(M2C_GetFriend protocol) { }
        protected virtual void HandleM2C_GetGift(M2C_GetGift protocol) { }
        protected virtual void HandleM2C_GetNotifyData(M2C_GetNotifyData protocol) { }
        protected virtual void HandleM2C_GetWorldBossAward(M2C_GetWorldBossAward protocol) { }
        protected virtual void HandleM2C_GetWorldBossRank(M2C_GetWorldBossRank protocol) { }
        protected virtual void HandleM2C_Government(M2C_Government protocol) { }
        protected virtual void HandleM2C_GroupDisband(M2C_GroupDisband protocol) { }
        /// <summary>
        /// When several subclasses derive from one another, Dispatch reaches the most derived
        /// override. An intermediate override runs only if the most derived one calls base.
        /// </summary>
        protected virtual void HandleM2C_GUILDAPPLICANT_DATA(M2C_GUILDAPPLICANT_DATA protocol) { }
        protected virtual void HandleM2C_GuildApplicantAdd(M2C_GuildApplicantAdd protocol) { }
        protected virtual void HandleM2C_GuildApplicantGet(M2C_GuildApplicantGet protocol) { }
        protected virtual void HandleM2C_GuildApplyAccept(M2C_GuildApplyAccept protocol) { }
        protected virtual void HandleM2C_GuildApplyDeny(M2C_GuildApplyDeny protocol) { }
        protected virtual void HandleM2C_GuildApply(M2C_GuildApply protocol) { }
        protected virtual void HandleM2C_GuildContribution(M2C_GuildContribution protocol) { }
        protected virtual void HandleM2C_GuildCreate(M2C_GuildCreate protocol) { }
        protected virtual void HandleM2C_GuildDelete(M2C_GuildDelete protocol) { }
        protected virtual void HandleM2C_GuildExpUpdate(M2C_GuildExpUpdate protocol) { }
        protected virtual void HandleM2C_GuildGet(M2C_GuildGet protocol) { }
        protected virtual void HandleM2C_GuildLevelUp(M2C_GuildLevelUp protocol) { }
        protected virtual void HandleM2C_GuildLogGet(M2C_GuildLogGet protocol) { }
        protected virtual void HandleM2C_GuildMasterChange(M2C_GuildMasterChange protocol) { }
        protected virtual void HandleM2C_GuildMemberDelete(M2C_GuildMemberDelete protocol) { }
        protected virtual void HandleM2C_GuildMemberGet(M2C_GuildMemberGet protocol) { }
        protected virtual void HandleM2C_GuildQuit(M2C_GuildQuit protocol) { }
        protected virtual void HandleM2C_GuildSearch(M2C_GuildSearch protocol) { }
        protected virtual void HandleM2C_GuildUpdate(M2C_GuildUpdate protocol) { }
        protected virtual void HandleA2C_InputContinueCode(A2C_InputContinueCode protocol) { }
        protected virtual void HandleM2C_InviteAllAutoGroupMember(M2C_InviteAllAutoGroupMember protocol) { }
        protected virtual void HandleM2C_InviteChatRoomMember(M2C_InviteChatRoomMember protocol) { }
        protected virtual void HandleM2C_ItemExpand(M2C_ItemExpand protocol) { }
        protected virtual void HandleM2C_ItemMerge(M2C_ItemMerge protocol) { }
        protected virtual void HandleM2C_ItemRefine(M2C_ItemRefine protocol) { }
        /// <summary>
        /// A handler may itself call Dispatch with another protocol object. That nested call is an
        /// ordinary recursive pass through the switch, and because this class keeps no state,
        /// nothing in it is changed for the outer call.
        /// </summary>
        protected virtual void HandleM2C_Items(M2C_Items protocol) { }
        protected virtual void HandleM2C_ItemsRemoveUpdate(M2C_ItemsRemoveUpdate protocol) { }
        protected virtual void HandleM2C_JumpHP(M2C_JumpHP protocol) { }
        protected virtual void HandleM2C_JumpMP(M2C_JumpMP protocol) { }
        protected virtual void HandleM2C_JumpMulti(M2C_JumpMulti protocol) { }
        protected virtual void HandleM2C_JumpOCP(M2C_JumpOCP protocol) { }
        protected virtual void HandleM2C_KeepLogin(M2C_KeepLogin protocol) { }
        protected virtual void HandleM2C_KillMobMoney(M2C_KillMobMoney protocol) { }
        protected virtual void HandleA2C_LinkAuthId(A2C_LinkAuthId protocol) { }
        protected virtual void HandleM2C_LinkPurchaseBuyEnd(M2C_LinkPurchaseBuyEnd protocol) { }
        protected virtual void HandleM2C_LinkPurchaseBuyStart(M2C_LinkPurchaseBuyStart protocol) { }
        protected virtual void HandleM2C_LoadMagicUpgrades(M2C_LoadMagicUpgrades protocol) { }
        protected virtual void HandleM2C_LockFriend(M2C_LockFriend protocol) { }
        protected virtual void HandleM2C_LockMail(M2C_LockMail protocol) { }
        protected virtual void HandleM2C_LoginGetItem(M2C_LoginGetItem protocol) { }
        protected virtual void HandleM2C_MagicCoolDown(M2C_MagicCoolDown protocol) { }
        protected virtual void HandleM2C_MaintainServer(M2C_MaintainServer protocol) { }
        /// <summary>
        /// An override declared with new instead of override hides the base method only for calls
        /// made through the derived type. Dispatch calls through this class, so it would still
        /// reach the empty base method.
        /// </summary>
        protected virtual void HandleM2C_MapLogin(M2C_MapLogin protocol) { }
        protected virtual void HandleM2C_Miss(M2C_Miss protocol) { }
        protected virtual void HandleM2C_MobilityAcc(M2C_MobilityAcc protocol) { }
        protected virtual void HandleM2C_Mobility(M2C_Mobility protocol) { }
        protected virtual void HandleM2C_ModifyCharacterFlag(M2C_ModifyCharacterFlag protocol) { }
        protected virtual void HandleM2C_Monster(M2C_Monster protocol) { }
        protected virtual void HandleM2C_MoveSegment(M2C_MoveSegment protocol) { }
        protected virtual void HandleA2C_NoAccount(A2C_NoAccount protocol) { }
        protected virtual void HandleM2C_NormalAttack(M2C_NormalAttack protocol) { }
        protected virtual void HandleA2C_Note(A2C_Note protocol) { }
        protected virtual void HandleM2C_Note(M2C_Note protocol) { }
        protected virtual void HandleM2C_OpenUI(M2C_OpenUI protocol) { }
        protected virtual void HandleM2C_Outlook(M2C_Outlook protocol) { }
        protected virtual void HandleM2C_PetAI(M2C_PetAI protocol) { }
        protected virtual void HandleM2C_PetAttrib(M2C_PetAttrib protocol) { }
        protected virtual void HandleM2C_Pet(M2C_Pet protocol) { }
        protected virtual void HandleM2C_Player(M2C_Player protocol) { }
        protected virtual void HandleM2C_PlayerMail(M2C_PlayerMail protocol) { }
        protected virtual void HandleM2C_PlayerNaming(M2C_PlayerNaming protocol) { }
        protected virtual void HandleM2C_PointRecord(M2C_PointRecord protocol) { }
        protected virtual void HandleM2C_PointUpdate(M2C_PointUpdate protocol) { }
        protected virtual void HandleM2C_PoolDraw(M2C_PoolDraw protocol) { }
        /// <summary>
        /// HandleM2C_QuestFail, HandleM2C_QuestFinishByParners and HandleM2C_QuestReported are
        /// independent hooks. Overriding them does not change how HandleM2C_AddQuest or
        /// HandleM2C_RemoveQuest are reached.
        /// </summary>
        protected virtual void HandleM2C_QuestFail(M2C_QuestFail protocol) { }
        protected virtual void HandleM2C_QuestFinishByParners(M2C_QuestFinishByParners protocol) { }
        protected virtual void HandleM2C_QuestReported(M2C_QuestReported protocol) { }
        protected virtual void HandleM2C_RankingPlayer(M2C_RankingPlayer protocol) { }
        protected virtual void HandleM2C_RankingPlayers(M2C_RankingPlayers protocol) { }
        protected virtual void HandleM2C_ReadMail(M2C_ReadMail protocol) { }
        protected virtual void HandleM2C_ReceiveReward(M2C_ReceiveReward protocol) { }
        protected virtual void HandleM2C_Reconnect(M2C_Reconnect protocol) { }
        protected virtual void HandleM2C_ReloadSetting(M2C_ReloadSetting protocol) { }
        protected virtual void HandleM2C_RemoveBuff(M2C_RemoveBuff protocol) { }
        protected virtual void HandleM2C_RemoveChatRoomMember(M2C_RemoveChatRoomMember protocol) { }
        protected virtual void HandleM2C_RemoveQuest(M2C_RemoveQuest protocol) { }
        protected virtual void HandleM2C_RequestCharacterCover(M2C_RequestCharacterCover protocol) { }
        protected virtual void HandleM2C_RequestChatGuyData(M2C_RequestChatGuyData protocol) { }
        protected virtual void HandleM2C_RequestChatRoomContent(M2C_RequestChatRoomContent protocol) { }
        protected virtual void HandleM2C_RequestChatRoomData(M2C_RequestChatRoomData protocol) { }
        protected virtual void HandleM2C_RequestFriend(M2C_RequestFriend protocol) { }
        protected virtual void HandleM2C_RequestIabShopData(M2C_RequestIabShopData protocol) { }
        protected virtual void HandleM2C_RequestLotteryInfo(M2C_RequestLotteryInfo protocol) { }
        protected virtual void HandleM2C_RequestMapList(M2C_RequestMapList protocol) { }
        protected virtual void HandleM2C_RequestMate(M2C_RequestMate protocol) { }
        protected virtual void HandleM2C_RequestPoolDrawData(M2C_RequestPoolDrawData protocol) { }
        protected virtual void HandleM2C_RequestMessageLog(M2C_RequestMessageLog protocol) { }
        protected virtual void HandleM2C_RequestTeamChat(M2C_RequestTeamChat protocol) { }
        /// <summary>
        /// A subclass may also seal an override. That stops further derived classes from replacing
        /// the handler, while Dispatch keeps calling it.
        /// </summary>
        protected virtual void HandleM2C_Resources(M2C_Resources protocol) { }
        protected virtual void HandleM2C_SelfData(M2C_SelfData protocol) { }
        protected virtual void HandleM2C_SellItem(M2C_SellItem protocol) { }
        protected virtual void HandleM2C_SendMail(M2C_SendMail protocol) { }
        protected virtual void HandleM2C_SetHotkey(M2C_SetHotkey protocol) { }
        protected virtual void HandleM2C_ShopRecommend(M2C_ShopRecommend protocol) { }
        protected virtual void HandleM2C_ShowDrop(M2C_ShowDrop protocol) { }
        protected virtual void HandleM2C_SkillCoolDownGet(M2C_SkillCoolDownGet protocol) { }
        protected virtual void HandleM2C_StageCharEffect(M2C_StageCharEffect protocol) { }
        protected virtual void HandleM2C_StageData(M2C_StageData protocol) { }
        protected virtual void HandleM2C_StartTutorial(M2C_StartTutorial protocol) { }
        protected virtual void HandleM2C_Stop(M2C_Stop protocol) { }
        protected virtual void HandleM2C_StopTrackFriend(M2C_StopTrackFriend protocol) { }
        protected virtual void HandleM2C_Stun(M2C_Stun protocol) { }
        protected virtual void HandleM2C_Talkable(M2C_Talkable protocol) { }
        protected virtual void HandleM2C_TrackFriend(M2C_TrackFriend protocol) { }
        protected virtual void HandleM2C_TriggerMagicFirstHitVoice(M2C_TriggerMagicFirstHitVoice protocol) { }
        protected virtual void HandleM2C_UpdateActiveMarquee(M2C_UpdateActiveMarquee protocol) { }
        protected virtual void HandleM2C_UpdateBuffs(M2C_UpdateBuffs protocol) { }
        protected virtual void HandleM2C_UpdateChatRoom(M2C_UpdateChatRoom protocol) { }
        /// <summary>
        /// Unity does not call these methods itself; they run only when Dispatch is called with an
        /// ID that has a case. A disabled component therefore still handles messages if something
        /// calls Dispatch on it.
        /// </summary>
        protected virtual void HandleM2C_UpdateClientData(M2C_UpdateClientData protocol) { }
        protected virtual void HandleM2C_UpdateEquip(M2C_UpdateEquip protocol) { }
        protected virtual void HandleM2C_UpdateEquipSkillReplace(M2C_UpdateEquipSkillReplace protocol) { }
        protected virtual void HandleM2C_UpdateEXP(M2C_UpdateEXP protocol) { }
        protected virtual void HandleM2C_UpdateFriendNumber(M2C_UpdateFriendNumber protocol) { }
        protected virtual void HandleM2C_UpdateGroupData(M2C_UpdateGroupData protocol) { }
        /// <summary>
        /// HandleM2C_UpdateHP, HandleM2C_UpdateMP and HandleM2C_UpdateOCP are not called by the
        /// Jump handlers above, and the base versions are empty. Nothing links the two families
        /// unless a subclass does so.
        /// </summary>
        protected virtual void HandleM2C_UpdateHP(M2C_UpdateHP protocol) { }
        protected virtual void HandleM2C_UpdateJob(M2C_UpdateJob protocol) { }
        protected virtual void HandleM2C_UpdateMobRecord(M2C_UpdateMobRecord protocol) { }
        protected virtual void HandleM2C_UpdateMP(M2C_UpdateMP protocol) { }
        protected virtual void HandleM2C_UpdateOCP(M2C_UpdateOCP protocol) { }
        protected virtual void HandleM2C_UpdateOutlook(M2C_UpdateOutlook protocol) { }
        protected virtual void HandleM2C_UpdatePrivateChatClient(M2C_UpdatePrivateChatClient protocol) { }
        protected virtual void HandleM2C_UpdatePrivateChat(M2C_UpdatePrivateChat protocol) { }
        protected virtual void HandleM2C_UpdateQuestDemand(M2C_UpdateQuestDemand protocol) { }
        protected virtual void HandleM2C_UpdateQuestDemands(M2C_UpdateQuestDemands protocol) { }
        protected virtual void HandleM2C_UpdateQuests(M2C_UpdateQuests protocol) { }
        protected virtual void HandleM2C_UpdateStageVisited(M2C_UpdateStageVisited protocol) { }
        protected virtual void HandleM2C_UpdateState(M2C_UpdateState protocol) { }
        /// <summary>
        /// Keep each new virtual method paired with a case in Dispatch. A handler added here
        /// without a case is never reached through Dispatch, and a case naming an undeclared
        /// handler will not compile.
        /// </summary>
        protected virtual void HandleM2C_UpdateWorldBoss(M2C_UpdateWorldBoss protocol) { }

        //---------------------------------------------
    }
}
