/*
 * Loads map rows with camera, scene, event and sound settings. As each row is constructed, it is
 * added to a static table of groups keyed by group id, with each group sorted by stage id. Load
 * clears that table before reloading, so groups hold only the latest data. Helper members classify
 * a stage as a raid, group raid, hundred-floor tower, guild room or tutorial stage by its type or
 * id range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.StageSyatem;
namespace TELRELIN.GameData
{
    /// <summary>
    /// 地圖資料表
    /// </summary>
    public sealed class _STAGE_ : _GAME_SETTING_<_STAGE_>
    {
        #region 參數
        /// <summary>
        /// 地圖群組
        /// </summary>
        public static SortedList<uint, SortedList<uint, _STAGE_>> g_StageGroups = new SortedList<uint, SortedList<uint, _STAGE_>>();

        #endregion
        #region 欄位
        /// <summary>
        /// Inclusive id range from 6000 through 6100, checked by IsTower100.
        /// </summary>
        public const uint TOWER100_FROM_STAGE_ID = 6000;
        public const uint TOWER100_TO_STAGE_ID = 6100;
        public const uint DEFAULT_STAGE_ID = 1;

        public const uint SegmentSize = 150;

        public string pName = GetString("name");

        /// <summary>
        /// 地圖類型
        /// </summary>
        public StageType Type = (StageType)GetByte("type");
        /// <summary>
        /// 參數
        /// </summary>
        public int param = GetInt("param");
        /// <summary>
        /// 配對使用
        /// </summary>
        public byte cSubset = GetByte("subset");
        /// <summary>
        /// 地圖群組
        /// </summary>
        public uint uGroup = GetUInt("group");
        /// <summary>
        /// 地圖模型
        /// </summary>
        public string pModel = GetString("model");
        /// <summary>
        /// 碰撞方塊
        /// </summary>
        public string pCollider = GetString("collider");

        /// <summary>
        /// 相機中心位置偏移
        /// </summary>
        public int[] CameraCenterOffset = GetIntArray("camera_offset");

        /// <summary>
        /// 相機視野與人物深度的差值
        /// </summary>
        public float CameraDepthAppend = (1000f + GetInt("depth_append")) / 1000f;
        /// <summary>
        /// 相機遠離極限值
        /// </summary>
        public int CameraZoomOutLimit = GetInt("zoom_out_limit");
        /// <summary>
        /// 相機靠近極限值
        /// </summary>
        public int CameraZoomInLimit = GetInt("zoom_in_limit");

        #region Scene
        /// <summary>
        /// 自動編組
        /// </summary>
        public bool bAutoGroup = GetByte("auto_group") != 0;
        /// <summary>
        /// 可復活地圖
        /// </summary>
        public uint uReviveMap = GetUInt("revive_map");
        /// <summary>
        /// 可復活點標記
        /// </summary>
        public byte cReviveTag = GetByte("revive_tag");
        /// <summary>
        /// 地圖事件
        /// </summary>
        public int[] EnterEvents = GetIntArray("enter_event");
        /// <summary>
        /// These event id lists are read as unsigned arrays, while EnterEvents is signed.
        /// </summary>
        public uint[] PlayerEnableEvents = GetUIntArray("player_enable_event");
        public uint[] PlayerDiedEvents = GetUIntArray("player_died_event");
        #endregion
        public string pBGM = GetString("BGM");
        public string Effect = GetString("effect");

        /// <summary>
        /// 房間持續時間
        /// </summary>
        public uint uTimeLimit = GetUInt("time_limit");

        /// <summary>
        /// 房間氣氛聲音
        /// </summary>
        public string pCycleSound = GetString("cycle_sound");

        /// <summary>
        /// 房間氣氛聲音週期
        /// </summary>
        public uint CycleSoundInterval = GetUInt("cycle_sound_interval");
        #endregion
        /// <summary>
        /// Field initializers have run by now, so uGroup and the other columns are already set when
        /// SetupGuildRoom and the group registration use them.
        /// </summary>
        public _STAGE_()
        {
            TELRELIN.GameData._GUILD_INFO_.SetupGuildRoom(this);

            //建立群組
            if (this.uGroup > 0)
            {
                SortedList<uint, _STAGE_> list;
                // A stage whose uGroup is 0 never reaches this point and is not added to any
                // group.
                if (g_StageGroups.TryGetValue(uGroup, out list))
                {
                    // SortedList.Add throws on a duplicate stage id within a group. Load clears
                    // g_StageGroups first so that a reload does not collide with ids from the
                    // earlier load.
                    list.Add(this.id, this);
                }
                else
                {
                    // The first stage seen for a group creates that group's list.
                    list = new SortedList<uint, _STAGE_>();
                    list.Add(this.id, this);
                    g_StageGroups.Add(uGroup, list);
                }
            }
        }
        /// <summary>
        /// 取得工會地圖等級
        /// </summary>
        /// <returns></returns>
        public byte GetGuildLV()
        {
            // Non-guild stages report level 0. For guild stages, param is truncated to a byte: 3
            // stays 3, but 300 becomes 44.
            if (Type != StageType.GUILD_STAGE)
                return 0;

            return (byte)this.param;
        }

        /// <summary>
        /// 是否為團隊打副本
        /// </summary>
        public bool IsGroupRaid
        {
            get
            {
                return this.Type == StageType.GROUP_STAGE;
            }
        }

        /// <summary>
        /// 是否為副本
        /// </summary>
        public bool IsRaid
        {
            get
            {
                // Personal, group and guild stages count as raids; every other type does not.
                switch (this.Type)
                {
                    case StageType.PERSONAL_STAGE:
                    case StageType.GROUP_STAGE:
                    case StageType.GUILD_STAGE:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 取得指定群組的地圖
        /// </summary>
        /// <param name="pGroup"></param>
        /// <returns></returns>
        public static _STAGE_ GetDataByGroup(uint pGroup)
        {
            _STAGE_ data = null;

            SortedList<uint, _STAGE_> list;
            if (g_StageGroups.TryGetValue(pGroup, out list))
            {
                // Returns the stage with the smallest id in the group, or null when the group is
                // unknown or empty.
                if (0 < list.Count)
                    data = list.Values[0];
            }

            return data;
        }
        public bool IsTower100
        {
            get
            {
                // Both ends are inclusive, so 101 ids qualify.
                return TOWER100_FROM_STAGE_ID <= id && id <= TOWER100_TO_STAGE_ID;
            }
        }
        public bool IsGuildRoom
        {
            get
            {
                // Decided by _GUILD_INFO_ from the id, not by this stage's type.
                return _GUILD_INFO_.IsGuildRoom(id);
            }
        }
        /// <summary>
        /// 初始化場景碰撞
        /// </summary>
        public object StageCollider;

        /// <summary>
        /// 處理載入
        /// </summary>
        /// <param name="Data_list"></param>
        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null)
                return;

            // Cleared before base loading because the constructor adds each new row into these
            // lists.
            g_StageGroups.Clear();

            _GAME_SETTING_<_STAGE_>.Load(Data_list);
        }

        /// <summary>
        /// 是否為指定教學關的地圖
        /// </summary>
        /// <param name="stageId"></param>
        /// <returns></returns>
        public static bool IsTutorialStage(uint stageId)
        {
            // Inclusive range from 120 to 130. The check uses the id only and does not look up any
            // loaded data.
            return 120 <= stageId && stageId <= 130;
        }
    }
}
