/*
 * Shows one row of the monster album list and keeps that row's drop list. SetData resolves the
 * monster from a group id. It keeps the data only when the player has a kill record for the group
 * or the TestOption show-all flag is set; otherwise the row is shown locked. Tapping the row makes
 * it the album's g_MobSelected, builds its drop list and asks the window to refresh, and
 * PanelMobDrop then reads the list by count and index. The warp button looks for the first spawn
 * stage the player may warp to.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.GameData;

public class MobDataOneRow : MonoBehaviour {
    public UILabel m_MobId = null;
    public UILabel m_MobName = null;

    public GameObject m_Collider = null;
    public GameObject m_Border = null;
    private _MONSTER_ m_MobData = null;
    public _MONSTER_ MobSetting { get { return m_MobData; } }

    public GameObject m_ButtonWarp = null;

    public void SetData(uint groupId)
    {
        m_MobData = _MONSTER_.GetDataByGroup(groupId);
        // The group id is zero-padded to three digits, so 7 becomes "007" and 1234 stays "1234".
        m_MobId.text = _STRING_.Format(4609, groupId.ToString("000"));
        if (m_MobData != null)
        {
            if (TELRELIN.Data.PlayerParams.Instance.m_MobRecord.ContainsKey(m_MobData.uGroup) || SingletonMonoBehaviour<TestOption>.Instance.m_MobAlbumShowAll)
            {
                m_MobName.text = m_MobData.pName;
            }
            else
            {
                // Nulling the data locks the row: MobSetting returns null, the drop list stays
                // empty and the warp button does nothing.
                m_MobData = null;
                m_MobName.text = _STRING_.GetString(4607);
                m_ButtonWarp.SetActive(false);
            }
        }
        else
        {
            m_MobData = null;
            m_MobName.text = _STRING_.GetString(4607);
            m_ButtonWarp.SetActive(false);
        }

        // Makes drags that start on the row's collider scroll the list panel the row sits in.
        m_Collider.gameObject.AddComponent<UIDragPanelContents>();
        m_Collider.gameObject.SetActive(true);
    }

    // ===== 掉寶清單

    private List<_ITEM_> m_DropList = new List<_ITEM_>();

    public void UpdateDropItemList()
    {
        // The list is cleared first, so a locked row ends up with an empty list.
        m_DropList.Clear();

        if (m_MobData == null)
            return;

        foreach (uint it in m_MobData.uDrop)
        {
            _DROP_ info = _DROP_.GetData(it);

            if (null != info)
            {
                foreach (uint itemId in info.uDrop)
                {
                    // An item that appears in several drop tables, or twice in one, is added only
                    // once.
                    if (null != m_DropList.Find(s => s.id == itemId))
                        continue;

                    _ITEM_ itemInfo = _ITEM_.GetData(itemId);
                    if (null == itemInfo)
                        continue;

                    m_DropList.Add(itemInfo);
                }
            }
        }

        // Drops are shown in ascending item id order.
        m_DropList.Sort((a, b) => { return a.id.CompareTo(b.id); });
    }

    public int GetDropItemListCount()
    {
        return m_DropList.Count;
    }

    public _ITEM_ GetDropItemByIndex(int idx)
    {
        // An index at or past the end returns null, which the grid can show as an empty slot.
        return (m_DropList.Count > idx) ? m_DropList[idx] : null;
    }

    // ===== 按鈕動作

    public void OnBtnWarpOpen()
    {
        if (MobAlbumWnd.g_Instance == null)
            return;

        if (m_MobData == null)
            return;

        var mapWarpParam = new MapWarpParams();
        // A stage id of 0 means no reachable stage has been found yet.
        mapWarpParam.m_StageId = 0;
        var player = TELRELIN.Data.PlayerParams.Instance;

        // Spawn nodes are checked in the order FindMonsterSpawn returns them, and the first stage
        // that IsAllowWarp accepts wins, entering through portal tag 1.
        foreach (var node in _OBJECT_.FindMonsterSpawn(m_MobData.id))
        {
            TELRELIN.Game.StageBase.CheckMapWarpResult checkRes = TELRELIN.Game.StageBase.IsAllowWarp(player, node.uStage);
            Logger.Instance.Debug("C2M_ChangeStage IsAllowWarp.Res=" + checkRes);
            if (TELRELIN.Game.StageBase.IsOK(checkRes))
            {
                mapWarpParam.m_StageId = node.uStage;
                mapWarpParam.m_PortalTag = 1;
                break;
            }
        }

        if (mapWarpParam.m_StageId != 0)
        {
            MapWarpWnd.Create( MainPanel.Instance.Popup.gameObject, mapWarpParam );
        }
        else
        {
            // Shown when none of the monster's spawn stages allow a warp.
            CommonAskWnd.Alert(3167, 0);
        }
    }

    // ===== 事件 Function

    void OnBtnMobSelect(GameObject go)
    {
        // A visible border marks the selected row, so tapping that same row again does nothing.
        if (m_Border.gameObject.activeSelf == false)
        {
            if (MobAlbumWnd.g_MobSelected != null)
                MobAlbumWnd.g_MobSelected.m_Border.SetActive(false);

            MobAlbumWnd.g_MobSelected = this;
            m_Border.gameObject.SetActive(true);
            UpdateDropItemList();

            // The window refreshes only when its drop panel exists, because OnBtnMobSelected
            // rebuilds that panel.
            if (MobAlbumWnd.g_Instance != null && MobAlbumWnd.g_Instance.m_PanelMobDrop != null)
                MobAlbumWnd.g_Instance.OnBtnMobSelected();
        }
    }

    void TestClick(GameObject go)
    {

    }

    void TestDrag(GameObject go, Vector2 delta)
    {
    }

    // ===== 起始 Function

    void Start()
    {
        // TapGesture
        UIEventDispatcher.Get(m_Collider.gameObject).onTap += OnBtnMobSelect;
        // Only presses shorter than the 0.3 threshold count as taps, so longer presses are free to
        // drag the list.
        UIEventDispatcher.Get(m_Collider.gameObject).SetHowShortAsTap(0.3f);

        // Every row starts unselected.
        m_Border.SetActive(false);
    }
}
