/*
 * Shows a single reward for a guild quest. SetData only resolves the quest's static data into
 * QuestData; the icon itself is built in Start. SetData therefore has to run before Start, as
 * GuildQuestPanel and GuildQuestReport do right after creating it. StartSetIcon picks one reward
 * kind and shows it either as an item icon through NodeItem or as a +amount label on the GEXP
 * node, switching the other off.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.ItemSystem;
using UnityEngine;

public class GuildQuestRewardIcon : MonoBehaviour
{
    public GameObject m_NodeGEXP;
    public UILabel m_GExpGet;

    public UILabel m_ValueName;

    private DB_ITEM_DATA m_ItemDB;

    private NodeItem m_NodeItem;

    public _QUEST_ QuestData { get; private set; }

    public bool SetData(uint questId)
    {
        _QUEST_ questStatic = _GAME_SETTING_<uint, _QUEST_>.GetData(questId);
        if (null == questStatic)
        {
            QuestData = null;
            return false;
        }
        QuestData = questStatic;
        return true;
    }

    private void Start()
    {
        bool isreport = StartSetIcon();
        gameObject.SetGray(isreport);

        var result = PlayerParams.Instance.QuestManager.GetCanCatchQuest(QuestData);
        if (result.cResult != 1)
        {
            gameObject.SetGray(isreport);
        }
    }

    public bool StartSetIcon()
    {
        bool isreport = false;
        Reward reward = PlayerParams.Instance.QuestManager.GetRewardThisTime(QuestData);
        _QUESTREWARD_ rewardStatic = PlayerParams.Instance.QuestManager.GetQuestReward(QuestData, -1, false);

        System.Collections.Generic.IDictionary<ItemRankData, int> rs = null;
        if (null != rewardStatic)
            rs = rewardStatic.GetItemsIncludeOld();

        // Priority: the first entry of the reward item table, then GEXP, then Money, then JEXP.
        // With none of them the icon hides itself.
        if (null != rs && rs.Count > 0)
        {
            //目前只考虑第一个
            IconAsItem(System.Linq.Enumerable.FirstOrDefault(rs.Keys), System.Linq.Enumerable.FirstOrDefault(rs.Values));
            // Only the item branch can return true: when the quest does not count reports and has
            // already been passed.
            if (!QuestData.isReportCount
                && PlayerParams.Instance.QuestManager.IsQuestPassed(QuestData.id))
            {
                isreport = true;
            }
        }
        else if (0 < reward.GEXP())
        {
            IconAsAdd(_STRING_.GetString(4960), reward.GEXP());
        }
        else if (0 < reward.Money)
        {
            IconAsItem((int) reward.Money, "Atlas/ui_main/ui_main", "Icon0001");
        }
        else if (0 < reward.JEXP())
        {
            IconAsAdd(_STRING_.GetString(4706), reward.JEXP());
        }
        else
        {
            gameObject.SetActive(false);
        }
        return isreport;
    }

    /// <summary>
    /// Drops any item icon made earlier and shows the value name with a plus sign, so 250 becomes
    /// +250.
    /// </summary>
    private void IconAsAdd(string valueName, long amount)
    {
        if (null != m_NodeItem)
            Destroy(m_NodeItem.gameObject);

        m_ValueName.text = valueName;
        m_GExpGet.text = "+" + amount;

        m_NodeGEXP.SetActive(true);
    }

    private void IconAsItem(int amount, string ats, string spt)
    {
        //先用0类型
        m_ItemDB = DB_ITEM_DATA.CreateItem(131, 0, (byte)0);
        // The money amount is stored as the item count. The atlas and sprite passed on override
        // the icon image in SetIcon.
        m_ItemDB.nCount = amount;

        SetIcon(ats, spt);
    }

    private void IconAsItem(ItemRankData aItem, int amount)
    {
        m_ItemDB = DB_ITEM_DATA.CreateItem(aItem.ItemID, 0, aItem.Rank);
        m_ItemDB.nCount = amount;

        SetIcon();
    }

    private void SetIcon(string ats = "", string spt = "")
    {
        NodeItemInitParams param = new NodeItemInitParams();

        param.m_Anchor = gameObject;
        // The current node is handed in and the returned node kept, so repeated calls work on the
        // latest one.
        param.m_NodeItem = m_NodeItem;
        param.m_eqpItem = m_ItemDB;
        // The atlas and sprite override applies only when both strings are non-empty, so the
        // item-rank overload keeps the item's own image.
        if (string.Empty != ats && string.Empty != spt)
        {
            param.m_atlas = ats;
            param.m_sprite = spt;
        }
        m_NodeItem = NodeItem.Refresh(param, false);

        m_NodeGEXP.SetActive(false);
    }
}
