namespace TELRELIN.Tasks {
    using CalraRio.StorageWnd;
    using System;
    using System.Collections.Generic;
    using TELRELIN;
    using TELRELIN.Network;
    using TELRELIN.Network.Protocols;
    using TELRELIN.Network.Protocols.Structure;
    using TELRELIN.Tasks.Base;
    using TELRELIN.Data;
    using System.Linq;
    using TELRELIN.NetworkTasks;
    using TELRELIN.Game;
    using TELRELIN.Game.Client;
    using TELRELIN.Utilities;
    using TELRELIN.GameData;

    /// <summary>
    /// 處理Network.Protocols收到的封包
    /// </summary>
    public class MainTask : Task
    {
        /// <summary>
        /// 紀錄已收過的隊聊
        /// </summary>
        private readonly HashSet<long> ReceivedTeamChat = new HashSet<long>();

        /// <summary>
        /// 初始化類別。 
        /// </summary>
        /// <param name="priority"></param>
        public MainTask(int priority)
            : base(TaskType.MAIN, priority)
        {
        }

        /// <summary>
        /// Shortcut to the player-state singleton. Each access reads PlayerParams.Instance again,
        /// so handlers work on the live instance and not on a reference cached when the task was
        /// built.
        /// </summary>
        private PlayerParams PlayerParams
        {
            // The property has the same name as its type, so inside the getter
            // PlayerParams.Instance binds to the type's static member and does not call this
            // property again.
            get { return PlayerParams.Instance; }
        }

        /// <summary>
        /// The guild handlers read and write the guild lists and maps through this shortcut
        /// (m_GuildList, m_GuildMembers, m_GuildApplicants, m_GuildLogs, m_Guild and m_lGuildID),
        /// all held by the player-state singleton.
        /// </summary>
        private GuildManager GuildManager
        {
            get { return PlayerParams.Guilds; }
        }

        #region IR Tasks

        /// <summary>
        /// 加入Task時。
        /// </summary>
        public override void OnAddTask()
        {
            // Runs once when the task is added. The switching overlay is created with the argument
            // 2.5f; HandleM2C_StageData later creates another one with float.MaxValue when the
            // stage changes.
            Switching.CreateSwitching(2.5f);
            // The main screen is built now but kept hidden. HandleM2C_SelfData reuses this
            // instance and activates it only after the player data has been loaded into it.
            MainScreenControll.Create().gameObject.SetActive(false);
        }

        /// <summary>
        /// Counterpart of OnAddTask. It removes the main screen object if one still exists, so a
        /// later OnAddTask or HandleM2C_SelfData builds a new one.
        /// </summary>
        public override void OnRelease()
        {
            if (MainScreenControll.g_Instance != null) {
                // Unity's Object.Destroy is deferred to the end of the current frame, so
                // g_Instance can still be non-null for the rest of this frame.
                UnityEngine.Object.Destroy(MainScreenControll.g_Instance.gameObject);
            }
        }

        /// <summary>
        /// 處理訊息。
        /// </summary>
        /// <param name="msg"></param>
        public override object HandleMessage(Message msg)
        {
            // Returns null for every message and does not inspect its argument; packet work in
            // this class is done by the HandleM2C_ methods.
            return null;
        }

        #endregion

        #region 處理收到的訊息

        /// <summary>
        /// Refreshes every open window that shows bag or equipment contents after the item data in
        /// PlayerParams has changed. It must run after the item manager has received the packet, or
        /// the windows redraw stale data. delayUpdate is passed unchanged to each window's
        /// UpdateItemList. The magic-upgrade, item and item-removal handlers pass true; the
        /// equipment-update and sell handlers pass false.
        /// </summary>
        private void UpdateItemUI(bool delayUpdate)
        {
            if (BaseWnd.NowWndItemMerge != null) {
                BaseWnd.NowWndItemMerge.UpdateItemList(delayUpdate);
            }
            if (ItemWndBag.g_Instance != null) {
                ItemWndBag.g_Instance.UpdateItemList(delayUpdate);
            }
            if (ItemWndRefine.g_Instance != null) {
                ItemWndRefine.g_Instance.SetData();
            }
            if (ItemWndMergeEqp.g_Instance != null) {
                ItemWndMergeEqp.g_Instance.UpdateItemList(delayUpdate);
            }
            if (ItemWndMergeMat.g_Instance != null) {
                ItemWndMergeMat.g_Instance.UpdateItemList(delayUpdate);
            }
            if (EquipChangeWnd.g_Instance != null) {
                // SetDataChangeType is called before UpdateItemList for the equipment change
                // window; keep that order when adding calls here.
                EquipChangeWnd.g_Instance.SetDataChangeType();
                EquipChangeWnd.g_Instance.UpdateItemList(delayUpdate);
            }
            if (ItemWndBreakThru.g_Instance != null) {
                ItemWndBreakThru.g_Instance.UpdateItemList(delayUpdate);
            }
            if (ItemWndPicker.g_Instance != null) {
                ItemWndPicker.g_Instance.UpdateItemList(delayUpdate);
            }
            // Unity's bool conversion on a component is also false for an object that has been
            // destroyed but not yet nulled, which a plain null check would not catch.
            if (MainScreenControll.g_Instance) {
                MainScreenControll.g_Instance.ShowBagTipIcon();
            }
            if (ShopWnd.g_Instance != null) {
                ShopWnd.g_Instance.UpdataRemainLotteryObject();
            }

            // The stage menu block runs only while a stage menu exists; outside a stage, only the
            // item windows and the attribute window are refreshed.
            StageMenu stageMenu = StageMenu.Instance;

            if (stageMenu != null) {
                // The equipment point indicator is shown when the bag count differs from the
                // integer saved under "BagItemsCount" in PlayerPrefs. GetInt returns 0 for a
                // missing key, so with nothing saved any non-empty bag triggers it. Example: 12
                // bag items and a saved 10 gives 2, so DisplayEqpPoint runs; 10 and 10 gives 0 and
                // it does not. Nothing in this class writes that key.
                if (PlayerParams.Items.BagItems.Count() - UnityEngine.PlayerPrefs.GetInt("BagItemsCount") != 0)
                    stageMenu.DisplayEqpPoint();

                // m_PanelHotkey is tested with Unity's bool conversion, so a destroyed hotkey
                // panel is skipped.
                if (stageMenu.m_PanelHotkey) {
                    stageMenu.m_PanelHotkey.UpdateHotkeyDisplay();
                }
                stageMenu.UpdateEquipSetToggle();

                // The heal-item hotkey is reset on every item refresh, since the bag may no longer
                // hold the item assigned to it.
                stageMenu.ResetHealItemToExtraHotKey();
            }

            // The same three attribute-window refreshes are repeated in HandleM2C_SelfData; keep
            // the two lists in step when one changes.
            AttribWnd attrib = AttribWnd.g_Instance;
            if (attrib != null) {
                attrib.UpdateEqpList();
                attrib.UpdateEqpSuppList();
                attrib.UpdateEquipSetToggle();
            }
            // StorageWnd comes from the CalraRio.StorageWnd namespace and is reached through
            // Instance, unlike the g_Instance fields used by the other windows.
            if (StorageWnd.Instance != null)
                StorageWnd.Instance.UpdateData();
            // An open item detail window is backed out of on every item refresh, not only when the
            // item it shows has changed.
            if (ItemWndDetail.g_Instance != null)
                ItemWndDetail.g_Instance.OnBtnBack();
        }

        /// <summary>
        /// 收到ID、角色基本資訊。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_SelfData(M2C_SelfData recvparam)
        {
            // The player data must be loaded before the main screen and attribute window read it
            // below; moving this call down would make them show the previous values.
            PlayerParams.LoadSelfData(recvparam);

            // Reuses the hidden screen built by OnAddTask, or builds one if OnRelease or something
            // else has destroyed it, so a self-data packet after a release still has a screen to
            // fill.
            var screenControll = MainScreenControll.g_Instance ?? MainScreenControll.Create();
            screenControll.LoadSelfData();
            screenControll.SetSocialButtonTip();
            // The screen is activated only after LoadSelfData and the social tip have been
            // applied, so it does not appear with empty fields.
            screenControll.gameObject.SetActive(true);

            // The main chat is created once, as a child of the main screen's game object; later
            // self-data packets keep the existing chat.
            if (MainChat.g_Instance == null)
                MainChat.Create(screenControll.gameObject);

            // Same heal-hotkey and equip-set refresh as in UpdateItemUI, done here because self
            // data can change equipment and hotkeys.
            StageMenu stageMenu = StageMenu.Instance;
            if (stageMenu) {
                stageMenu.ResetHealItemToExtraHotKey();
                stageMenu.UpdateEquipSetToggle();
            }

            AttribWnd attrib = AttribWnd.g_Instance;
            if (attrib != null) {
                attrib.UpdateEqpList();
                attrib.UpdateEqpSuppList();
                attrib.UpdateEquipSetToggle();
            }
            // The after-login popup is opened last, after every refresh above, so it sits over
            // screens that already show the loaded data.
            screenControll.OpenAfterLoginPopup();
        }

        /// <summary>
        /// 角色頭像變更。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_ChangePlayerIcon(M2C_ChangePlayerIcon recvparam)
        {
            // Only stores the icon value; no window is refreshed here.
            PlayerParams.m_cPlayerIcon = recvparam.cIcon;
        }

