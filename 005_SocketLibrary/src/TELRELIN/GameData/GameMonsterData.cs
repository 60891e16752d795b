/*
 * Describes monster rows and builds static indexes as they load. Each constructor files its row
 * under its group in a table sorted by id and widens the tracked minimum and maximum model scale
 * rate. Load resets these values before reloading. The lowest id in a group counts as the group
 * master. AI rows are cached per monster, and a reserved range of values redirects AI parameters
 * to this monster's own parameter slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.CharacterSystem;
using TELRELIN.Game.AttribSystem;

namespace TELRELIN.GameData
{
    public sealed class _MONSTER_ : _GAME_SETTING_<_MONSTER_>
    {
        public const float DEFAULT_RANGE = 10.0f;
        public const uint DEFAULT_MODEL_SCALE_RATE = 1000;
        public static uint ModelScaleRateMax = 0;
        public static uint ModelScaleRateMin = uint.MaxValue;

        public bool IsDefenseDevice
        {
            // A monster counts as a defence device when any of its AI events equals
            // StageDefendDeviceID.
            get { return this.nAIEvent.Contains(_AI_.StageDefendDeviceID); }
        }

        public static SortedList<uint, SortedList<uint, _MONSTER_>> g_MobGroups = new SortedList<uint, SortedList<uint, _MONSTER_>>();

        // 名稱
        public string pName = GetString("name");
        // 模型檔名
        public string pModel = GetString("model");
        // 立繪放大率
        public float fAlbumScale = GetFloat("album_scale", 1.0f);
        // 模型放大率(1000為1倍)
        public uint ModelScaleRate = GetUInt("model_scale_rate", DEFAULT_MODEL_SCALE_RATE);

        // 色表位移值
        public uint uColor = GetUInt("color");
        // 種族
        public CharacterRace Race = (CharacterRace)GetByte("race");
        // 是否隱藏
        public bool bHide = GetByte("hide") != 0;

        // 單一尺寸
        public float fRange = GetFloat("range", DEFAULT_RANGE);

        // 等級
        public byte cLevel = GetByte("level");

        // 掉落經驗
        public long nExp = GetLong("exp");
        // 掉落金錢
        public long nMoney = GetLong("money");

        // 掉落道具
        public uint[] uDrop = GetUIntArray("drop");

        // 保持距離
        public uint KeepDistance = GetUInt("keep_distance");
        // 跟隨距離
        public uint FollowRange = GetUInt("follow_range");
        // AI事件
        public int[] nAIEvent = GetIntArray("ai_event");
        // AI參數
        public int[] nAIParam = GetMultipleAttributeToIntArray("ai_param", 6);

        // 主要屬性
        public Element MainElement = (Element)GetByte("element");
        // 屬性(HP,MP,OCP,攻防,速度,命中,閃躲回避,體力回復,氣力回復，BUFF時間恢復比例)
        public _ATTRIB_ Attr = _ATTRIB_.LoadAttribData(p => GetInt(p));

        // 群組
        public uint uGroup = (uint)GetInt("group");
        // 此怪物群組需殺光數量
        public uint nKillMax = (uint)GetInt("killmax");

        // 描述
        public string pComment = GetString("comment");

        readonly Dictionary<uint, _AI_> AiCache = new Dictionary<uint, _AI_>();

        public _MONSTER_()
        {
            // Only rows with a nonzero group and id are grouped. A group's inner list is created
            // with its first member, and a repeated id inside one group makes Add throw.
            if (0 < this.uGroup && 0 < id)
            {
                SortedList<uint, _MONSTER_> mob;
                if (g_MobGroups.TryGetValue(this.uGroup, out mob))
                    mob.Add(id, this);
                else
                {
                    mob = new SortedList<uint, _MONSTER_>();
                    mob.Add(id, this);
                    g_MobGroups.Add(this.uGroup, mob);
                }
            }

            // Every monster built widens the tracked range, so after loading the minimum and
            // maximum span every scale rate read.
            if (ModelScaleRateMax < this.ModelScaleRate)
                ModelScaleRateMax = this.ModelScaleRate;

            if (ModelScaleRateMin > this.ModelScaleRate)
                ModelScaleRateMin = this.ModelScaleRate;
        }

        public _AI_ GetAiWithCache(uint aiId)
        {
            _AI_ ai;
            if (!AiCache.TryGetValue(aiId, out ai))
                AiCache[aiId] = ai = _AI_.GetData(aiId);

            return ai;
        }

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null) return;


            g_MobGroups.Clear();
            // The maximum starts at 0 and the minimum at uint.MaxValue, so the first monster
            // loaded sets both.
            ModelScaleRateMax = 0;
            ModelScaleRateMin = uint.MaxValue;

            _GAME_SETTING_<_MONSTER_>.Load(Data_list);
        }

        public static _MONSTER_ GetDataByGroup(uint group)
        {
            _MONSTER_ mob = null;

            SortedList<uint, _MONSTER_> mobGroup;
            if (g_MobGroups.TryGetValue(group, out mobGroup) && 0 < mobGroup.Count)
                mob = mobGroup.Values[0];

            return mob;
        }

        public bool IsGroupMaster()
        {
            _MONSTER_ mob = GetDataByGroup(this.uGroup);

            return mob != null && id == mob.id;
        }

        public int ConvertAIParam(int param)
        {
            // Values from 0x7FFFFFF0 through 0x7FFFFFFF act as references. XOR with 0x7FFFFFFF
            // turns 0x7FFFFFFF into slot 0 and 0x7FFFFFFD into slot 2 of nAIParam. Any other value
            // is returned unchanged.
            if ((param >> 4) == 0x7FFFFFF)
            {
                uint arg = (uint)(param ^ 0x7FFFFFFF);
                return nAIParam[arg];
            }
            return param;
        }

    }
}
