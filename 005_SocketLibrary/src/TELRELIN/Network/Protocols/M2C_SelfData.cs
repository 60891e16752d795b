/*
 * Gathers 33 fields (scalars, strings, three single nested records and many arrays of record types
 * such as DB_ITEM_DATA and DB_QUEST_DATA) into one ProtocolBase message tagged M2C_SelfData. Four
 * methods each walk every field in the identical order: PackMembers and UnpackMembers for the
 * binary form, and DefaultToString and DefaultParse for the comma-separated text form. Scalars use
 * typed pack and parse calls, and record arrays go through the ProtocolBase array helpers.
 * ResourcesData, WorldBoss and EquipSkillReplace are packed with a false flag and printed in
 * braces. Adding, removing or moving a field means editing all four lists at the same position.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols {
    //M2C_SelfData
    //auto create by cs_code_c# protocol.xml: 1
    public class M2C_SelfData : ProtocolBase {
        public Int64 login_id;
        /// <summary>
        /// Record arrays start empty rather than null, and unpacking and parsing assign fresh
        /// arrays in their place.
        /// </summary>
        public DB_POINT_DATA[] wallets = new DB_POINT_DATA[0];
        /// <summary>
        /// pName, pMessage and pInviteId have no initializer, so they are null until set.
        /// DefaultToString prints null and empty alike, as a bare comma.
        /// </summary>
        public String pName;
        public UInt32 uFlag;
        public Byte cType;
        public Byte cAlign;
        /// <summary>
        /// ResourcesData, WorldBoss and EquipSkillReplace start as fresh instances. UnpackMembers
        /// and DefaultParse replace them with the objects they read rather than filling these.
        /// </summary>
        public M2C_Resources ResourcesData = new M2C_Resources();
        public DB_MAGIC_UPGRADE_DATA[] MagicUpgrades = new DB_MAGIC_UPGRADE_DATA[0];
        public DB_BUFF_DATA[] Buffs = new DB_BUFF_DATA[0];
        public String pMessage;
        public Int64 lgovernment;
        public String pInviteId;
        public UInt32 FriendLimitEx;
        public Int64 lLeader;
        public UInt32 InviteNumber;
        public Boolean IsInvite;
        public DB_CLIENT_DATA[] FriendList = new DB_CLIENT_DATA[0];
        public DB_CHECKFRIEND_DATA[] CheckCFriendList = new DB_CHECKFRIEND_DATA[0];
        public DB_ACTIVITYLOG_DATA[] ActivityLogData = new DB_ACTIVITYLOG_DATA[0];
        public DB_MAIL_DATA[] MailData = new DB_MAIL_DATA[0];
        public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();
        public UInt32 uJob;
        public Byte cPlayerIcon;
        public DB_ITEM_DATA[] Items = new DB_ITEM_DATA[0];
        public DB_JOB_DATA[] JobList = new DB_JOB_DATA[0];
        public DB_AWARD_RECORD[] Awards = new DB_AWARD_RECORD[0];
        public DB_QUEST_DATA[] Quests = new DB_QUEST_DATA[0];
        /// <summary>
        /// questLeaf and StageVisited are plain UInt32 arrays. They are read with GetArray_uint32
        /// and parsed with the untyped ParseArray call, unlike the record arrays around them.
        /// </summary>
        public UInt32[] questLeaf = new UInt32[0];
        public DB_EQPSET_DATA[] EqpsetList = new DB_EQPSET_DATA[0];
        public DB_EQUIP_SKILL_REPLACE_DATA EquipSkillReplace = new DB_EQUIP_SKILL_REPLACE_DATA();
        public UInt32[] StageVisited = new UInt32[0];
        public DB_MOB_RECORD[] MobRecord = new DB_MOB_RECORD[0];
        public DB_SHOP_RECORD[] ShopRecord = new DB_SHOP_RECORD[0];

        public M2C_SelfData() {
            ID = ProtocolID.M2C_SelfData;
        }

        public static M2C_SelfData Load(byte[] d) {
            var p = new M2C_SelfData();
            p.Unpack(d);
            return p;
        }
        
        public static M2C_SelfData Load(string s) {
            var p = new M2C_SelfData();
            p.Parse(s);
            return p;
        }
        
        //pack
        public override byte[] DefaultPack(bool packID) {
            var p = new BinaryPacker();
            // The message ID is written first only when packID is true, so the reading side must
            // pass the same flag.
            if (packID) p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }
        
        //pack protocol members
        public override void PackMembers(ref BinaryPacker p) {
            // Base members always come before the first field here. The writes below run in
            // exactly the order UnpackMembers reads them, so swapping two fields of the same type
            // on one side only would silently exchange their values.
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.PackArray(wallets);
            p.Pack_string(pName);
            p.Pack_uint32(uFlag);
            p.Pack_byte(cType);
            p.Pack_byte(cAlign);
            // Nested records are written with a false flag, and GetProtocolBase is called with the
            // same false when reading. The two must match.
            p.PackProtocolBase(ResourcesData, false);
            p.PackArray(MagicUpgrades);
            p.PackArray(Buffs);
            p.Pack_string(pMessage);
            p.Pack_int64(lgovernment);
            p.Pack_string(pInviteId);
            p.Pack_uint32(FriendLimitEx);
            p.Pack_int64(lLeader);
            p.Pack_uint32(InviteNumber);
            p.Pack_boolean(IsInvite);
            p.PackArray(FriendList);
            p.PackArray(CheckCFriendList);
            p.PackArray(ActivityLogData);
            p.PackArray(MailData);
            p.PackProtocolBase(WorldBoss, false);
            p.Pack_uint32(uJob);
            p.Pack_byte(cPlayerIcon);
            p.PackArray(Items);
            p.PackArray(JobList);
            p.PackArray(Awards);
            p.PackArray(Quests);
            p.PackArray(questLeaf);
            p.PackArray(EqpsetList);
            p.PackProtocolBase(EquipSkillReplace, false);
            p.PackArray(StageVisited);
            p.PackArray(MobRecord);
            p.PackArray(ShopRecord);
        }

        //unpack
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var u = new BinaryUnpacker(d);
            // With unpackID false, ID keeps the M2C_SelfData value set by the constructor.
            if (unpackID) ID = (ProtocolID)u.GetU32();
            
            UnpackMembers(ref u);
            
            // Returns the unpacker's Index after the last field, ShopRecord, has been read.
            return u.Index;
        }
        
        //unpack protocol members
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            // Reads follow PackMembers field by field. If one read takes a different type than was
            // written there, every later field is read from the wrong position.
            login_id = u.Get_int64();
            // GetArray_ProtocolBase takes the element type as a type argument, so the type named
            // here must match the array packed at this position.
            wallets = u.GetArray_ProtocolBase<DB_POINT_DATA>();
            pName = u.Get_string();
            uFlag = u.Get_uint32();
            cType = u.Get_byte();
            cAlign = u.Get_byte();
            ResourcesData = u.GetProtocolBase<M2C_Resources>(false);
            MagicUpgrades = u.GetArray_ProtocolBase<DB_MAGIC_UPGRADE_DATA>();
            Buffs = u.GetArray_ProtocolBase<DB_BUFF_DATA>();
            pMessage = u.Get_string();
            lgovernment = u.Get_int64();
            pInviteId = u.Get_string();
            FriendLimitEx = u.Get_uint32();
            lLeader = u.Get_int64();
            InviteNumber = u.Get_uint32();
            IsInvite = u.Get_boolean();
            FriendList = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
            CheckCFriendList = u.GetArray_ProtocolBase<DB_CHECKFRIEND_DATA>();
            ActivityLogData = u.GetArray_ProtocolBase<DB_ACTIVITYLOG_DATA>();
            MailData = u.GetArray_ProtocolBase<DB_MAIL_DATA>();
            WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
            uJob = u.Get_uint32();
            cPlayerIcon = u.Get_byte();
            Items = u.GetArray_ProtocolBase<DB_ITEM_DATA>();
            JobList = u.GetArray_ProtocolBase<DB_JOB_DATA>();
            Awards = u.GetArray_ProtocolBase<DB_AWARD_RECORD>();
            Quests = u.GetArray_ProtocolBase<DB_QUEST_DATA>();
            questLeaf = u.GetArray_uint32();
            EqpsetList = u.GetArray_ProtocolBase<DB_EQPSET_DATA>();
            EquipSkillReplace = u.GetProtocolBase<DB_EQUIP_SKILL_REPLACE_DATA>(false);
            StageVisited = u.GetArray_uint32();
            MobRecord = u.GetArray_ProtocolBase<DB_MOB_RECORD>();
            ShopRecord = u.GetArray_ProtocolBase<DB_SHOP_RECORD>();
        }
        
        //to string
        public override string DefaultToString() {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // A non-empty base text is wrapped so DefaultParse can skip past it: base text "x,"
            // becomes "{x,},".
            if (s.Length > 0) s.Insert(0, '{').Append("},"); //if base type has some member, add prefix and postfix
            // Integers and bytes print in lowercase hex, so a login_id of 255 gives "ff," and a
            // cType of 10 gives "a,".
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.Append(ArrayToString(wallets)).Append(',');
            s.Append(pName).Append(',');
            s.AppendFormat("{0:x}", uFlag).Append(',');
            s.AppendFormat("{0:x}", cType).Append(',');
            s.AppendFormat("{0:x}", cAlign).Append(',');
            // Nested single records are enclosed in braces, as "{" plus the record's ToString text
            // plus "},".
            s.Append('{').Append(ResourcesData).Append("},");
            s.Append(ArrayToString(MagicUpgrades)).Append(',');
            s.Append(ArrayToString(Buffs)).Append(',');
            s.Append(pMessage).Append(',');
            s.AppendFormat("{0:x}", lgovernment).Append(',');
            s.Append(pInviteId).Append(',');
            s.AppendFormat("{0:x}", FriendLimitEx).Append(',');
            s.AppendFormat("{0:x}", lLeader).Append(',');
            s.AppendFormat("{0:x}", InviteNumber).Append(',');
            // IsInvite prints as 1 or 0, not True or False.
            if (IsInvite) s.Append("1,"); else s.Append("0,");
            s.Append(ArrayToString(FriendList)).Append(',');
            s.Append(ArrayToString(CheckCFriendList)).Append(',');
            s.Append(ArrayToString(ActivityLogData)).Append(',');
            s.Append(ArrayToString(MailData)).Append(',');
            s.Append('{').Append(WorldBoss).Append("},");
            s.AppendFormat("{0:x}", uJob).Append(',');
            s.AppendFormat("{0:x}", cPlayerIcon).Append(',');
            s.Append(ArrayToString(Items)).Append(',');
            s.Append(ArrayToString(JobList)).Append(',');
            s.Append(ArrayToString(Awards)).Append(',');
            s.Append(ArrayToString(Quests)).Append(',');
            s.Append(ArrayToString(questLeaf)).Append(',');
            s.Append(ArrayToString(EqpsetList)).Append(',');
            s.Append('{').Append(EquipSkillReplace).Append("},");
            s.Append(ArrayToString(StageVisited)).Append(',');
            s.Append(ArrayToString(MobRecord)).Append(',');
            s.Append(ArrayToString(ShopRecord)).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        
        //parse
        public override bool DefaultParse(ref string p) {
            // Null or empty input returns true and leaves every field as it was.
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{') {
                // Skips the opening brace and lets the base parse the rest. base.DefaultParse may
                // advance l, and the search for "}," runs on what it leaves.
                var l = p.Substring(1);
                if (base.DefaultParse(ref l)) { //parse base
                    var i = l.IndexOf("},", StringComparison.Ordinal);
                    // On success, p resumes two characters past the first "},". If the base fails
                    // or no "}," is found, p keeps its original text, brace included.
                    if (i >= 0) p = l.Substring(i + 2);
                }
            }

            #pragma warning disable
            
            // Fields are parsed in DefaultToString's order, and parsing stops at the first
            // failure. Fields before the failing one keep their new values, and later ones keep
            // their old ones.
            if (!ParseLong(ref p, ref login_id)) return false;
            // Every array and nested record here is an out argument, so each such call reassigns
            // its field even when it returns false.
            if (!ParseArray<DB_POINT_DATA>(ref p, out wallets)) return false;
            if (!ParseString(ref p, ref pName)) return false;
            if (!ParseUInt(ref p, ref uFlag)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseByte(ref p, ref cAlign)) return false;
            // ParseProtocol takes the nested record's type explicitly and assigns ResourcesData
            // through out, replacing the initializer's object.
            if (!ParseProtocol<M2C_Resources>(ref p, out ResourcesData)) return false;
            if (!ParseArray<DB_MAGIC_UPGRADE_DATA>(ref p, out MagicUpgrades)) return false;
            if (!ParseArray<DB_BUFF_DATA>(ref p, out Buffs)) return false;
            if (!ParseString(ref p, ref pMessage)) return false;
            if (!ParseLong(ref p, ref lgovernment)) return false;
            if (!ParseString(ref p, ref pInviteId)) return false;
            if (!ParseUInt(ref p, ref FriendLimitEx)) return false;
            if (!ParseLong(ref p, ref lLeader)) return false;
            if (!ParseUInt(ref p, ref InviteNumber)) return false;
            if (!ParseBool(ref p, ref IsInvite)) return false;
            if (!ParseArray<DB_CLIENT_DATA>(ref p, out FriendList)) return false;
            if (!ParseArray<DB_CHECKFRIEND_DATA>(ref p, out CheckCFriendList)) return false;
            if (!ParseArray<DB_ACTIVITYLOG_DATA>(ref p, out ActivityLogData)) return false;
            if (!ParseArray<DB_MAIL_DATA>(ref p, out MailData)) return false;
            if (!ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            if (!ParseUInt(ref p, ref uJob)) return false;
            if (!ParseByte(ref p, ref cPlayerIcon)) return false;
            if (!ParseArray<DB_ITEM_DATA>(ref p, out Items)) return false;
            if (!ParseArray<DB_JOB_DATA>(ref p, out JobList)) return false;
            if (!ParseArray<DB_AWARD_RECORD>(ref p, out Awards)) return false;
            if (!ParseArray<DB_QUEST_DATA>(ref p, out Quests)) return false;
            // questLeaf and StageVisited use ParseArray without a type argument, and the call is
            // resolved from their UInt32[] field type.
            if (!ParseArray(ref p, out questLeaf)) return false;
            if (!ParseArray<DB_EQPSET_DATA>(ref p, out EqpsetList)) return false;
            if (!ParseProtocol<DB_EQUIP_SKILL_REPLACE_DATA>(ref p, out EquipSkillReplace)) return false;
            if (!ParseArray(ref p, out StageVisited)) return false;
            if (!ParseArray<DB_MOB_RECORD>(ref p, out MobRecord)) return false;
            if (!ParseArray<DB_SHOP_RECORD>(ref p, out ShopRecord)) return false;

            #pragma warning restore
            // Returns true only after every field has parsed.
            return true;
        }

    }

}