        /// <summary>
        /// 編輯個性宣言（除了自己，其他玩家目前看不到個性宣言）。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_EditPlayerMessage(M2C_EditPlayerMessage recvparam)
        {
            // On success the text in pMessage becomes the stored player message. On failure the
            // same field is shown in a dialog as the server's reply, and the stored message is
            // left as it was.
            if (recvparam.bSuccess) {
                PlayerParams.m_pMessage = recvparam.pMessage;
                if (AttribWnd.g_Instance != null) {
                    AttribWnd.g_Instance.UpdataPlayerMessage();
                }
            } else {
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1011),
                    recvparam.pMessage,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd"
                    );
            }
        }

        /// <summary>
        /// 收到地圖Master字串。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_StageData(M2C_StageData recvparam)
        {
            // Handles arrival in a stage: it stores the stage identity, applies the state block,
            // decides whether to show a loading overlay, rebuilds the stage window, closes
            // per-stage windows, then settles pending quest reports, warps, the pet and a pending
            // quest selection, in that order.
            Logger.Instance.Debug("HandleM2C_StageData");

            // These three values are stored before HandleM2C_UpdateState and StageWnd.Create run,
            // so both see the new map server, login ID and stage.
            PlayerParams.MapServerID = recvparam.MapServerID;
            PlayerParams.m_lLoginID = recvparam.login_id;
            PlayerParams.StageID = recvparam.stage;

            // PlayerParams.m_StateVesion, 不重送 state 相關封包(如: M2C_UpdateState) 但還是需要更新 stage_in_state 的變更
            HandleM2C_UpdateState(recvparam.state);

            // The tutorial lock check receives the new stage ID before the stage window is
            // rebuilt.
            TutorialWnd.LockComponentIfNeed(recvparam.stage);

            // 由劇情跳轉地圖時場景不轉換和 loading
            if (StageWnd.Instance == null ||
                StageWnd.Instance.m_StageData == null ||
                StageWnd.Instance.m_StageData.id != recvparam.stage) {
                // The test above compares the packet's stage with the stage window from before
                // StageWnd.Create, so a new overlay appears only when there is no window, no stage
                // data, or a different stage ID. Entering the same stage ID again shows no
                // overlay. The argument here is float.MaxValue, unlike the 2.5f used in OnAddTask.
                Switching.CreateSwitching(float.MaxValue);
            }

            // The stage window must be created after the comparison above and before the warp
            // check, which reads StageWnd.Instance.m_StageData for the new stage.
            StageWnd.Create(recvparam);

            //(舊地圖has聊天室)
            if (MainChat.g_Instance != null) {
                // The chat room queue and group info are reloaded for the new stage rather than
                // rebuilt; each is touched only if its window already exists.
                MainChat.g_Instance.ReloadChatRoomQueue();
            }
            if (GroupInfo.g_Instance != null) {
                GroupInfo.g_Instance.ResetData();
            }            

            // Dispose the ChatPlayers.
            if (ChatGuyDetail.g_Instance != null) {
                UnityEngine.Object.Destroy(ChatGuyDetail.g_Instance.gameObject);
            }
            if (ReviveWnd.g_Instance != null) {
                Logger.Instance.Debug(" ReviveWnd.g_Instance != null ");
                // DestroyImmediate removes the revive window within this call, while the chat
                // detail window above is removed with Destroy at the end of the frame.
                UnityEngine.Object.DestroyImmediate(ReviveWnd.g_Instance.gameObject);
            }
            if (GuildListWnd.g_Instance != null) {
                // An open guild list window is closed through its own close button handler, not
                // destroyed directly.
                GuildListWnd.g_Instance.ClickCloseButton();
            }
            // The stage start time is 0 when the quest timer has already started, and otherwise
            // the server time in ticks at arrival.
            PlayerParams.m_StageStartTime = (QuestInfo.IsQstTimerStart()) ? 0 : PlayerParams.ServerTime.Ticks;
            // A pending quest report takes priority over a pending warp: the two branches are
            // exclusive, so with both set only the report is handled and the warp values stay for
            // a later stage packet.
            if (QuestInfo.g_OnReport) {
                Logger.Instance.Notice(" ++ ++ ++ QuestInfo.g_OnReport ");
                // The report flag is cleared before posting, so one flag setting produces at most
                // one C2M_ReportQuest; with no current main quest the flag is still cleared and
                // nothing is sent.
                QuestInfo.g_OnReport = false;
                DB_QUEST_DATA qd = PlayerParams.QuestManager.CurrentMainQuest;
                if (qd != null) {
                    NetworkTask.PostPacket(new C2M_ReportQuest() { QuestId = qd.questId });
                }
            } else if (PlayerParams.WarpToWho != 0) {
                bool WaitStageComplete = false;
                if (recvparam.stage == PlayerParams.WarpToWhere && !StageWnd.Instance.m_StageData.IsRaid) {
                    WaitStageComplete = true;
                }
                if (WaitStageComplete) {
                    // The request is built through PlayerParams.GetSendProtocol rather than posted
                    // as a bare new packet as elsewhere in this class.
                    NetworkTask.PostPacket(PlayerParams.GetSendProtocol(new C2M_AddQuestByPlayer()));
                } else {
                    // Any other arrival while a warp is pending clears the warp values through
                    // ResetWarpParam.
                    CharacterStageEx.ResetWarpParam(PlayerParams);
                }
            }

            // Only the first pet entry is read; an empty array leaves the stored pet untouched.
            if (recvparam.pet_attrib.Length > 0) {
                // A pet with hp above zero is stored and shown, creating the pet window when
                // needed. With hp zero or below, C2M_UseItem is posted with the pet item's UniqID,
                // and nothing is stored.
                if (recvparam.pet_attrib[0].hp > 0) {
                    PlayerParams.m_PetAttrib = recvparam.pet_attrib[0];
                    if (PetInfo.g_Instance == null) {
                        PetInfo.Create();
                    }
                    PetInfo.g_Instance.SetData(PlayerParams.m_PetAttrib);
                } else {
                    NetworkTask.PostPacket(new C2M_UseItem() { item = recvparam.pet_attrib[0].dbitem.UniqID });
                }
            }

            // A quest picked before the stage change is added now and then zeroed, so it is added
            // at most once even if another stage packet follows.
            if (PlayerParams.QuestManager.m_QuestIdSelect != 0U) {
                QuestCatch.ActualAddQuest(PlayerParams.QuestManager.m_QuestIdSelect);
                PlayerParams.QuestManager.m_QuestIdSelect = 0U;
            }
        }

        /// <summary>
        /// UI開啟資訊。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_OpenUI(M2C_OpenUI protocol)
        {
            // The byte from the packet is cast to M2C_OpenUI.TYPE; values with no case below do
            // nothing.
            switch ((M2C_OpenUI.TYPE)protocol.cType) {
                case M2C_OpenUI.TYPE.SOCIAL:
                    string strTitle = _STRING_.GetString(1011);
                    string strMessage = _STRING_.GetString(5030);
                    // Both callbacks return true. Yes opens the main function buttons and, when
                    // the guild social function flag is on, creates the guild list window; No does
                    // nothing else.
                    CommonAskWnd.CreateCommonYesNoWnd(
                        strTitle, strMessage,
                        delegate() {
                            if (MainScreenControll.g_Instance != null) {
                                MainScreenControll.g_Instance.OpenMainFunctionButtons();
                                // Failsafe: if await login, GroupInfo won't show although still be group leader.
                                if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bSocialFuncGuild) {
                                    // Returning early here skips GuildListWnd.Create, so a second
                                    // confirmation does not stack a second guild list window.
                                    if (GuildListWnd.g_Instance != null) // If already opened the GuildListWnd.
                                        return true;
                                    GuildListWnd.Create(false);
                                }
                                else {
                                    // With the guild flag off, only a log line is written; the
                                    // function buttons opened above stay open.
                                    Logger.Instance.Notice(" Guild Func are Locked by Flag ! ");
                                }
                            }
                            return true;
                        },
                        delegate() {
                            return true;
                        }
                        );
                    break;

                // Nothing happens for this type when the main screen does not exist.
                case M2C_OpenUI.TYPE.SHOP:
                    if (MainScreenControll.g_Instance != null) {
                        MainScreenControll.g_Instance.OpenMainFunctionButtons();
                        MainScreenControll.g_Instance.ClickShopButton();
                    }
                    break;

                // The UI is closed only when the main screen exists, but the revive window is
                // created in either case.
                case M2C_OpenUI.TYPE.REVIVE:
                    if (MainScreenControll.g_Instance != null) {
                        MainPanel.CloseAllUI();
                        MainScreenControll.g_Instance.CloseMainFunctionButtons();
                    }
                    ReviveWnd.Create();
                    break;
            }
        }

        /// <summary>
        /// 對話框。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_Dialog(M2C_Dialog protocol)
        {
            // Dialog content goes straight to DialogWnd, which creates or updates its own window.
            DialogWnd.UpdateDialogWnd(protocol);
        }

        public void HandleM2C_DisconnectClient(M2C_DisconnectClient protocol)
        {
            // The same callback is used for both buttons, so either choice returns to the title
            // screen. Nothing is reset until the player answers, unlike HandleM2C_DataError, which
            // resets first and quits on answer.
            Func<bool> act_quit_game = delegate() {
                if (SingletonMonoBehaviour<GameMainObject>.Instance != null) {
                    SingletonMonoBehaviour<GameMainObject>.Instance.ResetToTitle(false);
                }
                return true;
            };

            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(9001),
             act_quit_game,
             act_quit_game,
            "CalraRio/Common/CommonAskWnd");
        }

        /// <summary>
        /// 回答顧客滿意度調查結果。
        /// </summary>
        public void HandleM2C_AskForRate(M2C_AskForRate protocol)
        {
            // Shows the rating prompt; the packet's contents are not read.
            CommonAskWnd.CreateCommonYesNoRateGame();
        }

        /// <summary>
        /// 更新 Marquee（跑馬燈）。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateActiveMarquee(M2C_UpdateActiveMarquee protocol)
        {
            // The marquee handles the packet itself; without a stage menu the packet is dropped.
            if (StageMenu.Instance) {
                StageMenu.Instance.Marquee.Handle(protocol);
            }
        }

        /// <summary>
        /// 開啟教學。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_StartTutorial(M2C_StartTutorial protocol)
        {
            // The tutorial ID is read from the field spelled TutotialID.
            TutorialWnd.CreateTutorialWnd(protocol.TutotialID);
        }

        /// <summary>
        /// PS. player，不需要再 UpdateState。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateEXP(M2C_UpdateEXP protocol)
        {
            // A target equal to the player's own login ID changes nothing; a target equal to the
            // stored pet's id updates the pet's exp and its window; any other target is ignored.
            if (protocol.target == PlayerParams.m_lLoginID) {
                // Notice: M2C_UpdateEXP 應該只有寵物會發送。
            }
            else if (PlayerParams.m_PetAttrib != null && PlayerParams.m_PetAttrib.id == protocol.target) {
                PlayerParams.m_PetAttrib.exp = protocol.EXP;
                if (PetInfo.g_Instance) {
                    PetInfo.g_Instance.SetExp(protocol.EXP);
                }
            }
        }

        /// <summary>
        /// PS. player，不需要再 UpdateJob。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateJob(M2C_UpdateJob protocol)
        {
            // The job data is received first, so the chat log and the exp bar below read the
            // updated values.
            PlayerParams.Jobs.Receive(protocol);

            if (MainChat.g_Instance != null) {
                MainChat.g_Instance.SystemLog(protocol);
            }

            // The exp bar and equip-set toggle are refreshed only when the player's stage object
            // exists and the packet's job type is the current job; updates for other jobs only
            // change stored data. Inside this branch the main screen and stage menu are used
            // without their own checks.
            if (StageSelf.g_Instance != null && PlayerParams.Jobs.CurrentType == protocol.job.uType) {
                MainScreenControll.g_Instance.UpdateJobExpBar();
                StageMenu.Instance.UpdateEquipSetToggle();
            }
        }

        /// <summary>
        /// PS. player，需要再 UpdateState（換衣服可能會改變） & UpdateJob（職業等級歸1）。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_ChangeJob(M2C_ChangeJob protocol)
        {
            // Only a change for the player's own login ID is stored. Equip set 192, the set
            // HandleM2C_SetHotkey also writes, takes the new job from the outlook.
            if (protocol.stop.id == PlayerParams.m_lLoginID) {
                PlayerParams.Jobs.Receive(protocol);

                DB_EQPSET_DATA equipSet = PlayerParams.EquipManager.GetEqpset(192);
                if (equipSet != null) {
                    equipSet.uJob = protocol.outlook.job;
                }
            }

            // The stage window gets every job change, including other characters', while the
            // attribute window below only gets the player's own.
            if (StageWnd.Instance != null) {
                StageWnd.Instance.HandleM2C_ChangeJob(protocol);
            }

            if (AttribWnd.g_Instance != null && protocol.stop.id == PlayerParams.m_lLoginID) {
                AttribWnd.g_Instance.HandleM2C_ChangeJob(protocol);
            }

            if (StageMenu.Instance) {
                StageMenu.Instance.UpdateEquipSetToggle();
            }

            if (MainScreenControll.g_Instance != null) {
                MainScreenControll.g_Instance.UpdateJobExpBar();
            }
        }

        /// <summary>
        /// M2C_SetHotkey。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_SetHotkey(M2C_SetHotkey protocol)
        {
            // Hotkey lists go into equip set 192, the first list into slot 0 and the second into
            // slot 1; if that set is missing the lists are dropped.
            if (PlayerParams != null) {
                DB_EQPSET_DATA equipSet = PlayerParams.EquipManager.GetEqpset(192);
                if (equipSet != null) {
                    equipSet.SetHotkeysInSet(0, protocol.Set1HotkeyList);
                    equipSet.SetHotkeysInSet(1, protocol.Set2HotkeyList);
                }
            }
            // Status of PanelHotkeyModifyWnd is not matched as soon as setting in StageSelf.
            if (StageMenu.Instance && StageMenu.Instance.m_PanelHotkey) {
                // The hotkey panel is reset after the set data is written, so the reset reads the
                // new lists.
                StageMenu.Instance.m_PanelHotkey.OnBtnHotkeyReset();
            }

            // Ex: M2C_ItemUse ─ M2C_SetHotkey ─ SkillWnd.
            if (SkillWnd.g_Instance != null) {
                // The skill window also shows hotkeys, so it is refreshed from the same data.
                SkillWnd.g_Instance.UpdateHotkey();
            }
        }

        /// <summary>
        /// 招式升級。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_LoadMagicUpgrades(M2C_LoadMagicUpgrades protocol)
        {
            // Upgrades, items and money all come in one packet; items are received before
            // UpdateItemUI, and money is stored before UpdatePlayer reads it. The main screen is
            // used here without a null check.
            PlayerParams.Magics.LoadMagicUpgrades(protocol.MagicUpgrades);
            PlayerParams.Items.Receive(protocol.M2CItems);
            UpdateItemUI(true);
            PlayerParams.m_lMoney = protocol.lMoney;
            MainScreenControll.g_Instance.UpdatePlayer();

            // 關掉升技介面
            if (SkillUpgradeInfo.g_Instance != null) {
                // The upgrade info window is closed through its exit handler with a null argument.
                SkillUpgradeInfo.g_Instance.ClickExit(null);
            }
            if (SkillWnd.g_Instance != null) {
                SkillWnd.g_Instance.UpdateHotkey();
            }

            // The skill level-up voice plays for the player's stage object on every upgrade
            // packet.
            VoiceManager.Stage.PlayStagePlayerSkillLevelUp(StageSelf.g_Instance);
        }

        /// <summary>
        /// Stores a saved equip set and tells open windows. The log line pairs the set ID with its
        /// job.
        /// </summary>
        public void HandleM2C_EqpsetSave(M2C_EqpsetSave protocol)
        {
            Logger.Instance.Debug("M2C_EqpsetSave: {0}",
                new StructSystem.Pair<byte, uint>(protocol.eqpset.cId, protocol.eqpset.uJob));
            // The set is stored before the attribute window handles the packet, so the window sees
            // the saved set.
            PlayerParams.EquipManager.SetEqpset(protocol.eqpset);

            // An open equipment change window is backed out of once the save lands.
            if (EquipChangeWnd.g_Instance != null)
                EquipChangeWnd.g_Instance.ClickBackButton();

            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.HandleM2C_EqpsetSave(protocol);
            }

            // eqpset > 10的時候是專屬的快捷配置，而非一般裝飾配置。
            if (protocol.eqpset.cId < 10) {
                // The confirmation dialog appears only for set IDs below 10. Example: set 3 shows
                // it; set 192, the set the hotkey and job handlers use, does not.
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(3570),
                    _STRING_.GetString(3588));
            }
        }

        /// <summary>
        /// 更新怪物圖鑑。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateMobRecord(M2C_UpdateMobRecord protocol)
        {
            // With no record dictionary, nothing is stored but the album window is still
            // refreshed.
            if (PlayerParams.m_MobRecord != null) {
                uint group = protocol.uGroup;
                // A known group has its kill count replaced by the packet's value, not increased;
                // an unknown group gets a new record with that count.
                if (PlayerParams.m_MobRecord.ContainsKey(group)) {
                    PlayerParams.m_MobRecord[group].KillCount = protocol.KillCount;
                }
                else {
                    DB_MOB_RECORD record = new DB_MOB_RECORD();
                    record.uGroup = group;
                    record.KillCount = protocol.KillCount;
                    PlayerParams.m_MobRecord.Add(group, record);
                }
            }

            // The album refresh goes through its mob-selected button handler.
            if (MobAlbumWnd.g_Instance != null) {
                MobAlbumWnd.g_Instance.OnBtnMobSelected();
            }
        }

        /// <summary>
        /// Location list 更新。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateStageVisited(M2C_UpdateStageVisited protocol)
        {
            // The stage ID is added to the visited collection only if it exists; the map window is
            // refreshed either way.
            if (PlayerParams.m_StageVisited != null) {
                PlayerParams.m_StageVisited.Add(protocol.stageId);
            }

            if (MapWnd.g_Instance != null) {
                MapWnd.g_Instance.UpdateMapDisplay();
            }
        }

        /// <summary>
        /// 成就紀錄載入。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_FeatLoad(M2C_FeatLoad protocol)
        {
            // Loads the feat records, then asks the manager whether a refresh is needed. A
            // non-null packet is posted and its reply, HandleM2C_FeatRefresh, calls RefreshEnd
            // with the server data; a null packet means the refresh is closed here with
            // RefreshEnd(null). Each RefreshBegin is thus followed by exactly one RefreshEnd path.
            if (PlayerParams.FeatManager != null) {
                PlayerParams.FeatManager.FeatLoad(protocol.records);

                C2M_FeatRefresh refreshPacket = PlayerParams.FeatManager.RefreshBegin();
                if (refreshPacket != null) {
                    NetworkTask.PostPacket(refreshPacket);
                }
                else {
                    PlayerParams.FeatManager.RefreshEnd(null);
                }

                // Feat tips and login time on the main screen are refreshed only when the feat
                // manager exists.
                if (MainScreenControll.g_Instance != null) {
                    MainScreenControll.g_Instance.ShowFeatFinishTip();
                    MainScreenControll.g_Instance.UpDateFeatLoginTime();
                }
            }
        }

        /// <summary>
        /// 成就紀錄更新（ex: 成就已完成的提示、成就重置）。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_FeatRefresh(M2C_FeatRefresh protocol)
        {
            // Closes the refresh that HandleM2C_FeatLoad began by posting C2M_FeatRefresh.
            if (PlayerParams.FeatManager != null) {
                PlayerParams.FeatManager.RefreshEnd(protocol);
            }

            // The feat window is refreshed through its fixed-tab button handler with a null
            // argument, then its tip icon is updated.
            if (FeatWnd.g_Instance != null) {
                FeatWnd.g_Instance.OnBtnTabFixed(null);
                FeatWnd.g_Instance.ShowFeatWndTipIcon();
            }

            if (MainScreenControll.g_Instance != null) {
                MainScreenControll.g_Instance.ShowFeatFinishTip();
                MainScreenControll.g_Instance.UpDateFeatLoginTime();
            }
        }

        /// <summary>
        /// 成就計數器更新。
        /// </summary>
        public void HandleM2C_FeatCounterUpdate(M2C_FeatCounterUpdate protocol)
        {
            // Detects feats finished by this update. The first pass notes the end times of
            // matching records not yet finished; the manager then applies the counters; the second
            // pass looks for a record that is now finished and whose end time was noted. Example:
            // counter A unfinished before and finished after shows the animation; counter B
            // already finished before is skipped. The loop breaks after the first hit, so one
            // update plays the animation at most once.
            FeatManager featMgr = PlayerParams.FeatManager;
            if (featMgr != null) {
                // 記下更新之前該成就的完成情況
                List<long> endTimes = new List<long>();
                foreach (A_FEAT_COUNTER newfr in protocol.Counters) {
                    FeatRecord fr = featMgr.FindRecord(newfr.lEndTime, newfr.uGroup);
                    if (fr != null && !featMgr.IsFinished(fr)) {
                        endTimes.Add(newfr.lEndTime);
                    }
                }

                // The counters must be applied between the two passes; applying them before the
                // first pass would make no record look newly finished.
                featMgr.FeatCounterUpdate(protocol.Counters);

                foreach (A_FEAT_COUNTER newfr in protocol.Counters) {
                    FeatRecord fr = featMgr.FindRecord(newfr.lEndTime, newfr.uGroup);
                    // 如果後來「剛」完成，秀出動畫文字提示
                    if (fr != null &&
                        featMgr.IsFinished(fr) &&
                        endTimes.Any(x => x == newfr.lEndTime)) {
                        // The stage window is used here without a null check.
                        StageWnd.Instance.ShowFeatFinished();
                        break;
                    }
                }
            }

            // Main screen tips are refreshed even when there is no feat manager.
            MainScreenControll mainScr = MainScreenControll.g_Instance;
            if (mainScr != null) {
                mainScr.ShowFeatFinishTip();
                mainScr.UpDateFeatLoginTime();
                mainScr.ShowGetClaimInfo();
            }
            if (FeatWnd.g_Instance != null) {
                FeatWnd.g_Instance.UpdateDisplay();
            }
        }

        /// <summary>
        /// 任務失敗。
        /// </summary>
        public void HandleM2C_QuestFail(M2C_QuestFail protocol)
        {
            // The manager marks the quest failed; the open quest catch window is then closed.
            Logger.Instance.Debug("MainTask M2C_QuestFail changed as set DB_QST_DATA.state = FAILED ");

            if (PlayerParams.QuestManager != null) {
                PlayerParams.QuestManager.QuestFailed(protocol);
            }

            if (QuestCatch.g_Instance != null) {
                QuestCatch.g_Instance.OnBtnExit();
            }
        }

        /// <summary>
        /// Offers the quest named in the packet through a yes/no dialog. An ID with no quest table
        /// entry is dropped silently. Only Yes has an action, ActualAddQuest; declining sends
        /// nothing.
        /// </summary>
        public void HandleM2C_AddQuestByPlayer(M2C_AddQuestByPlayer protocol)
        {
            _QUEST_ questTable = _GAME_SETTING_<uint, _QUEST_>.GetData(protocol.questId);
            if (questTable == null) {
                return;
            }

            string askTitle = _STRING_.GetString(4717);
            string askMsgx = questTable.pName;
            Func<bool> OnOK = delegate() {
                QuestCatch.ActualAddQuest(protocol.questId);
                return true;
            };

            CommonAskWnd.CreateCommonYesNoWnd(askTitle, askMsgx, OnOK);
        }

        public void HandleM2C_AddQuest(M2C_AddQuest protocol)
        {
            // The quest is added to the manager before QuestInfo is cleared and set, so SetAs sees
            // it already stored.
            Logger.Instance.Notice(" M2C_AddQuest ");

            PlayerParams.QuestManager.AddQuest(protocol.QuestDataDB);

            // 讓 QuestInfo.g_Instance 不要有值, 且 QuestInfo.SetAs 可以 self.
            QuestInfo.Clear();

            QuestInfo.SetAs(protocol.QuestDataDB);

            // The quest list and quest catch windows are closed once the new quest is set.
            if (QuestList.g_Instance != null) {
                QuestList.g_Instance.OnBtnExit();
            }

            if (QuestCatch.g_Instance != null) {
                QuestCatch.g_Instance.OnBtnExit();
            }

            // The quest start voice plays for the player's stage object.
            VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Quest.start);
        }

        /// <summary>
        /// 更新任務需求(多筆)
        /// </summary>
        public void HandleM2C_UpdateQuestDemands(M2C_UpdateQuestDemands protocol)
        {
            // Each entry goes through the single-demand handler, so both packets share one update
            // path, including the flag it sets.
            for (int i = 0; i < protocol.questDemands.Length; i++) {
                HandleM2C_UpdateQuestDemand(protocol.questDemands[i]);
            }
        }

        /// <summary>
        /// 接取任務的結果。
        /// </summary>
        public void HandleM2C_CanCatchQuest(M2C_CanCatchQuest recvparam)
        {
            // The result code is turned into text by the quest table; the dialog has no callbacks,
            // only OK.
            string cant_quest_reason = _QUEST_.CanCatchQuestResultToString(recvparam);

            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(4750),
                cant_quest_reason,
                null, null, // Just OK for QST_REFRESH_REASON
                "CalraRio/Common/CommonAskWnd"
                );
        }

        /// <summary>
        /// 更新任務需求。
        /// </summary>
        public void HandleM2C_UpdateQuestDemand(M2C_UpdateQuestDemand protocol)
        {
            // The flag is set for every demand packet, before the update, and even if the quest is
            // not found.
            PlayerParams.QuestManager.bGetNewQuestDemandUpdate = true;

            // The manager returns the updated quest or null; null skips both refreshes below.
            DB_QUEST_DATA dqd = PlayerParams.QuestManager.UpdateQuestDemand(
                protocol.questId, protocol.paramId, protocol.paramValue);

            // 只有更新目前在追的才通知畫面刷新(包含QuestInfo, GuildListWnd)
            if (null != QuestInfo.g_Instance && dqd != null && !dqd.QuestData.IsGuildQuest()) {
                QuestInfo.UpdateDemand(dqd);
            }

            // A guild quest makes the guild quest list reload with _QUEST_.Difficulty.Easy,
            // whatever the quest's own difficulty; a non-guild quest goes to QuestInfo only while
            // it is open.
            if (null != GuildListWnd.g_Instance && dqd != null && dqd.QuestData.IsGuildQuest()) {
                // 強迫刷新公會任務。
                GuildListWnd.g_Instance.m_GuildQuestList.SetGuildQuestList(_QUEST_.Difficulty.Easy);
            }
        }

        /// <summary>
        /// 更新很多任務。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateQuests(M2C_UpdateQuests protocol)
        {
            // Each quest is stored, and QuestInfo is refreshed only for the one the manager
            // reports as the current main quest.
            foreach (DB_QUEST_DATA dqd in protocol.QuestDataDB) {
                PlayerParams.QuestManager.UpdateQuest(dqd);
                // 此法不理想，如果非收到目前，QuestInfo是否錯誤地開啟？
                if (PlayerParams.QuestManager.IsCurrentMainQuest(dqd)) {
                    QuestInfo.UpdateDemand(dqd);
                }
            }

            // The guild quest list reloads with Easy once, after all quests are stored.
            if (GuildListWnd.g_Instance != null) {
                // 強迫刷新公會任務。
                GuildListWnd.g_Instance.m_GuildQuestList.SetGuildQuestList(_QUEST_.Difficulty.Easy);
            }
        }

        /// <summary>
        /// Disconnect.
        /// </summary>
        public void HandleM2C_DataError(M2C_DataError protocol)
        {
            // Both buttons quit the application through the native quit call.
            Func<bool> OnOK = delegate() {
                Client.Native.Instance.Quit();
                return true;
            };
            // The game returns to the title screen before the dialog is created, so the dialog is
            // shown over the title; the quit happens only when the player answers.
            SingletonMonoBehaviour<GameMainObject>.Instance.ResetToTitle(false);
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1017),
                _STRING_.GetString(264),
                 OnOK,
                OnOK,
                "CalraRio/Common/CommonAskWnd"
            );
        }

        /// <summary>
        /// M2C_ErrorQuestReport.
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_ErrorQuestReport(M2C_ErrorQuestReport protocol)
        {
            // Same flow as HandleM2C_DataError, with the quest effect state put back to INIT
            // first.
            Func<bool> OnOK = delegate() {
                Client.Native.Instance.Quit();
                return true;
            };
            QuestInfo.g_EffectState = QuestInfo.EFFECT_STATE.INIT;
            SingletonMonoBehaviour<GameMainObject>.Instance.ResetToTitle(false);
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1017),
                _STRING_.GetString(264),
                OnOK,
                OnOK,
                "CalraRio/Common/CommonAskWnd"
            );
        }

        /// <summary>
        /// M2C_MaintainServer.
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_MaintainServer(M2C_MaintainServer protocol)
        {
            // Same flow as HandleM2C_DataError, but with a different message string.
            Func<bool> OnOK = delegate () {
                Client.Native.Instance.Quit();
                return true;
            };
            SingletonMonoBehaviour<GameMainObject>.Instance.ResetToTitle(false);
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1017),
                _STRING_.GetString(252),
                OnOK,
                OnOK,
                "CalraRio/Common/CommonAskWnd"
            );
        }

        /// <summary>
        /// 任務回報完成。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_QuestReported(M2C_QuestReported protocol)
        {
            // Handles a reported quest: it stores it, records whether it is newly passed, starts
            // the success effect, refreshes guild or main quest views, collects newly unlocked
            // post quests, clears QuestInfo, applies the player state, and may send an analytics
            // event.
            DB_QUEST_DATA qdb = protocol.QuestDataDB;
            Logger.Instance.Debug(
                string.Empty +
                qdb.questId + "=qid M2C_QuestReported dqd.finish=" +
                qdb.finish);

            // The quest is stored before AddQuestPassed and before any window reads it.
            PlayerParams.QuestManager.UpdateQuest(protocol.QuestDataDB);

            // 確保不是已報稿好幾次
            bool justSolved = PlayerParams.QuestManager.AddQuestPassed(protocol.QuestDataDB.questId);

            // The success effect state is set for every report packet, including repeats where
            // justSolved is false.
            QuestInfo.g_EffectState = QuestInfo.EFFECT_STATE.DONE_SUCCESS; // Start Display the Success

            // Guild quests only touch the guild windows; everything else goes to QuestInfo and the
            // unlock list.
            if (qdb.QuestData.IsGuildQuest()) {
                if (GuildListWnd.g_Instance != null) {
                    // 強迫刷新公會任務。
                    GuildListWnd.g_Instance.m_GuildQuestList.SetGuildQuestList(_QUEST_.Difficulty.Easy);

                    // A report window is created only while the guild list is open, none exists
                    // yet, and the quest says it is reported.
                    if (null == GuildQuestReport.g_Instance) {
                        if (protocol.QuestDataDB.IsReported()) {
                            GuildQuestReport.Create(protocol.QuestDataDB.questId);
                        }
                    }
                }
            }
            else {
                if (QuestCatch.g_Instance != null) {
                    QuestCatch.g_Instance.OnBtnExit();
                }

                // Closing the catch window and updating demands happen for every non-guild report;
                // the unlock list below is rebuilt only for a newly passed quest.
                QuestInfo.UpdateDemand(protocol.QuestDataDB);
                if (PlayerParams.QuestManager.CurrentMainQuest == null) {
                    QuestInfo.g_Instance.m_MainUI.SetActive(false);
                }
                // justSolved is false for a repeat report, so the unlock list keeps its contents
                // and the analytics event below is not sent.
                if (justSolved) {
                    // 如果有下任務(postQuests)，那先 remove it，搜集到剛開放的任務.
                    // 之後來做,Notice QuestInfo Effect.
                    QuestInfo.g_UnlockQuests.Clear();

                    // Every post quest ID is looked up in the quest table and its name is logged;
                    // the lookup result is used without a null check.
                    foreach (uint pqid in protocol.QuestDataDB.QuestData.postQuests) {
                        _QUEST_ postQ = _GAME_SETTING_<uint, _QUEST_>.GetData(pqid);
                        Logger.Instance.Debug(
                            string.Empty +
                            protocol.QuestDataDB.questId + "=justSolved find new post Qst=" + postQ.pName);
                        // The manager is asked whether the post quest can be taken now; a cResult
                        // of 1 counts as success.
                        M2C_CanCatchQuest NewQstResult = PlayerParams.QuestManager.GetCanCatchQuest(postQ);
                        //判斷接取結果是否成功 
                        if ((NewQstResult.cResult == 1) && !QuestInfo.g_UnlockQuests.ContainsKey(QuestInfo.KeyUnlockQst(postQ))) {
                            // The ContainsKey check guards Dictionary.Add, which throws on a
                            // duplicate key, so two post quests with the same unlock key add only
                            // one entry.
                            QuestInfo.g_UnlockQuests.Add(QuestInfo.KeyUnlockQst(postQ), postQ);
                        }
                    }// foreach (uint postQstID
                }// if (justSolved)               
            }// else   
            // Reset QuestInfo
            QuestInfo.Clear();

            // Player state from the packet is applied after QuestInfo has been cleared.
            HandleM2C_UpdateState(protocol.Player);

            //AppsFlyer//
            if (AppsFlyerManager.g_Ready && justSolved) {
                // Only three quest IDs send an analytics event, and only when the analytics
                // manager is ready and the quest is newly passed; the event data carries the
                // world, the link auth ID and the character ID.
                if (qdb.questId == 501 ||qdb.questId == 135 || qdb.questId == 195) {
                    Dictionary<string, string> EventValue = new Dictionary<string, string>();
                    EventValue.Add("world", TELRELIN.Data.PlayerParams.Instance.AccServerID.ToString());
                    EventValue.Add("linkauthID", GameMainObject.g_LinkAuthID);
                    EventValue.Add("CharacterID", TELRELIN.Data.PlayerParams.Instance.LoginID.ToString());

                    // 195 keeps this default event name and gets no quest_id entry. 501 and 135
                    // replace it with their own names and add quest_id.
                    string eventName = "af_tutorial_completion";
                    
                    if (qdb.questId == 501) { // tutorial 1    
                        eventName = "quest_clear_A";
                        EventValue.Add("quest_id", qdb.questId.ToString());
                    } else if (qdb.questId == 135) { //tutorial 2 province
                        eventName = "quest_clear_B";
                        EventValue.Add("quest_id", qdb.questId.ToString());
                    }
                    // AppsFlyer.trackRichEvent sends the chosen name with the dictionary built
                    // above.
                    AppsFlyer.trackRichEvent(eventName, EventValue);
                }
            }
            //end AppsFlyer//
        }

        /// <summary>
        /// 放棄任務。
        /// </summary>
        public void HandleM2C_RemoveQuest(M2C_RemoveQuest protocol)
        {
            // The abandon is applied through the manager, then the cool-time box is closed and the
            // failure effect starts.
            if (PlayerParams != null) {
                PlayerParams.QuestManager.QuestAbandon(protocol.QuestId);
            }

            if (DisplayBuffArea.g_Instance) {
                DisplayBuffArea.g_Instance.CloseCoolTimeBox();
            }

            // The order matches the tail of HandleM2C_QuestReported: set the effect state, clear
            // QuestInfo, then apply the player state.
            QuestInfo.g_EffectState = QuestInfo.EFFECT_STATE.DONE_FAILED; // Start Display the Failure
            QuestInfo.Clear();
            HandleM2C_UpdateState(protocol.Player);
        }

        /// <summary>
        /// 排行榜。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_RankingPlayers(M2C_RankingPlayers protocol)
        {
            // An empty ranking list leaves an open ranking window unchanged.
            if (0 < protocol.rankingPlayers.Length && RankingList.g_Instance != null) {
                RankingList.g_Instance.SetData(protocol);
            }
        }

        /// <summary>
        /// 請求公會名單傳回。
        /// </summary>
        public void HandleM2C_GuildSearch(M2C_GuildSearch protocol)
        {
            // The list is cleared first, so guilds missing from this result disappear. The indexer
            // is used rather than Add, so a repeated guild ID replaces the earlier entry instead
            // of throwing.
            GuildManager.m_GuildList.Clear();
            foreach (DB_GUILD_APPLIED_DATA appliedGuild in protocol.GuildList) {
                GuildManager.m_GuildList[appliedGuild.guild.lUniqueID] = appliedGuild;
            }

            // The guild list window is refreshed after the whole list is rebuilt.
            if (GuildListWnd.g_Instance != null) {
                GuildListWnd.g_Instance.UpdateDisplay();
            }
        }

        /// <summary>
        /// M2C_UpdateState
        /// </summary>
        public void HandleM2C_UpdateState(M2C_UpdateState protocol)
        {
            // Stores the state through PlayerParams, then redraws HP, MP and OCP. The main screen
            // is used without a null check, so MainScreenControll.g_Instance must exist when this
            // runs; the stage, quest report and quest removal handlers call it as well.
            PlayerParams.HandleM2C_UpdateState(protocol);

            // 只是 m_StageInState.Count 改變了, 刷新顯示.
            MainScreenControll.g_Instance.UpdateHP();
            MainScreenControll.g_Instance.UpdateMP();
            MainScreenControll.g_Instance.UpdateOCP();

            // 屬性欄裡面也可能要刷新
            if (AttribWnd.g_Instance != null) {
                // Both attribute window variants are refreshed if open; each has its own refresh
                // call.
                AttribWnd.g_Instance.SetDisplayAttrib();
            }

            if (AttribWndNew.g_Instance != null) {
                AttribWndNew.g_Instance.SetData();
            }
        }

        /// <summary>
        /// 設定寵物資料。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_PetAttrib(M2C_PetAttrib protocol)
        {
            // The packet itself is stored as the pet's data, replacing any earlier pet;
            // HandleM2C_StageData stores the first array entry of its packet the same way.
            PlayerParams.m_PetAttrib = protocol;
            if (PetInfo.g_Instance == null) {
                PetInfo.Create();
            }
            // The pet window is created when missing, so this packet always leaves a pet window
            // showing.
            PetInfo.g_Instance.SetData(protocol);
        }

        /// <summary>
        /// Updates the stored pet AI and the pet window separately; either can be missing without
        /// affecting the other.
        /// </summary>
        public void HandleM2C_PetAI(M2C_PetAI protocol)
        {
            if (PlayerParams.m_PetAttrib != null) {
                PlayerParams.m_PetAttrib.ai = protocol.ai;
            }

            if (PetInfo.g_Instance != null) {
                // The packet's ai value is cast to DB_PET_ITEM_DATA.AI for the window.
                PetInfo.g_Instance.SetAI((DB_PET_ITEM_DATA.AI)protocol.ai);
            }

        }

        /// <summary>
        /// PS. player，需要再 UpdateState（外觀）。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateOutlook(M2C_UpdateOutlook protocol)
        {
            // The stage window gets outlook changes for any character; the attribute window only
            // when the change is the player's own.
            if (StageWnd.Instance != null) {
                StageWnd.Instance.HandleM2C_UpdateOutlook(protocol);
            }

            // 屬性欄裡面也可能要刷新
            if (AttribWnd.g_Instance != null && protocol.stop.id == PlayerParams.m_lLoginID) {
                // The 3D model and the equipment list are both refreshed from the new outlook.
                AttribWnd.g_Instance.UpdateChar3D(protocol.outlook);
                AttribWnd.g_Instance.UpdateEqpList();
            }
        }

        /// <summary>
        /// 命名輸入框
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_PlayerNaming(M2C_PlayerNaming protocol)
        {
            // The naming window is reused if open, so a second naming packet goes to the same
            // window.
            NamingWnd wnd = NamingWnd.Instance;
            if (wnd == null)
                wnd = NamingWnd.Create();
            wnd.Handle(protocol);
        }

        /// <summary>
        /// 裝備更新。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateEquip(M2C_UpdateEquip protocol)
        {
            // Equips 和 Items-in-Bag 是獨立的, 不用等.
            if (PlayerParams.Items.Count == 0) return;

            // The equip set from the packet is stored before UpdateItemUI runs with no delay.
            PlayerParams.EquipManager.SetEqpset(protocol.equips);
            UpdateItemUI(false);
            // An open equipment change window is backed out of once equipment is updated.
            if (EquipChangeWnd.g_Instance != null)
                EquipChangeWnd.g_Instance.ClickBackButton();
        }

        /// <summary>
        /// 送出或收到組隊邀請。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_ApplyGroup(M2C_ApplyGroup protocol)
        {
            // At most one invite dialog is open at a time. It is found by the game object name set
            // below, and any invite that arrives while it is open is dropped.
            if (CommonAskWnd.Get("AskApplyGroup") != null) return;

            // The message is built from string 2101 with the inviter's name.
            string strMsgx = _STRING_.Format(2101, new object[] { protocol.inviter_name });
            // Yes posts C2M_ApplyGroup for this inviter; No has no callback and sends nothing.
            Func<bool> OnOK = delegate() {
                NetworkTask.PostPacket(new C2M_ApplyGroup() { inviter = protocol.inviter });
                return true;
            };

            // for Task Test
            if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestAutoReplyParty) {
                // With the test auto-reply option on, the same request is posted straight away and
                // no dialog is made.
                NetworkTask.PostPacket(new C2M_ApplyGroup() { inviter = protocol.inviter });
            }
            else {
                CommonAskWnd wnd = CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), strMsgx, OnOK, null);
                // This name is what the CommonAskWnd.Get check above searches for.
                wnd.name = "AskApplyGroup";
            }
        }

        /// <summary>
        /// 隊伍報名儲存的資料。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_UpdateGroupData(M2C_UpdateGroupData protocol)
        {
            // Creates the group window if missing, stores the group, then fills members and IDs.
            Logger.Instance.Notice("M2C_UpdateGroupData");

            if (GroupInfo.g_Instance == null) {
                GroupInfo.Create();
            }

            // The group is stored before the window is filled, so window code that reads
            // PlayerParams.m_Group sees the new group.
            PlayerParams.m_Group = protocol.group;
            GroupInfo.g_Instance.SetData(protocol.clients);
            GroupInfo.g_Instance.UpdateMemberID();

            //原先IsRecruitGroup寫在 StateClientsData 但因為這個變數其實和 clients Var一樣 在自行隨機組隊時並不會有此資料送達 新增較規則的Protocol顯示
            if (GroupInfo.g_Instance.m_PartyOrganizer.activeInHierarchy) {
                // The party organizer is refreshed only while it is active in the hierarchy.
                GroupInfo.g_Instance.UpdatePartyOrganizer();
            }
        }

        /// <summary>
        /// 收到隨便組隊的訊息 ，確認加入自動配對組隊。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_InviteAllAutoGroupMember(M2C_InviteAllAutoGroupMember protocol)
        {
            // The group window is created before the question is asked, so it exists whatever the
            // answer.
            if (GroupInfo.g_Instance == null) {
                GroupInfo.Create();
            }

            // Only Yes has an action: it posts C2M_ChangeToFormalGroupMember.
            Func<bool> OnOK = delegate() {
                NetworkTask.PostPacket(new C2M_ChangeToFormalGroupMember());
                return true;
            };

            // 確認是否加入組隊任務。
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), _STRING_.GetString(3159), OnOK);
        }

        /// <summary>
        /// 解散隊伍。
        /// </summary>
        /// <param name="protocol"></param>
        public void HandleM2C_GroupDisband(M2C_GroupDisband protocol)
        {
            // A disband for another group is ignored while one is stored; with no group stored,
            // any disband is applied.
            Logger.Instance.Debug("M2C_GroupDisband");

            // Example: stored group 7 and a packet for 7 clears it; a packet for 9 is ignored; a
            // stored null and a packet for 9 still runs the clear and destroys any group window.
            if (PlayerParams.m_Group != null && PlayerParams.m_Group.group_id != protocol.group_id)
            {
                return;
            }

            PlayerParams.m_Group = null;
            Logger.Instance.Debug("MainTask::M2C_GroupDisband PlayerParams.m_Group = null;");

            // The group window is removed with Destroy, at the end of the frame.
            if(GroupInfo.g_Instance != null){
                UnityEngine.Object.Destroy(GroupInfo.g_Instance.gameObject);
            }
        }

        /// <summary>
        /// 更新隊伍成員角色基本資料(也有更新self)。
        /// </summary>
        public void HandleM2C_UpdateClientData(M2C_UpdateClientData protocol)
        {
            // Spreads one client's updated data to the group window, to every chat room member
            // list, and to the friend manager.
            Logger.Instance.Notice(
                "#DEBUG M2C_UpdateClientData protocol.LID=" + protocol.client.login_id + " stg=" + protocol.client.stage
                );

            // BBS(Broadcast Before Stage)
            if (GroupInfo.g_Instance != null) {
                GroupInfo.g_Instance.SetData(protocol);
            }

            // In each chat room only the first entry with that login ID is replaced; rooms without
            // the player are unchanged.
            foreach (var chatRoom in PlayerParams.Chats.m_MyChatRoomList.Values) {
                for (int j = 0; j < chatRoom.MemberList.Length; j++) {
                    if (chatRoom.MemberList[j].login_id == protocol.client.login_id) {
                        chatRoom.MemberList[j] = protocol.client;
                        break;
                    }
                }
            }

            // The friend manager gets the update with true as its second argument; the tracking
            // and blacklist handlers pass false.
            PlayerParams.Friends.Update(protocol.client, true);
        }

        /// <summary>
        /// 收到角色的郵件。
        /// </summary>
        public void HandleM2C_PlayerMail(M2C_PlayerMail recvparam)
        {
            PlayerParams.LoadMail(recvparam.playerMailDBData);
        }

        /// <summary>
        /// 讀取郵件。
        /// </summary>
        public void HandleM2C_ReadMail(M2C_ReadMail recvparam)
        {
            // An unknown mail ID changes nothing; the social tip is still refreshed.
            DB_MAIL_DATA mail = null;
            if (PlayerParams.m_Mails.TryGetValue(recvparam.UniqID, out mail)) {
                mail.Read = true;
            }
            
            if(MainScreenControll.g_Instance != null){
                MainScreenControll.g_Instance.SetSocialButtonTip();
                return;
            }
        }

        /// <summary>
        /// 收到角色的資源。
        /// </summary>
        public void HandleM2C_Resources(M2C_Resources recvparam)
        {
            // Resources are loaded first and then the main screen reloads them; the main screen is
            // used without a null check.
            PlayerParams.LoadResources(recvparam);
            // 刷新UI
            MainScreenControll.g_Instance.LoadResourcesData();
        }

        /// <summary>
        /// 收到角色提示訊息。
        /// </summary>
        public void HandleM2C_Note(M2C_Note recvparam)
        {
            // Turns a note into a chat line or a dialog. The line is the note string from the
            // table, or "{0}" when there is none, formatted with the packet's Params. Example: no
            // table entry, Params ["hi"], sender "A" gives "A:hi".
            _STRING_ tableNote = _GAME_SETTING_<uint, _STRING_>.GetData(recvparam.uNoteID);
            // The note is dropped only when there is no table entry and also no parameters; either
            // one alone is enough to show it.
            if (tableNote == null && recvparam.Params.Length <= 0) {
                return;
            }

            // With a main screen and a type other than 6 the note goes to chat; type 6, or no main
            // screen, shows a dialog instead.
            if (MainScreenControll.g_Instance != null
                && recvparam.bType != 6) {
                // An empty sender name is replaced by string 1067 before it is used.
                if (string.IsNullOrEmpty(recvparam.pSender)) {
                    recvparam.pSender = _STRING_.GetString(1067);
                }

                // Notes from a blacklisted sender are dropped here, after the sender default but
                // before anything is stored.
                if (PlayerParams.Friends.BlackListIDs.Contains(recvparam.lSenderID)) return;

                string sTemp2;
                if (tableNote == null) {
                    sTemp2 = "{0}";
                }
                else {
                    sTemp2 = tableNote.pString;
                }
                // Params fill the table string's placeholders; a table string expecting more
                // arguments than Params holds makes string.Format throw.
                string sTemp = string.Format(sTemp2, recvparam.Params);
                // 把所有訊息都用system message的方式來顯示
                string chatString = string.Format("{0}:{1}", recvparam.pSender, sTemp);
                // hasNewMessage stays false for types that are neither chat room nor private.
                bool hasNewMessage = false;
                ChatManager chats = PlayerParams.Chats;
                // Chat room notes are stored in that room's content queue; a room with no queue is
                // rejected with a warning and nothing else runs, not even the main chat line.
                if (CHAT.IsUsingChatRoom((CHAT.TYPE)recvparam.bType)) {
                    // 切成好幾塊, 且只能有100則訊息
                    List<string> textList = chatString.SeparateStringByWidth(999);
                    // The line is split into pieces by width 999 before queuing; each piece
                    // becomes one chat unit.
                    Queue<ChatUnit> contentQ;
                    if (!chats.m_MyChatRoomContent.TryGetValue(recvparam.extraID, out contentQ)) {
                        Logger.Instance.Warning(" M2C_Note reject by m_MyChatRoomContent not found ");
                        return;
                    }
                    // Pieces are added only while the queue holds 100 or fewer units; past that,
                    // new pieces are dropped and no older unit is removed.
                    textList.ForEach(delegate(string txt) {
                        if (contentQ.Count <= 100) {
                            contentQ.Enqueue(new ChatUnit(recvparam.lSenderID, txt, recvparam.cIcon));
                        }
                    });

                    // The room's last chat time becomes the note's time when the room is known.
                    DB_ChatRoom_Data db_chatroom;
                    if (chats.m_MyChatRoomList.TryGetValue(recvparam.extraID, out db_chatroom)) {
                        db_chatroom.Last_Chat_Time = recvparam.NoteTime;
                    }

                    // 收到此封包時, 玩家可能不在聊天室頻道; 如果是就要顯示訊息, 如果不是就要頭上跳頭像.
                    if (chats.NowChatRoomId != recvparam.extraID) {
                        // A note for a room other than the current one is flagged as new.
                        hasNewMessage = true;
                    }
                }
                else if (recvparam.bType == (byte)CHAT.TYPE.PRIVATE) {
                    // For private notes the new-message flag comes from the chat manager.
                    hasNewMessage = chats.IsPrivateChatUpdateOnlyWorld(recvparam);
                    // 就算不在公開聊天，透過私聊有效，也要開啟
                    DB_ChatRecord record = new DB_ChatRecord();
                    // The record key is Utility.BigTime of the server time, and the content is
                    // Params[0], so a private note needs at least one parameter.
                    record.lUniqueID = Utility.BigTime(PlayerParams.ServerTime);
                    record.lReceiverID = recvparam.extraID;
                    record.lSenderID = recvparam.lSenderID;
                    record.cType = (byte)CHAT.TYPE.PRIVATE;
                    record.Content = recvparam.Params[0];
                    record.TalkerName = recvparam.pSender;
                    record.cIcon = recvparam.cIcon;
                    // The record is stored only if the private record list has been created, for
                    // example by HandleM2C_UpdatePrivateChat.
                    if (chats.m_PrivateChatRecord != null) {
                        chats.m_PrivateChatRecord.Add(record.lUniqueID, record);
                    }

                    // The other party is added as a chat target: the sender when it is not the
                    // player, otherwise the receiver when that is not the player; a note from the
                    // player to the player adds neither.
                    if (record.lSenderID != PlayerParams.m_lLoginID) {
                        chats.m_ChatTarget.Add(record.lSenderID);
                    }
                    else if (record.lReceiverID != PlayerParams.m_lLoginID) {
                        chats.m_ChatTarget.Add(record.lReceiverID);
                    }
                }


                // Both chat room and private notes, and other chat types, reach the main chat line
                // with the flag worked out above.
                if (MainChat.g_Instance) {
                    MainChat.g_Instance.AddChatQueue(chatString, (CHAT.TYPE)recvparam.bType, hasNewMessage, recvparam.lSenderID, recvparam.cIcon);
                }

                // The head popup shows the first parameter, or null when Params is empty.
                if (StageWnd.Instance) {
                    StageWnd.Instance.PopupChat(recvparam.lSenderID, recvparam.Params.FirstOrDefault());
                }
            }
            else {
                // In the dialog path both buttons only close.
                Func<bool> act_nothing = delegate() {
                    return true;
                };
                // A single space is used as the title when bShowTitle is false.
                string strTitle = (recvparam.bShowTitle == false) ? " " : _STRING_.GetString(1011);
                string strMessage = string.Format((tableNote != null) ? tableNote.pString : "{0}", recvparam.Params);
                CommonAskWnd.CreateCommonAskWnd(strTitle, strMessage,
                    act_nothing,
                    act_nothing,
                    "CalraRio/Common/CommonAskWnd"
                   );
            }
        }

        # region 隊聊

        /// <summary>
        /// 收到現在所有隊聊。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_RequestTeamChat(M2C_RequestTeamChat recvparam)
        {
            // Messages are shown in ServerTime order, oldest first. IDs already in
            // ReceivedTeamChat are skipped, so a resent full list shows only messages not seen
            // before; nothing in this class clears the set.
            foreach (DB_TEAM_CHAT_DATA chatData in
                    recvparam.Datas.OrderBy(d => d.ServerTime)
                ) {
                // The ID is recorded before display, so a message is marked as seen even when
                // neither chat window exists to show it.
                if (ReceivedTeamChat.Contains(chatData.UniqueId)) continue;
                ReceivedTeamChat.Add(chatData.UniqueId);

                // Team messages go in as type TEAM and never as new.
                if (MainChat.g_Instance)
                    MainChat.g_Instance.AddChatQueue(
                        chatData.Content, 
                        CHAT.TYPE.TEAM, 
                        false, 
                        chatData.SenderId, 
                        chatData.Icon);

                if (StageWnd.Instance) {
                    StageWnd.Instance.PopupChat(
                        chatData.SenderId,
                        chatData.Content);
                }
            }
        }

        #endregion

        /// <summary>
        /// 道具移除。
        /// </summary>
        public void HandleM2C_ItemsRemoveUpdate(M2C_ItemsRemoveUpdate recvparam)
        {
            // The removal is received before the tip count and the item windows are refreshed.
            ItemManager itemMgr = PlayerParams.Items;
            // Receive這裡,做了刷新EquipManage裡面的EqpsetData儲存的UniqID
            itemMgr.Receive(recvparam);

            // The tip count is updated before UpdateItemUI, which shows the bag tip icon.
            itemMgr.UpDataTipItemCount();
            // 道具欄(BagItems)是動態的, 不用casting.
            UpdateItemUI(true);
        }

        /// <summary>
        /// 道具。
        /// </summary>
        public void HandleM2C_Items(M2C_Items recvparam)
        {
            // The system log reads the packet before the item manager applies it.
            if (MainChat.g_Instance != null)
                MainChat.g_Instance.SystemLog(recvparam);

            // Items are received before every refresh in this handler.
            PlayerParams.Items.Receive(recvparam);
            // 道具欄(BagItems)是動態的, 不用casting.
            UpdateItemUI(true);
            // 注意有時候不需要
            if (ReviveWnd.g_Instance != null)
                ReviveWnd.g_Instance.SetData();

            // The pet window reloads its feed item data from the updated bag.
            if (PetInfo.g_Instance != null) {
                PetInfo.g_Instance.UpDBFeedItemData();
            }
        }

        /// <summary>
        /// 改變角色的Flag。
        /// </summary>
        public void HandleM2C_ModifyCharacterFlag(M2C_ModifyCharacterFlag recvparam)
        {
            // The flag change is applied through PlayerParams; only the option window is
            // refreshed.
            PlayerParams.HandleM2C_ModifyCharacterFlag(recvparam);

            if (SetOptionWnd.g_Instance != null) {
                SetOptionWnd.g_Instance.RefreshTickArea();
            }
        }

        #region Point System
        /// <summary>
        /// 點數資訊更新。
        /// </summary>
        public void HandleM2C_PointUpdate(M2C_PointUpdate recvparam)
        {
            // Points are replaced by the packet's values, then the main screen is redrawn without
            // a null check.
            PlayerParams.m_PointManager.PointsSet(recvparam.points);
            MainScreenControll.g_Instance.UpdatePlayer();
            if (ShopWnd.g_Instance != null) {
                ShopWnd.g_Instance.UpdataRemainLotteryObject();
            }
            // The login analytics event is sent once: g_af_login is set after sending, so later
            // point updates skip it until something resets that flag.
            if (AppsFlyerManager.g_Ready && !AppsFlyerManager.g_af_login) {
                Dictionary<string, string> EventValue = new Dictionary<string, string>();
                EventValue.Add("world", TELRELIN.Data.PlayerParams.Instance.AccServerID.ToString());
                EventValue.Add("linkauthID", GameMainObject.g_LinkAuthID);
                EventValue.Add("CharacterID", TELRELIN.Data.PlayerParams.Instance.LoginID.ToString());
                // Charged and given points are split by the point manager's non-free and free
                // counts.
                EventValue.Add("charged_point", PlayerParams.m_PointManager.GetNotFreePoint().ToString());
                EventValue.Add("given_point" , PlayerParams.m_PointManager.GetFreePoint().ToString());
                AppsFlyer.trackRichEvent("af_login", EventValue);
                AppsFlyerManager.g_af_login = true;
            }

        }

        /// <summary>
        /// 開始購買bill106。
        /// </summary>
        public void HandleM2C_LinkPurchaseBuyStart(M2C_LinkPurchaseBuyStart recvparam)
        {
            // The link purchase wait flag is cleared and background running is turned off.
            GamePrefs.LinkBuyWaiting = false;
            // Unity's Application.runInBackground set to false lets the app pause again while
            // unfocused.
            UnityEngine.Application.runInBackground = false;
            NowLoading.DestroyNowLoading();
        }

        /// <summary>
        /// 完成購買bill106。
        /// </summary>
        public void HandleM2C_LinkPurchaseBuyEnd(M2C_LinkPurchaseBuyEnd recvparam)
        {
            // The points from the end packet replace the current ones before the main screen
            // redraws them.
            PlayerParams.m_PointManager.PointsSet(recvparam.points);      // Refresh 點數
            MainScreenControll.g_Instance.UpdatePlayer();

            // The game main object gets the same packet after the point refresh.
            if (SingletonMonoBehaviour<GameMainObject>.Instance != null) {
                SingletonMonoBehaviour<GameMainObject>.Instance.HandleM2C_LinkPurchaseBuyEnd(recvparam);
            }
            if (ShopWnd.g_Instance != null) {
                ShopWnd.g_Instance.UpdataRemainLotteryObject();
            }
        }

        /// <summary>
        /// 回應伺服器端的【活動訊息列表】 
        /// 招財貓問安時 會跟call login的回應一起送到
        /// </summary>
        public void HandleM2C_Government(M2C_Government recvparam)
        {
            // The government list goes to the news banner manager.
            NewsBannerManager.Instance.LoadGovernment(recvparam.governmentlist);
        }

        /// <summary>
        /// The pool draw data is handled by the PoolDraws object on the player state.
        /// </summary>
        public void HandleM2C_RequestPoolDrawData(M2C_RequestPoolDrawData recv)
        {
            PlayerParams.Instance.PoolDraws.Handle(recv);
        }

        /// <summary>
        /// Finds the pool draw window on the current shop lottery page. The shop's lottery objects
        /// are refreshed first, even when no window is found after.
        /// </summary>
        private PoolDrawWnd UpDataAndGetPoolDrawWnd()
        {
            var shopWnd = ShopWnd.g_Instance;
            if (shopWnd == null) {
                return null;
            }
            
            shopWnd.UpdataRemainLotteryObject();
                
            // ElementAtOrDefault returns null when the page index is outside the list. Example: 3
            // lottery objects and page 5 returns null.
            var target = shopWnd.m_LotteryObject.ElementAtOrDefault(
                (int)shopWnd.m_LotteryPageIndex);
            if (target == null) {
                return null;
            }

            // Returns null when the page object has no PoolDrawWnd component.
            return target.GetComponent<PoolDrawWnd>();
        }

        /// <summary>
        /// Shows a draw result; the record is stored only when the draw succeeded, but the result
        /// is shown in any case.
        /// </summary>
        public void HandleM2C_PoolDraw(M2C_PoolDraw recv)
        {
            if (recv.Result == PoolDrawResult.Success) {
                PlayerParams.Instance.PoolDraws.UpdateRecord(recv.Record);
            }

            var wnd = UpDataAndGetPoolDrawWnd();
            if (wnd != null) {
                wnd.ShowResult(recv);
            }
        }

        /// <summary>
        /// Same shape as HandleM2C_PoolDraw, for clearing a record.
        /// </summary>
        public void HandleM2C_ClearPoolDrawRecord(M2C_ClearPoolDrawRecord recv)
        {
            if (recv.Result == ClearPoolDrawRecordResult.Success) {
                PlayerParams.Instance.PoolDraws.UpdateRecord(recv.Record);
            }

            PoolDrawWnd wnd = UpDataAndGetPoolDrawWnd();
            if (wnd != null) {
                wnd.ShowResult(recv);
            }
        }
        #endregion

        #region Friend System
        /// <summary>
        /// 查詢玩家結果（by ID)。
        /// </summary>
        public void HandleM2C_FriendIDSearch(M2C_FriendIDSearch recvparam)
        {
            // nothing
        }

        /// <summary>
        /// 查詢玩家結果（by Name)。
        /// </summary>
        public void HandleM2C_FriendNameSearch(M2C_FriendNameSearch recvparam)
        {
            // The friend search window takes precedence; the blacklist search window gets the
            // results only when the friend search window is closed.
            if (FriendSearchWnd.g_Instance != null) {
                FriendSearchWnd.g_Instance.LoadData(recvparam.clientDatas);
            }
            else if (BlackListSearchWnd.g_Instance != null) {
                BlackListSearchWnd.g_Instance.LoadData(recvparam.clientDatas);
            }
        }

        /// <summary>
        /// 申請加玩家為好友之結果
        /// </summary>
        public void HandleM2C_AddFriendApply(M2C_AddFriendApply recvparam)
        {
            // nothing
        }

        /// <summary>
        /// 自動推薦之結果 (主畫面上)
        /// </summary>
        public void HandleM2C_GetCheckFriend(M2C_GetCheckFriend recvparam)
        {
            // The recommended friends list is loaded, then the social tip is refreshed.
            PlayerParams.Friends.LoadCheckFriendList(recvparam.CheckFriends);

            if (MainScreenControll.g_Instance != null) {
                MainScreenControll.g_Instance.SetSocialButtonTip();
            }
        }

        /// <summary>
        /// 回應使用者要求朋友清單之 !! 請勿使用。 !!
        /// </summary>
        public void HandleM2C_GetFriend(M2C_GetFriend recvparam)
        {
            // nothing
        }
        #endregion

        #region 公會系統

        /// <summary>
        /// 新增公會成員申請時。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_GuildApplicantAdd(M2C_GuildApplicantAdd recvparam)
        {
            // An applicant already in the member list is removed from it first, and the member
            // list is redrawn only when the guild list is in state 0.
            Logger.Instance.Debug("mT::M2C_GuildApplicantAdd recvparam..");
            if (GuildManager.m_GuildMembers.ContainsKey(recvparam.applicant.client.login_id)) {
                GuildManager.m_GuildMembers.Remove(recvparam.applicant.client.login_id);
                if (null != GuildListWnd.g_Instance && GuildListWnd.g_NowState == 0) {
                    GuildListWnd.g_Instance.SetGuildMember();
                }
            }

            // The applicant is removed before Add, so a repeated application replaces the old
            // entry instead of throwing.
            if (GuildManager.m_GuildApplicants.ContainsKey(recvparam.applicant.client.login_id)) {
                GuildManager.m_GuildApplicants.Remove(recvparam.applicant.client.login_id);
            }
            GuildManager.m_GuildApplicants.Add(recvparam.applicant.client.login_id, recvparam.applicant);

            // The applicant button count and tip update only when button objects exist.
            if (DataGuildBtnApplicants.HaveObjects()) {
                DataGuildBtnApplicants.SetCount();
                DataGuildBtnApplicants.ShowTip();
            }
        }

        /// <summary>
        /// 取得公會入會申請列表時。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_GuildApplicantGet(M2C_GuildApplicantGet recvparam)
        {
            // The list is cleared and rebuilt; Dictionary.Add throws if one packet lists the same
            // login ID twice.
            GuildManager.m_GuildApplicants.Clear();
            for (int i = 0; i < recvparam.applicants.Length; i++) {
                GuildManager.m_GuildApplicants.Add(recvparam.applicants[i].client.login_id, recvparam.applicants[i]);
            }

            if (DataGuildBtnApplicants.HaveObjects()) {
                DataGuildBtnApplicants.SetCount();
            }

            // An open apply window redraws its player list from the rebuilt map.
            if (GuildApplyWnd.g_Instance != null) {
                GuildApplyWnd.g_Instance.m_PlayerList.SetPlayerList();
            }
        }

        /// <summary>
        /// 當公會刪除玩家。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_GuildMemberDelete(M2C_GuildMemberDelete recvparam)
        {
            // Remove does nothing for an ID not in the map; the list window still switches to the
            // member view.
            Logger.Instance.Debug("mT::M2C_GuildMemberDelete recvparam.member_id=" + recvparam.member_id);

            GuildManager.m_GuildMembers.Remove(recvparam.member_id);

            if (GuildListWnd.g_Instance != null) {
                GuildListWnd.g_NowState = GuildListWnd.STATE.MAIN_MEMBER;
                GuildListWnd.g_Instance.UpdateDisplay();
            }
        }

        /// <summary>
        /// 取得公會成員時。
        /// </summary>
        public void HandleM2C_GuildMemberGet(M2C_GuildMemberGet recvparam)
        {
            // The member map is cleared and rebuilt from the packet, and a repeated login ID makes
            // Add throw.
            GuildManager.m_GuildMembers.Clear();
            foreach (DB_GUILDMEMBER_CLIENT_DATA member in recvparam.Members) {
                GuildManager.m_GuildMembers.Add(member.client.login_id, member);
                // A member whose cType is 3 is recorded as the master ID; if several are, the last
                // one read wins.
                if (member.GuildMember.cType == 3) {
                    GuildManager.m_Guild.lMasterId = member.client.login_id;
                }
                // The player's own entry also loads guild skills.
                if (member.client.login_id == PlayerParams.m_lLoginID) {
                    PlayerParams.Magics.LoadGuildSkill(member.GuildMember.guildSkills);
                }
            }
            // The guild list is redrawn only in state 0; the skill detail window is refreshed when
            // open.
            if (null != GuildListWnd.g_Instance && GuildListWnd.g_NowState == 0) {
                GuildListWnd.g_Instance.UpdateDisplay();
            }
            if (GuildSkillDetail.g_Instance != null) {
                GuildSkillDetail.g_Instance.UpdateDisplay();
            }
            // The new member notice uses the stored guild name, not a name from this packet.
            if (recvparam.NeedNewMemberNotify) {
                string strMsgx = _STRING_.Format(1224, GuildManager.m_Guild.pName);
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1214),
                    strMsgx,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd"
                );
            }
        }

        /// <summary>
        /// 公會經驗更新時。
        /// </summary>
        public void HandleM2C_GuildExpUpdate(M2C_GuildExpUpdate recvparam)
        {
            Logger.Instance.Debug(" MainTask::M2C_GuildExpUpdate() ");
            // Experience for another guild ID is ignored.
            if (recvparam.lGuildID == GuildManager.m_lGuildID) {
                GuildManager.m_Guild.lExp = recvparam.lExpResult;
                // The level is derived from the new experience through the guild exp table.
                GuildManager.m_Guild.cLevel = _EXP_.g_GuildExp.FindLevel(recvparam.lExpResult);

                if (null != GuildListWnd.g_Instance) {
                    // Both exp displays redraw with a null argument.
                    GuildListWnd.g_Instance.m_GuildExpSkill.UpdateDisplay(null);
                    GuildListWnd.g_Instance.m_GuildExpQuest.UpdateDisplay(null);
                }
            }
        }

        /// <summary>
        /// 設定公會的記事。
        /// </summary>
        public void HandleM2C_GuildLogGet(M2C_GuildLogGet recvparam)
        {
            // Logs are merged by ID, skipping known ones, so repeated packets do not duplicate
            // entries and nothing is removed here.
            for (int i = 0; i < recvparam.logs.Length; i++) {
                long uniqueID = recvparam.logs[i].lUniqueID;
                if (!GuildManager.m_GuildLogs.ContainsKey(uniqueID)) {
                    GuildManager.m_GuildLogs.Add(uniqueID, recvparam.logs[i]);
                }
            }

            // The guild list redraws only while in the MAIN_ETC state.
            if (null != GuildListWnd.g_Instance && GuildListWnd.g_NowState == GuildListWnd.STATE.MAIN_ETC) {
                GuildListWnd.g_Instance.UpdateDisplay();
            }
        }

        /// <summary>
        /// 取得公會時。
        /// </summary>
        public void HandleM2C_GuildGet(M2C_GuildGet recvparam)
        {
            // With no guild ID stored, the packet makes the player a guild member: setup, cleanup,
            // notice, then a member request. With the stored ID it is an update to the current
            // guild. Any other guild ID is ignored.
            if (GuildManager.m_lGuildID == 0) {
                // Invited by Xun Fang Cat or join Guild.
                GuildManager.GuildSetup(recvparam.Guild.guild);

                // The guild daily tip is destroyed once the player has a guild.
                if (GuildDailyTip.g_Instance != null) {
                    UnityEngine.Object.Destroy(GuildDailyTip.g_Instance.gameObject);
                }

                // 顯示任命為公會成員
                string strMsgx = _STRING_.Format(1224, recvparam.Guild.guild.pName);
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1214),
                    strMsgx,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd"
                );

                // An open guild detail window is backed out of.
                if (GuildDetailWnd.g_Instance != null) {
                    GuildDetailWnd.g_Instance.OnBtnBack();
                }

                // The state is set before the member request, so HandleM2C_GuildMemberGet sees
                // state MAIN_MEMBER; the request uses the ID that GuildSetup just stored.
                GuildListWnd.g_NowState = GuildListWnd.STATE.MAIN_MEMBER;
                NetworkTask.PostPacket(new C2M_GuildMemberGet() { lGuildID = GuildManager.m_lGuildID });
            }
            // 改變而已
            else if (recvparam.Guild.guild.lUniqueID == GuildManager.m_lGuildID) {
                // Notice: 不需要新增UI 資訊
                GuildManager.m_Guild = recvparam.Guild.guild;
                // 創立公會一定要先得到這個P
                GuildManager.GuildNoticeBackup = recvparam.Guild.guild.pNotice;

                // The detail window for the player's own guild is created once per request: the
                // flag is cleared before the window is made.
                if (null != GuildListWnd.g_Instance && GuildListWnd.g_NowState == GuildListWnd.STATE.MAIN_ETC &&
                    GuildListWnd.g_ShowMyGuildDetail) {
                    GuildListWnd.g_ShowMyGuildDetail = false;
                    // 更新本公會情報
                    GuildDetailWnd.Create(recvparam.Guild, 1);
                }
            }
        }

        /// <summary>
        /// 當要求成立公會的結果。
        /// </summary>
        public void HandleM2C_GuildUpdate(M2C_GuildUpdate recvparam)
        {
            // The result code selects the handling; unlisted codes are only logged.
            switch (recvparam.cResult) {
                // Exile
                case 249:
                    // This result resets the guild. With the list window open the player sees a
                    // notice and the window closes with state CREATION_JOIN; otherwise state
                    // BE_EXPELLED is stored for the window's next opening.
                    GuildManager.GuildReset();
                    if (null != GuildListWnd.g_Instance) {
                        string str1 = _STRING_.GetString(1227);
                        CommonAskWnd.CreateCommonAskWnd(
                            _STRING_.GetString(1011),
                            str1,
                            null,
                            null,
                            "CalraRio/Common/CommonAskWnd"
                        );
                        GuildListWnd.g_NowState = GuildListWnd.STATE.CREATION_JOIN;
                        GuildListWnd.g_Instance.ClickCloseButton();
                    }
                    else {
                        GuildListWnd.g_NowState = GuildListWnd.STATE.BE_EXPELLED;
                    }
                    break;
                // Contribute!
                case 250:
                    // This result only shows an option tip in red, and only when the list window
                    // is open.
                    if (null != GuildListWnd.g_Instance) {
                        GuildListWnd.g_Instance.UpdateOptionTip(_STRING_.GetString(4904), UnityEngine.Color.red);
                    }
                    break;
                // Results 3 and 252 both update the name input tip, 3 in white with string 99 and
                // 252 in red with string 100.
                case 3:
                    if (null != GuildListWnd.g_Instance) {
                        GuildListWnd.g_Instance.UpdateNameInputTip(_STRING_.GetString(99), UnityEngine.Color.white);
                    }
                    break;
                case 252:
                    if (null != GuildListWnd.g_Instance) {
                        GuildListWnd.g_Instance.UpdateNameInputTip(_STRING_.GetString(100), UnityEngine.Color.red);
                    }
                    break;

                // 3 所有通過，4 有通過到改變公會
                // 5 資料庫改錯
                case 4:
                    // The notice is restored from GuildNoticeBackup, which HandleM2C_GuildGet
                    // sets.
                    GuildManager.m_Guild.pNotice = GuildManager.GuildNoticeBackup;
                    // When auto-apply is set, the applicant map is cleared.
                    if (GuildListWnd.g_ApplyToAuto) {
                        GuildManager.m_GuildApplicants.Clear();
                    }

                    if (null != GuildListWnd.g_Instance) {
                        GuildListWnd.g_Instance.m_TextGuildNotice.text = GuildManager.GuildNoticeBackup;
                    }

                    // An open config window either finishes closing, when waiting to close, or
                    // saves its settings as the new backup.
                    if (GuildConfig.g_Instance != null) {
                        if (GuildConfig.g_IsWaitingToClose) {
                            GuildConfig.g_IsWaitingToClose = false;
                            GuildConfig.g_Instance.OnClose();
                        }
                        else {
                            GuildConfig.g_Instance.BackupGuildSetting();
                        }
                    }
                    break;
                default:
                    Logger.Instance.Debug("ResultID = " + recvparam.cResult);
                    break;
            }
        }

        #endregion

        #region 聊天室

        /// <summary>
        /// 創建聊天室 && 更新聊天室情報。
        /// </summary>
        public void HandleM2C_UpdateChatRoom(M2C_UpdateChatRoom recvparam)
        {
            // Each chat room result is logged, then handled by its code.
            Logger.Instance.Debug("#DEBUG HandleM2C_UpdateChatRoom result.{0}", recvparam.cResult);

            ChatManager Chats = PlayerParams.Chats;
            switch (recvparam.cResult) {
                // Code 1 adds the room with the indexer, replacing any entry with that ID, and
                // makes it the current room before the chat board reloads.
                case 1:
                    Logger.Instance.Debug("#DEBUG -- HandleM2C_UpdateChatRoom RESULT_SUCCESS_CREATE roomID.{0}", recvparam.ChatRoomData.lUniqueID);
                    Chats.m_MyChatRoomList[recvparam.ChatRoomData.lUniqueID] = recvparam.ChatRoomData;// 加入新的聊天室(包含公會)
                    Chats.NowChatRoom = recvparam.ChatRoomData;

                    // 加入新的聊天室後, 更新聊天室看版
                    if (MainChat.g_Instance != null) {
                        MainChat.g_Instance.ReloadChatInfo();
                        MainChat.g_Instance.ReloadChatRoomBoard();
                    }
                    // 創建新聊天室名稱(初始>玩家暱稱)
                    if (FriendListWnd.g_Instance != null && FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.CHATROOM) {
                        // The chat room window is created only while the friend list is on the
                        // chat room tab.
                        ChatRoomWnd.Create(false);
                    }
                    break;
                // Code 2 updates a room's members. An unknown room with main chat on the chat room
                // type becomes current and the chat reloads.
                case 2:
                    Logger.Instance.Debug("#DEBUG -- HandleM2C_UpdateChatRoom RESULT_SUCCESS_UPDATE_MEMBER roomID.{0}", recvparam.ChatRoomData.lUniqueID);
                    // 已不存在m_MyChatRoomList, 不可以直接assign, 不然會重現已經退出聊天室訊息.
                    if (!Chats.m_MyChatRoomList.ContainsKey(recvparam.ChatRoomData.lUniqueID)) {
                        Logger.Instance.Debug("#DEBUG -- ! chats.m_MyChatRoomList.ContainsKey, JUST JOIN ");
                        if (MainChat.g_Instance != null && MainChat.g_Instance.ChatTypeNow == CHAT.TYPE.CHATROOM) {
                            Logger.Instance.Debug("#DEBUG -- -- ReloadChatRoomQueue/NeedReloadByOnEnable ");
                            Chats.NowChatRoom = recvparam.ChatRoomData;
                            MainChat.g_Instance.ReloadAnyway();
                        }
                    }
                    // m_MyChatRoomList is too late update
                    if (Chats.m_MyChatRoomList.Count <= 0) {
                        // When the room list is empty the update is not stored; it is only logged.
                        Logger.Instance.Debug("#DEBUG -- HandleM2C_UpdateChatRoom  m_MyChatRoomList  not loaded yet, can`t just assign it");
                    }
                    else {
                        Chats.m_MyChatRoomList[recvparam.ChatRoomData.lUniqueID] = recvparam.ChatRoomData;
                    }

                    // A waiting join request is closed: the flag is cleared, the result dialog is
                    // shown and the function button is hidden.
                    if (FriendListWnd.g_Instance != null
                        && FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.CHATROOM
                        && FriendListWnd.g_Instance.WaitForApplyResult) {
                        FriendListWnd.g_Instance.WaitForApplyResult = false;
                        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                                                        _STRING_.GetString(4455),
                                                        null,
                                                        null,
                                                        "CalraRio/Common/CommonAskWnd");
                        FriendListWnd.g_Instance.m_FunctionButton.SetActive(false);
                    }

                    // The apply list window is refreshed only when it is active in the hierarchy.
                    if (ChatRoomWnd.g_Instance != null) {
                        ChatRoomWnd.g_Instance.SetData();
                        if (ChatRoomWnd.g_Instance.m_ApplyListWnd != null &&
                            ChatRoomWnd.g_Instance.m_ApplyListWnd.gameObject.activeInHierarchy) {
                            ChatRoomWnd.g_Instance.m_ApplyListWnd.SetData();
                        }
                    }
                    break;
                // Codes 255, 253 and 252 each show a fixed message; 254 shows its message only
                // while a join request is waiting.
                case 255:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                                                    _STRING_.GetString(4456),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case 254:
                    if (FriendListWnd.g_Instance != null
                        && FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.CHATROOM
                        && FriendListWnd.g_Instance.WaitForApplyResult) {
                        FriendListWnd.g_Instance.WaitForApplyResult = false;
                        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                        _STRING_.GetString(4457),
                                                        null,
                                                        null,
                                                        "CalraRio/Common/CommonAskWnd");
                    }
                    break;
                case 253:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4458),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case 252:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4459),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                default:
                    Logger.Instance.Debug("ResultID = " + recvparam.cResult);
                    break;
            }
        }

        /// <summary>
        /// 踢除聊天室角色為自己的話等同離開聊天室。
        /// </summary>
        public void HandleM2C_RemoveChatRoomMember(M2C_RemoveChatRoomMember protocol)
        {
            
            // When the removed member is the player, the room and its content are dropped;
            // otherwise only that member leaves the room's member list.
            ChatManager Chats = PlayerParams.Chats;
            if (protocol.lPlayerID == PlayerParams.m_lLoginID) {
                // 清除聊天室資訊及聊天室窗口
                Chats.m_MyChatRoomList.Remove(protocol.lRoomID);
                Chats.m_MyChatRoomContent.Remove(protocol.lRoomID);

                // If the removed room was current, it is unset and the chat board is reloaded.
                if (Chats.NowChatRoomId == protocol.lRoomID) {
                    Chats.NowChatRoomUnset(protocol.lRoomID);
                    // 切換聊天室後, 更新聊天室看版
                    if (MainChat.g_Instance != null) {
                        MainChat.g_Instance.ReloadChatInfo();
                        MainChat.g_Instance.ReloadChatRoomBoard();
                    }
                }

                // With no current room left and the chat room window open, the friend list window
                // is created.
                if (Chats.NowChatRoomId == 0 && ChatRoomWnd.g_Instance != null) {
                    FriendListWnd.Create(true);
                }
            } else {
                DB_ChatRoom_Data db_chatRoom;
                List<DB_CLIENT_DATA> newMemberList = new List<DB_CLIENT_DATA>();
                // The member list is rebuilt without that player, keeping the order of the others;
                // an unknown room is skipped.
                if (Chats.m_MyChatRoomList.TryGetValue(protocol.lRoomID, out db_chatRoom)) {
                    foreach (DB_CLIENT_DATA member in db_chatRoom.MemberList) {
                        if (member.login_id != protocol.lPlayerID) {
                            newMemberList.Add(member);
                        }
                    }
                    db_chatRoom.MemberList = newMemberList.ToArray();
                }

                // The chat room window and its active apply list are refreshed.
                ChatRoomWnd cr_wnd = ChatRoomWnd.g_Instance;
                if (cr_wnd != null) {
                    cr_wnd.SetData();

                    if (cr_wnd.m_ApplyListWnd != null &&
                        cr_wnd.m_ApplyListWnd.gameObject.activeInHierarchy) {
                        cr_wnd.m_ApplyListWnd.SetData();
                    }
                }

            }
        }

        /// <summary>
        /// 邀請加入聊天室|集結註冊進行中|已是自己的客戶資訊。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_InviteChatRoomMember(M2C_InviteChatRoomMember recvparam)
        {
            // The result byte is cast to the packet's RESULT enum.
            switch ((M2C_InviteChatRoomMember.RESULT)recvparam.cResult) {
                case M2C_InviteChatRoomMember.RESULT.ERROR:
                case M2C_InviteChatRoomMember.RESULT.FAIL_OFF_LINE:
                case M2C_InviteChatRoomMember.RESULT.FAIL_ALREADY_MEMBER:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                        recvparam.pMessage,
                        null,
                        null,
                        "CalraRio/Common/CommonAskWnd");
                    break;

                // An invite asks the player; Yes posts C2M_AddChatRoomMember with the player's own
                // ID and the room ID, and No sends nothing.
                case M2C_InviteChatRoomMember.RESULT.RECEIVE_INVITE:
                    {
                        Func<bool> OnOK = delegate() {
                            NetworkTask.PostPacket(new C2M_AddChatRoomMember() {
                                lPlayerID = PlayerParams.m_lLoginID,
                                lRoomID = recvparam.lRoomID
                            });
                            return true;
                        };

                        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017),
                           recvparam.pMessage,
                           OnOK,
                           null);
                    }
                    break;

                // Any other result is shown with its number in the message.
                default:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                        "Unknown Result " + recvparam.cResult,
                        null,
                        null,
                        "CalraRio/Common/CommonAskWnd");
                    break;
            }
        }

        /// <summary>
        /// 回應使用者想理解使用者的情況。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_RequestChatGuyData(M2C_RequestChatGuyData recvparam)
        {
            // The result byte selects the reply; results other than the two cases do nothing.
            switch ((M2C_RequestChatGuyData.RESULT)recvparam.cResult) {
                case M2C_RequestChatGuyData.RESULT.FAIL_NO_ACC:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                        _STRING_.GetString(25),
                        null,
                        null,
                        "CalraRio/Common/CommonAskWnd");
                    break;

                case M2C_RequestChatGuyData.RESULT.SUCCESS:
                    Logger.Instance.Debug("guy.loginID=" + recvparam.clientDB.login_id);
                    // While QuestInfo.LockMoving is set, the detail request is ignored.
                    if (!QuestInfo.LockMoving) {
                        // 已經被鎖住不能移動的時候不理會要求, 不然會兩個window!
                        // 資料初始化
                        ChatGuyDetail.Create().SetData(recvparam);
                    }
                    break;
            }
        }

        /// <summary>
        /// 回應使用者想理解聊天室的情況。
        /// </summary>
        public void HandleM2C_RequestChatRoomData(M2C_RequestChatRoomData recvparam)
        {
            // The room is stored with the indexer, replacing any earlier copy.
            PlayerParams.Chats.m_MyChatRoomList[recvparam.ChatRoom.lUniqueID] = recvparam.ChatRoom;

            // 查到的對象必定是單人聊天室
            if (null != FriendListWnd.g_Instance && FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.CHATROOM) {
                // The friend list on the chat room tab takes precedence; the select window is used
                // only when it is not.
                FriendListWnd.g_Instance.SetData();
            }
            else if (SelectChatRoomWnd.g_Instance != null) {
                SelectChatRoomWnd.g_Instance.SetData("SwitchChatRoom");
            }
        }

        /// <summary>
        /// 回應使用者想觀看聊天室內容。
        /// </summary>
        public void HandleM2C_RequestChatRoomContent(M2C_RequestChatRoomContent recvparam)
        {
            // The room's content queue is reused and emptied, or created and added when the room
            // has none.
            Queue<ChatUnit> contentQ;
            if (PlayerParams.Chats.m_MyChatRoomContent.TryGetValue(recvparam.roomID, out contentQ)) {
                contentQ.Clear();
            }
            else {
                contentQ = new Queue<ChatUnit>();
                PlayerParams.Chats.m_MyChatRoomContent.Add(recvparam.roomID, contentQ);
            }
            // lastContent keeps the last entry after the loop and stays null when Contents is
            // empty.
            DB_ChatRoom_Content lastContent = null;
            foreach (DB_ChatRoom_Content dcc in recvparam.Contents) {
                lastContent = dcc;
                // Each message is split by width 999, with its time from Utility.BigToDate of the
                // message ID; unlike HandleM2C_Note there is no 100-unit cap here.
                List<string> textList = (dcc.pTalkerName + ":" + dcc.pContent).SeparateStringByWidth(999);
                foreach (string txt in textList) {
                    contentQ.Enqueue(new ChatUnit(dcc.lSenderID, txt, dcc.cIcon, Utility.BigToDate(dcc.lUniqueID)));
                }
            }

            // 公會訊息板
            if (lastContent != null && CHAT.IsGuildChatRoomName(lastContent.pRoomName)) {
                // When the last message's room name is a guild room name, the guild notice is
                // added as a final unit with sender 0 and the local time.
                contentQ.Enqueue(new ChatUnit(0, _STRING_.GetString(51) + ":" + PlayerParams.Instance.Guilds.m_Guild.pNotice, 0, DateTime.Now));
            }

            // The chat reloads only when the room is the current one.
            MainChat mc = MainChat.g_Instance;
            if (mc != null &&
                recvparam.roomID == PlayerParams.Chats.NowChatRoomId) {
                mc.ReloadChatInfo();
                mc.ReloadChatRoomBoard();
            }
        }

        /// <summary>
        /// 搜尋聊天室結果傳回。
        /// </summary>
        public void HandleM2C_ChatRoomSearch(M2C_ChatRoomSearch recvparam)
        {
            // Search results are shown only on the chat room tab while a room search is active.
            if (FriendListWnd.g_Instance != null &&
                FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.CHATROOM &&
                FriendListWnd.g_Instance.isChatRoomSearch) {
                FriendListWnd.g_Instance.UpdateSearchRoomList(recvparam.SearchResult);
            }
        }

        /// <summary>
        /// 更新開啟聊天室。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_UpdatePrivateChat(M2C_UpdatePrivateChat recvparam)
        {
            // The private record list is created here when missing; HandleM2C_RequestFriend posts
            // C2M_RequestAllPrivateChat while it is still null.
            ChatManager Chats = PlayerParams.Chats;
            if (Chats.m_PrivateChatRecord == null) {
                Chats.m_PrivateChatRecord = new SortedList<long, DB_ChatRecord>();
            }

            foreach (DB_ChatRecord dcr in recvparam.ChatData) {
                // Remove then Add replaces a known record, since SortedList.Add throws on a
                // duplicate key.
                if (Chats.m_PrivateChatRecord.ContainsKey(dcr.lUniqueID)) {
                    Chats.m_PrivateChatRecord.Remove(dcr.lUniqueID);
                }
                Chats.m_PrivateChatRecord.Add(dcr.lUniqueID, dcr);
            }
        }

        public void HandleM2C_UpdatePrivateChatClient(M2C_UpdatePrivateChatClient recvparam)
        {
            // Each client is updated in the friend manager and added as a chat target.
            foreach (DB_CLIENT_DATA dcd in recvparam.ClientData) {
                PlayerParams.Friends.Update(dcd, true);
                PlayerParams.Chats.m_ChatTarget.Add(dcd.login_id);
            }
        }

        #endregion

        /// <summary>
        /// 商城物品展開。
        /// </summary>
        public void HandleM2C_ItemExpand(M2C_ItemExpand recvparam)
        {
            // 音效
            if (ShopWnd.g_Instance != null) {
                // The purchase sound plays only while the shop is open.
                UnityEngine.AudioClip soundTest = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
                NGUITools.PlaySound(soundTest);
                ShopWnd.g_Instance.UpdataRemainLotteryObject();
            }
        }

        /// <summary>
        /// 商城敵對角色封鎖編號展開。
        /// </summary>
        public void HandleM2C_FriendExpand(M2C_FriendExpand recvparam)
        {
            // 音效
            UnityEngine.AudioClip soundTest = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
            // The friend limit increases by the amount in each packet, so repeated packets add up.
            NGUITools.PlaySound(soundTest);
            // LimitAdd adds to the current extra limit rather than replacing it.
            PlayerParams.Friends.m_FriendLimitEx += recvparam.LimitAdd;
        }

        /// <summary>
        /// 商城購買物品。
        /// </summary>
        public void HandleM2C_BuyShopItem(M2C_BuyShopItem recvparam)
        {
            // 有改變點數的時候
            if (recvparam.bPointChange) {
                // 角色旗標
                if (recvparam.m_uPlayerFlag != 0U) {
                    // The character flags are replaced only when the packet holds a nonzero value.
                    PlayerParams.CharacterFlag = (CharacterFlag)recvparam.m_uPlayerFlag;
                }

                // 金幣
                PlayerParams.m_lMoney = recvparam.lMoney;

                // Bill106 點數
                if (recvparam.bPointChange) {
                    // Points are replaced by the packet's values; the main screen and stage menu
                    // below are used without null checks.
                    PlayerParams.m_PointManager.PointsSet(recvparam.Points);
                }
                MainScreenControll.g_Instance.UpdatePlayer();
                MainScreenControll.g_Instance.ShowBagTipIcon();
                StageMenu.Instance.DisplayEqpPoint();

            }
            // 物品欄抽物品, 則不會有影響道具清單的封包. 但有@@@, 可查.
            // 商城抽物品. AttribWnd 和 ItemWnd 畫面都開啟, 進入商城頁面抽道具操作, 背包提示訊息(goag)
            if (recvparam.DrawItemXIDs.Length <= 0 && recvparam.DrawItemCounts.Length <= 0) {
                // A purchase with no drawn items shows the server's result message; one with draws
                // plays the purchase sound instead.
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1017),
                    recvparam.pResultMessage,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd");
            }
            else {
                UnityEngine.AudioClip soundTest = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
                NGUITools.PlaySound(soundTest);// 音效
            }
            // The bag update is received for every purchase, whether or not points changed.
            PlayerParams.Items.Receive(recvparam);

            ShopWnd shopWnd = ShopWnd.g_Instance;
            if (shopWnd != null) {
                // 射到第一個
                shopWnd.UpdataRemainLotteryObject();
                // The lottery on the current page is found by index; a missing page ends the
                // handler.
                var target = shopWnd.m_LotteryObject.ElementAtOrDefault(
                    (int)shopWnd.m_LotteryPageIndex);
                if (target == null) {
                    return;
                }

                ShopLottery lottery =
                    target.GetComponentInChildren<ShopLottery>();
                // The lottery shows the drawn item IDs, counts and rank.
                if (lottery != null) {
                    lottery.UpdateLottery(recvparam.DrawItemXIDs, recvparam.DrawItemCounts, recvparam.cDrawItemRank);
                }
            }
        }

        /// <summary>
        /// NPC商店買物品。
        /// </summary>
        public void HandleM2C_BuyNPCShopItem(M2C_BuyNPCShopItem recvparam)
        {
            // 金幣
            PlayerParams.m_lMoney = recvparam.lMoney;
            // Money is replaced by the packet's value; the main screen is used without a null
            // check.
            MainScreenControll.g_Instance.UpdatePlayer();

            // NPC Shop 部分
            if (NPCShopWnd.g_Instance != null) {
                NPCShopWnd.g_Instance.RefreshData();
            }


            // 購買結果顯示
            if (!string.IsNullOrEmpty(recvparam.pResultMessage)) {
                // The sound and result dialog appear only for a non-empty result message.
                UnityEngine.AudioClip soundTest = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
                NGUITools.PlaySound(soundTest);// 音效

                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1017),
                    recvparam.pResultMessage,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd");
            }
        }

        /// <summary>
        /// NPC商店道具交換。
        /// </summary>
        public void HandleM2C_ExchangeShop(M2C_ExchangeShop recvparam)
        {
            // NPC Shop 部分
            if (NPCShopWnd.g_Instance != null) {
                // The NPC shop is refreshed; the sound and dialog appear only for a non-empty
                // message.
                NPCShopWnd.g_Instance.RefreshData();
            }

            if (!string.IsNullOrEmpty(recvparam.pMessage)) {
                UnityEngine.AudioClip soundTest = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/SE_BUY_ITEM");
                NGUITools.PlaySound(soundTest);// 音效

                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1017),
                    recvparam.pMessage,
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd");
            }
        }

        /// <summary>
        /// 顯示抽獎的各種機率。
        /// </summary>
        public void HandleM2C_RequestLotteryInfo(M2C_RequestLotteryInfo recvparam)
        {
            // An open info window is closed before a new one is created, so only one stays.
            if (ShopLotteryInfo.g_Instance != null) {
                ShopLotteryInfo.g_Instance.CloseWnd();
            }

            ShopLotteryInfo.Create();
            ShopLotteryInfo.g_Instance.SetData(recvparam);
        }

        /// <summary>
        /// 請求婚友進行中。
        /// </summary>
        public void HandleM2C_RequestMate(M2C_RequestMate recvparam)
        {
            // Mate results go to an open friend search window only.
            if (FriendSearchWnd.g_Instance != null) {
                FriendSearchWnd.g_Instance.RefreshPage(recvparam);
            }
        }

        /// <summary>
        /// 出售道具。
        /// </summary>
        public void HandleM2C_SellItem(M2C_SellItem recvparam)
        {
            // The sale is received and the tip count is updated before any window is refreshed.
            ItemManager itemMgr = PlayerParams.Items;
            itemMgr.Receive(recvparam);
            itemMgr.UpDataTipItemCount();
            // The bag window runs its own sale handling before the general item refresh.
            if (ItemWndBag.g_Instance != null) {
                ItemWndBag.g_Instance.HandleM2C_SellItem();
            }

            // The item refresh runs without delay.
            UpdateItemUI(false);

            if (PetInfo.g_Instance != null) {
                PetInfo.g_Instance.UpDBFeedItemData();
            }
        }

        /// <summary>
        /// 合成道具。
        /// </summary>
        public void HandleM2C_ItemMerge(M2C_ItemMerge recvparam)
        {
            // A failed merge returns before the item manager is touched, so failures change no
            // item data.
            if (!recvparam.isSuccess) {
                // With a merge window open, both buttons call its EscError; otherwise a plain
                // alert is shown.
                if (BaseWnd.NowWndItemMerge != null) {
                    CommonAskWnd.CreateCommonAskWnd(
                        _STRING_.GetString(1011),
                        recvparam.pMessage,
                        BaseWnd.NowWndItemMerge.EscError,
                        BaseWnd.NowWndItemMerge.EscError,
                        "CalraRio/Common/CommonAskWnd");
                }
                else {
                    // 在破碎的時候會發生沒有nowWnd的問題
                    CommonAskWnd.Alert(recvparam.pMessage, "");
                }

                return;
            }

            // The merge result is received and the tips are updated before the animation.
            ItemManager itemMgr = PlayerParams.Items;
            itemMgr.Receive(recvparam);
            itemMgr.UpDataTipItemCount();
            if (MainScreenControll.g_Instance) {
                MainScreenControll.g_Instance.ShowBagTipIcon();
            }
            // The merge window shows the result when open; otherwise an open break window does.
            IItemMergeUI wnd = BaseWnd.NowWndItemMerge;
            if (wnd != null) {
                wnd.AnimeMergeResult(recvparam.MergeItem);
                wnd.UpdateItemList(false);
            }
            else {
                IItemBreakUI breakWnd = BaseWnd.NowWndItemBreak;
                if (breakWnd != null) {
                    ItemWndBreakThru.g_Instance.AnimeMergeResult(recvparam.MergeItem);
                    breakWnd.UpdateItemList(false);
                }
            }

            if (recvparam.isSuccess)
                // 播放道具精煉語音 100%
                VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Merge.success);
            else
                VoiceManager.MainObject.PlayStagePlayerVoice(StageSelf.g_Instance, PlayerFeatureVoice.Merge.fail);
        }

        /// <summary>
        /// 精煉道具。
        /// </summary>
        public void HandleM2C_ItemRefine(M2C_ItemRefine recvparam)
        {
            // The refine result is shown only as a dialog; no item data is updated here.
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1011),
                recvparam.pMessage,
                null,
                null,
                "CalraRio/Common/CommonAskWnd");
        }

        /// <summary>
        /// 取得等級規則目標。
        /// </summary>
        public void HandleM2C_GetGift(M2C_GetGift recvparam)
        {
            // The award icon and gift window are refreshed from the loaded activity awards.
            PlayerParams.Activitys.LoadActivityAward(recvparam.Gifts);

            // 有任何獎勵顯示，隨時可收取
            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.SetNewAwardIcon();
            }
            if (GiftWnd.g_Instance != null) {
                // 刷新。
                GiftWnd.g_Instance.ReloadData();
            }
        }

        /// <summary>
        /// 取得登入獎勵物品。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_GetAward(M2C_GetAward recvparam)
        {
            PlayerParams.Rewards.LoadAward(recvparam.Award);
            PlayerParams.Activitys.LoadActivityAward(recvparam.ActivityAward);
            // The invite number is replaced by the packet's value.
            PlayerParams.m_InviteNumber = recvparam.uInviteNumber;

            // 有任何獎勵顯示，隨時可收取
            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.SetNewAwardIcon();
            }
            if (GiftWnd.g_Instance != null) {
                // 刷新。
                GiftWnd.g_Instance.ReloadData();
            }
        }

        /// <summary>
        /// 領取道具。
        /// </summary>
        public void HandleM2C_CollectAward(M2C_CollectAward recvparam)
        {
            // The money from the award is added to the current amount, unlike the handlers that
            // replace it.
            PlayerParams.m_lMoney += recvparam.Money;

            // 換品項基於圖片檔名較好，有index表，直接移除
            PlayerParams.Activitys.m_ActivityAwardList.RemoveAll(
                d => recvparam.AwardID.Contains(d.UniqID));

            // 顯示獎勵到玩家金錢那邊
            MainScreenControll.g_Instance.UpdatePlayer();
            // The awards whose UniqID is in the packet's AwardID list are removed above, then the
            // icon and gift window are refreshed.
            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.SetNewAwardIcon();
            }
            if (GiftWnd.g_Instance != null) {
                GiftWnd.g_Instance.HandleM2C_CollectAward();
            }
            // The collection message is shown in a scroll window.
            CommonAskWnd.CreateCommonScrollWnd(
                _STRING_.GetString(3138),
                recvparam.pMessage, null, null);
        }

        /// <summary>
        /// 常駐活動。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_GetActivity(M2C_GetActivity recvparam)
        {
            // The activity data is loaded into the activity manager.
            PlayerParams.Activitys.LoadActivity(recvparam.activityData);
        }

        /// <summary>
        /// 點數紀錄。
        /// </summary>
        public void HandleM2C_PointRecord(M2C_PointRecord recvparam)
        {
            // The point records are loaded into the point manager.
            PlayerParams.m_PointManager.Load(recvparam.point_records);
        }

        /// <summary>
        /// 告知玩家被鎖。
        /// </summary>
        public void HandleM2C_AccountLock(M2C_AccountLock recvparam)
        {
            // 對外顯示結果並紀錄至預設本機資料 (解除的狀態Account為一個通用帳號)
            if (recvparam.cLockType == 3) {
                // Only lock type 3 saves pResult under "Account" in PlayerPrefs; every lock
                // updates g_pAccount.
                UnityEngine.PlayerPrefs.SetString("Account", recvparam.pResult);
            }
            GameMainObject.g_pAccount = recvparam.pResult;
            // The lock notice has an empty title.
            CommonAskWnd.CreateCommonAskWnd(
                    string.Empty,
                    _STRING_.GetString(754),
                    null,
                    null,
                    "CalraRio/Common/CommonAskWnd"
                );
        }

        /// <summary>
        /// 請求公會建立、修改的結果傳回(By ID)。
        /// </summary>
        public void HandleM2C_GuildCreate(M2C_GuildCreate recvparam)
        {
            // 如果有UI
            if (null != GuildListWnd.g_Instance) {
                // The created guild is stored only while the list window is open; otherwise the
                // packet is ignored.
                GuildManager.GuildSetup(recvparam.Guild);
                // The member request uses the ID that GuildSetup just stored.
                NetworkTask.PostPacket(new C2M_GuildMemberGet() { lGuildID = GuildManager.m_lGuildID });
                GuildListWnd.g_NowState = GuildListWnd.STATE.MAIN_MEMBER;
            }
        }

        /// <summary>
        /// 緩衝狀態更新。
        /// </summary>
        public void HandleM2C_UpdateBuffs(M2C_UpdateBuffs recvparam)
        {
            // Buffs are received before the buff area and stage window show them.
            PlayerParams.Buffs.Receive(recvparam);

            if (DisplayBuffArea.g_Instance != null) {
                DisplayBuffArea.g_Instance.ShowBuffBox(recvparam);
            }

            // as a tip for stageWnd
            if (StageWnd.Instance != null) {
                StageWnd.Instance.HandleM2C_UpdateBuffs(recvparam);
            }
        }

        /// <summary>
        /// 移除掉緩衝。
        /// </summary>
        public void HandleM2C_RemoveBuff(M2C_RemoveBuff recvparam)
        {
            // The removal is received before the stage window handles it.
            PlayerParams.Buffs.Receive(recvparam);

            // as a tip for stageWnd
            if (StageWnd.Instance != null) {
                StageWnd.Instance.HandleM2C_RemoveBuff(recvparam);
            }
        }

        /// <summary>
        /// 招式冷卻時間。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_MagicCoolDown(M2C_MagicCoolDown recvparam)
        {
            // The cooldown is applied through the magic manager.
            PlayerParams.Magics.Receive(recvparam);
        }

        /// <summary>
        /// 施放公會技能。
        /// </summary>
        public void HandleM2C_CastTargetGuild(M2C_CastTargetGuild recvparam)
        {
            // The cast is received, then an open skill detail window is refreshed.
            PlayerParams.Magics.Receive(recvparam);

            if (GuildSkillDetail.g_Instance != null) {
                GuildSkillDetail.g_Instance.UpdateDisplay();
            }
        }

        public void HandleM2C_SkillCoolDownGet(M2C_SkillCoolDownGet recvparam)
        {
            // The skill cooldown list goes to the magic manager.
            PlayerParams.Magics.Receive(recvparam);
        }

        /// <summary>
        /// 送出入会申请通知=>发送道具ID，区分M2C_Items。
        /// </summary>
        public void HandleM2C_GuildApply(M2C_GuildApply recvparam)
        {
            // 這狀態給無公會玩家的申請頁面用做判定
            DB_GUILD_APPLIED_DATA guildApplied;
            // The applied flag is set on the cached guild entry; a guild not in the list is
            // skipped.
            if (GuildManager.m_GuildList.TryGetValue(recvparam.lGuildId, out guildApplied)) {
                guildApplied.isApplied = true;
            }

            // An open guild detail window switches its join button to waiting.
            if (GuildDetailWnd.g_Instance != null) {
                GuildDetailWnd.g_Instance.ButtonJoinAsWaiting();
            }
        }

        /// <summary>
        /// 退出公會。
        /// </summary>
        public void HandleM2C_GuildQuit(M2C_GuildQuit recvparam)
        {
            // The guild is reset first; an open list window then closes with state CREATION_JOIN.
            GuildManager.GuildReset();
            if (null != GuildListWnd.g_Instance) {
                GuildListWnd.g_NowState = GuildListWnd.STATE.CREATION_JOIN;
                GuildListWnd.g_Instance.ClickCloseButton();
            }
        }

        /// <summary>
        /// 同意公會成員入會申請。
        /// </summary>
        public void HandleM2C_GuildApplyAccept(M2C_GuildApplyAccept recvparam)
        {
            // The applicant is removed, then added as a member with Add, which throws if that
            // login ID is already a member.
            Logger.Instance.Debug("mT::M2C_GuildApplyAccept newm.c.id=" + recvparam.NewMember.client.login_id);
            // 移除清單中的申請者的申請
            GuildManager.m_GuildApplicants.Remove(recvparam.NewMember.client.login_id);

            // 加到會員中
            GuildManager.m_GuildMembers.Add(recvparam.NewMember.client.login_id, recvparam.NewMember);

            // The notice uses string 1223 with the new member's name.
            string strMsgx = _STRING_.Format(1223, recvparam.NewMember.client.name);
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1214),
                strMsgx,
                null,
                null,
                "CalraRio/Common/CommonAskWnd"
            );

            // 如果還開著，從會員管理回到公會 - 公會會員
            if (null != GuildListWnd.g_Instance) {
                // An open list window switches to the member view.
                GuildListWnd.g_NowState = GuildListWnd.STATE.MAIN_MEMBER;
                GuildListWnd.g_Instance.UpdateDisplay();
            }

            if (GuildApplyWnd.g_Instance != null) {
                GuildApplyWnd.g_Instance.m_PlayerList.SetPlayerList();
            }
        }

        /// <summary>
        /// 拒絕公會成員入會申請。
        /// </summary>
        public void HandleM2C_GuildApplyDeny(M2C_GuildApplyDeny recvparam)
        {
            Logger.Instance.Debug("mT::M2C_GuildApplyDeny recvparam.app.id=" + recvparam.applicant_id);

            // Result 251 names the applicant in a dialog when known and removes the entry; 254
            // shows a notice and keeps the applicant; any other result removes the applicant
            // silently.
            switch (recvparam.cResult) {
                case 251: // 被退回申請有成功者
                    M2C_GUILDAPPLICANT_DATA dataApplicant;
                    if (GuildManager.m_GuildApplicants.TryGetValue(recvparam.applicant_id, out dataApplicant)) {
                        string strMsgx = _STRING_.Format(1207, dataApplicant.client.name);
                        CommonAskWnd.CreateCommonAskWnd(
                            _STRING_.GetString(1213),
                            strMsgx,
                            null,
                            null,
                            "CalraRio/Common/CommonAskWnd"
                        );
                    }
                    GuildManager.m_GuildApplicants.Remove(recvparam.applicant_id);
                    break;

                case 254: // RESULT_FAIL_REACH_MAX_MEMBER = 254; // 滿人
                    Logger.Instance.Debug(" -- RESULT_FAIL_REACH_MAX_MEMBER ");
                    CommonAskWnd.CreateCommonAskWnd(
                          _STRING_.GetString(1213),
                          _STRING_.GetString(1221),
                          null,
                          null,
                          "CalraRio/Common/CommonAskWnd");
                    break;

                default: // 拒絕申請者
                    GuildManager.m_GuildApplicants.Remove(recvparam.applicant_id);
                    break;
            }

            // 檢查是否有玩家等待入會申請
            if (DataGuildBtnApplicants.HaveObjects()) {
                // The applicant button count is updated when button objects exist.
                DataGuildBtnApplicants.SetCount();
            }

            // 如果還開著，從會員管理清除申請者
            if (GuildApplyWnd.g_Instance != null) {
                GuildApplyWnd.g_Instance.m_PlayerList.SetPlayerList();
            }
        }

        /// <summary>
        /// 接收會長.
        /// </summary>
        public void HandleM2C_GuildMasterChange(M2C_GuildMasterChange recvparam)
        {
            // Update Toppanel GuildMember display list is done in GuildListWnd;
            if (GuildListWnd.g_Instance != null) {
                // The list window reloads its data before either dialog appears.
                GuildListWnd.g_Instance.InitData();
            }

            // Local Guild Master Attributes (must later than (GroupListWnd.g_Instance != null) code above!!)
            if (PlayerParams.Instance.LoginID == recvparam.member_id) {
                // The dialog text depends on whether the new master's ID is the player's own login
                // ID.
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), 
                                                _STRING_.GetString(5113),
                                                null,
                                                null,
                                                "CalraRio/Common/CommonAskWnd");
            } else {
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017),
                                                _STRING_.GetString(5112),
                                                null,
                                                null,
                                                "CalraRio/Common/CommonAskWnd");
            }
        }

        /// <summary>
        /// friend list。
        /// </summary>
        public void HandleM2C_RequestFriend(M2C_RequestFriend recvparam)
        {
            // The friend list is loaded first, then windows and follow-up requests.
            Logger.Instance.Notice(" M2C_RequestFriend ");

            PlayerParams.Friends.LoadFriend(recvparam);

            // UIfunction
            if (FriendListWnd.g_Instance != null) {
                // The tracking tabs redraw the list; the others tab redraws the blacklist only
                // when it is in blacklist mode.
                if (FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.TRACK ||
                    FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.TRACKER) {
                    FriendListWnd.g_Instance.SetData();
                }
                else if (FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.OTHERS &&
                    FriendListWnd.g_Instance.isBlackList) {
                    FriendListWnd.g_Instance.SetBlackListData();
                }
            }
            // 最早需要聊天阿...
            if (PlayerParams.Chats.m_PrivateChatRecord == null) {
                // All private chat is requested only while the private record list is null;
                // HandleM2C_UpdatePrivateChat creates it.
                var packet = new C2M_RequestAllPrivateChat();
                NetworkTask.PostPacket(packet);
            }

            MainChat mc = MainChat.g_Instance;
            // The message log is requested only while main chat has not loaded its initial
            // messages; HandleM2C_RequestMessageLog applies it under the same check.
            if (mc && !mc.InitialMessage) {
                NetworkTask.PostPacket(new C2M_RequestMessageLog());
            }
        }

        /// <summary>
        /// 追蹤狀態。
        /// </summary>
        public void HandleM2C_TrackFriend(M2C_TrackFriend recvparam)
        {
            // The result byte is cast to the packet's RESULT enum.
            Logger.Instance.Notice("M2C_TrackFriend");
            FriendManager fm = PlayerParams.Friends;
            switch ((M2C_TrackFriend.RESULT)recvparam.cResult) {
                // A tracker update adds the friend to the tracked IDs; no window is refreshed.
                case M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TRAKCER:
                    fm.Update(recvparam.Friend, false);
                    fm.TrackFriendIDs.Add(recvparam.Friend.login_id);
                    break;
                // A target update adds the friend to the target IDs and refreshes the tracking
                // tabs and the search window.
                case M2C_TrackFriend.RESULT.SUCCESS_UPDATE_TARGET:
                    fm.Update(recvparam.Friend, false);
                    fm.TargetFriendIDs.Add(recvparam.Friend.login_id);
                    if (FriendListWnd.g_Instance != null) {
                        if (FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.TRACK ||
                            FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.TRACKER) {
                            FriendListWnd.g_Instance.SetData();
                        }
                    }

                    // UI search friend function
                    if (FriendSearchWnd.g_Instance != null) {
                        FriendSearchWnd.g_Instance.QuickUpdate();
                    }
                    break;

                // Each failure shows its own fixed message.
                case M2C_TrackFriend.RESULT.FAIL_ALREADY_TRACKED:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4471),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_TrackFriend.RESULT.FAIL_IN_YOUR_BLACKLIST:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4470),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_TrackFriend.RESULT.FAIL_TARGET_SELF:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4469),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_TrackFriend.RESULT.FAIL_MAX_TRACKER:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4487),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_TrackFriend.RESULT.FAIL_MAX_TARGET:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4492),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_TrackFriend.RESULT.DATA_ERROR:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(264),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;

                // An unknown result is shown with its number.
                default:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    "Missing Result Type:" + recvparam.cResult,
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
            }
        }

        /// <summary>
        /// 黑名單狀態。
        /// </summary>
        public void HandleM2C_AddBlackList(M2C_AddBlackList recvparam)
        {
            // The result byte is cast to the packet's RESULT enum.
            Logger.Instance.Notice("M2C_AddBlackList");
            FriendManager friendMgr = PlayerParams.Friends;
            switch ((M2C_AddBlackList.RESULT)recvparam.cResult) {
                // Success moves the friend from the target IDs to the blacklist IDs.
                case M2C_AddBlackList.RESULT.SUCCESS:
                    friendMgr.Update(recvparam.Friend, false);
                    friendMgr.TargetFriendIDs.Remove(recvparam.Friend.login_id);
                    friendMgr.BlackListIDs.Add(recvparam.Friend.login_id);
                    if (FriendListWnd.g_Instance != null) {
                        if (FriendListWnd.g_TypeNow == FriendListWnd.LISTTYPE.OTHERS) {
                            FriendListWnd.g_Instance.SetData();
                        }
                    }

                    // See Black list wnd
                    if (BlackListSearchWnd.g_Instance != null) {
                        BlackListSearchWnd.g_Instance.QuickUpdate();
                    }
                    break;

                case M2C_AddBlackList.RESULT.FAIL_IN_YOUR_BLACKLIST:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4490),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_AddBlackList.RESULT.FAIL_TARGET_SELF:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4487),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_AddBlackList.RESULT.FAIL_MAX_BLACKLIST:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(4492),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
                case M2C_AddBlackList.RESULT.DATA_ERROR:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(264),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;

                // An unknown result is shown with its number.
                default:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    "Missing Result Type:" + recvparam.cResult,
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
            }
        }

        /// <summary>
        /// stop tracker...
        /// </summary>
        public void HandleM2C_StopTrackFriend(M2C_StopTrackFriend recvparam)
        {
            // The result byte selects which ID sets lose the friend.
            Logger.Instance.Notice("M2C_StopTrackFriend");

            FriendManager friendMgr = PlayerParams.Friends;
            FriendListWnd friendListWnd = FriendListWnd.g_Instance;

            switch ((M2C_StopTrackFriend.RESULT)recvparam.cResult) {
                // A target result removes the friend from tracked and target IDs.
                case M2C_StopTrackFriend.RESULT.SUCCESS_UPDATE_TARGET: // 目前是目標，直接得集訊息
                    friendMgr.TrackFriendIDs.Remove(recvparam.Friend.login_id);
                    friendMgr.TargetFriendIDs.Remove(recvparam.Friend.login_id);
                    if (friendListWnd != null) {
                        friendListWnd.RefreshFriendListWnd();
                    }
                    break;

                // Tracker and blacklist results also remove the friend from the blacklist IDs.
                case M2C_StopTrackFriend.RESULT.SUCCESS_UPDATE_TRAKCER:
                case M2C_StopTrackFriend.RESULT.SUCCESS_ADD_BLACKLIST:
                    friendMgr.TrackFriendIDs.Remove(recvparam.Friend.login_id);
                    friendMgr.TargetFriendIDs.Remove(recvparam.Friend.login_id);
                    friendMgr.BlackListIDs.Remove(recvparam.Friend.login_id);
                    if (friendListWnd != null) {
                        friendListWnd.RefreshFriendListWnd();
                    }
                    break;

                // A data error shows string 264; unknown results show their number.
                case M2C_StopTrackFriend.RESULT.DATA_ERROR:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    _STRING_.GetString(264),
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;

                default:
                    CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011),
                                                    "Missing Result Type:" + recvparam.cResult,
                                                    null,
                                                    null,
                                                    "CalraRio/Common/CommonAskWnd");
                    break;
            }
        }

        /// <summary>
        /// 鎖住角色成功。
        /// </summary>
        public void HandleM2C_LockFriend(M2C_LockFriend recvparam)
        {
        }

        /// <summary>
        /// 領獎成功。
        /// </summary>
        public void HandleM2C_ReceiveReward(M2C_ReceiveReward recvparam)
        {
            // Money is replaced by the packet's value.
            PlayerParams.m_lMoney = recvparam.lMoney;

            // 刷新個人資訊
            if (MainScreenControll.g_Instance != null) {
                MainScreenControll.g_Instance.UpdatePlayer();
            }
        }

        /// <summary>
        /// 獎勵查詢。
        /// </summary>
        public void HandleM2C_AwardRecord(M2C_AwardReocrd recvparam)
        {
            // The award records are loaded and then the award icon is refreshed.
            PlayerParams.Rewards.LoadAwardRecord(recvparam.AwardRecords);
            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.SetNewAwardIcon();
            }
        }

        /// <summary>
        /// 世界BOSS資訊更新。
        /// </summary>
        /// <param name="recvparam"></param>
        public void HandleM2C_UpdateWorldBoss(M2C_UpdateWorldBoss recvparam)
        {
            // The world boss data replaces the stored data.
            PlayerParams.m_WorldBoss = recvparam.WorldBoss;
        }

        /// <summary>
        /// 取得世界BOSS排行榜。
        /// </summary>
        public void HandleM2C_GetWorldBossRank(M2C_GetWorldBossRank recvparam)
        {
            // The world boss ranking is stored through PlayerParams.
            PlayerParams.SetWorldBossRank(recvparam.WorldBosses);
        }

        /// <summary>
        /// 取得世界BOSS排名獎勵。
        /// </summary>
        public void HandleM2C_GetWorldBossAward(M2C_GetWorldBossAward recvparam)
        {
            // The boss data is replaced, while money and free points are added to.
            PlayerParams.m_WorldBoss = recvparam.WorldBoss;
            PlayerParams.m_lMoney += recvparam.Money;
            PlayerParams.m_PointManager.AddFreePoints(recvparam.FreePoint);
            // Award items are received before the main screen redraw, which is done without a null
            // check.
            PlayerParams.Items.Receive(recvparam);
        
            // 刷新個人資訊
            MainScreenControll.g_Instance.UpdatePlayer();

            // 排行提示 獎勵圖樣替換
            if (AttribWnd.g_Instance != null) {
                AttribWnd.g_Instance.SetNewAwardIcon();
            }
        }

        /// <summary>
        /// 取得別人的角色封面。
        /// </summary>
        public void HandleM2C_RequestCharacterCover(M2C_RequestCharacterCover recvparam)
        {
            // Save image to local
            // ----------------------------------------------------
            CharacterCoverCapture.SaveCharacterCover(
                recvparam.CoverData.PlayerID,
                recvparam.CoverData.RawImage
            );

            // Try assign image
            if (RankingList.g_Instance != null) {
                // The cover image is saved locally first, so the ranking window reloads the new
                // cover for that player.
                RankingList.g_Instance.ReflashPlayerCover(
                    recvparam.CoverData.PlayerID);
            }
        }

        /// <summary>
        /// The shop data goes to an open point purchase window only.
        /// </summary>
        public void HandleM2C_RequestIabShopData(M2C_RequestIabShopData recvparam)
        {
            if (BuyPointWnd.g_Instance) {
                BuyPointWnd.g_Instance.Handle(recvparam);
            }
        }

        /// <summary>
        /// Shows a notice with the quest's name from the quest table.
        /// </summary>
        public void HandleM2C_QuestFinishByParners(M2C_QuestFinishByParners recvparam)
        {
            string strMsgx = _STRING_.Format(4775, new object[] {
                _GAME_SETTING_<uint, _QUEST_>.GetData(recvparam.questID).pName
            });
            CommonAskWnd.CreateCommonAskWnd(
                _STRING_.GetString(1017),
                strMsgx,
                null,
                null,
                "CalraRio/Common/CommonAskWnd"
            );
        }

        /// <summary>
        /// 主頻道玩家聊天紀錄。
        /// </summary>
        public void HandleM2C_RequestMessageLog(M2C_RequestMessageLog recvparam)
        {
            // World and region logs are loaded only before main chat has its initial messages.
            MainChat mc = MainChat.g_Instance;
            if (mc && !mc.InitialMessage) {
                mc.LoadWorldAndRegionLog(recvparam.WorldMessageLog, CHAT.TYPE.WORLD);
                mc.LoadWorldAndRegionLog(recvparam.RegionMessageLog, CHAT.TYPE.REGION);
                mc.UpdateDisplay();
                // The chat log table is marked for repositioning after loading.
                mc.m_TableChatLog.repositionNow = true;
            }
        }

        /// <summary>
        /// 過載當物品更新。
        /// </summary>
        public void HandleM2C_UpdateEquipSkillReplace(M2C_UpdateEquipSkillReplace recvparam)
        {
            // Applies a skill replacement: it stores the item IDs, refreshes windows, then shows a
            // two-line result naming both skills.
            PlayerParams playerParam = PlayerParams.Instance;
            DB_EQUIP_SKILL_REPLACE_DATA eqSkillReplaceData = playerParam.EquipManager.EquipSkillReplaceData;
            // The item IDs replace those in the equip manager's data.
            eqSkillReplaceData.ItemIds = recvparam.Data.ItemIds;

            // The skill window is refreshed and any magic info window is destroyed before the
            // lookups below.
            if (SkillWnd.g_Instance != null) SkillWnd.g_Instance.UpdateEquipSkillReplace();
            if (MagicInfo.g_Instance)
                UnityEngine.Object.Destroy(MagicInfo.g_Instance.gameObject);

            // Readability
            uint originalGroupId = recvparam.OriginalMagicGroup;
            // If either skill group has no skill, a warning is logged and no result is shown,
            // though the data and windows above are already updated.
            _MAGIC_ originalMagic = playerParam.GetGroupMagic(originalGroupId);
            if (originalMagic == null) {
                UnityEngine.Debug.LogWarningFormat(
                    "Get group#{0} magic is null", originalGroupId);
                return;
            }

            uint targetGroupId = recvparam.TargetMagicGroup;
            _MAGIC_ targetMagic = playerParam.GetGroupMagic(targetGroupId);
            if (targetMagic == null) {
                UnityEngine.Debug.LogWarningFormat(
                    "Get group#{0} magic is null", targetGroupId);
                return;
            }

            // 顯示過載結果
            string overloadMessage =
                string.Format("{0} {1}", _STRING_.GetString(4362), originalMagic.pName);
            // Example: skills A and B give "X A" and "Y B" on two lines, where X and Y are strings
            // 4362 and 4363.
            overloadMessage +=
                string.Format("\n{0} {1}", _STRING_.GetString(4363), targetMagic.pName);
            // The message is shown as an alert titled with string 4361.
            CommonAskWnd.Alert(
                    overloadMessage,
                    _STRING_.GetString(4361)
                    );
        }        
        #endregion

    }
}
