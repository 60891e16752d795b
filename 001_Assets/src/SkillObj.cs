/*
 * Drives one skill cell in the UI. It stores a magic setting and the level to show, loads the
 * icon, and decides whether the cell is blocked, greyed or shows pending added points. Tap and
 * press gestures on the GameObject are forwarded as OnClick and OnPressed events that carry the
 * cell. SetSkillData must run before CheckUnlock, SetCanEquip or AddPointChange, because those
 * read m_Skill. Pending points live in m_AddPoint, and UpdateObj adds them to the label and the
 * grey state.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using System;
using System.Linq;
using UnityEngine;

public class SkillObj : MonoBehaviour
{
    public UISprite m_Icon;                 //icon image
    public UILabel m_NumberLabel;
    public UISprite m_NumberFrame;

    //Data
    public int m_SkillLevel;        // skill level
    public uint m_XID;              // magic xid
    public GameObject m_Pointer;
    public GameObject m_Blocker;
    public GameObject m_Shader;
    public UISprite m_Prohibit; // 限制標誌
    public _MAGIC_ m_Skill;                 // data
    public int m_AddPoint = 0;
    public event Action<SkillObj> OnClick;
    public event Action<SkillObj> OnPressed;

    public byte SkillObjId { get; private set; }

    /// <summary>
    /// The dispatcher handlers are assigned with "=", not added, so they replace any earlier onTap
    /// or onPressed on this GameObject; outside code subscribes to the events instead.
    /// </summary>
    private void Awake()
    {
        //Tap
        UIEventDispatcher.Get(this.gameObject).onTap = (o) =>
        {
            if (this.OnClick != null)
                this.OnClick(this);
        };

        UIEventDispatcher.Get(this.gameObject).onPressed = (o) =>
        {
            if (this.OnPressed != null)
                this.OnPressed(this);
        };
    }

    /// <param name="setting">마법 설정</param>
    /// <param name="level">표시할 레벨. null이면 setting.cLevel.</param>
    public void SetSkillData(_MAGIC_ setting, byte? level = null)
    {

        // A null setting leaves every field and the icon unchanged.
        if (setting == null) return;

        // For example, passing level 3 shows "3" even when setting.cLevel is 5; with no level
        // given, cLevel is used.
        byte displayLv = level.HasValue ? level.Value : setting.cLevel;

        m_Skill = setting;
        m_NumberLabel.text = displayLv.ToString();
        m_SkillLevel = displayLv;

        var atlas = setting.pAtlas;
        // An empty atlas or sprite name falls back to the setting's test atlas or sprite.
        if (string.IsNullOrEmpty(atlas))
            atlas = setting.GetTestAtlas();
        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(atlas);

        var spr = setting.pSprite;
        if (string.IsNullOrEmpty(spr))
            spr = setting.GetTestSprite();
        m_Icon.spriteName = spr;

        m_Icon.gameObject.SetActive(true);

        CheckUnlock();
    }

    /// <summary>
    /// The group counts as unlocked if the job list has it, if equip set 0 or 1 of the actual
    /// eqpset grants it, or, when those fail, if the replace data targets it. If unlocked, the cell
    /// is greyed when level plus pending points is 0 or less. If locked, pending points are dropped
    /// and the label goes back to white with the base level.
    /// </summary>
    public void CheckUnlock()
    {
        var gid = m_Skill.uGroup;
        var p = PlayerParams.Instance;
        var unlocked = p.Jobs.UnlockedMagicGroupIDs.Contains(gid);
        unlocked = unlocked | TELRELIN.Game.CharacterBase.GetEquipUnlockMagicGroupIds(p, TELRELIN.Network.Protocols.Structure.DB_EQPSET_DATA.ACTUAL_EQPSET, 0).Contains(gid);
        unlocked = unlocked | TELRELIN.Game.CharacterBase.GetEquipUnlockMagicGroupIds(p, TELRELIN.Network.Protocols.Structure.DB_EQPSET_DATA.ACTUAL_EQPSET, 1).Contains(gid);
        if (!unlocked)
            unlocked = p.EquipManager.EquipSkillReplaceData.IsTargetGroup(gid);

        if (unlocked)
        {
            m_Blocker.SetActive(false);
            m_Shader.SetActive(this.m_SkillLevel + m_AddPoint <= 0);

        }
        else
        {
            m_Blocker.SetActive(true);
            m_AddPoint = 0;
            m_NumberLabel.color = Color.white;
            m_NumberLabel.text = (this.m_SkillLevel  + m_AddPoint).ToString();
            m_Shader.SetActive(false);

        }
    }

    /// <summary>
    /// 確認是否可以裝備(等級不足就不能裝備)
    /// </summary>
    public void SetCanEquip()
    {
        // 等級不足不能裝備, 素質被動技能不能裝備
        this.m_Blocker.SetActive(this.m_SkillLevel <= 0);
        // The blocker shows at level 0 or below, and the shader shows only for a levelled passive
        // skill.
        this.m_Shader.SetActive(this.m_SkillLevel > 0 && this.m_Skill.target == TELRELIN.Game.MagicSystem.MagicTarget.PASSIVE);

    }

    /// <summary>
    /// 加法
    /// </summary>
    public void AddPointChange(bool isAdd)
    {
        if (isAdd)
        {
            //増やす
            var next = _MAGIC_.GetMagicGroupLevel(this.m_Skill.uGroup, (byte)(this.m_SkillLevel + this.m_AddPoint + 1));
            if (next != null && PlayerParams.Instance.Jobs.UnlockedMagicGroupIDs.Contains(m_Skill.uGroup))
                m_AddPoint++; 
        }
        else
        {
            //減らす
            if (m_AddPoint > 0)
                m_AddPoint--; 
        }

        // This runs even when no point changed, so it also refreshes the display.
        UpdateObj();
        
    }
    private void UpdateObj()
    {
        //色
        this.m_NumberLabel.color = (this.m_AddPoint > 0) ? Color.cyan : Color.white;

        //表示
        this.m_NumberLabel.text = (this.m_SkillLevel + m_AddPoint).ToString();

        //顯示置灰
        this.m_Shader.SetActive(this.m_SkillLevel + m_AddPoint <= 0);
    }

    /// <summary>
    /// Turns the cell into a numbered slot marker by hiding the icon. The label is one-based, so a
    /// count of 0 shows "1".
    /// </summary>
    public void SetSkillEquipSlot(int count)
    {
        this.m_Icon.gameObject.SetActive(false);
        this.m_NumberLabel.text = (count + 1).ToString();
    }

    public void InfoSkillObjID(int num)
    {
        // The byte cast keeps only the low 8 bits, so 256 becomes 0.
        this.SkillObjId = (Byte)num;
    }
}
