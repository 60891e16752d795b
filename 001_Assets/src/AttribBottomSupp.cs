/*
 * Lets the player choose between the weapon and shield support equipment sets and pick, auto-fill
 * or clear the items of the chosen set. The chosen set type lives in a static field shared by
 * every instance, and the tab buttons, the picker callbacks and the save packet all read it.
 * Picking opens ItemWndPicker filtered by that type and capped at the set's item count. The picker
 * calls CallBackEqpSuppCheck on each selection and CallBackEqpSuppSave with the chosen ids, which
 * posts C2M_EqpsetSave. An incoming M2C_EqpsetSave is handled by HandleM2C_EqpsetSave, which
 * reselects the matching tab and refreshes the item list.
 */
using System.Text;
using UnityEngine;

using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

public class AttribBottomSupp : AttribBottomPanel<AttribBottomSupp>
{
    /// <summary>
    /// Sprite names for the two toggle states: the selected tab shows BTN_DOWN and the other shows
    /// BTN_UP.
    /// </summary>
    private const string BTN_UP = "k0034";
    private const string BTN_DOWN = "k0035";

    public GameObject m_AnchorEqpSupp;  // 각 장비의 명칭들이 위치할 앵커
    // GUI 관련
    public GameObject m_BtnEqpSuppWp;
    public GameObject m_BtnEqpSuppSh;

    public GameObject m_BtnAuto;
    public GameObject m_BtnClear;

    private PanelEqpSupp m_PanelEqpSupp;

    #region 서포트

