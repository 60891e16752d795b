/*
 * Keeps the client's copy of the local player's state, filled from server protocols and read by
 * the shared game logic through ICharacter. Reset replaces the static Instance with a new object
 * whose constructor builds the managers, handing items to equipment and equipment to jobs.
 * LoadSelfData fills every part from the login snapshot and raises SelfDataReady last; later
 * handlers overwrite single parts such as HP, flags, mail or ranks. Server time is a static offset
 * from the local clock, so it outlives Reset. The equipment helpers compare bag items against worn
 * ones by battle power.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Data
{
    /// <summary>
    /// The state of the player this client plays, as the servers send it; the shared game logic runs on it (ICharacter).
    /// </summary>
    public class PlayerParams : ICharacter
    {
        /// <summary>
        /// Reset swaps in a new object rather than clearing this one, so code that kept a reference
        /// to an earlier Instance goes on seeing the earlier player.
        /// </summary>
        public static PlayerParams Instance { get; private set; }

        /// <summary>
        /// A new, empty player (at start and at each return to the title).
        /// </summary>
        public static void Reset()
        {
            // Nothing is carried over: every manager, list and flag of the previous player is
            // dropped with the old object.
            Instance = new PlayerParams();
        }

        /// <summary>
        /// Static, so a Reset keeps the clock difference learned from the servers.
        /// </summary>
        private static TimeSpan g_ServerTimeOffset;

        /// <summary>
        /// The servers' clock: set from their time, then runs with this machine's clock.
        /// </summary>
        public static DateTime ServerTime
        {
            // Example: set to 12:00:10 while the local clock reads 12:00:00 gives an offset of +10
            // s, so a local 12:05:00 later reads as 12:05:10.
            get { return DateTime.Now + g_ServerTimeOffset; }
            // The offset is taken against the local clock at the moment of the set; moving the
            // local clock afterwards moves ServerTime by the same amount.
            set { g_ServerTimeOffset = value - DateTime.Now; }
        }

        public long m_lLoginID;
        public uint AccServerID;
        public uint MapServerID;
        /// <summary>
        /// These strings start empty rather than null, so reads before LoadSelfData get "".
        /// </summary>
        public string m_pName = string.Empty;
        public string m_pMessage = string.Empty;
        public string m_pInviteId = string.Empty;
        public byte m_cPlayerIcon;
        public byte m_cAlign;
        public long m_lMoney;
        /// <summary>
        /// HP and MP are absolute values; ToClientData turns them into percentages of the attribute
        /// maxima.
        /// </summary>
        public int m_HP;
        public int m_MP;
        public int m_OCP;
        public byte m_TalkToNPC;
        public uint m_InviteNumber;
        public long m_lgovernment;
        public long m_StageStartTime;
        /// <summary>
        /// Set to true only at the end of LoadSelfData and never reset here; a fresh instance from
        /// Reset starts false.
        /// </summary>
        public bool SelfDataReady;

        /// <summary>
        /// Null means no group, which GroupID reports as 0.
        /// </summary>
        public DB_GROUP_DATA m_Group;
        public M2C_PetAttrib m_PetAttrib;
        public M2C_Outlook LastOutlook;
        public DB_WORLDBOSS_DATA m_WorldBoss = new DB_WORLDBOSS_DATA();
        /// <summary>
        /// Starts as an empty array so readers can iterate before SetWorldBossRank stores the
        /// servers' ranks.
        /// </summary>
        public DB_WORLDBOSS_DATA[] m_WorldBossRanks = new DB_WORLDBOSS_DATA[0];
        /// <summary>
        /// Keyed by the record's uGroup in sorted order; a second record for the same group
        /// replaces the first.
        /// </summary>
        public readonly IDictionary<uint, DB_MOB_RECORD> m_MobRecord = new SortedList<uint, DB_MOB_RECORD>();
        public readonly HashSet<uint> m_StageVisited = new HashSet<uint>();
        /// <summary>
        /// Keyed by mail UniqID, so the same mail sent twice is stored once.
        /// </summary>
        public readonly IDictionary<long, DB_MAIL_DATA> m_Mails = new SortedList<long, DB_MAIL_DATA>();

        /// <summary>
        /// News of the servers by id; the marquee lines apart.
        /// </summary>
        public readonly SortedList<long, DB_GOVERNMENT_DATA> m_GovernmentList = new SortedList<long, DB_GOVERNMENT_DATA>();
        public readonly List<DB_GOVERNMENT_DATA> m_MarqueeList = new List<DB_GOVERNMENT_DATA>();
        /// <summary>
        /// Rebuilt as a whole by LoadGachaListFromGovernment; its keys are positions 0..n-1, not
        /// news ids.
        /// </summary>
        public SortedList<int, DB_GOVERNMENT_DATA> m_GachaList = new SortedList<int, DB_GOVERNMENT_DATA>();

        /// <summary>
        /// The player this one warps to (CharacterStageEx.SetWarpTo), his stage and his quest.
        /// </summary>
        public long WarpToWho;
        /// <summary>
        /// All three warp fields are cleared together by CharacterStageEx.ResetWarpParam, which
        /// GetSendProtocol calls once the request is filled.
        /// </summary>
        public uint WarpToWhere;
        public uint WarpToQuest;

        public readonly ItemManager Items;
        public readonly EquipManager EquipManager;
        public readonly JobManager Jobs;
        public readonly MagicManager Magics;
        public readonly BuffManager Buffs;
        public readonly QuestManager QuestManager;
        public readonly FeatManager FeatManager;
        public readonly FriendManager Friends;
        public readonly GuildManager Guilds;
        public readonly ChatManager Chats;
        public readonly ActivityManager Activitys;
        public readonly RewardManager Rewards;
        public readonly PoolDrawManager PoolDraws;
        public readonly PointManager m_PointManager;

        public PlayerParams()
        {
            Items = new ItemManager();
            // Built after Items because the equipment manager takes the item manager, and Jobs in
            // turn takes the equipment manager.
            EquipManager = new EquipManager(Items);
            Jobs = new JobManager(EquipManager);
            Magics = new MagicManager();
            // These managers receive this before Attribute is assigned at the end of the
            // constructor, so during their construction Attribute is still null.
            Buffs = new BuffManager(this);
            QuestManager = new QuestManager(this);
            FeatManager = new FeatManager(this);
            Friends = new FriendManager();
            Guilds = new GuildManager(this);
            Chats = new ChatManager(this);
            Activitys = new ActivityManager();
            Rewards = new RewardManager();
            PoolDraws = new PoolDrawManager();
            m_PointManager = new PointManager();
            // An empty attribute set exists from the start, so ToClientData and others can index
            // it before the first HandleM2C_UpdateState replaces it.
            Attribute = new _ATTRIB_();
        }

        #region ICharacter

        public byte Align { get { return m_cAlign; } }

        public long LoginID { get { return m_lLoginID; } }

        public uint StageID { get; set; }

        /// <summary>
        /// 0 when the player is in no group.
        /// </summary>
        public long GroupID { get { return m_Group == null ? 0 : m_Group.group_id; } }

        public long GuildID { get { return Guilds.GuildID; } }

        public _ATTRIB_ Attribute { get; private set; }

        public CharacterFlag CharacterFlag { get; set; }

        EquipManager ICharacter.EquipManager { get { return EquipManager; } }

        public ItemManagerBase ItemsBase { get { return Items; } }

        public MagicManagerBase MagicsBase { get { return Magics; } }

        public JobManagerBase JobsBase { get { return Jobs; } }

        public FriendManagerBase FriendsBase { get { return Friends; } }

        public QuestManagerBase QuestBase { get { return QuestManager; } }

        public DB_GUILD_DATA GetGuildQuickRef()
        {
            return Guilds.GetGuildQuickRef();
        }

        /// <summary>
        /// Returns the live set itself, so changes made through it change m_StageVisited.
        /// </summary>
        public HashSet<uint> StageVisited { get { return m_StageVisited; } }

        #endregion

        #region Server data

        /// <summary>
        /// The player's whole state at map login.
        /// </summary>
        public void LoadSelfData(M2C_SelfData data)
        {
            m_lLoginID = data.login_id;
            m_pName = data.pName;
            CharacterFlag = (CharacterFlag)data.uFlag;
            m_cAlign = data.cAlign;
            m_pMessage = data.pMessage;
            m_lgovernment = data.lgovernment;
            m_pInviteId = data.pInviteId;
            m_InviteNumber = data.InviteNumber;
            m_cPlayerIcon = data.cPlayerIcon;
            m_WorldBoss = data.WorldBoss;
            // The wallet, money and mail come first; LoadMail empties the old mailbox before
            // adding.
            m_PointManager.PointsSet(data.wallets);
            LoadResources(data.ResourcesData);
            LoadMail(data.MailData);

            // Items are loaded before equipment sets and jobs, following the order in which the
            // constructor wired them together.
            Items.LoadItem(data.Items);
            Items.LoadShopRecord(data.ShopRecord);
            EquipManager.LoadEquipSetList(data.EqpsetList);
            EquipManager.EquipSkillReplaceData.ItemIds = data.EquipSkillReplace.ItemIds;
            Jobs.LoadData(true, data.JobList);
            // The current job type is set after the job list is loaded.
            Jobs.CurrentType = data.uJob;
            Magics.LoadMagicUpgrades(data.MagicUpgrades);
            Buffs.Load(data.Buffs);
            Friends.m_FriendLimitEx = data.FriendLimitEx;
            Friends.LoadFriend(data.FriendList);
            Friends.LoadCheckFriendList(data.CheckCFriendList);
            Activitys.LoadActivityLogData(data.ActivityLogData);
            Rewards.LoadAwardRecord(data.Awards);
            // The quest leaf loads before the quests and the choice of the main quest.
            QuestManager.QuestLeafLoad(data.questLeaf);
            QuestManager.LoadQuestsAndSetMainQuest(data.Quests);

            // Cleared before the union, so a second LoadSelfData replaces the visited stages
            // instead of adding to them.
            m_StageVisited.Clear();
            m_StageVisited.UnionWith(data.StageVisited);
            m_MobRecord.Clear();
            // Records with the same uGroup keep the last one in the array.
            foreach (DB_MOB_RECORD record in data.MobRecord)
                m_MobRecord[record.uGroup] = record;

            // Raised only after every step above; if one of them throws, the flag keeps its
            // earlier value.
            SelfDataReady = true;
        }

        public void LoadResources(M2C_Resources resources)
        {
            m_lMoney = resources.money;
        }

        public void LoadMail(DB_MAIL_DATA[] mails)
        {
            // Replaces the mailbox, while AddMail alone merges and overwrites mails with a known
            // UniqID.
            m_Mails.Clear();
            AddMail(mails);
        }

        public void AddMail(DB_MAIL_DATA[] mails)
        {
            foreach (DB_MAIL_DATA mail in mails)
                m_Mails[mail.UniqID] = mail;
        }

        public void HandleM2C_UpdateState(M2C_UpdateState state)
        {
            m_HP = state.HP;
            m_MP = state.MP;
            m_OCP = state.OCP;
            // The whole attribute set is replaced by the one ToSetting gives, not merged field by
            // field.
            Attribute = state.AttribData.ToSetting();
        }

        public void HandleM2C_ModifyCharacterFlag(M2C_ModifyCharacterFlag protocol)
        {
            CharacterFlag = (CharacterFlag)protocol.flag;
        }

        public void SetWorldBossRank(DB_WORLDBOSS_DATA[] ranks)
        {
            m_WorldBossRanks = ranks;
        }

        /// <summary>
        /// The gacha news among the servers' news, in the order of their ids.
        /// </summary>
        public void LoadGachaListFromGovernment()
        {
            // A new list each time, so references to an earlier m_GachaList keep the old contents.
            m_GachaList = new SortedList<int, DB_GOVERNMENT_DATA>();
            foreach (DB_GOVERNMENT_DATA gov in m_GovernmentList.Values)
            {
                if (gov.IsGacha)
                    m_GachaList.Add(m_GachaList.Count, gov);
            }
        }

        /// <summary>
        /// Hours the news pop-up stays hidden once the player hides it.
        /// </summary>
        public int GetNewsPopExpiredHours()
        {
            // A fixed 24 hours.
            return 24;
        }

        #endregion

        /// <summary>
        /// Fills the request to join the quest of the player warped to, and forgets the warp.
        /// </summary>
        public C2M_AddQuestByPlayer GetSendProtocol(C2M_AddQuestByPlayer protocol)
        {
            // The warp fields are read before ResetWarpParam clears them; reversing these steps
            // would send zeros.
            protocol.loginId = WarpToWho;
            protocol.questId = WarpToQuest;
            CharacterStageEx.ResetWarpParam(this);
            return protocol;
        }

        /// <summary>
        /// This player as others see him in a party.
        /// </summary>
        public DB_CLIENT_DATA ToClientData()
        {
            // May be null, which gives uNowQuestID 0.
            var quest = QuestManager.CurrentMainQuest;
            return new DB_CLIENT_DATA
            {
                login_id = m_lLoginID,
                invite_id = m_pInviteId,
                name = m_pName,
                MapServerID = MapServerID,
                stage = StageID,
                group_id = GroupID,
                hp_rate = Attribute[_ATTRIB_.Index.MAX_HP] > 0 ? m_HP * 100 / Attribute[_ATTRIB_.Index.MAX_HP] : 0,
                mp_rate = Attribute[_ATTRIB_.Index.MAX_MP] > 0 ? m_MP * 100 / Attribute[_ATTRIB_.Index.MAX_MP] : 0,
                cPlayerIcon = m_cPlayerIcon,
                LastLoginTime = ServerTime,
                CurrentJobType = Jobs.CurrentType,
                CurrentJobLevel = Jobs.CurrentJobLevel,
                BattleStrength = Attribute.Power,
                guildId = GuildID,
                uNowQuestID = quest == null ? 0 : quest.questId,
            };
        }

        public _MAGIC_ GetGroupMagic(uint group)
        {
            return Magics.GetCurrentMagicLevelSetting(group);
        }

        public long SumShopDiscountsPrice(_SHOP_ shop, uint count = 1)
        {
            // Discounts are judged at the current server time.
            return CharacterShopEx.SumShopDiscountsPrice(this, ServerTime, shop, count);
        }

        /// <summary>
        /// Purchases go through the Link billing service.
        /// </summary>
        public bool IsEnableIAB()
        {
            return SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink;
        }

        /// <summary>
        /// The serial (coupon) input of the settings window has no function in this client.
        /// </summary>
        public bool IsEnableCoupon()
        {
            return false;
        }

        #region Equipment

        public bool IsEquipped(DB_ITEM_DATA item)
        {
            return EquipManager.IsEquipped(item);
        }

        /// <summary>
        /// Whether an equipment set holds the item: the set eqpsetID, or any set when 0.
        /// </summary>
        public bool IsInEqpset(DB_ITEM_DATA item, byte eqpsetID = 0)
        {
            // Example: eqpsetID 2 checks only set 2, while the default 0 checks every set.
            return eqpsetID == 0 ? EquipManager.IsContain(item) : EquipManager.IsContainIn(item, eqpsetID);
        }

        /// <summary>
        /// The battle power the player would have wearing the set (its switch set).
        /// </summary>
        public int SimulationEquipSetBattlePower(DB_EQPSET_DATA set, byte switchSet)
        {
            _JOB_ job = Jobs.CurrentJobSetting;
            // Without a current job setting there is no power to compute, so 0.
            if (job == null)
                return 0;
            _ATTRIB_ equip = EquipManager.CollectEquipSetAttributes(true, set, switchSet);
            // Job level, job and equipment attributes go in; only the Power of the result is
            // returned.
            return CharacterBase.CalcPlayerCapability(Jobs.CurrentJobLevel, job, null, equip).Power;
        }

        /// <summary>
        /// The slots HasAnyRecommendEquip checks, in this order.
        /// </summary>
        private static readonly EquipSlot[] RecommendSlots = new EquipSlot[]
        {
            EquipSlot.WEAPON, EquipSlot.SHIELD, EquipSlot.ARMOR, EquipSlot.HEAD, EquipSlot.BOOTS,
            EquipSlot.BACK, EquipSlot.DECORATION, EquipSlot.RING, EquipSlot.FACE, EquipSlot.SUIT,
        };

        private bool FitsSlot(_ITEM_ item, EquipSlot slot, _JOB_ job)
        {
            switch (slot)
            {
                // Weapons and shields must also suit the job; the other slots match by item type
                // alone, and any other slot matches nothing.
                case EquipSlot.WEAPON: return item.IsWeapon() && item.CanEquip(job);
                case EquipSlot.SHIELD: return item.type == ItemType.Shield && item.CanEquip(job);
                case EquipSlot.ARMOR: return item.type == ItemType.Armor;
                case EquipSlot.HEAD: return item.type == ItemType.Head;
                case EquipSlot.BOOTS: return item.type == ItemType.Boots;
                case EquipSlot.BACK: return item.type == ItemType.Back;
                case EquipSlot.DECORATION: return item.type == ItemType.Decoration;
                case EquipSlot.RING: return item.type == ItemType.Ring;
                case EquipSlot.FACE: return item.type == ItemType.Face;
                case EquipSlot.SUIT: return item.type == ItemType.Suit;
            }
            return false;
        }

        /// <summary>
        /// Whether the bag holds an item for the slot that is stronger than the one worn there.
        /// </summary>
        public bool HasMorePowerfulEquip(EquipSlot slot)
        {
            _JOB_ job = Jobs.CurrentJobSetting;
            if (job == null)
                return false;

            DB_ITEM_DATA worn = EquipManager.GetActual(slot);
            // An empty slot counts as power 0, so any fitting bag item with positive power is
            // stronger.
            int wornPower = worn == null || worn.EquipAttr == null ? 0 : worn.EquipAttr.Power;
            // Skips items without item data or equipment attributes, and items already in any
            // equipment set.
            return Items.BagItems.Any(i => i.ItemData != null && i.EquipAttr != null
                && FitsSlot(i.ItemData, slot, job) && !IsInEqpset(i) && i.EquipAttr.Power > wornPower);
        }

        public bool HasAnyRecommendEquip()
        {
            // Any stops at the first slot that has a stronger item.
            return RecommendSlots.Any(HasMorePowerfulEquip);
        }

        #endregion
    }
}
