/*
 * Applies extension rows to quests that are already loaded. A row with a demand type rebuilds that
 * demand of its quest, while a typeless row with a guide stage adds a guide point to an existing
 * demand. Load blocks until the _QUEST_ and _OBJECT_ tables report done, because each row's
 * constructor looks up both. Rows are keyed by load order rather than by their own ids.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Game;
using static TELRELIN.Game.QUEST;

namespace TELRELIN.GameData
{
    public class _QUESTEX_ : _GAME_SETTING_<_QUESTEX_>
    {
        //demand(extend) index 1~n, data extend form attributes to struct
        //0 index not member
        public uint uQuestID = _GAME_SETTING_<uint, _QUESTEX_>.GetUInt("quest_id");
        public Int32 uDemandID = _GAME_SETTING_<uint, _QUESTEX_>.GetInt("demand_id");
        public uint uGuideStage = _GAME_SETTING_<uint, _QUESTEX_>.GetUInt("guide_stage");
        public Int32[] GuideXZ = _GAME_SETTING_<uint, _QUESTEX_>.GetIntArray("guide_point");
        public TELRELIN.Game.QUEST.DemandType type = (DemandType)_GAME_SETTING_<uint, _QUESTEX_>.GetByte("type");
        public Int32[] nParam = _GAME_SETTING_<uint, _QUESTEX_>.GetMultipleAttributeToIntArray("param", 5);
        public int nWarpStage = _GAME_SETTING_<uint, _QUESTEX_>.GetInt("warp_stage");
        public string pName = GetString("name");

        public _QUESTEX_()
        {//constructor
            // Unknown quest ids and missing demands are skipped silently, and a typeless row
            // without a guide stage does nothing.
            if (DemandType.None != type)
            {
                _QUEST_ pQData = _QUEST_.GetData(uQuestID);
                if (null != pQData)
                {
                    pQData.SetDemand(this);
                }
            }
            else if (0 != uGuideStage)
            {//spin0 (old) guide
                _QUEST_ pQData = _QUEST_.GetData(uQuestID);
                if (null != pQData)
                {
                    _QUESTDEMAND_ pQdemand = pQData.GetDemand(this);
                    if (null != pQdemand)
                    {
                        pQdemand.SetGuideData(this);
                    }
                }
            }
        }

        public new static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (null == Data_list) return;

            //忙等待任務設定表
            Logger.Instance.Debug("Begin SpinWait wait _QUEST_ loading by _QUESTEX_ load");
            // The spin loop has no timeout, so this Load must run while the _QUEST_ load runs on
            // another thread, or after that load has finished.
            while (!_GAME_SETTING_<uint, _QUEST_>.Done) { System.Threading.Thread.SpinWait(4); }
            Logger.Instance.Debug("End SpinWait wait _QUEST_ loading by _QUESTEX_ load");

            //忙等待資源物件設定表
            Logger.Instance.Debug("Begin SpinWait wait _OBJECT_ loading by _QUESTEX_ load");
            while (!_GAME_SETTING_<ulong, _OBJECT_>.Done) { System.Threading.Thread.SpinWait(4); }
            Logger.Instance.Debug("End SpinWait wait _OBJECT_ loading by _QUESTEX_ load");


            //type 0 is not member
            //由於父物件 _GAME_SETTING_ load時會取出 Id 黨重新建構 Desc 自定義 Descriptor參考
            //所以先進行特殊設定
            uint z = 1;

            //主物件 Descriptor
            _GAME_SETTING_<_QUESTEX_>.Load(Data_list);
            // The key callback numbers rows 1, 2, 3 in order, so keys stay unique even when
            // quest_id and demand_id repeat.
            _GAME_SETTING_<uint, _QUESTEX_>.Load(Data_list, delegate(out uint key)
            {
                key = z++;
                return 0 != key;
            });
            // Each row's effect lives on in the _QUEST_ demand its constructor updated, so the
            // table is cleared once loading ends.
            _GAME_SETTING_<uint, _QUESTEX_>.Clear();
        }
    }//end class

}//end namespace