    /// <summary>
    /// Static, so the chosen type outlives any single panel instance; Start reads it through
    /// IsWeapon to restore the tab that was chosen last, with weapon as the starting default.
    /// </summary>
    private static byte g_EqpSuppType = DB_EQPSET_DATA.SUPP_WEAPON;
    public static bool IsWeapon()
    {
        if (g_EqpSuppType == DB_EQPSET_DATA.SUPP_WEAPON)
        {
            return true;
        }
        return false;
    }
    public static bool IsShield()
    {
        if (g_EqpSuppType == DB_EQPSET_DATA.SUPP_SHIELD)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only reads an existing set; GetOrCreateCurrentEqpSupp below is used when saving, so that the
    /// outgoing packet always carries a set object.
    /// </summary>
    public static DB_EQPSET_DATA GetCurrentEqpSupp()
    {
        return PlayerParams.Instance.EquipManager.GetEqpset(g_EqpSuppType);
    }
    
    private DB_EQPSET_DATA GetOrCreateCurrentEqpSupp()
    {
        return PlayerParams.Instance.EquipManager.GetOrCreateEqpset(g_EqpSuppType);
    }

    /// <summary> 한 쌍의 세트 아이템들을 저장할 목록을 불러오는 함수
    /// </summary>
    public void OnBtnEqpSuppPickup()
    {
        // 이전단계의 선택
        DB_EQPSET_DATA eqp = GetCurrentEqpSupp();

        // 아이템 선택 창에 넘길 파라미터
        ItemWndPickerParam wpparam = new ItemWndPickerParam();
        // Any type other than weapon or shield leaves FilterType at its default.
        if (g_EqpSuppType == DB_EQPSET_DATA.SUPP_WEAPON)
        {
            wpparam.FilterType = NodeItemList.ItemFilterType.WEAPON;
        }
        else if (g_EqpSuppType == DB_EQPSET_DATA.SUPP_SHIELD)
        {
            wpparam.FilterType = NodeItemList.ItemFilterType.DEFENSE;
        }
        wpparam.uMaxItemNum = DB_EQPSET_DATA.EqpSuppCountGet(eqp);
        wpparam.sWndTitle = _STRING_.GetString(3903);
        wpparam.onGetSelect = this.CallBackEqpSuppSave;
        wpparam.onCheckSelect = this.CallBackEqpSuppCheck;

        ItemWndPicker.Create(false);
        ItemWndPicker.g_Instance.SetData(wpparam);
    }

    /// <summary>
    /// Returns true only when the item data is present, the item is equipment, and IsInEqpset(did,
    /// 0) is false, which this code treats as already equipped.
    /// </summary>
    public static bool IsProperSuppEqpCore(DB_ITEM_DATA did)
    {
        // 개체 Null 은 안됨.
        if (did.ItemData == null)
        {
            return false;
        }

        // 장비가 아니면 안됨
        if (!_ITEM_EquipExpansion.IsEquipment(did.ItemData))
        {
            return false;
        }

        // 이미 장착중인 경우

        if(PlayerParams.Instance.IsInEqpset(did, 0))
        {
            return false;
        }

        return true;
    }

    /// <summary> 아이템이 선택 또는 해제될 때, 모든 선택된 아이템들을 매개변수로 대리자에서 호출해준다. 이것은  장비 서포트 전용 함수이며, 장비인지, 장착중인지 체크한다.
    /// </summary>
    public bool CallBackEqpSuppCheck(DataItemPanel dip, int nSelectCount)
    {
        // nSelectCount is the number already selected, so a new pick is refused once that count
        // reaches the cap; for example, with a maximum of 3, picks are allowed at 0, 1 and 2
        // selected and refused at 3.
        DB_EQPSET_DATA eqp = GetCurrentEqpSupp();
        int iMaxEqp = (int)DB_EQPSET_DATA.EqpSuppCountGet(eqp);

        if (!IsProperSuppEqpCore(dip.m_DBItem))
            return false;

        if (iMaxEqp <= nSelectCount)
            return false;

        return true;
    }

    public void CallBackEqpSuppSave(long[] items)
    {
        EqpSuppSaveToServer(items);
    }

    public void EqpSuppSaveToServer(long[] items)
    {
        // The id array fully replaces CurrentSetItems, so an empty array from the Clear button
        // empties the set.
        C2M_EqpsetSave ev = new C2M_EqpsetSave();
        ev.eqpset = GetOrCreateCurrentEqpSupp(); // 없으면 만들고, 있으면 해당 내용을 불러와
        ev.eqpset.CurrentSetItems = items;
        NetworkTask.PostPacket(ev);
    }

    /// <summary> 이벤트에서 호출하는 장비 서포트 저장/해제에 반응하는 코드
    /// </summary>
    public void HandleM2C_EqpsetSave(M2C_EqpsetSave protocol)
    {
        // The returned set id decides which tab gets selected, so after a save the UI switches to
        // the set that was saved; any other id only refreshes the eqpset window.
        if (protocol.eqpset.cId == DB_EQPSET_DATA.SUPP_WEAPON)
        {
            OnBtnEqpSuppWeapon(null);   // 하단 UI 처리
        }
        else if (protocol.eqpset.cId == DB_EQPSET_DATA.SUPP_SHIELD)
        {
            OnBtnEqpSuppShield(null);
        }

        if (AttribWndEqpset.g_Instance != null)
            AttribWndEqpset.g_Instance.SetData();
    }

    public void OnBtnEqpSuppWeapon(GameObject go)
    {
        TELRELIN.Logger.Instance.Debug(" -- -- -- OnBtnEqpSuppWeapon ");

        // m_PanelEqpSupp stays null until Start loads it, hence the null check before refreshing
        // the list.
        m_BtnEqpSuppWp.GetComponentInChildren<UISprite>().spriteName = AttribBottomSupp.BTN_DOWN;
        m_BtnEqpSuppSh.GetComponentInChildren<UISprite>().spriteName = AttribBottomSupp.BTN_UP;

        g_EqpSuppType = DB_EQPSET_DATA.SUPP_WEAPON;

        // 장비를 보여주는 대리자 리스트 업데이트
        if (m_PanelEqpSupp != null)
        {
            m_PanelEqpSupp.UpdateItemList();
        }
    }
    public void OnBtnEqpSuppShield(GameObject go)
    {
        TELRELIN.Logger.Instance.Debug(" -- -- -- OnBtnEqpSuppShield ");

        m_BtnEqpSuppWp.GetComponentInChildren<UISprite>().spriteName = AttribBottomSupp.BTN_UP;
        m_BtnEqpSuppSh.GetComponentInChildren<UISprite>().spriteName = AttribBottomSupp.BTN_DOWN;

        g_EqpSuppType = DB_EQPSET_DATA.SUPP_SHIELD;

        // 장비를 보여주는 대리자 리스트 업데이트
        if (m_PanelEqpSupp != null)
        {
            m_PanelEqpSupp.UpdateItemList();
        }
    }

    public void OnBtnEqpSuppAuto(GameObject go)
    {
        // The auto-set window is created for whichever set type is currently selected.
        AutomaticEqpset.Create(g_EqpSuppType);
    }
    public void OnBtnEqpSuppClear(GameObject go)
    {
        // Clearing goes through the same save path as the picker, sending an empty item list.
        CallBackEqpSuppSave(new long[0]);
    }

    public void UpdateEqpSuppList()
    {
        if(m_PanelEqpSupp != null)
        {
            m_PanelEqpSupp.UpdateItemList();
        }
    }
    #endregion

    public override AttribWnd.BottomPanelType MyType()
    {
        return AttribWnd.BottomPanelType.Support;
    }

    public override void PanelDrag(GameObject go, Vector2 delta)
    {
        AttribWnd.g_Instance.DragPanelEtc(go, delta);
    }

    public override void PanelRelease(GameObject go)
    {
        // Passes null instead of go to ReleasePanelEtc.
        AttribWnd.g_Instance.ReleasePanelEtc(null);
    }

    private void Start()
    {
        UIEventDispatcher.Get(m_BtnEqpSuppWp.gameObject).onTap += OnBtnEqpSuppWeapon;
        UIEventDispatcher.Get(m_BtnEqpSuppSh.gameObject).onTap += OnBtnEqpSuppShield;

        // 자동 설정 버튼
        UIEventDispatcher.Get(m_BtnAuto.gameObject).onTap += OnBtnEqpSuppAuto;
        // 전체 해제버튼
        UIEventDispatcher.Get(m_BtnClear.gameObject).onTap += OnBtnEqpSuppClear;

        // The list panel is loaded and anchored before the tab is restored, because restoring the
        // tab calls UpdateItemList on it.
        m_PanelEqpSupp = DataLoadManager.Instance.LoadUI<PanelEqpSupp>("CalraRio/AttribWnd/PanelEqpSupp", true);
        if(m_PanelEqpSupp != null)
        {
            m_PanelEqpSupp.SetData(m_AnchorEqpSupp);
        }

        if (IsWeapon())
        {
            OnBtnEqpSuppWeapon(null);
        }
        else
        {
            OnBtnEqpSuppShield(null);
        }
    }
}
