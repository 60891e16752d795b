/*
 * Runs the equipment break-through flow: the player picks a target equipment item, picks a
 * matching material, confirms the money cost, and sends a merge request to the server, after which
 * the raised max reinforce level is shown. Four screens sit side by side under m_WndRoot, and each
 * jump method slides the root to one of the positions stored in Start. Create keeps one static
 * instance and destroys any earlier one. The chosen target with its running money cost
 * (m_DataChosen) and the material selection (m_ItemSelected, m_NumMatSelected) are shared by the
 * list callbacks, the confirm screen and the merge request. SetData must run first, because
 * IsProperMaterial returns false while m_DataChosen is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.Client;
using Structure = TELRELIN.Network.Protocols.Structure;
using STRING_TABLE = TELRELIN.GameData._STRING_;

public class ItemWndBreakThru : BaseWnd, IItemListUI, IItemBreakUI
{
    /// <summary>
    /// Only the equipment and material screens have values here; the confirm and info jumps do not
    /// change m_WndNow, so it keeps whichever of these two was set last.
    /// </summary>
    enum SUB_WND : byte
    {
        EQUIP    = 0,
        MATERIAL = 1,
    };
    /// <summary>
    /// Width of one screen; Start offsets the material screen by this, and the confirm and info
    /// screens by 1440 and 2160, which are two and three widths.
    /// </summary>
    private const int MAX_WIDTH_GAME_FIELD = 720;

    public static ItemWndBreakThru g_Instance = null;

    public GameObject m_WndRoot;
    /// <summary>
    /// Filled once in Start from the root's starting position; the jump methods move m_WndRoot to
    /// these.
    /// </summary>
    private Vector3 m_posEqp;
    private Vector3 m_posMat;
    private Vector3 m_posConf;
    private Vector3 m_posInfo;
    public Transform m_ChosenPanelInConf;
    public Transform m_NodeItemPanel;
    public EquipChangeObj m_SelectePanelInConf;
    public EquipChangeObj m_MixPanelInConf;
    public UILabel CostnumLabel;
    public GameObject m_WarnWnd;
    public UILabel m_MaxLVnum;
    public EquipChangeObj m_InfoPanel;
    public UISprite m_UpBackFrame;
    public UISprite m_UpBackground;
    public UILabel m_CostMoney;
    /// <summary>
    /// OldTopLV and NewTopLV are the max reinforce levels before and after the break-through;
    /// NewBreakItemInfo sets them and OnBtnJumpToInfo displays them.
    /// </summary>
    public byte OldTopLV;
    public byte NewTopLV;
    /// <summary>
    /// OnBtnBack reads this to decide whether Back leaves the window or goes from the material
    /// screen back to the equipment screen.
    /// </summary>
    private SUB_WND m_WndNow;
    public NodeItemList m_ItemListEqp;
    public NodeItemList m_ItemListMat;
    /// <summary>
    /// Snapshot of the material list's selected entries taken by ItemSelectedUpdate; their UniqIDs
    /// become the sacrifice IDs of the merge request.
    /// </summary>
    private List<DataItemPanel> m_ItemSelected = null;
    public NodeItemChosen m_ItemChosen;
    private DataItemChosen m_DataChosen;
    /// <summary>
    /// Captured just before the merge is sent, so SetRankGround uses the target's rank from before
    /// the server result.
    /// </summary>
    public Structure.DB_ITEM_DATA OldItemDB;
    /// <summary>
    /// While this is non-zero, OnBtnMaterialAdd refuses further materials, so that path accepts one
    /// material at a time.
    /// </summary>
    private int m_NumMatSelected = 0;
    /// <summary>
    /// Number of break-through candidates when SetData last ran; OnClose and OnBtnBack store it in
    /// PlayerPrefs under "BreakThruCount".
    /// </summary>
    private int m_BreakThruCount;
    public DataItemChosen DataChosen
    {
        get { return m_DataChosen; }
    }
    /// <summary>
    /// Rebuilds through Create(true), which destroys this instance and loads a fresh one.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    /// <summary>
    /// Any existing instance is destroyed before loading, so only the newest window stays
    /// referenced; the new one is parented under MainPanel.Main.
    /// </summary>
    public static ItemWndBreakThru Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
            GameObject.Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<ItemWndBreakThru>("CalraRio/ItemWnd/ItemWndBreakThru", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    /// <summary>
    /// Each call creates a new DataItemChosen, so any chosen target and accumulated money cost are
    /// dropped. The equipment list sorts by acquire time, takes its items from CallCanBreakEquip
    /// and opens BreakThruFilter from its filter button; m_BreakThruCount calls that item source
    /// once to count.
    /// </summary>
    public void SetData()
    {
        m_ItemListEqp.SetData(NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.BREAK_THRU, ITEM.UI_GROUP.BREAK_EQP);
        m_ItemListEqp.m_GetItemList = PlayerParams.Instance.Items.CallCanBreakEquip;
        m_ItemListEqp.m_OnClickFilter = BreakThruFilter;
        m_ItemChosen.SetData(ITEM.UI_GROUP.BREAK_EQP);
        m_DataChosen = new DataItemChosen();
        m_DataChosen.AddDisplay(m_ItemChosen);
        m_BreakThruCount = m_ItemListEqp.m_GetItemList().Count();
    }

    /// <summary>
    /// Undoes OnBtnMaterialAdd: the material's break cost is subtracted from the running total and
    /// the count drops by one, so adding and then removing a material costing 500 leaves the total
    /// where it was.
    /// </summary>
    public void OnBtnMaterialRemove(Structure.DB_ITEM_DATA itdb)
    {
        long lMoneyCost = itdb.GetBreakMoneyCost();
        m_DataChosen.UpdateMoneyCost(-lMoneyCost);
        m_NumMatSelected--;
    }

    /// <summary>
    /// Checks run in order and the first failure returns false: a target must be chosen; the
    /// material must not be the target itself, locked, equipped or in an equipment set; it must
    /// share the target's item id and cRank; and the target must not be at break-through max.
    /// CallBackBreakMat uses the same checks to build the material list.
    /// </summary>
    public bool IsProperMaterial(Structure.DB_ITEM_DATA itdb)
    {
        if (m_DataChosen == null)
            return false;
        if (m_DataChosen.m_DBItem == null)
            return false;
        if (itdb.UniqID == m_DataChosen.m_DBItem.UniqID)
            return false;
        if (itdb.IsLocked)
            return false;
        if (PlayerParams.Instance.IsEquipped(itdb))
            return false;
        if (PlayerParams.Instance.IsInEqpset(itdb))
            return false;
        if (itdb.ItemData.id != m_DataChosen.m_DBItem.ItemData.id)
            return false;
        if (itdb.cRank != m_DataChosen.m_DBItem.cRank)
            return false;
        if (m_DataChosen.m_EquipData.IsBreakMax(m_DataChosen.m_DBItem))
            return false;
        return true;
    }

    /// <summary>
    /// Clears the material list's selection because materials picked for the old target may not
    /// match the new target's id and rank; skipped when no material list is assigned.
    /// </summary>
    public void OnBtnChooseItem(Structure.DB_ITEM_DATA itdb)
    {
        m_DataChosen.UpdateItemDB(itdb);
        if (m_ItemListMat != null)
        {
            m_ItemListMat.ItemListSelectNone();
        }
    }

    private void OnClose()
    {
        PlayerPrefs.SetInt("BreakThruCount", m_BreakThruCount);
        base.OnClickExit();
    }

    /// <summary>
    /// From the material screen, Back leaves the window when ItemWndDetail.g_ItemSelected is set
    /// and otherwise returns to the equipment screen.
    /// </summary>
    private void OnBtnBack()
    {
        PlayerPrefs.SetInt("BreakThruCount", m_BreakThruCount);
        switch (m_WndNow)
        {
            case SUB_WND.EQUIP:
                BackToPreWnd();
                break;
            case SUB_WND.MATERIAL:
                if (ItemWndDetail.g_ItemSelected != null)
                {
                    BackToPreWnd();
                }
                else
                {
                    OnBtnJumpToEqp();
                }
                break;
        }
    }

    /// <summary>
    /// Always drops the list reference, so ItemSelectedGetItemByIndex and the confirm screen need a
    /// new ItemSelectedUpdate afterwards.
    /// </summary>
    public void ItemSelectedClear()
    {
        if (m_ItemSelected != null)
        {
            m_ItemSelected.Clear();
            m_ItemSelected = null;
        }

        m_NumMatSelected = 0;
    }

    /// <summary>
    /// Unlike ItemSelectedClear, an empty list instance is kept; both reset the count to zero.
    /// </summary>
    public void ItemSeleClear()
    {
        if (m_ItemSelected != null && m_ItemSelected.Count != 0)
        {
            m_ItemSelected.Clear();
            m_ItemSelected = null;
        }

        m_NumMatSelected = 0;
    }
    /// <summary>
    /// The count becomes the size of the list's selection, which can exceed one because this
    /// bypasses the one-material limit in OnBtnMaterialAdd.
    /// </summary>
    public void ItemSelectedUpdate(NodeItemList nil)
    {
        this.ItemSelectedClear();

        m_ItemSelected = nil.GetItemListSelected();
        m_NumMatSelected = m_ItemSelected.Count;
    }

    /// <summary>
    /// idx must lie within the last snapshot, and the snapshot must not have been cleared.
    /// </summary>
    public Structure.DB_ITEM_DATA ItemSelectedGetItemByIndex(int idx)
    {
        return m_ItemSelected[idx].m_DBItem;
    }

    /// <summary>
    /// Sends nothing and shows message 4215 when the target cannot load as equipment or is already
    /// at break-through max, and message 451 when the player's money is below the running cost.
    /// Otherwise it posts a merge of type 1 with every selected material as a sacrifice, with this
    /// window as the handler; m_ItemSelected must already hold the snapshot.
    /// </summary>
    public void SendOutItemMerge()
    {
        Structure.DB_EQUIP_ITEM_DATA EquipDB = Structure.DB_EQUIP_ITEM_DATA.Load(m_DataChosen.m_DBItem);
        if (EquipDB == null
            || EquipDB.IsBreakMax(m_DataChosen.m_DBItem))
        {
            var msg = CommonAskWnd.CreateCommonAskWnd(STRING_TABLE.GetString(1011), STRING_TABLE.GetString(4215), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }

        if (PlayerParams.Instance.m_lMoney < m_DataChosen.m_moneyCost)
        {
            var msg = CommonAskWnd.CreateCommonAskWnd(STRING_TABLE.GetString(1011), STRING_TABLE.GetString(451), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }
        OldItemDB = m_DataChosen.m_DBItem;
        TELRELIN.Network.Protocols.C2M_ItemMerge c2mItemMerge = new TELRELIN.Network.Protocols.C2M_ItemMerge()
        {
            ItemMixType = 1,
            SacrificeItemID = m_ItemSelected.Select(i => i.m_DBItem.UniqID).ToArray(),
            TargetItemID = m_DataChosen.m_DBItem.UniqID,
        };
        NetworkTask.PostPacket(c2mItemMerge, this);
    }

    /// <summary>
    /// Returns true only for a valid material while none is chosen, adding its break cost to the
    /// running total. Example: with the count at 0 the first valid item is accepted and the count
    /// becomes 1; later calls return false until OnBtnMaterialAdd is undone by OnBtnMaterialRemove.
    /// </summary>
    public bool OnBtnMaterialAdd(Structure.DB_ITEM_DATA itdb)
    {
        if (!IsProperMaterial(itdb))
            return false;
        if (m_NumMatSelected != 0)
            return false;

        long lMoneyCost = itdb.GetBreakMoneyCost();
        m_DataChosen.UpdateMoneyCost(lMoneyCost);
        m_NumMatSelected++;

        return true;
    }

    /// <summary>
    /// Needs at least one entry in m_ItemSelected, which OnBtnMatGoMerge checks; only the first
    /// material and its cost, cast to int for the label, are shown, and the chosen-item panel moves
    /// to its confirm slot.
    /// </summary>
    public void OnBtnJumpToConfirm()
    {
        m_WndRoot.transform.position = m_posConf;
        m_ItemChosen.m_ItemPanel.transform.position = m_ChosenPanelInConf.position;

        m_SelectePanelInConf.SetData(m_ItemSelected[0].m_DBItem);
        CostnumLabel.text = ((int)m_ItemSelected[0].m_DBItem.GetBreakMoneyCost()).ToString();

        m_MixPanelInConf.SetData(m_DataChosen.m_DBItem);
        NewBreakItemInfo(m_MixPanelInConf);
    }

    /// <summary>
    /// A null result only logs a warning and leaves the current screen showing.
    /// </summary>
    public void AnimeMergeResult(Structure.DB_ITEM_DATA dbid)
    {
        if (dbid == null)
        {
            TELRELIN.Logger.Instance.Warning("NO DB_ITEM_DATA");
        }
        else
        {
            OnBtnJumpToInfo(dbid);
        }
        
    }

    /// <summary>
    /// Calling SetData resets the chosen target and cost. With delayUpdate both lists are only
    /// marked for a later refresh; otherwise both refresh now, so m_ItemListMat must be assigned
    /// here.
    /// </summary>
    public void UpdateItemList(bool delayUpdate = false)
    {
        SetData();
        if (delayUpdate)
        {
            m_ItemListEqp.NeedUpdate();
            m_ItemListMat.NeedUpdate();
        }
        else
        {
            m_ItemListEqp.UpdateData();
            m_ItemListMat.UpdateData();
        }
    }

    /// <summary>
    /// Moves the chosen-item panel back to its slot in the equipment layout, undoing the move made
    /// by OnBtnJumpToConfirm.
    /// </summary>
    public void OnBtnJumpToEqp()
    {
        m_WndRoot.transform.position = m_posEqp;
        m_WndNow = SUB_WND.EQUIP;
        m_ItemListEqp.UpdateData();
        m_ItemChosen.m_ItemPanel.transform.position = m_NodeItemPanel.position;
    }

    /// <summary>
    /// Pushes the selected panel 52 units along z while the warning is open; OnBtnEscToWarn pushes
    /// it back by the same amount, so the two calls need to stay paired or the panel's offset
    /// accumulates.
    /// </summary>
    public void OnBtnActiveToWarn()
    {
        m_SelectePanelInConf.transform.localPosition -= new Vector3(0f, 0f, 52f);
        m_CostMoney.text = ((int)m_ItemSelected[0].m_DBItem.GetBreakMoneyCost()).ToString();
        m_WarnWnd.SetActive(true);
    }

    public void OnBtnEscToWarn()
    {
        m_SelectePanelInConf.transform.localPosition += new Vector3(0f, 0f, 52f);
        m_WarnWnd.SetActive(false);
    }

    /// <summary>
    /// The material list's item source is CallBackBreakMat, so it shows only items that pass
    /// IsProperMaterial for the current target.
    /// </summary>
    public void OnBtnJumpToMat()
    {
        TELRELIN.Logger.Instance.Warning(" WndMerge OnBtnJumpToMat ");
        m_ItemListMat.SetData(NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.BREAK_MAT, ITEM.UI_GROUP.BREAK_MAT);
        m_ItemListMat.m_GetItemList = CallBackBreakMat;
        m_ItemListMat.UpdateData();
        m_WndRoot.transform.position = m_posMat;
        m_WndNow = SUB_WND.MATERIAL;
    }

    /// <summary>
    /// Stays on the material screen when nothing is selected; otherwise the snapshot taken here
    /// feeds the confirm screen and the later merge.
    /// </summary>
    public void OnBtnMatGoMerge()
    {
        TELRELIN.Logger.Instance.Notice("OnBtnMatGoMerge");
        ItemSelectedUpdate(m_ItemListMat);
        if (m_NumMatSelected == 0)
            return;

        OnBtnJumpToConfirm();
    }

    /// <summary>
    /// The current material count is passed to the list's suggestion selection.
    /// </summary>
    public void OnBtnMatSuggest()
    {
        m_ItemListMat.MatSuggestSelect(m_NumMatSelected);
    }

    /// <summary>
    /// The old cap is the max reinforce level at the current BreakThru, and the new cap is the
    /// level at BreakThru+1 unless the item is at max, where both are equal. Attributes are
    /// compared one below each cap: if BreakThru 2 gives 40 and BreakThru 3 gives 50, levels 39 and
    /// 49 are compared. On the early return both caps keep their earlier values.
    /// </summary>
    private void NewBreakItemInfo(EquipChangeObj obj)
    {
        Structure.DB_ITEM_DATA dbItem = m_DataChosen.m_DBItem;

        Structure.DB_EQUIP_ITEM_DATA dbEquipData = Structure.DB_EQUIP_ITEM_DATA.Load(dbItem);
        if (dbEquipData == null)
        {
            Debug.LogWarningFormat("NewBreakItemInfo equipData is null: {0}", new Tuple<long, uint>(dbItem.UniqID, dbItem.ItemID));
            return;
        }


        _ITEM_ itemData = dbItem.ItemData;
        OldTopLV = itemData.GetMaxReinforceLevel(dbEquipData.BreakThru);
        NewTopLV = dbEquipData.IsBreakMax(dbItem) ?
                                        OldTopLV :
                                        itemData.GetMaxReinforceLevel(dbEquipData.BreakThru + 1);

        _ATTRIB_ addAttrBase = _ITEM_EquipExpansion.GetRankAttrInReinforce(itemData, dbItem.Rank, OldTopLV - 1);
        _ATTRIB_ addAttrNext = _ITEM_EquipExpansion.GetRankAttrInReinforce(itemData, dbItem.Rank, NewTopLV - 1);
        obj.ReviseAttrText(addAttrBase, addAttrNext);
    }

    /// <summary>
    /// Reached after a successful merge; the level text uses the caps computed on the confirm
    /// screen, not values read from the returned item, and [00BB00]…[-] is NGUI color markup.
    /// </summary>
    public void OnBtnJumpToInfo(Structure.DB_ITEM_DATA dbitem)
    {
        AudioClip ac = DataLoadManager.Instance.LoadAsAudioClip("Data/sound/SEVoice/JINGLE_LEVELUP_EQUIP");
        NGUITools.PlaySound(ac);
        m_WndRoot.transform.position = m_posInfo;
        OnBtnEscToWarn();
        m_InfoPanel.SetData(dbitem);
        SetRankGround();
        m_InfoPanel.m_ItemTypeImage.SetActive(false);
        m_InfoPanel.m_Line.SetActive(false);
        foreach (var item in m_InfoPanel.m_ItemTypeIcon)
        {
            item.SetActive(false);
        }
        m_MaxLVnum.text = "MAX LV :  " + OldTopLV + "  -> [00BB00]" + NewTopLV + "[-]";
    }

    /// <summary>
    /// Ranks N, R and SR get their own sprites, and any other rank falls back to the UR sprites;
    /// OldItemDB must be set by SendOutItemMerge first.
    /// </summary>
    private void SetRankGround()
    {
        switch (OldItemDB.Rank)
        {
            case ItemRank.N:
                m_UpBackground.spriteName = "NBackground";
                m_UpBackFrame.spriteName = "NFrame";
                break;
            case ItemRank.R:
                m_UpBackground.spriteName = "RBackground";
                m_UpBackFrame.spriteName = "RFrame";
                break;
            case ItemRank.SR:
                m_UpBackground.spriteName = "SRBackground";
                m_UpBackFrame.spriteName = "SRFrame";
                break;
            default:
                m_UpBackground.spriteName = "URBackground";
                m_UpBackFrame.spriteName = "URFrame";
                break;
        }
    }

    /// <summary>
    /// The root's position at start is taken as the equipment screen, and the other screens lie
    /// 720, 1440 and 2160 units to the left.
    /// </summary>
    void Start()
    {
        m_posEqp = m_WndRoot.transform.position;
        m_posMat = m_posEqp + new Vector3(-MAX_WIDTH_GAME_FIELD, 0f, 0f);
        m_posConf = m_posEqp + new Vector3(-1440f, 0f, 0f);
        m_posInfo = m_posEqp + new Vector3(-2160f, 0f, 0f);
    }

    /// <summary>
    /// Builds a new list from the bag on each call, so it follows the current target.
    /// </summary>
    public List<Structure.DB_ITEM_DATA> CallBackBreakMat()
    {
        return PlayerParams.Instance.Items.BagItems.Where(i => IsProperMaterial(i)).ToList();
    }

    /// <summary>
    /// Each uint key is paired with a button setting and passed with ACQUIRE_TAG to
    /// ItemWndFilter.CreateGeneric; entries with a null action have no callback. The flag is false
    /// for the break and rank entries and true for the element and item-type entries.
    /// Dictionary.Add throws on a repeated key, so every key must stay unique.
    /// </summary>
    public static void BreakThruFilter(INodeItemList nodeList)
    {
        const uint ACQUIRE_TAG = 4180;

        var listFilters = new Dictionary<uint, FilterBtnSet >();

        listFilters.Add(4186u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.BREAK_THRU)));

        // Second Seg
        listFilters.Add(4231u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.BREAK_WEAPON)));
        listFilters.Add(4232u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.BREAK_DEFENSE)));
        listFilters.Add(4233u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.BREAK_ACCESSORY)));

        listFilters.Add(5527u, new FilterBtnSet (false, null));
        listFilters.Add(4031u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));
        listFilters.Add(4032u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));
        listFilters.Add(4033u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));
        listFilters.Add(4034u, new FilterBtnSet (false, go => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));

        // Third Seg
        listFilters.Add(5643u, new FilterBtnSet (false, null));
        listFilters.Add(641u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Earth)));
        listFilters.Add(642u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Water)));
        listFilters.Add(643u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Fire)));
        listFilters.Add(644u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Air)));
        listFilters.Add(645u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Light)));
        listFilters.Add(646u, new FilterBtnSet (true, go => nodeList.SetFilterElement(Element.Dark)));

        // Fourth Seg
        listFilters.Add(4182u, new FilterBtnSet (false, null));
        listFilters.Add(3803u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Dagger)));
        listFilters.Add(3804u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Sword)));
        listFilters.Add(3810u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Dual)));
        listFilters.Add(3806u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Bow)));
        listFilters.Add(3809u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Staff)));
        listFilters.Add(3807u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Book)));
        listFilters.Add(3808u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Stick)));
        listFilters.Add(3805u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Epee)));
        listFilters.Add(3811u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Gun)));
        listFilters.Add(3812u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Boxing)));
        listFilters.Add(4183u, new FilterBtnSet (false, null));
        listFilters.Add(3802u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Shield)));
        listFilters.Add(3824u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Wrist)));
        listFilters.Add(3814u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Head)));
        listFilters.Add(3819u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Armor)));
        listFilters.Add(3821u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Boots)));
        listFilters.Add(3815u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Face)));
        listFilters.Add(3822u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Decoration)));
        listFilters.Add(3823u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Ring)));
        listFilters.Add(3813u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Suit)));
        listFilters.Add(3816u, new FilterBtnSet (true, go => nodeList.SetFilterItemType(ItemType.Back)));

        ItemWndFilter.CreateGeneric(ACQUIRE_TAG, listFilters);
    }
}
