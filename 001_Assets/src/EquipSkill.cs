/*
 * Window listing one comment row for each equipped item of set 192 that carries a known buff.
 * Create replaces any open instance, places it at x -312 under the main panel and registers it
 * through ChangeNowWnd before SetData builds the rows. Every exit control goes back through
 * BackToPreWnd.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using System.Linq;
using UnityEngine;

public class EquipSkill : BaseWnd
{


    #region Object from inspector
    public UITable m_Table;
    public GameObject m_ExitBtn;
    public GameObject m_Mask;
    public GameObject m_BtnExit;
    #endregion

    public static EquipSkill g_Instance = null;

    public static EquipSkill Create(bool isResume = false)
    {
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<EquipSkill>("CalraRio/AttribWnd/EquipSkill");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new Vector3(-312, 0, 0);
        g_Instance.ChangeNowWnd(isResume);
        g_Instance.SetData();
        return g_Instance;
    }

    public void SetData()
    {
        var pp = PlayerParams.Instance;
        
        foreach (var uniqueIID in pp.EquipManager.GetEquipsID(192)) {
            var item = pp.Items.GetItemByUniqueID(uniqueIID);
            // No row is made for an item that is missing, has no equip data, or whose first buff
            // id (0 when it has none) has no buff setting.
            if (item == null)
                continue;
            var equip = TELRELIN.Network.Protocols.Structure.DB_EQUIP_ITEM_DATA.Load(item);
            if (equip == null)
                continue;
            var buff = _GAME_SETTING_<uint, _BUFF_>.GetData(equip.GetAllBuffs(item).ElementAtOrDefault(0));
            if (buff == null)
                continue;
            var header = EquipSkillComment.Create(m_Table);
            header.SetData(equip, item);
        }
        // Asks the table to lay out the new rows.
        m_Table.repositionNow = true;
        // Handlers are assigned, not added, so repeated SetData calls leave exactly one handler on
        // each control.
        UIEventListener.Get(m_Mask).onClick = ClickExit;
        UIEventListener.Get(m_ExitBtn).onClick = ClickExit;
        UIEventListener.Get(m_BtnExit).onClick = ClickExit;
    }

    public void ClickExit(GameObject obj)
    {
        BackToPreWnd();
    }
}
