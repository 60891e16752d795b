/*
 * Hotkey item window. Create recreates the single shared instance under the main layer, fills its
 * item list and count label, and makes it the current window. The player selects an item into
 * m_ItemSelected. SetHotkey writes that item into a hotkey slot, stores the full hotkey array in
 * the current equipment set and reports the state to the server. Resume rebuilds the window
 * through Create.
 */
using System.Linq;
using TELRELIN;
using UnityEngine;
using static TELRELIN.Game.Client.ITEM;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;


public partial class ItemWndHotkey : BaseWnd
{
    private const uint MAX_ITEM_NUM = 20;
    private uint m_MaxItemNum;

    public static ItemWndHotkey g_Instance = null;

    public UILabel m_TextItemCount;
    public NodeItemList m_ItemListHotkey;

    /// <summary>
    /// 选中的道具
    /// </summary>
    public NodeItemPanel m_ItemSelected;

    public override void Resume()
    {
        base.Resume();
        // Create destroys g_Instance, which may be this very window, and loads a fresh one with
        // isIgnorePreviousWnd set.
        Create(true);
    }

    /// <summary>
    /// 根据原型创建物体
    /// </summary>
    /// <returns></returns>
    public static ItemWndHotkey Create(bool isIgnorePreviousWnd = false)
    {
        if (ItemWndHotkey.g_Instance != null)
        {
            Destroy(ItemWndHotkey.g_Instance.gameObject);
        }
        ItemWndHotkey.g_Instance = DataLoadManager.Instance.LoadUI<ItemWndHotkey>("CalraRio/ItemWnd/ItemWndHotkey");

        //挂在节点下
        ItemWndHotkey.g_Instance.transform.parent = MainPanel.Instance.Main;

        ItemWndHotkey.g_Instance.SetData();

        ItemWndHotkey.g_Instance.ChangeNowWnd(isIgnorePreviousWnd);


        return ItemWndHotkey.g_Instance;
    }

    public void SetData()
    {
        // The maximum shown in the count label comes from the bag slot limit.
        m_MaxItemNum = TELRELIN.Data.PlayerParams.Instance.Items.GetBagItemSlotLimit();
        m_ItemListHotkey.SetData(NodeItemList.ItemSortType.GetTime,false,NodeItemList.ItemFilterType.ALL, UI_GROUP.HOTKEY);
        SetItemCount((uint)m_ItemListHotkey.GetCount(), m_MaxItemNum);
    }

    public void SetItemCountSimple(uint n)
    {
        SetItemCount(n,m_MaxItemNum);
    }

    public void SetItemCount(uint n, uint m)
    {
        // [FFFFFF] and [-] are NGUI colour tags, so the text from n through m is drawn white
        // inside string 4111's format.
        var strN = "[FFFFFF]" + n;
        var strM = string.Empty + m + "[-]";
        this.m_TextItemCount.text = string.Empty + _STRING_.Format(4111, strN, strM);
    }

    /// <summary>
    /// 把选中的道具设到快捷键 (再设同一道具则清除), 如 SkillWnd 送出两组快捷键
    /// </summary>
    public void SetHotkey(NodeEqpSlot slot)
    {
        // With no selected item there is nothing to assign.
        if (m_ItemSelected == null)
            return;

        NodeHotkeyPanel panel = NGUITools.FindInParents<NodeHotkeyPanel>(slot.gameObject);
        // Slot indexes start at 1 and hotkey keys at 0, so slot 1 writes key 0.
        slot.UpdateHotkeyValue((byte)(slot.Index - 1), (byte)DB_HOTKEY_DATA.HOTKEY_TYPE.ITEM,
                               m_ItemSelected.m_DBItem.UniqID, panel.m_HotkeyDataNew);

        var eqpset = TELRELIN.Data.PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
        // Builds all MAX_HOTKEY entries in key order and fills keys missing from the panel's
        // dictionary with blank entries carrying only their index, e.g. if only keys 0 and 3 are
        // set, every other entry is blank.
        eqpset.SetHotkeysInSet(eqpset.CurrentSwitchSet, Enumerable.Range(0, DB_HOTKEY_DATA.MAX_HOTKEY).Select(i =>
            panel.m_HotkeyDataNew.ContainsKey((byte)i) ? panel.m_HotkeyDataNew[(byte)i] : new DB_HOTKEY_DATA() { cIndex = (byte)i }).ToArray());
        // The display refresh and the server update come after the set holds the new array.
        panel.UpdateHotkeyDisplay();
        SkillWnd.SendHotkeyStateToServer();
    }

    void OnClose()
    {
        Destroy(gameObject);
    }

    private void OnBtnBack()
    {
        TELRELIN.Logger.Instance.Notice("ItmWndHotkey::OnBtnBack()");
        // Back returns to the previous window, while exit goes through the base close handling.
        BackToPreWnd();
    }

    private void OnBtnExit()
    {

        TELRELIN.Logger.Instance.Notice("ItmWndHotkey::OnBtnExit()");
        OnClickExit();
    }
}
