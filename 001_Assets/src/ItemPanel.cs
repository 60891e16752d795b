/*
 * Builds and drives the item cells of an inventory-style list, in a full panel (NodeItemPanel) and
 * a lighter dummy variant (NodeItemPanelDummy), both bound to a DataItemPanel slot. Panels are
 * reused through a per-list depot or a pool via Push/Pop, and Pop re-binds them with InitData,
 * which calls SetData. SetData then rebuilds the node icon, the optional equipment overlay and the
 * name/comment labels. Taps and presses go first to callbacks on the owning list; only when none
 * is set does the panel run per-group behaviour that talks to the merge, picker, hotkey, refine
 * and break windows. Gray and selected states are written back into the DataItemPanel so other
 * code sees the same state.
 */
using System.Collections;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class NodeItemPanel : BaseItemPanel<NodeItemPanel>, IItemPanelFacade
{
    /// <summary>
    /// Maximum number of comment characters shown before the text is cut and ".." is appended (see
    /// SetItemInfoOnly).
    /// </summary>
    private const int CommentLengthLimit = 31;

    public enum STYLE : byte
    {
        NOR = 0,
        DUMMY = 1,
    }

    /** The style of the item panel */
    public STYLE m_Style = STYLE.NOR;

    /// <summary>
    /// 控件加载参数
    /// </summary>
    public ITEM.UI_GROUP Group;
    public uint Index;

    /** Name of the item. */
    public UILabel m_ItemPanelName;

    /** The m item panel comment */
    public UILabel m_ItemPanelComment;

#pragma warning disable
    public GameObject m_ItemPanelBackground;
#pragma warning restore
    public GameObject m_ItemNodeAnchor;
    public UISprite m_SelectFrame;

    private EquipChangeObj m_EqpItem = null;
    private DataItemPanel m_ItemPanelData = null;
    private DB_ITEM_DATA m_DBItemPtr = null;

    private Coroutine CoroutineSetData = null;

    /// <summary>
    /// True when this panel's Index equals ITEM.Index_Chosen; the material groups treat such a
    /// panel as the already chosen item and ignore clicks on it.
    /// </summary>
    public bool IsPanelChosen
    {
        get
        {
            return this.Index == ITEM.Index_Chosen;
        }
    }

    /// <summary>
    /// Sets setgray
    /// </summary>
    public void SetGray(bool isGray = true)
    {
        if (m_ItemPanelData != null)
        {
            m_ItemPanelData.IsGray = isGray;
        }

        if (m_NodeItem != null)
        {
            m_NodeItem.SetGray(isGray);
        }

        if (m_EqpItem != null)
        {
            m_EqpItem.gameObject.SetGray(isGray);
        }

        UtilityUI.SetGrayOne(m_ItemPanelBackground, isGray);
        UtilityUI.SetGrayOne(m_ItemPanelComment.gameObject, isGray);
        UtilityUI.SetGrayOne(m_ItemPanelName.gameObject, isGray);
    }

    /// <summary>
    /// Text layout: shows the name and comment labels and hides the equipment overlay. The
    /// background is not touched here.
    /// </summary>
    public void ShowAsItem()
    {
        m_ItemPanelName.gameObject.SetActive(true);
        m_ItemPanelComment.gameObject.SetActive(true);
        if (m_EqpItem != null)
        {
            m_EqpItem.gameObject.SetActive(false);
        }
        SetItemInfoOnly();
    }

    /// <summary>
    /// Equipment layout: the overlay replaces both labels and the background. Labels are still
    /// filled in case the layout switches back.
    /// </summary>
    public void ShowAsEquip()
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);
        if (m_EqpItem != null)
        {
            m_EqpItem.gameObject.SetActive(true);
        }
        m_ItemPanelBackground.SetActive(false);
        SetItemInfoOnly();
    }

    /// <summary>
    /// Empty layout: hides labels and overlay but leaves the background as it is, so an empty slot
    /// still shows its frame.
    /// </summary>
    public void ShowAsBlankItem()
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);
        if (m_EqpItem != null)
        {
            m_EqpItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as ShowAsBlankItem but also hides the background; used when the item-info setting is
    /// off.
    /// </summary>
    public void NoShowItemInfo()
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);
        if (m_EqpItem != null)
        {
            m_EqpItem.gameObject.SetActive(false);
        }
        m_ItemPanelBackground.SetActive(false);
    }

    public NodeItem m_NodeItem
    {
        get;
        private set;
    }

    public EquipChangeObj EqpPanel
    {
        get
        {
            return m_EqpItem;
        }
    }

    public DB_ITEM_DATA m_DBItem
    {
        get
        {
            return m_DBItemPtr;
        }
        set
        {
            m_DBItemPtr = value;
        }
    }

    /// <summary>
    /// Returns a panel to the list's panelDepot when one exists, otherwise to the slot's panelPool;
    /// with neither, the panel is not stored anywhere.
    /// </summary>
    public static void Push(DataItemPanel dip, NodeItemPanel nip)
    {
        if (dip.m_ItemList.panelDepot != null)
        {
            dip.m_ItemList.panelDepot.Push(nip);
        }
        else if (dip.panelPool != null)
        {
            dip.panelPool.Push(nip);
        }
    }

    /// <summary>
    /// Takes a panel from the list's depot first and only falls back to the given pool when the
    /// depot is absent or empty. Only panels from the pool get SetDragPanel here; both paths re-run
    /// InitData and SetExtraStyle so reused panels drop any stale gray state.
    /// </summary>
    public static NodeItemPanel Pop(DataItemPanel dip, IUnitPool<NodeItemPanel> pool)
    {
        NodeItemPanel panel = null;

        if (dip.m_ItemList.panelDepot != null)
        {
            panel = dip.m_ItemList.panelDepot.Pop();
            if (panel != null)
            {
                InitData(dip, panel);

                panel.SetExtraStyle();

                return panel;
            }
        }

        if (panel == null)
        {
            panel = pool.Pop();
            InitData(dip, panel);

            panel.SetDragPanel(dip);

            panel.SetExtraStyle();
        }

        return panel;
    }

    public static NodeItemPanel LoadPrefabBody()
    {
        return MainScreenControll.g_Instance.LoadPrefabItemPanel(true);
    }

    public static NodeItemPanel Create(DataItemPanel dip)
    {
        NodeItemPanel eobj = LoadPrefabBody();
        InitData(dip, eobj);
        return eobj;
    }

    /// <summary>
    /// Parents the panel under the slot at its origin, binds the slot data and copies the slot's
    /// selection into the select frame. Returns the same panel so calls can chain.
    /// </summary>
    public static NodeItemPanel InitData(DataItemPanel dip, NodeItemPanel eobj)
    {
        eobj.transform.parent = dip.transform;
        eobj.transform.localPosition = Vector3.zero;
        eobj.m_ItemPanelData = dip;
        eobj.SetData(dip.m_DBItem, dip.Group, dip.Index);
        eobj.m_SelectFrame.gameObject.SetActive(dip.IsSelected);
        return eobj;
    }

    /// <summary>
    /// Synchronous rebind: hides labels, restores the background, resizes the hit area via
    /// SetTemplate, then rebuilds the display. Group must be assigned before
    /// UpdatePanelDisplayVer2, because that method and SetItemInfoPanel branch on it.
    /// </summary>
    public void SetData(DB_ITEM_DATA ipdb, ITEM.UI_GROUP group, uint index)
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);

        m_ItemPanelBackground.SetActive(true);

        SetTemplate();
        Group = group;
        Index = index;
        this.m_DBItem = ipdb;
        UpdatePanelDisplayVer2(ipdb);

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops any earlier pending update so at most one SetDataCor runs per panel and the last call
    /// wins.
    /// </summary>
    public void SetDataCoroutine(DB_ITEM_DATA ipdb, ITEM.UI_GROUP group, uint index)
    {
        if (CoroutineSetData != null)
        {
            StopCoroutine(CoroutineSetData);
        }

        CoroutineSetData = StartCoroutine(SetDataCor(ipdb, group, index));
    }

    /// <summary>
    /// Assigns the data at once but waits one frame before the display rebuild and activation.
    /// Unlike SetData it does not call SetTemplate.
    /// </summary>
    private IEnumerator SetDataCor(DB_ITEM_DATA ipdb, ITEM.UI_GROUP group, uint index)
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);

        m_ItemPanelBackground.SetActive(true);

        Group = group;
        Index = index;
        this.m_DBItem = ipdb;

        yield return null;

        UpdatePanelDisplayVer2(ipdb);

        this.gameObject.SetActive(true);
        yield break;
    }

    /// <summary>
    /// Binds data and attaches the panel to p at p's world position instead of a slot. With null
    /// data, the display is not rebuilt and only the labels are hidden.
    /// </summary>
    public void SetDataAsFixed(DB_ITEM_DATA ipdb, ITEM.UI_GROUP group, uint index, GameObject p)
    {
        m_ItemPanelName.gameObject.SetActive(false);
        m_ItemPanelComment.gameObject.SetActive(false);

        Group = group;
        Index = index;
        this.m_DBItem = ipdb;
        if (ipdb != null)
        {
            UpdatePanelDisplayVer2(ipdb);
        }

        this.transform.parent = p.transform;
        this.transform.position = p.transform.position;
    }

    /// <summary>
    /// Passes true so the equipment overlay is updated even when the item-info preference is off;
    /// the overlay is then reactivated for equipment.
    /// </summary>
    public void SetItemOnly(DB_ITEM_DATA ipdb)
    {
        this.m_DBItem = ipdb;
        UpdatePanelDisplayVer2(ipdb, true);
        if (m_EqpItem != null && m_DBItem != null && _ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
        {
            m_EqpItem.SetActive(true);
        }
    }

    /// <summary>
    /// Picks the layout. ITEM_INFO and ITEM_STEG are always blank; otherwise no item gives blank,
    /// info on gives equip or item layout by item type, and info off hides everything.
    /// </summary>
    private void SetItemInfoPanel()
    {
        switch(this.Group)
        {
            case ITEM.UI_GROUP.ITEM_INFO:
            case ITEM.UI_GROUP.ITEM_STEG:
                ShowAsBlankItem();
                break;
            default:
                if (m_DBItem == null)
                {
                    ShowAsBlankItem();
                }
                else if (GamePrefs.ShowItemInfo)
                {
                    if (_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
                    {
                        ShowAsEquip();
                    }
                    else
                    {
                        ShowAsItem();
                    }
                }
                else
                {
                    NoShowItemInfo();
                }
                break;
        }
    }

    /// <summary>
    /// Fills the labels from the item data. Example: a 40-character comment shows its first 31
    /// characters plus "..", while a 20-character one is shown whole with no suffix.
    /// </summary>
    private void SetItemInfoOnly()
    {
        if (m_DBItem == null)
        {
            return;
        }

        m_ItemPanelName.text = m_DBItem.ItemData.pName;
        int length = m_DBItem.ItemData.pComment.Length;
        string diranddot = string.Empty;
        if (length > CommentLengthLimit)
        {
            length = CommentLengthLimit;
            diranddot = "..";
        }

        m_ItemPanelComment.text = m_DBItem.ItemData.pComment.Substring(0, length) + diranddot;
    }

    /// <summary>
    /// Resizes the first BoxCollider found (inactive ones included) and the select frame. With item
    /// info on, the wide 588x130 box is centred; with it off, a 118x130 box is centred at x=-236
    /// and the frame shrinks to 116x116.
    /// </summary>
    private void SetTemplate()
    {
        BoxCollider bc = this.gameObject.GetComponentInChildren<BoxCollider>(true);
        if (GamePrefs.ShowItemInfo)
        {
            bc.center = new Vector3(0, 0, -10);
            bc.size = new Vector3(588, 130, 1);
            m_SelectFrame.transform.localScale = new Vector3(588, 130, 1);
        }
        else
        {
            bc.center = new Vector3(-236, 0, -10);
            bc.size = new Vector3(118, 130, 1);
            m_SelectFrame.transform.localScale = new Vector3(116, 116, 1);
        }
    }

    /// <summary>
    /// A press is routed to the list's m_OnPanelPressed when set; otherwise it opens the detail
    /// window, except on the chosen-item panel.
    /// </summary>
    void ItemPanelOnPressedActions(GameObject go)
    {
        if (null != m_ItemPanelData &&
            m_ItemPanelData.m_ItemList.m_OnPanelPressed != null)
        {
            m_ItemPanelData.m_ItemList.m_OnPanelPressed(m_ItemPanelData);
            return;
        }

        if (Index != ITEM.Index_Chosen)
        {
            ItemShowDetail();
        }
    }

    /// <summary>
    /// Selection lives in the slot data, not in this panel, so it survives the panel being pooled
    /// and reused.
    /// </summary>
    public void SetAsSelect()
    {
        m_ItemPanelData.IsSelected = true;
    }

    public void SetAsUnselect()
    {
        m_ItemPanelData.IsSelected = false;
    }

    /// <summary>
    /// Uses the select frame's visibility as the current state: a selected panel is removed from
    /// the merge materials, and an unselected one is marked only if the window accepts it.
    /// </summary>
    void OnClickSelectMergeMaterial(IItemMergeUI mgrUI)
    {
        if (mgrUI == null)
        {
            return;
        }

        if (m_SelectFrame.gameObject.activeSelf)
        {
            SetAsUnselect();

            mgrUI.OnBtnMaterialRemove(m_DBItem);
        }
        else
        {
            if (mgrUI.OnBtnMaterialAdd(m_DBItem))
            {
                SetAsSelect();
            }
        }
    }

    /// <summary>
    /// Same toggle as the merge case, but against the break window.
    /// </summary>
    void OnClickSelectBreakMaterial(IItemBreakUI breakUI)
    {
        if (breakUI == null)
        {
            return;
        }

        if (m_SelectFrame.gameObject.activeSelf)
        {
            SetAsUnselect();
            breakUI.OnBtnMaterialRemove(m_DBItem);
        }
        else
        {
            if (breakUI.OnBtnMaterialAdd(m_DBItem))
            {
                SetAsSelect();
            }
        }
    }

    /// <summary>
    /// A list-level m_OnPanelClick overrides all of the per-group handling below.
    /// </summary>
    public void ItemPanelOnClickActions(GameObject go)
    {
        if (null != m_ItemPanelData &&
            m_ItemPanelData.m_ItemList.m_OnPanelClick != null)
        {
            m_ItemPanelData.m_ItemList.m_OnPanelClick(m_ItemPanelData);
            return;
        }

        switch (Group)
        {
            // Non-equipment is ignored. If the merge window already has a chosen item, this item
            // replaces it before the window jumps to material selection; the equipment-merge
            // window is used only when the merge window is absent.
            case ITEM.UI_GROUP.MERGE_EQP:
                if (!_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
                {
                    return;
                }
                m_ItemPanelBackground.SetActive(false);
                ItemWndMerge iwMerge = ItemWndMerge.g_Instance;
                if (iwMerge != null)
                {
                    if (iwMerge.m_ItemChosen != null)
                    {
                        iwMerge.OnBtnChooseItem(m_DBItem);
                    }
                    iwMerge.OnBtnJumpToMat();
                }
                else if (ItemWndMergeEqp.g_Instance != null)
                {
                    ItemWndMergeEqp.g_Instance.OnBtnJumpToMat(m_DBItem);
                }
                break;
            // Toggles selection; selecting can be refused by the picker's CanBeSelect, and then
            // the count is not refreshed. Deselecting is always allowed.
            case ITEM.UI_GROUP.PICKER:
                ItemWndPicker iwp = ItemWndPicker.g_Instance;
                if (m_SelectFrame.gameObject.activeSelf)
                {
                    SetAsUnselect();
                }
                else
                {
                    if (iwp != null && !iwp.CanBeSelect(m_ItemPanelData))
                    {
                        return;
                    }
                    SetAsSelect();
                }
                if (iwp != null)
                {
                    iwp.UpdateItemCountSimple();
                }
                break;
            // Clicks on the chosen-item panel do nothing. CheckSelectNumZero runs before the
            // toggle.
            case ITEM.UI_GROUP.MERGE_MAT:
                if (IsPanelChosen)
                {
                    break;
                }
                if (ItemWndMergeMat.g_Instance != null)
                    ItemWndMergeMat.g_Instance.CheckSelectNumZero();
                OnClickSelectMergeMaterial(BaseWnd.NowWndItemMerge);
                break;
            // Single selection: the previously selected panel is unselected before this one is
            // selected and stored.
            case ITEM.UI_GROUP.HOTKEY:
                ItemWndHotkey iwHot = ItemWndHotkey.g_Instance;
                if (iwHot != null)
                {
                    if (iwHot.m_ItemSelected != null)
                    {
                        iwHot.m_ItemSelected.SetAsUnselect();
                    }
                    SetAsSelect();
                    iwHot.m_ItemSelected = this;
                }
                break;
            // Same single-selection pattern as the hotkey group, then refine data is refreshed
            // from the new selection.
            case ITEM.UI_GROUP.REFINE:
                ItemWndRefine iwRef = ItemWndRefine.g_Instance;
                if (iwRef != null)
                {
                    if (iwRef.m_ItemSelected != null)
                    {
                        iwRef.m_ItemSelected.SetAsUnselect();
                    }
                    SetAsSelect();
                    iwRef.m_ItemSelected = this;
                    iwRef.SetRefineData();
                }
                break;
            // Only equipment that has a loaded equip record and is not at its break limit can be
            // chosen; otherwise the click returns after hiding the background.
            case ITEM.UI_GROUP.BREAK_EQP:
	            if (!_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
	            {
		            return;
	            }
	            m_ItemPanelBackground.SetActive(false);
	            DB_EQUIP_ITEM_DATA ce_user_eqp_data = DB_EQUIP_ITEM_DATA.Load(m_DBItem);
	            if (ce_user_eqp_data == null || ce_user_eqp_data.IsBreakMax(m_DBItem))
	            {
                    return;
	            }
	            ItemWndBreakThru iwBreak = ItemWndBreakThru.g_Instance;
	            if (iwBreak != null)
	            {
                    if (iwBreak.m_ItemChosen != null)
                    {
                        iwBreak.OnBtnChooseItem(m_DBItem);
                    }
                    iwBreak.OnBtnJumpToMat();
	            }
	            break;
            // As with merge materials, the chosen-item panel ignores clicks.
            case ITEM.UI_GROUP.BREAK_MAT:
	            if (IsPanelChosen)
	            {
		            break;
	            }
	            OnClickSelectBreakMaterial(BaseWnd.NowWndItemBreak);
	            break;
        }
    }

    void ItemShowDetail()
    {
        if (m_DBItem != null)
        {
            ItemWndDetail.Create(m_DBItem);
        }
    }

    /// <summary>
    /// Hands the current node to NodeItem.Refresh, which returns the node to keep, then offsets it
    /// 18 units left inside the panel.
    /// </summary>
    private void UpdateNodeItemVer3(DB_ITEM_DATA eqpItem)
    {
        NodeItemInitParams Params = new NodeItemInitParams();
        Params.m_NodeItem = this.m_NodeItem;
        Params.m_Anchor = m_ItemNodeAnchor;
        Params.m_eqpItem = eqpItem;
        Params.ItemPanel = m_ItemPanelData;
        m_NodeItem = NodeItem.Refresh(Params, true);

        m_NodeItem.transform.localPosition = new Vector3(-18, 0, 0);
    }
    /// <summary>
    /// The node icon is always refreshed. The equipment overlay is skipped for ITEM_INFO and
    /// ITEM_STEG and otherwise updated only with item info on or when forced by the caller.
    /// </summary>
    private void UpdatePanelDisplayVer2(DB_ITEM_DATA eqpItem, bool updateEquipChangeObj = false)
    {
        UpdateNodeItemVer3(eqpItem);

        if (ITEM.UI_GROUP.ITEM_INFO != Group && ITEM.UI_GROUP.ITEM_STEG != Group)
        {
            if (GamePrefs.ShowItemInfo || updateEquipChangeObj)
            {
                UpdateEquipChangeObj();
            }
        }

        SetItemInfoPanel();
    }

    /// <summary>
    /// The overlay is loaded once per panel and then reused. Reuse is skipped when it already shows
    /// this item, hidden for non-equipment, and fed raw item data for the chosen panel but slot
    /// data otherwise.
    /// </summary>
    private void UpdateEquipChangeObj()
    {
        if (m_DBItem == null)
        {
            return;
        }

        if (m_EqpItem != null)
        {
            if (m_EqpItem.m_DBItem == m_DBItem)
            {
                return;
            }
            else if (_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
            {
                m_EqpItem.SetActive(true);
                m_ItemPanelBackground.SetActive(false);
                if (IsPanelChosen)
                {
                    m_EqpItem.SetData(m_DBItem);
                }
                else
                {
                    m_EqpItem.SetData(m_ItemPanelData);
                }

            }
            else
            {
                m_EqpItem.SetActive(false);
            }
        }
        else if (_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
        {
            m_EqpItem = DataLoadManager.Instance.LoadUI<EquipChangeObj>("CalraRio/EquipWnd/EquipChangeObj", true);
            m_EqpItem.transform.parent = transform;
            m_EqpItem.transform.localPosition = Vector3.zero;
            m_EqpItem.m_NowEquipItem = null;
            m_EqpItem.m_EquipIcon.SetActive(false);
            m_EqpItem.m_EquipLevel.SetActive(false);
            m_ItemPanelBackground.SetActive(false);
            if (m_ItemPanelData == null)
            {
                m_EqpItem.SetData(m_DBItem);
            }
            else
            {
                m_EqpItem.SetData(m_ItemPanelData);
            }
            m_EqpItem.gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        m_NodeItem = null;
    }

    /// <summary>
    /// Clears gray first so a reused panel never keeps an earlier state. When the list supplies
    /// m_IsProper, that predicate alone decides and the group rules are skipped.
    /// </summary>
    private void SetExtraStyle()
    {
        SetGray(false);
        if (m_ItemPanelData != null && m_ItemPanelData.m_ItemList.m_IsProper != null)
        {
            if (!m_ItemPanelData.m_ItemList.m_IsProper(m_ItemPanelData))
            {
                SetGray(true);
            }
            return;
        }
        switch (Group)
        {
            case ITEM.UI_GROUP.MERGE_EQP:
                if (m_DBItem != null && !_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
                {
                    SetGray(true);
                }
                break;
            case ITEM.UI_GROUP.PICKER:
                if (PlayerParams.Instance.IsEquipped(m_DBItem))
                {
                    SetGray(true);
                }
                break;
            case ITEM.UI_GROUP.MERGE_MAT:
                if (BaseWnd.NowWndItemMerge != null &&
                    !BaseWnd.NowWndItemMerge.IsProperMaterial(m_DBItem) &&
                    !IsPanelChosen)
                {
                    SetGray(true);
                }
                break;
            // Not a gray rule: a panel whose slot is already selected re-registers itself as the
            // refine selection, so a reused panel stays linked to the window.
            case ITEM.UI_GROUP.REFINE:
                ItemWndRefine iwRef = ItemWndRefine.g_Instance;
                if (iwRef != null && m_ItemPanelData != null && m_ItemPanelData.IsSelected)
                {
                    if (iwRef.m_ItemSelected != null)
                    {
                        iwRef.m_ItemSelected.SetAsUnselect();
                    }
                    SetAsSelect();
                    iwRef.m_ItemSelected = this;
                    iwRef.SetRefineData();
                }
                break;
            // Equipment already at its break limit is grayed; items with no equip record are left
            // as they are.
            case ITEM.UI_GROUP.BREAK_EQP:
                if (m_DBItem != null)
                {
					DB_EQUIP_ITEM_DATA ce_user_eqp_data = DB_EQUIP_ITEM_DATA.Load(m_DBItem);
	                if (ce_user_eqp_data != null && ce_user_eqp_data.IsBreakMax(m_DBItem))
	                {
		                SetGray(true);
	                }
				}
                break;
            case ITEM.UI_GROUP.BREAK_MAT:
                if (BaseWnd.NowWndItemBreak != null && 
                    !BaseWnd.NowWndItemBreak.IsProperMaterial(m_DBItem) &&
                    !IsPanelChosen)
                {
                    SetGray(true);
                }
                break;
        }
    }

    /// <summary>
    /// Stops the delayed SetDataCor update while the panel is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (this.CoroutineSetData != null)
        {
            this.StopCoroutine(CoroutineSetData);
        }
    }

    /// <summary>
    /// Handlers are attached here, once per component. SetDragPanel and SetExtraStyle use whatever
    /// slot data InitData has bound so far.
    /// </summary>
    private void Start()
    {
        UIEventDispatcher.Get(this.gameObject).onTap += ItemPanelOnClickActions;
        UIEventDispatcher.Get(this.gameObject).onPressed += ItemPanelOnPressedActions;
        SetDragPanel(m_ItemPanelData);
        SetExtraStyle();
    }

    public ItemPanelFacadeStyle Style
    {
        get
        {
            return ItemPanelFacadeStyle.NORMAL;
        }
    }

    public void SetName(string name)
    {
        m_ItemPanelName.text = name;
        if (EqpPanel != null)
        {
            EqpPanel.m_ItemName.text = name;
        }
    }

    /// <summary>
    /// The full panel is never rebuilt for a style change.
    /// </summary>
    public bool NeedRemake(bool useDummy)
    {
        return false;
    }
}

/// <summary>
/// Lighter list cell with fixed sprites and labels. SetData only binds the slot and picks the
/// background; icon, text, rank frame and gray state are applied in Start from the bound slot.
/// </summary>
public class NodeItemPanelDummy : BaseItemPanel<NodeItemPanelDummy>, IItemPanelFacade
{
    public UISprite m_ItemIcon;
#pragma warning disable
    public UILabel m_text;
    public UILabel m_textEqp;
#pragma warning restore
    public UISprite m_ElementIcon;
    public UISprite m_SelectFrame;

#pragma warning disable
    public UISprite m_Background;
    public UISprite m_BackFrame;
#pragma warning restore
    public UISprite m_RankFrame;

    public GameObject m_DataEquip;
    public GameObject m_DataItem;

    /// <summary>
    /// Slot this dummy was bound to by SetData; Start and StartSetup read all display state from
    /// it, so SetData must come first.
    /// </summary>
    private DataItemPanel m_Parent;

    /// <summary>
    /// Equipment gets rank-based sprites from RankGround; any other item gets the generic item
    /// background and frame.
    /// </summary>
    public void SetData(DataItemPanel dip)
    {
        this.m_Parent = dip;
        SetParent(dip);

        if (_ITEM_EquipExpansion.IsEquipment(dip.m_DBItem.ItemData))
        {
            RankGround(dip);
        }
        else
        {
            m_Background.spriteName = "ItemBackground";
            m_BackFrame.spriteName = "ItemFrame";
        }
    }

    void SetParent(DataItemPanel dip)
    {
        this.transform.parent = dip.transform;
        this.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Applies the gray flag stored in the bound slot to one element.
    /// </summary>
    void SetGrayOne(GameObject go)
    {
        UtilityUI.SetGrayOne(go, this.m_Parent.IsGray);
    }

    /// <summary>
    /// Equipment shows the equip block with only the name; other items show the item block with the
    /// name followed by two ".." lines. Each listed element is grayed only when the slot is gray.
    /// </summary>
    void StartSetup()
    {
        m_ItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_Parent.m_DBItem.ItemData.pAtlas, false);
        m_ItemIcon.spriteName = m_Parent.m_DBItem.ItemData.pSprite;

        if (_ITEM_EquipExpansion.IsEquipment(m_Parent.m_DBItem.ItemData))
        {
            m_DataEquip.SetActive(true);
            m_DataItem.SetActive(false);
            m_textEqp.text = m_Parent.m_DBItem.ItemData.pName;
        }
        else
        {
            m_DataEquip.SetActive(false);
            m_DataItem.SetActive(true);
            m_text.text = m_Parent.m_DBItem.ItemData.pName + "\n..\n..";
        }

        UtilityUI.SetItemElement(m_ElementIcon, m_Parent.m_DBItem.ItemData);

        if (m_Parent.IsSelected)
        {
            m_SelectFrame.gameObject.SetActive(true);
        }
        else
        {
            m_SelectFrame.gameObject.SetActive(false);
        }

        this.m_RankFrame.spriteName = ITEM.GetItemRankFrame(this.m_Parent.m_DBItem.cRank);

        if (m_Parent.IsGray)
        {
            SetGrayOne(m_ItemIcon.gameObject);
            SetGrayOne(m_text.gameObject);
            SetGrayOne(m_textEqp.gameObject);
            SetGrayOne(m_ElementIcon.gameObject);
            SetGrayOne(m_SelectFrame.gameObject);
            SetGrayOne(m_RankFrame.gameObject);
            SetGrayOne(m_DataEquip.gameObject);
            SetGrayOne(m_DataItem.gameObject);
        }
    }

    /// <summary>
    /// Maps the rank to a background/frame pair. UR and any rank not listed fall through to the UR
    /// sprites.
    /// </summary>
    void RankGround(DataItemPanel dip)
    {
        if (!_ITEM_EquipExpansion.IsEquipment(dip.m_DBItem.ItemData))
        {
            return;
        }

        switch (dip.m_DBItem.Rank)
        {
            case ItemRank.N:
                m_Background.spriteName = "NBackground";
                m_BackFrame.spriteName = "NFrame";
                break;
            case ItemRank.R:
                m_Background.spriteName = "RBackground";
                m_BackFrame.spriteName = "RFrame";
                break;
            case ItemRank.SR:
                m_Background.spriteName = "SRBackground";
                m_BackFrame.spriteName = "SRFrame";
                break;
            case ItemRank.UR:
            default:
                m_Background.spriteName = "URBackground";
                m_BackFrame.spriteName = "URFrame";
                break;
        }
    }

    public void Start()
    {
        SetDragPanel(this.m_Parent);
        StartSetup();
    }

    public ItemPanelFacadeStyle Style
    {
        get
        {
            return ItemPanelFacadeStyle.DUMMY;
        }
    }

    public void SetName(string name)
    {
        this.m_text.text = name;
        this.m_textEqp.text = name;
    }

    /// <summary>
    /// A dummy is kept when a dummy is wanted and must be rebuilt when the full panel is wanted.
    /// </summary>
    public bool NeedRemake(bool useDummy)
    {
        if (useDummy)
        {
            return false;
        }
        return true;
    }
}
