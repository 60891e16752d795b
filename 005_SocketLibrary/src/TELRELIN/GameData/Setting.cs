/*
 * Defines three setting record types built from lists of string dictionaries through the generic
 * _GAME_SETTING_ base: connection entries with login state and display labels, server set entries,
 * and level-indexed experience tables. _CONNECTION_.Load passes rows to the base loader, then
 * keeps their ids in input order so entries can be listed in that order. _SET_ fills its fields
 * from initializers and finds its account set by scanning the loaded entries. _EXP_.Load builds
 * one table per exp column and publishes chosen tables through static fields, which FindLevel,
 * GetExp and GetExpRate then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN.Game;
using TELRELIN.GameData;

namespace TELRELIN.GameData
{
    /// <summary>
    /// Connection entry with address, port, state and a name that can carry '@'-separated version
    /// numbers.
    /// </summary>
    public class _CONNECTION_ : _GAME_SETTING_<_CONNECTION_>
    {
        public enum State : byte
        {
            None                    = 0,
            Maintain                = 1,
            Recommend               = 2,
            Idle                    = 3,
            Full                    = 4,
            New                     = 5,
            Refund                  = 6,
        }

        /// <summary>
        /// Ids 254 and 255 mark special entries that AddressAvailable excludes even when they carry
        /// an ip.
        /// </summary>
        public bool IsMaintainEntry { get { return id == 254; } }
        public bool IsSettingEntry { get { return id == 255; } }
        public bool AddressAvailable
        {
            get
            {
                return !IsMaintainEntry && !IsSettingEntry && !String.IsNullOrEmpty(pIP);
            }
        }
        public bool CanLoginState
        {
            get
            {
                // Only Recommend, Idle, Full and New allow login; None, Maintain, Refund and any
                // unlisted byte value return false.
                switch (state)
                {
                    case State.Recommend:
                    case State.Idle:
                    case State.Full:
                    case State.New:
                        return true;
                }
                return false;
            }
        }

        public string m_Name    = GetString("name");
        /// <summary>
        /// Takes the text before the first '@', e.g. "Alpha@12@15" gives "Alpha".
        /// </summary>
        public string pName     { get { return m_Name.Split('@').ElementAtOrDefault(0) ?? "0"; } }
        public string pIP       = GetString("ip");
        public ushort wPort     = GetUShort("port");
        /// <summary>
        /// The byte is cast without checking, so values outside the enum reach the default branch
        /// of GetStateName.
        /// </summary>
        public State state      = (State)GetByte("state");
        public bool isShutDown  = GetByte("shutdown") > 0;

        /// <summary>
        /// Ids in the order of the input rows; null until Load runs with a non-null list.
        /// </summary>
        private static uint[] XmlSequenceIds;


        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            // A null list returns early and leaves earlier data in place.
            if (Data_list == null)
            {
                return;
            }

            _GAME_SETTING_<_CONNECTION_>.Load(Data_list);

            // A row with no "id" key yields a default pair with a null value, so it is dropped
            // here; a non-numeric id makes uint.Parse throw.
            XmlSequenceIds = Data_list.Select(
                d => d.FirstOrDefault(p => p.Key == "id")
            ).Where(
                p => !string.IsNullOrEmpty(p.Value)
            ).Select(
                p => { return uint.Parse(p.Value); }
            ).ToArray();

            // If a row lacks an id or the counts otherwise differ, Load throws after the base load
            // has already replaced the data.
            if (XmlSequenceIds.Length != m_datas.Count)
            {
                throw new Exception("XmlSequenceIds.Length and m_datas.Count mismatch.");
            }
        }

        public static IEnumerable<_CONNECTION_> GetDataListWithinXmlOrder()
        {
            // Lazily maps each stored id through GetData; before any successful Load the source
            // array is null and Select throws ArgumentNullException.
            return Enumerable.Select(XmlSequenceIds, GetData);
        }


        /// <summary> Check App Version </summary>
        public int VersionByNameIOS()
        { return int.Parse(Enumerable.ElementAtOrDefault(m_Name.Split('@'), 1) ?? "0"); }

        /// <summary>
        /// Parses the third '@' segment; for "Alpha@12@15" this gives 15 and the iOS variant gives
        /// 12, a missing segment gives 0, and non-numeric text throws.
        /// </summary>
        public int VersionByNameAndroid()
        { return int.Parse(Enumerable.ElementAtOrDefault(m_Name.Split('@'), 2) ?? "0"); }

        /// <summary>
        /// Maps the state to a string id and, for known states, a hex colour; None returns an empty
        /// string without any lookup.
        /// </summary>
        public string GetStateName(bool wrapColorLabel = false)
        {
            uint wStringID;
            string cColor = null;

            switch (state)
            {
                case State.None:
                    return string.Empty;

                // build color name
                case State.New:
                    wStringID = 295u;
                    cColor = "FFFF00";
                    break;

                case State.Full:
                    wStringID = 294u;
                    cColor = "FF0000";
                    break;

                case State.Idle:
                    wStringID = 293u;
                    cColor = "FF8000";
                    break;

                case State.Recommend:
                    wStringID = 292u;
                    cColor = "00BB00";
                    break;

                case State.Maintain:
                    wStringID = 291u;
                    cColor = "FF0000";
                    break;

                // build default name
                default:
                    // Unlisted states, such as Refund (6), get 290 plus their value, here 296, and
                    // have no colour, so wrapping is turned off.
                    wStringID = 290u + (byte)state;
                    wrapColorLabel = false;
                    break;
            }

            string result = _STRING_.GetString(wStringID);

            // With wrapping, the text becomes e.g. "[FF0000]text[-]".
            return wrapColorLabel ? string.Format("[{0}]{1}[-]", cColor, result) : result;
        }
    }

    /// <summary>
    /// Server set entry holding type, addresses, ports, database fields and feature switches.
    /// </summary>
    public class _SET_ : _GAME_SETTING_<_SET_>
    {
        public enum ServerType : int
        {
            None = 0,
            Setting = 1,
            MapServer = 2,
            Entry = 3,
            Log = 4,
            Account = 5,
            Cache = 6,
        }

        public ServerType cServerType = (ServerType)GetByte("type");
        public string pIP = GetString("ip");
        public string pDbHost = GetString("DbHost");
        public string pDbUser = GetString("DbUser");
        public string pDbPasswd = GetString("DbPasswd");
        public string pDbName = GetString("DbName");
        public UInt32 uDbPort = GetUInt("DbPort", 3306);
        public UInt16 wC2MPort = GetUShort("c2mPort");
        public UInt16 wC2APort = GetUShort("c2aPort");
        public UInt16 wM2APort = GetUShort("m2aPort");
        public UInt16 wM2DPort = GetUShort("m2dPort");
        [Obsolete("Please Use set.AccountSet getter")]
        public byte cAccountID = GetByte("accountID");
        public byte cDbID = GetByte("dbID");
        public byte cSet = GetByte("set");
        public byte[] cSubset = GetByteToArray("subset");

        public string pBackendUrl = GetString("backendurl");
        public string pAccountUrl = GetString("accounturl");

        /// <summary>
        /// Any nonzero byte means true.
        /// </summary>
        public bool bSandbox = GetByte("sandbox") == 0 ? false : true;
        public string pGCM_API_Key = GetString("gcm_api_key");
        public string pAPNS_P12 = GetString("apns_p12");
        public string pAPNS_Passwd = GetString("apns_passwd");

        public string pBackDbHost = GetString("BackDbHost");
        public string pBackDbUser = GetString("BackDbUser");
        public string pBackDbPasswd = GetString("BackDbPasswd");
        public string pBackDbName = GetString("BackDbName");
        public string sDefaultName = GetString("defaultName");
        public byte bHideQstCatchMob3D = GetByte("HideQstCatchMob3D");
        public byte bHideQstCatchRwdList = GetByte("HideQstCatchRwdList");
        public byte bHideQstCatchAll = GetByte("HideQstCatchAll");
        public byte bTestQstCatchAsItemRoot = GetByte("TestQstCatchAsItemRoot");
        public byte bDebugEventSystem = GetByte("DebugEventSystem");
        public string LinkBaseURL = GetString("LinkBaseURL");
        public string LinkAccessToken = GetString("LinkAccessToken");

        /// <summary>
        /// An Account-type entry returns itself; others scan all entries on each call for the first
        /// Account entry with the same cSet and throw if none exists.
        /// </summary>
        public _SET_ AccountSet
        {
            get
            {
                if (cServerType == ServerType.Account)
                {
                    return this;
                }
                _SET_ accountSet = GetDataList().FirstOrDefault(s => s.cServerType == ServerType.Account && s.cSet == cSet);
                if (accountSet == null)
                {
                    throw new Exception("Account server set not found. of set#" + cSet);
                }
                return accountSet;
            }
        }
    }

    /// <summary>
    /// Experience tables keyed by column index, each holding one value per level.
    /// </summary>
    public class _EXP_ : _GAME_SETTING_<uint, _EXP_>
    {
        /// <summary>
        /// Set by Load from fixed column indexes and replaced on each reload.
        /// </summary>
        public static _EXP_ g_PlayerExp;
        public static _EXP_ g_JobExp;
        public static _EXP_ g_EnergyLimit;
        public static _EXP_ g_CostLimit;
        public static _EXP_ g_TrackerLimit;
        public static _EXP_ g_PetExp;
        public static _EXP_ g_ItemExp;
        public static _EXP_ g_GuildExp;
        public static _EXP_ g_GuildSkillNumber;
        public static _EXP_ g_GuildMemberNumber;
        public static _EXP_ g_EquipReinforceEXPRate;
        public static _EXP_ g_ReinforceStoneReinforceEXPRate;
        /// <summary>
        /// Rate per item rank, read from table 13 at level rank + 1 and cut to int.
        /// </summary>
        public static IDictionary<Game.ItemSystem.ItemRank, int> EquipStateRankupGainRate100;

        /// <summary>
        /// Indexed by level; after Load its length is max level + 2 and the last slot repeats the
        /// max-level value.
        /// </summary>
        private Int64[]     qExp;

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null)
            {
                return;
            }

            // Old entries are marked invalid and cleared, and m_datas stays null until the new
            // tables are complete.
            var      pOldExp = m_datas;

            m_datas = null;

            if (pOldExp != null)
            {
                foreach (var EXP in pOldExp.Values)
                {
                    EXP.Valid = false;
                }

                pOldExp.Clear();
            }

            // The table count is the first row's key count minus one, e.g. keys level and exp0 to
            // exp20 make 21 tables indexed 0 to 20.
            pOldExp = new SortedList<uint, _EXP_>(Data_list[0].Count - 1);

            int[] MaxLevel = new int[Data_list[0].Count - 1];

            for (uint i = 0; i < MaxLevel.Length; ++i)
            {
                _EXP_   pExp = new _EXP_();

                // Each table starts with 300 slots, so a level above 299 throws
                // IndexOutOfRangeException.
                pExp.qExp = new Int64[300];

                pOldExp.Add(i, pExp);

                MaxLevel[i] = 0;
            }

            foreach (Dictionary<string, string> CURRENT in Data_list)
            {
                // Rows without a "level" key are skipped.
                if (CURRENT.ContainsKey("level"))
                {
                    int LEVEL = int.Parse(CURRENT["level"]);

                    foreach (string i in CURRENT.Keys)
                    {
                        if (i.StartsWith("exp", StringComparison.Ordinal))
                        {
                            // "exp7" gives index 7; an index past the table count throws.
                            uint    wIndex = uint.Parse(i.Substring(3));
                            pOldExp[wIndex].qExp[LEVEL] = Int64.Parse(CURRENT[i]);

                            if (MaxLevel[wIndex] < LEVEL)
                            {
                                MaxLevel[wIndex] = LEVEL;
                            }
                        }
                    }
                }
            }

            foreach (KeyValuePair<uint, _EXP_> COMPLETE_EXP in pOldExp)
            {
                // With max level 50 the array shrinks to 52 slots and slot 51 copies slot 50, so
                // reading level + 1 at the top stays in range; levels never listed stay 0.
                System.Array.Resize(ref COMPLETE_EXP.Value.qExp, MaxLevel[COMPLETE_EXP.Key] + 2);

                COMPLETE_EXP.Value.qExp[COMPLETE_EXP.Value.qExp.Length - 1] = COMPLETE_EXP.Value.qExp[COMPLETE_EXP.Value.qExp.Length - 2];
            }

            // A missing column index here throws KeyNotFoundException.
            g_PlayerExp                     = pOldExp[0];
            g_JobExp                        = pOldExp[1];
            g_EnergyLimit                   = pOldExp[3];
            g_CostLimit                     = pOldExp[4];
            g_TrackerLimit                  = pOldExp[5];
            g_PetExp                        = pOldExp[8];
            g_ItemExp                       = pOldExp[9];
            g_GuildExp                      = pOldExp[10];
            g_GuildSkillNumber              = pOldExp[11];
            g_GuildMemberNumber             = pOldExp[12];
            g_EquipReinforceEXPRate         = pOldExp[19];
            g_ReinforceStoneReinforceEXPRate= pOldExp[20];
            var rateDict = new Dictionary<Game.ItemSystem.ItemRank, int>();
            EquipStateRankupGainRate100 = rateDict;

            foreach (var rate in _ITEM_.Ranks)
            {
                rateDict[rate]    = (int)pOldExp[13].GetExp((byte)((byte)rate + 1));
            }

            // Published only after every table is built.
            m_datas = pOldExp;
        }

        /// <summary>
        /// BinarySearch expects qExp in ascending order; with qExp = [0,0,100,300,600,600], exp 350
        /// gives ~Index 4 and returns 3, exp 700 gives ~Index 6 and returns 4, and exp 100 returns
        /// 2.
        /// </summary>
        public byte FindLevel(Int64 exp)
        {
            int     Index = System.Array.BinarySearch(qExp, exp);


            if (~Index >= qExp.Length - 1)
            {
                return (byte)(qExp.Length - 2);
            }
            else if (0 < Index)
            {
                return (byte)(Index);
            }
            else if (0 == Index)
            {
                // An exact match at slot 0 still reports level 1.
                return 1;
            }
            else
            {
                return (byte)( ~Index - 1 );
            }
        }

        /// <summary>
        /// Levels above the maximum are clamped, so the duplicated last slot is never read through
        /// this method.
        /// </summary>
        public Int64 GetExp(byte level)
        {
            if (level > GetMaxLevel())
            {
                level = GetMaxLevel();
            }

            return qExp[level];
        }

        /// <summary>
        /// Subtracts 2 because of the trailing copy slot.
        /// </summary>
        public byte GetMaxLevel()
        {
            return (byte)(qExp.Length - 2);
        }

        /// <summary>
        /// Progress between this level and the next, e.g. thresholds 100 and 300 with exp 200 give
        /// 0.5.
        /// </summary>
        public float GetExpRate(byte level, Int64 exp)
        {
            Int64   cExp  = GetExp(level);
            Int64   nExp  = GetExp((byte)(level + 1));

            // At max level both thresholds are equal, so one of these branches returns and the
            // division below never divides by zero.
            if (exp >= cExp && exp >= nExp)
            {
                return 1.0f;
            }
            else if (exp <= cExp && exp <= nExp)
            {
                return 0.0f;
            }
            else
            {
                return (exp - cExp) / (float)(nExp - cExp);
            }
        }

        /// <summary>
        /// The threshold stored for the top level.
        /// </summary>
        public Int64 GetMaxExp()
        {
            return GetExp(GetMaxLevel());
        }
    }
}
