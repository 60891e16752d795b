/*
 * Stores one player's database record as a single protocol object and converts it to and from two
 * forms, a binary buffer and a comma-separated text line. PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse all walk the same fields in the same order, starting with the
 * base class's members, so any field added, removed or moved must change in all four at the same
 * position. The static Load methods build a fresh instance from either form. The remaining members
 * are read-only helpers: a projection to DB_CLIENT_DATA, a job-level lookup over JobList, and the
 * three IActionLogPlayer properties used for action logging.
 */
using System;
using System.Linq;
using TELRELIN.Game;


namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// DB读数据库只读取 PlayerDBData 协议
    /// </summary>
    public class PlayerDBData : ProtocolBase, IActionLogPlayer
    {
        /// <summary>
        /// Sets the protocol tag, so a pack that includes the ID writes PlayerDBData's tag first.
        /// </summary>
        public PlayerDBData()
        {
            ID = ProtocolID.PlayerDBData;
        }

        /// <summary>
        /// Builds a new record and fills it from a binary buffer through the base class's Unpack.
        /// </summary>
        public static PlayerDBData Load(byte[] d)
        {
            var p = new PlayerDBData();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// Builds a new record and fills it from its text form through the base class's Parse.
        /// </summary>
        public static PlayerDBData Load(string s)
        {
            var p = new PlayerDBData();
            p.Parse(s);
            return p;
        }

        #region ProtocolBase interface

        /// <summary>
        /// Produces the binary form. The ID is written only when packID is true, so the caller must
        /// pass the same flag to DefaultUnpack, or every later field is read at a shifted offset.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();

            if (packID)
            {
                // The ID is widened to an unsigned 32-bit value, which matches the GetU32 read in
                // DefaultUnpack.
                p.PackU32((uint)ID);
            }

            // The packer is passed by ref, so the bytes written by the member packing land in this
            // same buffer.
            PackMembers(ref p);

            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members go first. UnpackMembers, DefaultToString and DefaultParse also handle
            // the base class before their own fields, and these four orders must stay aligned.
            base.PackMembers(ref p);

            p.Pack_int64(login_id);
            p.Pack_sbyte(GMLevel);
            p.Pack_string(pName);
            p.Pack_uint32(uFlag);
            p.Pack_byte(cType);
            p.Pack_byte(cAlign);
            p.Pack_byte(cPlayerIcon);
            p.Pack_int64(lMoney);
            p.Pack_datetime(LoginTime);
            p.Pack_datetime(LogoutTime);
            p.Pack_datetime(SilentTime);
            p.Pack_uint32(uStage);
            p.Pack_byte(cTag);
            p.Pack_byte(cThread);
            p.Pack_byte(cSex);
            p.Pack_uint32(uJob);
            p.Pack_uint32(uItemWeapon);
            p.Pack_uint32(uItemSuit);
            p.Pack_byte(cRankWeapon);
            p.Pack_byte(cRankSuit);
            p.Pack_uint32(uHair);
            p.Pack_uint32(uHairColor);
            p.Pack_byte(VoiceId);
            p.Pack_int64(lActivePet);
            p.Pack_int32(nHP);
            p.Pack_int32(nMP);
            p.Pack_int32(nOCP);

            // Array fields start initialized to empty arrays, so a freshly built record packs
            // without any array being null.
            p.PackArray(uVisitedStages);
            p.PackArray(MagicUpgrades);
            p.PackArray(Buffs);
            p.PackArray(CooldownMagics);
            p.PackArray(CooldownItems);
            p.Pack_string(pMessage);
            p.Pack_string(pIPAddress);
            p.Pack_string(sAccount);
            p.Pack_int64(lgovernmet);
            p.Pack_string(pInviteId);
            p.Pack_int64(lRecognizedFriend);
            p.Pack_uint32(FriendLimitEx);
            p.Pack_uint32(InviteNumber);
            p.Pack_boolean(IsInvite);
            p.PackArray(PointRecords);
            p.PackArray(ActivityLogData);
            p.PackArray(Awards);
            p.PackArray(AwardRecords);
            // These two nested protocols are packed inline at this position, between the award
            // records and UpdateTime.
            p.PackProtocolBase(WorldBoss);
            p.PackProtocolBase(NotifyToken);
            p.Pack_datetime(UpdateTime);
            p.PackArray(MobRecord);
            p.PackArray(JobList);
            p.PackArray(Quests);
            p.PackArray(questLeaf);
            p.PackArray(EqpsetList);
            p.PackArray(ShopRecord);
            p.PackArray(EventVariables);
            p.Pack_byte(cAskScoringGameCount);
            p.Pack_int32(nPhyAtk);
            p.Pack_int32(nPhyDef);
            p.Pack_int32(nMagAtk);
            p.Pack_int32(nMagDef);
            p.Pack_int32(nMaxHP);
            p.Pack_int32(nMaxMP);
            p.Pack_int32(nBatPwr);
            // This is the last field written. Appending a new field here and in the other three
            // methods keeps older fields at their current offsets.
            p.PackArray(nEleAtks);
        }

        /// <summary>
        /// Reads members in the order PackMembers writes them, starting at the beginning of d. The
        /// return value is the unpacker's Index after the last read, which is how far into d the
        /// record reached.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);

            if (unpackID)
            {
                // This read happens only when unpackID is true, mirroring the packID flag on the
                // writing side.
                ID = (ProtocolID)p.GetU32();
            }

            UnpackMembers(ref p);

            return p.Index;
        }

        /// <summary>
        /// Each Get call advances the unpacker's position. Reordering any line here without the
        /// matching change in PackMembers silently assigns bytes to the wrong fields.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            login_id = u.Get_int64();
            GMLevel = u.Get_sbyte();
            pName = u.Get_string();
            uFlag = u.Get_uint32();
            cType = u.Get_byte();
            cAlign = u.Get_byte();
            cPlayerIcon = u.Get_byte();
            lMoney = u.Get_int64();
            LoginTime = u.Get_datetime();
            LogoutTime = u.Get_datetime();
            SilentTime = u.Get_datetime();
            uStage = u.Get_uint32();
            cTag = u.Get_byte();
            cThread = u.Get_byte();
            cSex = u.Get_byte();
            uJob = u.Get_uint32();
            uItemWeapon = u.Get_uint32();
            uItemSuit = u.Get_uint32();
            cRankWeapon = u.Get_byte();
            cRankSuit = u.Get_byte();
            uHair = u.Get_uint32();
            uHairColor = u.Get_uint32();
            VoiceId = u.Get_byte();
            lActivePet = u.Get_int64();
            nHP = u.Get_int32();
            nMP = u.Get_int32();
            nOCP = u.Get_int32();

            // The element types named here must match what PackMembers wrote. For example,
            // CooldownMagics and CooldownItems are both DB_COOLDOWN_DATA and are told apart only
            // by their position.
            uVisitedStages = u.GetArray_uint32();
            MagicUpgrades = u.GetArray_ProtocolBase<DB_MAGIC_UPGRADE_DATA>();
            Buffs = u.GetArray_ProtocolBase<DB_BUFF_DATA>();
            CooldownMagics = u.GetArray_ProtocolBase<DB_COOLDOWN_DATA>();
            CooldownItems = u.GetArray_ProtocolBase<DB_COOLDOWN_DATA>();
            pMessage = u.Get_string();
            pIPAddress = u.Get_string();
            sAccount = u.Get_string();
            lgovernmet = u.Get_int64();
            pInviteId = u.Get_string();
            lRecognizedFriend = u.Get_int64();
            FriendLimitEx = u.Get_uint32();
            InviteNumber = u.Get_uint32();
            IsInvite = u.Get_boolean();
            PointRecords = u.GetArray_ProtocolBase<DB_POINT_RECORD>();
            ActivityLogData = u.GetArray_ProtocolBase<DB_ACTIVITYLOG_DATA>();
            Awards = u.GetArray_ProtocolBase<DB_AWARD_DATA>();
            AwardRecords = u.GetArray_ProtocolBase<DB_AWARD_RECORD>();
            // Nested protocols are read back with their concrete types, replacing the default
            // instances set at declaration.
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>();
            NotifyToken = u.GetProtocolBase<C2A_NotifyToken>();
            UpdateTime = u.Get_datetime();
            MobRecord = u.GetArray_ProtocolBase<DB_MOB_RECORD>();
            JobList = u.GetArray_ProtocolBase<DB_JOB_DATA>();
            Quests = u.GetArray_ProtocolBase<DB_QUEST_DATA>();
            questLeaf = u.GetArray_uint32();
            EqpsetList = u.GetArray_ProtocolBase<DB_EQPSET_DATA>();
            ShopRecord = u.GetArray_ProtocolBase<DB_SHOP_RECORD>();
            EventVariables = u.GetArray_ProtocolBase<DB_EventVariable>();
            cAskScoringGameCount = u.Get_byte();
            nPhyAtk = u.Get_int32();
            nPhyDef = u.Get_int32();
            nMagAtk = u.Get_int32();
            nMagDef = u.Get_int32();
            nMaxHP = u.Get_int32();
            nMaxMP = u.Get_int32();
            nBatPwr = u.Get_int32();
            nEleAtks = u.GetArray_int32();
        }

        /// <summary>
        /// Builds the text form that DefaultParse reads. Integers are written in lowercase hex,
        /// times use yyyy/MM/dd HH:mm:ss, and every field, including the last, is followed by a
        /// comma.
        /// </summary>
        public override string DefaultToString()
        {
            // The builder comes from a shared cache and is handed back through GetStringAndRelease
            // at the end, so it must not be kept after that call.
            var sb = ProtocolStringBuilderCache.Acquire();

            sb.Append(base.DefaultToString());
            // If the base class produced any text, it is wrapped as "{...}," so DefaultParse can
            // split it off at the first "},". When the base text is empty, no braces are written
            // and the player fields start the line.
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // Hex formatting keeps the width of the type: login_id 255 becomes "ff", and GMLevel
            // -1, an sbyte, also becomes "ff".
            sb.AppendFormat("{0:x}", login_id).Append(',');
            sb.AppendFormat("{0:x}", GMLevel).Append(',');
            sb.Append(pName).Append(',');
            sb.AppendFormat("{0:x}", uFlag).Append(',');
            sb.AppendFormat("{0:x}", cType).Append(',');
            sb.AppendFormat("{0:x}", cAlign).Append(',');
            sb.AppendFormat("{0:x}", cPlayerIcon).Append(',');
            sb.AppendFormat("{0:x}", lMoney).Append(',');
            // These times carry no fractional seconds in text, so a round trip through the text
            // form drops milliseconds.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", LoginTime).Append(',');
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", LogoutTime).Append(',');
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", SilentTime).Append(',');
            sb.AppendFormat("{0:x}", uStage).Append(',');
            sb.AppendFormat("{0:x}", cTag).Append(',');
            sb.AppendFormat("{0:x}", cThread).Append(',');
            sb.AppendFormat("{0:x}", cSex).Append(',');
            sb.AppendFormat("{0:x}", uJob).Append(',');
            sb.AppendFormat("{0:x}", uItemWeapon).Append(',');
            sb.AppendFormat("{0:x}", uItemSuit).Append(',');
            sb.AppendFormat("{0:x}", cRankWeapon).Append(',');
            sb.AppendFormat("{0:x}", cRankSuit).Append(',');
            sb.AppendFormat("{0:x}", uHair).Append(',');
            sb.AppendFormat("{0:x}", uHairColor).Append(',');
            sb.AppendFormat("{0:x}", VoiceId).Append(',');
            sb.AppendFormat("{0:x}", lActivePet).Append(',');
            sb.AppendFormat("{0:x}", nHP).Append(',');
            sb.AppendFormat("{0:x}", nMP).Append(',');
            sb.AppendFormat("{0:x}", nOCP).Append(',');

            sb.Append(ProtocolBase.ArrayToString(uVisitedStages)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(MagicUpgrades)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(Buffs)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(CooldownMagics)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(CooldownItems)).Append(',');
            // Strings are appended raw with no escaping, so the parser sees any comma inside
            // pName, pMessage and similar fields as a field separator.
            sb.Append(pMessage).Append(',');
            sb.Append(pIPAddress).Append(',');
            sb.Append(sAccount).Append(',');
            sb.AppendFormat("{0:x}", lgovernmet).Append(',');
            sb.Append(pInviteId).Append(',');
            sb.AppendFormat("{0:x}", lRecognizedFriend).Append(',');
            sb.AppendFormat("{0:x}", FriendLimitEx).Append(',');
            sb.AppendFormat("{0:x}", InviteNumber).Append(',');
            // The bool is written as "1" or "0" rather than as True or False.
            sb.Append(IsInvite?"1,":"0,");
            sb.Append(ProtocolBase.ArrayToString(PointRecords)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(ActivityLogData)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(Awards)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(AwardRecords)).Append(',');
            // Nested protocols are appended through their own ToString, wrapped in braces, which
            // gives "{...}," for each.
            sb.Append('{').Append(WorldBoss).Append("},");
            sb.Append('{').Append(NotifyToken).Append("},");
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", UpdateTime).Append(',');
            sb.Append(ProtocolBase.ArrayToString(MobRecord)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(JobList)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(Quests)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(questLeaf)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(EqpsetList)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(ShopRecord)).Append(',');
            sb.Append(ProtocolBase.ArrayToString(EventVariables)).Append(',');
            sb.AppendFormat("{0:x}", cAskScoringGameCount).Append(',');
            sb.AppendFormat("{0:x}", nPhyAtk).Append(',');
            sb.AppendFormat("{0:x}", nPhyDef).Append(',');
            sb.AppendFormat("{0:x}", nMagAtk).Append(',');
            sb.AppendFormat("{0:x}", nMagDef).Append(',');
            sb.AppendFormat("{0:x}", nMaxHP).Append(',');
            sb.AppendFormat("{0:x}", nMaxMP).Append(',');
            sb.AppendFormat("{0:x}", nBatPwr).Append(',');
            sb.Append(ProtocolBase.ArrayToString(nEleAtks)).Append(',');

            // Returns the finished string and releases the cached builder in one step.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Consumes the text form field by field, advancing p past each parsed value. It returns
        /// false at the first field that fails, leaving the fields already parsed set and the rest
        /// unchanged.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input counts as success and changes no field.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // 由于 '{', '}' 的原因
            if (p[0] == '{')
            {
                // The leading '{' is removed before the base class parses its own part.
                var newValue = p.Substring(1);
                if (base.DefaultParse(ref newValue))
                {
                    // The base part is taken to end at the first "}," after the opening brace.
                    // Ordinal comparison keeps the search independent of culture.
                    var separatorindex = newValue.IndexOf("},", StringComparison.Ordinal);
                    if (separatorindex >= 0)
                    {
                        // The 2 skips both "}" and ",". p advances only when the base parse
                        // succeeds and the separator is found; otherwise it stays as passed in.
                        p = newValue.Substring(separatorindex + 2);
                    }
                }
            }

            // Each helper takes p by ref, reads one field from the front and moves p forward. The
            // order here must match DefaultToString.
            if (!ProtocolBase.ParseLong(ref p, ref login_id)) return false;
            if (!ProtocolBase.ParseSByte(ref p, ref GMLevel)) return false;
            if (!ProtocolBase.ParseString(ref p, ref pName)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uFlag)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cType)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cAlign)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cPlayerIcon)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lMoney)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref LoginTime)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref LogoutTime)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref SilentTime)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uStage)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cTag)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cThread)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cSex)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uJob)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uItemWeapon)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uItemSuit)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cRankWeapon)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cRankSuit)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uHair)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref uHairColor)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref VoiceId)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lActivePet)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nHP)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nMP)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nOCP)) return false;

            // Array fields use out parameters, so each call replaces the array rather than filling
            // the existing one.
            if (!ProtocolBase.ParseArray(ref p, out uVisitedStages)) return false;
            if (!ProtocolBase.ParseArray(ref p, out MagicUpgrades)) return false;
            if (!ProtocolBase.ParseArray(ref p, out Buffs)) return false;
            if (!ProtocolBase.ParseArray(ref p, out CooldownMagics)) return false;
            if (!ProtocolBase.ParseArray(ref p, out CooldownItems)) return false;
            if (!ProtocolBase.ParseString(ref p, ref pMessage)) return false;
            if (!ProtocolBase.ParseString(ref p, ref pIPAddress)) return false;
            if (!ProtocolBase.ParseString(ref p, ref sAccount)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lgovernmet)) return false;
            if (!ProtocolBase.ParseString(ref p, ref pInviteId)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lRecognizedFriend)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref FriendLimitEx)) return false;
            if (!ProtocolBase.ParseUInt(ref p, ref InviteNumber)) return false;
            if (!ProtocolBase.ParseBool(ref p, ref IsInvite)) return false;
            if (!ProtocolBase.ParseArray(ref p, out PointRecords)) return false;
            if (!ProtocolBase.ParseArray(ref p, out ActivityLogData)) return false;
            if (!ProtocolBase.ParseArray(ref p, out Awards)) return false;
            if (!ProtocolBase.ParseArray(ref p, out AwardRecords)) return false;
            // Nested protocols are also out parameters and are rebuilt from their "{...}" text.
            if (!ProtocolBase.ParseProtocol(ref p, out WorldBoss)) return false;
            if (!ProtocolBase.ParseProtocol(ref p, out NotifyToken)) return false;
            if (!ProtocolBase.ParseTime(ref p, ref UpdateTime)) return false;
            if (!ProtocolBase.ParseArray(ref p, out MobRecord)) return false;
            if (!ProtocolBase.ParseArray(ref p, out JobList)) return false;
            if (!ProtocolBase.ParseArray(ref p, out Quests)) return false;
            if (!ProtocolBase.ParseArray(ref p, out questLeaf)) return false;
            if (!ProtocolBase.ParseArray(ref p, out EqpsetList)) return false;
            if (!ProtocolBase.ParseArray(ref p, out ShopRecord)) return false;
            if (!ProtocolBase.ParseArray(ref p, out EventVariables)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref cAskScoringGameCount)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nPhyAtk)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nPhyDef)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nMagAtk)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nMagDef)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nMaxHP)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nMaxMP)) return false;
            if (!ProtocolBase.ParseInt(ref p, ref nBatPwr)) return false;
            // The final array is followed by a trailing comma in DefaultToString, and nothing here
            // consumes text after it.
            if (!ProtocolBase.ParseArray(ref p, out nEleAtks)) return false;

            // Success means every field parsed. Text remaining in p is not checked.
            return true;
        }

        #endregion

        #region members

        /// 账户表的ID
        public long login_id;
        /// <summary>
        /// Signed, so negative values survive the binary form. In text they appear as two-digit
        /// hex, for example -1 as "ff".
        /// </summary>
        public sbyte GMLevel;

        /// 账户名
        public string pName = string.Empty;

        /// 标志位
        public uint uFlag;

        /// 性格
        public byte cType;

        /// <summary>
        /// Travels in the binary and text forms like the other byte fields. No member of this class
        /// reads it.
        /// </summary>
        public byte cAlign;

        /// 职业对象的核心数据
        public byte cPlayerIcon;

        /// 金钱
        public long lMoney;

        /// 上一次的登陆时间
        public DateTime LoginTime;

        /// 上一次退出游戏的时间
        public DateTime LogoutTime;

        // 禁言结束时间
        public DateTime SilentTime;

        /// 当前的关卡ID
        public uint uStage;

        /// 标记位  紫符 W_D 可在打开召唤兽面板
        public byte cTag;

        /// 线程序号
        public byte cThread;

        /// 1、 男 0、 女
        public byte cSex;

        /// 职业ID
        public uint uJob;

        /// 武器ID
        public uint uItemWeapon;

        /// 装备ID
        public uint uItemSuit;

        /// 武器强化等级
        public byte cRankWeapon;

        /// 装备强化等级
        public byte cRankSuit;

        // 发型
        public uint uHair;

        /// <summary>
        /// Starts at uint.MaxValue rather than 0, so a record that never had this set can be told
        /// apart from value 0.
        /// </summary>
        public uint uHairColor = uint.MaxValue;

        ///语音ID
        public byte VoiceId;

        /// 正在召唤的宠物
        public long lActivePet;

        /// 当前的生命值
        public int nHP;

        /// 当前的魔法值
        public int nMP;

        /// 当前的生命力值
        public int nOCP;

        ///角色访问过的关卡
        public uint[] uVisitedStages = new uint[] { };

        /// 职业已经习得的技能与技能等级
        public DB_MAGIC_UPGRADE_DATA[] MagicUpgrades = new DB_MAGIC_UPGRADE_DATA[] { };

        //缓冲状态
        public DB_BUFF_DATA[] Buffs = new DB_BUFF_DATA[] { };

        //冷却的MagicID
        public DB_COOLDOWN_DATA[] CooldownMagics = new DB_COOLDOWN_DATA[] { };

        //冷却的ItemID
        public DB_COOLDOWN_DATA[] CooldownItems = new DB_COOLDOWN_DATA[] { };

        //个性签名
        public string pMessage = string.Empty;

        /// 创建帐号：IP
        public string pIPAddress = string.Empty;

        /// 创建帐号：sAccount
        public string sAccount = string.Empty;

        //政府登记ID
        public long lgovernmet;

        ///邀请人Id
        public string pInviteId = string.Empty;

        ///被好友亲密度认定的，最多五个
        public long lRecognizedFriend;

        ///好友扩展
        public uint FriendLimitEx;

        ///好友被邀请数
        public uint InviteNumber;

        ///是否完成邀请
        public bool IsInvite;

        // 充值记录
        public DB_POINT_RECORD[] PointRecords = new DB_POINT_RECORD[] { };

        // 活跃度
        public DB_ACTIVITYLOG_DATA[] ActivityLogData = new DB_ACTIVITYLOG_DATA[] { };

        // 奖励
        public DB_AWARD_DATA[] Awards = new DB_AWARD_DATA[] { };

        // 已领取奖励记录
        public DB_AWARD_RECORD[] AwardRecords = new DB_AWARD_RECORD[] { };

        //-------------------------------------------------
        //世界BOSS
        //-------------------------------------------------
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();

        //通知推送码
        public C2A_NotifyToken NotifyToken = new C2A_NotifyToken();

        /// <summary>
        /// Stored and carried in both forms. No method of this class sets it.
        /// </summary>
        public DateTime UpdateTime; // 最后的更新时间

        // 小怪物击杀记录
        public DB_MOB_RECORD[] MobRecord = new DB_MOB_RECORD[] { };

        /// 分职业 职业名称 职业 职业等级  注意 第一个是主职业 是在创建角色的时候传过来的
        public DB_JOB_DATA[] JobList = new DB_JOB_DATA[] { };

        ///已经接取并完成的
        public DB_QUEST_DATA[] Quests = new DB_QUEST_DATA[] { };
        /// <summary>
        /// Packed and parsed as a plain uint array, right after Quests.
        /// </summary>
        public uint[] questLeaf = new uint[] { };

        ///装备方案
        public DB_EQPSET_DATA[] EqpsetList = new DB_EQPSET_DATA[] { };

        //每月次数
        public DB_SHOP_RECORD[] ShopRecord = new DB_SHOP_RECORD[] { };

        /// <summary>
        /// The last array before the scalar combat stats.
        /// </summary>
        public DB_EventVariable[] EventVariables = new DB_EventVariable[] { };

        /// <summary>
        /// The combat stats below all start at 1 rather than 0 on a new record.
        /// </summary>
        public byte cAskScoringGameCount;
        public int nPhyAtk = 1;
        public int nPhyDef = 1;
        public int nMagAtk = 1;
        public int nMagDef = 1;
        public int nMaxHP = 1;
        public int nMaxMP = 1;
        /// <summary>
        /// GetBattlePower and TransToClientData both return this stored value. Nothing in this
        /// class recomputes it from the other stats.
        /// </summary>
        public int nBatPwr = 1;
        /// <summary>
        /// Its length is whatever was stored. No fixed count is enforced here.
        /// </summary>
        public int[] nEleAtks = new int[] { };

        #endregion members

        #region properties

        /// <summary>
        /// Typed view over cSex. The setter narrows the enum to a byte, so only values that fit a
        /// byte survive.
        /// </summary>
        public TELRELIN.Game.Sex Sex
        {
            get { return (TELRELIN.Game.Sex)cSex; }
            set { cSex = (byte)value; }
        }

        #endregion

        #region 快速访问方法

        /// <summary>
        /// Copies identity, location and job fields into a new DB_CLIENT_DATA. Group, rates,
        /// position, guild and invite fields get fixed defaults instead of values from this record,
        /// and the chat room list is a new empty array.
        /// </summary>
        public DB_CLIENT_DATA TransToClientData()
        {
            return new DB_CLIENT_DATA
            {
                login_id = login_id,
                invite_id = string.Empty,
                name = pName,
                MapServerID = cThread,
                stage = uStage,
                tag = cTag,
                group_id = 0,
                hp_rate = 0,
                mp_rate = 0,
                bAutoGroup = false,
                vPos = Vector.zero,
                GroupDropPriority = 0,
                ChatRoomMemberData = new DB_ChatRoom_Member[0],
                cPlayerIcon = cPlayerIcon,
                LastLoginTime = LoginTime,
                LastLogoutTime = LogoutTime,
                CurrentJobType = uJob,
                CurrentJobLevel = FindJobLevel(uJob),
                BattleStrength = nBatPwr,
                guildId = 0,
                sAccount = sAccount,
            };
        }

        // 战斗力
        public int GetBattlePower()
        {
            // Returns the stored field as is, with no calculation.
            return nBatPwr;
        }

        /// <summary>
        /// Returns the level of the first JobList entry whose uType equals jobID, or 0 if none
        /// matches. For example, with entries {uType 3, level 12} and {uType 5, level 4},
        /// FindJobLevel(5) returns 4 and FindJobLevel(7) returns 0.
        /// </summary>
        public byte FindJobLevel(uint jobID)
        {
            // If several entries share a uType, only the first is used.
            var job = JobList.FirstOrDefault(j => j.uType == jobID);
            if (job != null)
            {
                return job.cLevel;
            }
            // 0 stands for "job not in the list", so a job actually stored at level 0 looks the
            // same to callers.
            return 0;
        }

        #endregion

        #region Action Logger

        /// <summary>
        /// The three IActionLogPlayer properties expose login_id, pName and sAccount directly, so
        /// log entries show whatever those fields hold when they are read.
        /// </summary>
        public long LogActLoginID
        {
            get { return login_id; }
        }

        public string LogActName
        {
            get { return pName; }
        }

        public string LogActAccount
        {
            get { return sAccount;  }
        }

        #endregion
    }
}
