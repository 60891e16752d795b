using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.GameData;

/// <summary>
/// The skill upgrade window: the level the skill goes to, the materials and the money it costs
/// against what the player holds; the confirm button hands over to the skill window.
/// </summary>
public class SkillUpgradeInfo : MonoBehaviour
{
    public static SkillUpgradeInfo g_Instance;

    public UILabel m_SkillName;
    public UILabel m_SkillLevel;
    public UILabel m_Materials;
    public UILabel m_CostMoney;
    public GameObject m_BtnConfirm;
    public GameObject m_BtnExit;

    private Action m_OnConfirm;

    public static SkillUpgradeInfo Create()
    {
        // Create always replaces g_Instance; OnDestroy clears it only for the window it still
        // points to.
        g_Instance = DataLoadManager.Instance.LoadUI<SkillUpgradeInfo>("CalraRio/SkillWnd/SkillUpgradeInfo");

        g_Instance.transform.parent = (MainPanel.Instance).Foreground;
        g_Instance.transform.localPosition = Vector3.zero;

        UIEventListener.Get(g_Instance.m_BtnConfirm).onClick = g_Instance.ClickConfirm;
        UIEventListener.Get(g_Instance.m_BtnExit).onClick = g_Instance.ClickExit;

        return g_Instance;
    }

    public void SetData(uint skillGroup, Dictionary<uint, uint> materials, long costMoney, Action onConfirm)
    {
        var playerParams = PlayerParams.Instance;
        // The window shows the next level, one above the current one, not the level of the magic
        // passed in.
        var toLevel = (byte)(playerParams.Magics.GetMagicCurrentLevel(skillGroup) + 1);
        var toMagic = _MAGIC_.GetMagicGroupLevel(skillGroup, toLevel);

        m_SkillName.text = toMagic == null ? "--" : toMagic.pName;
        m_SkillLevel.text = "LV. " + toLevel;

        var text = new StringBuilder();
        foreach (var material in materials)
        {
            var item = _ITEM_.GetData(material.Key);
            // Only the first bag stack with a matching ItemID is counted.
            var bagItem = playerParams.Items.BagItems.FirstOrDefault(x => x.ItemID == material.Key);
            // Each line reads "name held/needed", for example "Ore 3/5". An unknown item shows its
            // numeric id, and an item missing from the bag shows 0.
            text.AppendLine((item == null ? material.Key.ToString() : item.pName) + " " + (bagItem == null ? 0 : bagItem.nCount) + "/" + material.Value);
        }
        // TrimEnd drops the newline the last AppendLine adds. An empty material list leaves the
        // label empty.
        m_Materials.text = text.ToString().TrimEnd();
        m_CostMoney.text = playerParams.m_lMoney + "/" + costMoney;

        m_OnConfirm = onConfirm;
    }

    void ClickConfirm(GameObject obj)
    {
        // Before SetData runs, confirm does nothing.
        if (m_OnConfirm != null)
        {
            m_OnConfirm();
        }
    }

    public void ClickExit(GameObject obj)
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // A newer window may already own g_Instance, so only clear it when it is this one.
        if (g_Instance == this)
        {
            g_Instance = null;
        }
    }
}
