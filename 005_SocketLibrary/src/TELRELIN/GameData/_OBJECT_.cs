/*
 * Loads placed map objects and keys each one by packing the stage id into the top 32 bits and the
 * tag into the next 8 bits. The low 24 bits count consecutive rows that share the same stage and
 * tag. GetData and the two RangeData overloads rebuild this packing to fetch the first row for a
 * tag, every row for a tag, or every row in a stage. Each constructed object is passed to
 * _GUILD_INFO_.SetupGuildMaid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.TutorialSystem;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.GameData
{
    /// <summary>
    /// 什麼條件下給予什麼物件，也用來組合場景
    /// </summary>
    public sealed class _OBJECT_ : _GAME_SETTING_<ulong, _OBJECT_>
    {
        #region 私有屬性

        /// <summary>
        /// Key given to the previously accepted row. Each new key is compared against it to number
        /// runs of rows with the same stage and tag.
        /// </summary>
        private static ulong m_qLastKey;

        private static _GAME_SETTING_<ulong, _OBJECT_>.KeyFunc m_KeyFunc = (out ulong key) =>
        {
            key = 0;
            var stage = GetUInt("stage");
            // The function returns false for rows with stage 0 or tag 0, so those rows are not
            // loaded.
            if (stage == 0)
                return false;
            var tag = GetByte("tag");
            if (tag == 0)
                return false;

            // Example: stage 5 and tag 2 give 0x0000000502000000. A following row with the same
            // stage and tag gets 0x0000000502000001, and the next one 0x0000000502000002.
            key = ((ulong)stage << 32);
            key |= ((ulong)tag << 24);

            // Only the previous row counts. Shifting right by 24 drops the counter, so this
            // compares just the stage and tag bits of the two keys.
            if ((m_qLastKey >> 24) == (key >> 24))
                key = m_qLastKey += 1;
            else
                m_qLastKey = key;

            return true;
        };

        #endregion

        #region 欄位
        public ulong uKey = m_Key;
        /// <summary>
        /// 地圖id
        /// </summary>
        public uint uStage = GetUInt("stage");

        /// <summary>
        /// 事件編號
        /// </summary>
        public byte tag = GetByte("tag");

        /// <summary>
        /// 物件名稱
        /// </summary>
        public string pName = GetString("name");

        /// <summary>
        /// 已啟動
        /// </summary>
        public bool bEnabled = GetByte("enabled", 1) != 0;

        /// <summary>
        /// 生成的物件外型
        /// </summary>
        public string pPrefab = GetString("prefab");

        /// <summary>
        /// 地圖圖像座標位置
        /// </summary>
        public Vector pos = new Vector(GetFloat("x"), GetFloat("z"));

        /// <summary>
        /// 物件朝向角度
        /// </summary>
        public int nDirection = GetInt("dir");

        /// <summary>
        /// 範圍
        /// </summary>
        public float fRange = GetFloat("range");

        /// <summary>
        /// 在場景上的碰撞物件
        /// </summary>
        public int[] ColliderParam = GetIntArray("collider");

        /// <summary>
        /// 物件類型
        /// </summary>
        public ObjectType cType = (ObjectType)GetByte("type");

        public bool ColliderModify
        {
            get
            {
                // True when any collider entry is nonzero.
                return ColliderParam.Where(n => n != 0).Any();
            }
        }
        /// <summary>
        /// X, Y, Width and Height index the collider array directly, so the array needs at least
        /// four entries.
        /// </summary>
        public int X { get { return ColliderParam[0]; } }
        public int Y { get { return ColliderParam[1]; } }
        public int Width { get { return ColliderParam[2]; } }
        public int Height { get { return ColliderParam[3]; } }

        /// <summary>
        /// 觸發事件
        /// </summary>
        public int[] nEvent = GetIntArray("event");

        /// <summary>
        /// Holds the absolute values of the event entries: -7 and 7 both become 7. nEvent keeps the
        /// sign.
        /// </summary>
        public uint[] uEvent = Array.ConvertAll<int, uint>(GetIntArray("event"),
            delegate(int i)
            {
                return i >= 0 ? (uint)i : (uint)(-i);
            });

        /// <summary>
        /// 產生怪物編號
        /// </summary>
        public int nParam1 = GetInt("param1");

        public int nParam2 = GetInt("param2");

        public int nParam3 = GetInt("param3");

        public int nParam4 = GetInt("param4");

        public int nParam5 = GetInt("param5");

        public int nParam6 = GetInt("param6");
        #endregion
        public static IEnumerable<_OBJECT_> FindMonsterSpawn(uint monsterId)
        {
            // Linear scan of every loaded object. The int-to-uint comparison is done as long, so a
            // negative nParam1 never matches.
            return m_datas.Values.Where(
                o => o.cType == ObjectType.GEN &&
                    o.nParam1 == monsterId);
        }

        public _OBJECT_()
        {
            // Field initializers have already run at this point, so SetupGuildMaid sees this row's
            // field values.
            TELRELIN.GameData._GUILD_INFO_.SetupGuildMaid(this);
        }

        public string GetGuildMaidAtlas() 
        {
            // Reads the param2 column through GetString; nParam2 reads the same column as an
            // integer.
            return GetString("param2");
        }

        public string GetGuildMaidSprite()
        {
            return GetString("param3");
        }

        public bool IsTheSameNPC(_OBJECT_ npc2)
        {
            // Compares names only, so two objects on different stages with the same name count as
            // the same NPC.
            return this.pName == npc2.pName;
        }

        /// <summary>
        /// 處理載入
        /// </summary>
        /// <param name="Data_list"></param>
        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null)
                return;

            _GAME_SETTING_<ulong, _OBJECT_>.Load(Data_list, m_KeyFunc);
        }
        /// <summary>
        /// 查詢特定地圖與tag的事件
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static _OBJECT_ GetData(uint stage, byte tag)
        {
            // Builds the key of the first row in a stage-and-tag run (counter 0). Later rows of
            // that run are not returned here.
            ulong key = ((ulong)stage << 32) | ((ulong)tag << 24);

            return GetData(key);
        }
        public static List<_OBJECT_> RangeData(uint stage, byte tag)
        {
            var from = ((ulong)stage << 32) | ((ulong)tag << 24);
            // The range covers counters 0 through 0xFFFFFF, which is every row with this stage and
            // tag.
            var to = from | 0xffffff;
            return RangeData(from, to);
        }
        public static List<_OBJECT_> RangeData(uint stage)
        {
            var from = ((ulong)stage << 32);
            // The range covers all tags and counters within the stage.
            var to = from | 0xffffffff;
            return RangeData(from, to);
        }
    }
}
