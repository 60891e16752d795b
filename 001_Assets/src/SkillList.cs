/*
 * Shows one job skill row with its level label, name and icon. Icon clicks and presses are passed
 * on tagged as a job skill. An upgrade button appears only when a next level exists. Everything is
 * set up once in Start from m_JobLV and m_SkillGroup.
 */
using System;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;

public class SkillList : MonoBehaviour
{
    public UILabel m_SkillLV;
    public SkillObj m_SkillObj;
    public GameObject m_UpgradeBtn;
    public UILabel m_NameLable;
    public uint m_JobLV;
    public byte EquipSet;
    public uint m_SkillGroup;

    public event Action<_MAGIC_> OnClickUpgrade;
    public event Action<SkillObj, SkillSource> OnClickIcon;
    public event Action<SkillObj, SkillSource> OnPressedIcon;

    void Start()
    {
        m_SkillLV.text = "LV. " + m_JobLV;
        _MAGIC_ magicGroup = PlayerParams.Instance.GetGroupMagic(m_SkillGroup);
        m_NameLable.text = magicGroup.pName;
        m_SkillObj.SetSkillData(magicGroup);
        m_SkillObj.OnClick += (so) => 
        { 
            if (OnClickIcon != null) 
            {
                OnClickIcon(m_SkillObj, SkillSource.Job);
            }
        };
        m_SkillObj.OnPressed += (so) =>
        {
            if (OnPressedIcon != null)
            {
                OnPressedIcon(m_SkillObj, SkillSource.Job);
            }
        };

        byte level = magicGroup.cLevel;
        // Looks up the level after the current one, so current level 4 looks up 5. If there is no
        // such level the button is hidden; otherwise its click raises OnClickUpgrade with the
        // icon's skill.
        _MAGIC_ skillLevel = _MAGIC_.GetMagicGroupLevel(m_SkillGroup, ++level);
        if (skillLevel == null)
        {
            m_UpgradeBtn.SetActive(false);
        }
        else
        {
            // Assigned with = rather than +=, so it replaces any other click handler on the
            // button.
            UIEventListener.Get(m_UpgradeBtn).onClick = (x) =>
            {
                if (OnClickUpgrade != null)
                {
                    OnClickUpgrade(m_SkillObj.m_Skill);
                }
            };
        }
    }
}
