/*
 * Shows a skill panel with two tabs: skills granted by equipped items and the passive buffs of the
 * current job. SetData stores a back callback, fills both tables with SkillDetail rows, opens the
 * first tab and wires the tab buttons. The escape button and the background both run the callback
 * and then destroy the panel. Empty names and texts fall back to string 4324.
 */
using System;
using System.Linq;
using UnityEngine;

public class PresentSkill : MonoBehaviour
{
    public const string ResourcePath = "CalraRio/AttribWnd/PresentSkill";

    public GameObject m_InitiativeComment;
    public GameObject m_PassiveComment;
    public UITable m_InitiativeTable;
    public UITable m_PassiveTable;
    public GameObject[] m_Button;
    public UISprite[] m_BtnSprite;
    public UISprite m_SpriteBG;
    public GameObject m_EscBtn;

    private Action mBackClick = null;

    public static PresentSkill Create(GameObject parent)
    {
        var wnd = DataLoadManager.Instance.LoadUI<PresentSkill>(ResourcePath, true);
        wnd.transform.parent = parent.transform;
        // Places the panel 312 units left of the parent's origin.
        wnd.transform.localPosition = new Vector3(-312f, 0f);
        return wnd;
    }

    public void SetData(Action onClick)
    {
        mBackClick = null;
        mBackClick = onClick;
        InitiativeSkill();
        PassiveSkill();

        // Selects the first tab before the handlers are attached, so the panel opens on the
        // equipment skills.
        OnClickBtn(m_Button[0]);
        UIEventListener.Get(m_Button[0]).onClick = OnClickBtn;
        UIEventListener.Get(m_Button[1]).onClick = OnClickBtn;

        UIEventListener.Get(m_EscBtn).onClick = OnClickBack;

        UIEventListener.Get(m_SpriteBG.gameObject).onClick = OnClickBack;
    }

    private void InitiativeSkill()
    {
        var equip = TELRELIN.Data.PlayerParams.Instance.EquipManager;
        var equipIds = equip.GetEquipsID(192).ToList();

        // Items with no data or no equipment record are skipped.
        foreach (var id in equipIds)
        {
            var item = TELRELIN.Data.PlayerParams.Instance.Items.GetItemByUniqueID(id);
            if (item == null || item.ItemData == null)
                continue;

            var info = TELRELIN.Network.Protocols.Structure.DB_EQUIP_ITEM_DATA.Load(item);
            if (info == null)
                continue;

            // Buff IDs with no _BUFF_ setting map to null and are dropped.
            var skills = info.GetAllBuffs(item)
                                    .Select(bid => TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._BUFF_>.GetData(bid))
                                    .Where(bs => bs != null);

            foreach (var skill in skills)
            {
                var name = String.IsNullOrEmpty(skill.pName) ?
                    TELRELIN.GameData._STRING_.GetString(4324u) :
                    skill.pName;
                var comment = String.IsNullOrEmpty(skill.pComment) ?
                    TELRELIN.GameData._STRING_.GetString(4324u) :
                    skill.pComment;

                // Equipment rows use string 4308 as their job label and show the buff's cLevel.
                // They are restyled in black at scale 30 with no background sprite.
                var detail = SkillDetail.Create(m_InitiativeTable.gameObject);
                detail.SetSkillDetail(skill.cLevel, TELRELIN.GameData._STRING_.GetString(4308u), name, comment);
                detail.m_LabelJob.color = Color.black;
                detail.m_LabelJob.effectStyle = UILabel.Effect.None;
                detail.m_LabelJob.transform.localScale = new Vector3(30f, 30f, 0f);
                detail.m_SpriteBG.gameObject.SetActive(false);
            }
        }
        // Has the table lay out the newly added rows.
        m_InitiativeTable.repositionNow = true;
    }

    private void PassiveSkill()
    {
        // Passive rows are the current job's buffs without the JOB_BUFF_SHARE rule, sorted by
        // required job level from lowest to highest.
        var jobBuffs = TELRELIN.GameData._JOB_BUFF_.Range(TELRELIN.Data.PlayerParams.Instance.Jobs.CurrentType)
                        .Where(s => s.RuleArgs.Rules.All(r => r != TELRELIN.GameData.BuffRuleArguments.Rule.JOB_BUFF_SHARE))
                        .OrderBy(s => s.CondJobLv).ToList();

        foreach (var skill in jobBuffs)
        {
            // Shared buffs show string 4325 as their target; the others show the name of the job
            // they require.
            var target = skill.Share ? TELRELIN.GameData._STRING_.GetString(4325u) :
                TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._JOB_>.GetData(skill.CondJob).pName;
            var comment = String.IsNullOrEmpty(skill.Comment) ?
                TELRELIN.GameData._STRING_.GetString(4324u) :
                skill.Comment;
            var fullComment = String.IsNullOrEmpty(skill.FullComment) ?
                TELRELIN.GameData._STRING_.GetString(4324u) :
                skill.FullComment;

            var detail = SkillDetail.Create(m_PassiveTable.gameObject);
            detail.SetSkillDetail(skill.CondJobLv, target, comment, fullComment);
        }
        m_PassiveTable.repositionNow = true;
    }

    /// <summary>
    /// Swaps the visible comment panel and the tab sprite names; any other object changes nothing.
    /// </summary>
    private void OnClickBtn(GameObject obj)
    {
        if (obj == m_Button[0])
        {
            m_InitiativeComment.SetActive(true);
            m_PassiveComment.SetActive(false);
            m_BtnSprite[0].spriteName = "InitiativeBtn02";
            m_BtnSprite[1].spriteName = "property01";
        }
        else if (obj == m_Button[1])
        {
            m_InitiativeComment.SetActive(false);
            m_PassiveComment.SetActive(true);
            m_BtnSprite[0].spriteName = "InitiativeBtn01";
            m_BtnSprite[1].spriteName = "property02";
        }
    }

    /// <summary>
    /// The callback, when one is set, runs before the panel is destroyed.
    /// </summary>
    public void OnClickBack(GameObject obj)
    {
        if (mBackClick != null)
        {
            mBackClick();
        }

        Destroy(gameObject);
    }
}
