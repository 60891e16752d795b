/*
 * Builds a popup that fills an equipment set, or a support weapon or support shield set, with the
 * best bag items under sort and filter options the player toggles. SetData snapshots the non-null
 * bag items and the current set and support-set item IDs, then creates one filter button per
 * string ID in six grids. Each click runs SortByAnyCase, which stores the chosen option in fields,
 * and DisplayBtn, which keeps at most one option lit per grid. ClickAutomatic picks, slot by slot,
 * the top item from OrderBySelectedOptions, then sends the set to the server and destroys the
 * window. OnDestroy undoes the EquipAttrCache flag that SetData sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.AttribSystem;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Data;
using TELRELIN.Game.Client;

public class AutomaticEqpset : BaseWnd
{
    /// <summary>
    /// Chooses which branch ClickAutomatic runs, and whether SetData builds the weapon-type grid.
    /// </summary>
    private byte m_EqpsetType = DB_EQPSET_DATA.ACTUAL_EQPSET;//记录部件类型

    /// <summary>
    /// String IDs of the weapon types the current job allows. BtnGridVector also uses its count to
    /// work out how many rows the weapon grid has.
    /// </summary>
    private List<uint> StrWeapon = new List<uint>();//可装备的笼统武器

    /// <summary>
    /// Every filter button created by FilterBtn, across all grids, in creation order.
    /// </summary>
    private List<ItemWndFilterBtn> m_Btns = new List<ItemWndFilterBtn>();//记录所有的排序方式

    /// <summary>
    /// Only one window is kept. Create destroys the previous instance before loading a new one.
    /// </summary>
    public static AutomaticEqpset g_Instance;

    /// <summary>
    /// Grids indexed 0 to 5. The index is also the gridIndex that DisplayBtn uses to pick which
    /// option to reset.
    /// </summary>
    public UIGrid[] BtnGrid; //每个按钮存储的Ugrid

    public GameObject BtnObject;//Button下的子物体，放置排序按钮的地方

    private List<long> EquipItemUID = new List<long>();//记录装备后的物品ID
    private List<long> SuppItemUID = new List<long>();//记录要装备辅助的的UniqId

    public DB_ITEM_DATA[] m_AllList;//全部物品
    private DB_EQPSET_DATA EqpSuppData;//装备辅助数据
    /// <summary>
    /// Top six weapons, computed on the first CaseByWeapon call and reused afterwards.
    /// </summary>
    private DB_ITEM_DATA[] SortedWeapons;

    /// <summary>
    /// When true, items are ordered by Attr.Power. Only the option that also sets ItemAble to NONE
    /// turns this on.
    /// </summary>
    private bool PowerFlag;
    private bool RankFlag;
    private bool ReinforceFlag;

    [NonSerialized]
    private ItemType WeaponType;//装备排序武器类型

    [NonSerialized]
    private _ATTRIB_.Index ItemAble;//装备属性

    [NonSerialized]//物品品质
    private _ATTRIB_.Index ItemQuality;

    [NonSerialized]//切面类型
    private Element ItemElement;

    public void SetData(byte eqptype)
    {
        m_EqpsetType = eqptype;
        _JOB_ job = PlayerParams.Instance.Jobs.CurrentJobSetting;
        if (job == null)
        {
            // Returns before any button is built, so the window stays empty.
            TELRELIN.Logger.Instance.Error("On SetData job setting empty");
            return;
        }

        ItemElement = Element.None;

        // Bag slots can be null. Only non-null items are kept, so later lambdas can dereference
        // items without checks.
        m_AllList = PlayerParams.Instance.Items.BagItems.Where(i => i != null).ToArray();

        for (int i = 0; i < m_AllList.Length; i++)
        {
            // OnDestroy sets this back to false for the same array.
            m_AllList[i].EquipAttrCache = true;
        }

        // equip set info
        EquipManager eqpManager = PlayerParams.Instance.EquipManager;

        EqpSuppData = AttribBottomSupp.GetCurrentEqpSupp();
        EquipItemUID = eqpManager.GetEquipsID(DB_EQPSET_DATA.ACTUAL_EQPSET).ToList();
        // Items in either support set are excluded from the main set and from weapon picks,
        // through CheckEqpSuppRepeat.
        SuppItemUID = eqpManager.GetEquipsID(DB_EQPSET_DATA.SUPP_WEAPON).ToList();
        SuppItemUID.AddRange(eqpManager.GetEquipsID(DB_EQPSET_DATA.SUPP_SHIELD).ToList());

        FilterBtn(BtnGrid[0], new uint[] { 4202u });//强化等级
        FilterBtn(BtnGrid[1], new uint[] { 4201u });//物品品级
        FilterBtn(BtnGrid[3], new uint[] { 1901u, 1902u, 1903u, 1904u, 1905u, 1906u });
        FilterBtn(BtnGrid[4], new uint[] { 3856u, 3857u, 3858u, 3859u, 3860u });
        FilterBtn(BtnGrid[5], new uint[] { 3861u, 3862u, 3869u, 3870u, 3871u });

        if (m_EqpsetType == DB_EQPSET_DATA.ACTUAL_EQPSET)//当排序类型武器时才显示
        {
            FilterBtn(BtnGrid[2], CreateWeaponOption(job));//职业可装备武器的选项
        }
    }

    private void FilterBtn(UIGrid grid, uint[] strnum) //来根据选项并排序
    {
        for (int i = 0; i < strnum.Length; i++)
        {
            // If creation fails, the remaining options of this grid are not built.
            ItemWndFilterBtn rankBtn = ItemWndFilterBtn.Create();
            if (rankBtn == null)
            {
                return;
            }
            // The button gets its position i in the grid, the string ID of its text, and
            // SortByAnyCase as its click handler.
            rankBtn.SetData(new FilterBtnParam(i, strnum[i], SortByAnyCase), grid.gameObject);
            rankBtn.GetOrAddComponent<UIDragPanelContents>();
            m_Btns.Add(rankBtn);
        }
    }

    private uint[] CreateWeaponOption(_JOB_ job)  //根据职业显示不同的武器种类
    {
        // Options are added in a fixed order, one for each weapon flag the job has set. For
        // example, a job with only sword and bow enabled gets { 3804u, 3805u }... no, { 3804u,
        // 3806u }.
        if (job.bEnableDagger) StrWeapon.Add(3803u);
        if (job.bEnableSword) StrWeapon.Add(3804u);
        if (job.bEnableEpee) StrWeapon.Add(3805u);
        if (job.bEnableBow) StrWeapon.Add(3806u);
        if (job.bEnableBook) StrWeapon.Add(3807u);
        if (job.bEnableStick) StrWeapon.Add(3808u);
        if (job.bEnableStaff) StrWeapon.Add(3809u);
        if (job.bEnableDual) StrWeapon.Add(3810u);
        if (job.bEnableGun) StrWeapon.Add(3811u);
        if (job.bEnableBoxing) StrWeapon.Add(3812u);
        return StrWeapon.ToArray();
    }
    private void SortByAnyCase(ItemWndFilterBtn fbt)
    {
        // Options are matched by comparing the button's displayed text with each localized string.
        // The value is set here first, and DisplayBtn may then reset it if the button was already
        // selected.
        string mainStr = fbt.m_BtnText.text;

        //装备武器类型
        if (_STRING_.GetString(3803u) == mainStr)
        {
            WeaponType = ItemType.Dagger;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3804u) == mainStr)
        {
            WeaponType = ItemType.Sword;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3805u) == mainStr)
        {
            WeaponType = ItemType.Epee;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3806u) == mainStr)
        {
            WeaponType = ItemType.Bow;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3807u) == mainStr)
        {
            WeaponType = ItemType.Book;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3808u) == mainStr)
        {
            WeaponType = ItemType.Stick;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3809u) == mainStr)
        {
            WeaponType = ItemType.Staff;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3810u) == mainStr)
        {
            WeaponType = ItemType.Dual;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3811u) == mainStr)
        {
            WeaponType = ItemType.Gun;
            DisplayBtn(fbt, 2);
        }
        else if (_STRING_.GetString(3812u) == mainStr)
        {
            WeaponType = ItemType.Boxing;
            DisplayBtn(fbt, 2);
        }

        if (_STRING_.GetString(1901u) == mainStr)
        {
            ItemElement = Element.None;
            DisplayBtn(fbt, 3);
        }
        else if (_STRING_.GetString(1902u) == mainStr)
        {
            ItemElement = Element.Fire;
            DisplayBtn(fbt, 3);
        }
        else if (_STRING_.GetString(1903u) == mainStr)
        {
            ItemElement = Element.Water;
            DisplayBtn(fbt, 3);
        }
        else if (_STRING_.GetString(1904u) == mainStr)
        {
            ItemElement = Element.Air;
            DisplayBtn(fbt, 3);
        }
        else if (_STRING_.GetString(1905u) == mainStr)
        {
            ItemElement = Element.Light;
            DisplayBtn(fbt, 3);
        }
        else if (_STRING_.GetString(1906u) == mainStr)
        {
            ItemElement = Element.Earth;
            DisplayBtn(fbt, 3);
        }

        //装备属性
        if (_STRING_.GetString(3856u) == mainStr)
        {
            // This option clears the attribute sort and sorts by Power instead.
            ItemAble = _ATTRIB_.Index.NONE;
            PowerFlag = true;
            DisplayBtn(fbt, 4);
        }
        else if (_STRING_.GetString(3857u) == mainStr)
        {
            ItemAble = _ATTRIB_.Index.ATTACK;
            PowerFlag = false;
            DisplayBtn(fbt, 4);
        }
        else if (_STRING_.GetString(3858u) == mainStr)
        {
            ItemAble = _ATTRIB_.Index.DEFEND;
            PowerFlag = false;
            DisplayBtn(fbt, 4);
        }
        else if (_STRING_.GetString(3859u) == mainStr)
        {
            ItemAble = _ATTRIB_.Index.MAGIC_ATTACK;
            PowerFlag = false;
            DisplayBtn(fbt, 4);
        }
        else if (_STRING_.GetString(3860u) == mainStr)
        {
            ItemAble = _ATTRIB_.Index.MAGIC_DEFEND;
            PowerFlag = false;
            DisplayBtn(fbt, 4);
        }

        //装备附加属性
        if (_STRING_.GetString(3861u) == mainStr)
        {
            ItemQuality = _ATTRIB_.Index.MAX_HP;
            DisplayBtn(fbt, 5);
        }
        else if (_STRING_.GetString(3862u) == mainStr)
        {
            ItemQuality = _ATTRIB_.Index.MAX_MP;
            DisplayBtn(fbt, 5);
        }
        else if (_STRING_.GetString(3869u) == mainStr)
        {
            ItemQuality = _ATTRIB_.Index.DODGE;
            DisplayBtn(fbt, 5);
        }
        else if (_STRING_.GetString(3870u) == mainStr)
        {
            ItemQuality = _ATTRIB_.Index.HIT;
            DisplayBtn(fbt, 5);
        }
        else if (_STRING_.GetString(3871u) == mainStr)
        {
            ItemQuality = _ATTRIB_.Index.CRITICAL;
            DisplayBtn(fbt, 5);
        }

        //物品品级
        if (_STRING_.GetString(4201u) == mainStr)
        {
            // Both rank and reinforce are turned on only here. They are turned off in DisplayBtn
            // when the lit button is clicked again.
            RankFlag = true;
            DisplayBtn(fbt, 1);
        }

        //强化等级
        if (_STRING_.GetString(4202u) == mainStr)
        {
            ReinforceFlag = true;
            DisplayBtn(fbt, 0);
        }
    }

    private bool CheckEqpSuppRepeat(long uid)    //装备不能被重复装备  装备辅助不能被重复装备
    {
        // True when the item is in neither the support weapon set nor the support shield set
        // captured in SetData.
        return !SuppItemUID.Contains(uid);
    }

    private DB_ITEM_DATA CaseByWeapon(EquipSlot slottype)//根据装备部位筛选出武器的排序的方式
    {
        if (SortedWeapons == null)
        {
            // The result is cached so that all six weapon slots in ClickEquip come from one
            // ranking. Index 0 goes to WEAPON and indexes 1 to 5 go to SUPP1 to SUPP5, which means
            // no weapon is picked twice.
            SortedWeapons = WeaponSortByRules().Take(6).ToArray();
        }

        switch (slottype)
        {
            case EquipSlot.WEAPON:
                // With fewer than six candidates, the extra slots get null, which ClickEquip turns
                // into 0.
                return SortedWeapons.ElementAtOrDefault(0);
            case EquipSlot.SUPP1:
                return SortedWeapons.ElementAtOrDefault(1);
            case EquipSlot.SUPP2:
                return SortedWeapons.ElementAtOrDefault(2);
            case EquipSlot.SUPP3:
                return SortedWeapons.ElementAtOrDefault(3);
            case EquipSlot.SUPP4:
                return SortedWeapons.ElementAtOrDefault(4);
            case EquipSlot.SUPP5:
                return SortedWeapons.ElementAtOrDefault(5);
        }
        return null;
    }

    private DB_ITEM_DATA CaseByEqpset(ItemType eqpestType)
    {
        // Returns the best item of that type under the current options, or null if none qualifies.
        return SortByRules(eqpestType).FirstOrDefault();
    }
    ////得到排序字段然后排序
    private IEnumerable<DB_ITEM_DATA> OrderBySelectedOptions(IEnumerable<DB_ITEM_DATA> source)
    {
        if (ItemElement != Element.None)
        {
            // Only items whose main element equals the selected element survive. With
            // Element.None, nothing is filtered.
            source = source.Where(i => i.ItemData != null && _ITEM_EquipExpansion.IsEquipment(i.ItemData)).Where(s => s.ItemData.cMainElement == ((int)ItemElement)); // 根据切面筛选
        }


        // The constant key gives an IOrderedEnumerable so that each enabled option can be chained
        // with ThenByDescending. LINQ ordering is stable, so items tied on every key keep bag
        // order. Items whose meta fails to load are dropped.
        IOrderedEnumerable<ItemOrderMeta> order = source.Select(i => { return ItemOrderMeta.LoadItemOrderMeta(i); }).Where(m => m != null).OrderBy(m => 0);
        // The keys apply in this order: reinforce, rank, power, main attribute, extra attribute.
        // For example, with rank and reinforce both on, a +5 rank-2 item comes before a +3 rank-4
        // item.
        if (ReinforceFlag)
        {
            order = order.ThenByDescending(m => m.Equip.reinforce);// 根据强化等级 装备的
        }
        
        if (RankFlag)
        {
            order = order.ThenByDescending(m => m.Item.Rank); // 根据物品品级
        }
        if (PowerFlag)
        {
            order = order.ThenByDescending(m => m.Attr.Power);//根据攻击力来排序
        }
        if (ItemAble != _ATTRIB_.Index.NONE)
        {
            order = order.ThenByDescending(m => m.Attr[ItemAble]);// 主属性
        }
        
        if (ItemQuality != _ATTRIB_.Index.NONE)
        {
            order = order.ThenByDescending(m => m.Attr[ItemQuality]); // 附加属性
        }
        return order.Select(m => m.Item);
    }

    private IEnumerable<DB_ITEM_DATA> WeaponSortByRules()
    {
        _JOB_ jobData = PlayerParams.Instance.Jobs.CurrentJobSetting;
        Func<_ITEM_, ItemType, bool> CanWeaponType = (item, type) =>
        {
            // With no weapon type selected, any weapon the job can equip is allowed. With a type
            // selected, only an exact type match passes and the job is not checked.
            return type == ItemType.None ? _ITEM_EquipExpansion.CanEquip(item, jobData) : item.type == type;
        };
        //装备数组里面
        IEnumerable<DB_ITEM_DATA> filterSource = m_AllList.Where(x => _ITEM_EquipExpansion.IsWeapon(x.ItemData)) //符合装备武器的数据                                                                                                       
                                                          .Where(x => CheckEqpSuppRepeat(x.UniqID)) // 筛选是否被重复选择了
                                                          .Where(x => CanWeaponType(x.ItemData, WeaponType));// 筛选武器类型
        IEnumerable<DB_ITEM_DATA> sortByOption = OrderBySelectedOptions(filterSource);
        return sortByOption;
    }

    private IEnumerable<DB_ITEM_DATA> SortByRules(ItemType eqpestType)
    {
        //装备数组里面                                                                                                                                                  
        IEnumerable<DB_ITEM_DATA> filterSource = m_AllList.Where(x => _ITEM_EquipExpansion.IsEquipment(x.ItemData)) //符合装备部件的数据                                                                                                       
                                                          .Where(x => x.ItemType == eqpestType)    // 筛选部件类型                                                  
                                                          .Where(x => CheckEqpSuppRepeat(x.UniqID)); // 筛选是否被重复选择了
        IEnumerable<DB_ITEM_DATA> sortByOption = OrderBySelectedOptions(filterSource);
        return sortByOption;
    }

    private IEnumerable<DB_ITEM_DATA> CaseBySuppWeapon()
    {
        // Candidates are weapons that are not in the main equipment set. Support sets are not
        // excluded here.
        IEnumerable<DB_ITEM_DATA> filterSource = m_AllList.Where(x => _ITEM_EquipExpansion.IsWeapon(x.ItemData))
                                                          .Where(x => !EquipItemUID.Contains(x.UniqID));

        IEnumerable<DB_ITEM_DATA> sortByOption = OrderBySelectedOptions(filterSource);

        return sortByOption;
    }

    private IEnumerable<DB_ITEM_DATA> CaseBySuppArmor()
    {
        // Candidates are defense items that AttribBottomSupp accepts for a support slot.
        IEnumerable<DB_ITEM_DATA> filterSource = m_AllList.Where(x => _ITEM_EquipExpansion.IsDefense(x.ItemData))
                                                           .Where(x => AttribBottomSupp.IsProperSuppEqpCore(x));
        IEnumerable<DB_ITEM_DATA> sortByOption = OrderBySelectedOptions(filterSource);
        return sortByOption;
    }

    //点击自动生成按钮
    public void ClickAutomatic()
    {
        switch (m_EqpsetType)
        {
            case DB_EQPSET_DATA.ACTUAL_EQPSET:
                ClickEquip();
                break;
            case DB_EQPSET_DATA.SUPP_WEAPON:
                ClickEqpSupp();
                break;
            case DB_EQPSET_DATA.SUPP_SHIELD:
                ClickEqpSupp();
                break;
        }
    }
    //自动装备方法
    public void ClickEquip()
    {
        // Empty picks become 0, which is written to a slot that should be empty.
        Func<DB_ITEM_DATA, long> GetUniqID = (item => { return item == null ? 0 : item.UniqID; });

        DB_EQPSET_DATA eqpset = PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);

        eqpset[EquipSlot.WEAPON] = GetUniqID(CaseByWeapon(EquipSlot.WEAPON));

        // The shield slot is filled only when the best shield can be equipped by the current job.
        // Otherwise it is cleared.
        DB_ITEM_DATA selectWEP = CaseByEqpset(ItemType.Shield);
        _JOB_ jobData = PlayerParams.Instance.Jobs.CurrentJobSetting;
        // 排序方式道具是副手时判断职业是否可以装备
        if (selectWEP != null && _ITEM_EquipExpansion.CanEquip(selectWEP.ItemData, jobData))
        {
            eqpset[EquipSlot.SHIELD] = GetUniqID(selectWEP);
        }
        else // 不能装备的话替换为0
        {
            eqpset[EquipSlot.SHIELD] = 0;
        }

        eqpset[EquipSlot.ARMOR] = GetUniqID(CaseByEqpset(ItemType.Armor));//身体                 
        eqpset[EquipSlot.HEAD] = GetUniqID(CaseByEqpset(ItemType.Head));//头盔                  
        eqpset[EquipSlot.BACK] = GetUniqID(CaseByEqpset(ItemType.Back));//手套                   
        eqpset[EquipSlot.BOOTS] = GetUniqID(CaseByEqpset(ItemType.Boots));//靴子                    
        eqpset[EquipSlot.RING] = GetUniqID(CaseByEqpset(ItemType.Ring));//戒指                  
        eqpset[EquipSlot.DECORATION] = GetUniqID(CaseByEqpset(ItemType.Decoration));// 护身符                 
        eqpset[EquipSlot.FACE] = GetUniqID(CaseByEqpset(ItemType.Face)); // 冠冕                 
        eqpset[EquipSlot.SUIT] = GetUniqID(CaseByEqpset(ItemType.Suit));//纹身                   
        eqpset[EquipSlot.SUPP1] = GetUniqID(CaseByWeapon(EquipSlot.SUPP1));
        eqpset[EquipSlot.SUPP2] = GetUniqID(CaseByWeapon(EquipSlot.SUPP2));
        eqpset[EquipSlot.SUPP3] = GetUniqID(CaseByWeapon(EquipSlot.SUPP3));
        eqpset[EquipSlot.SUPP4] = GetUniqID(CaseByWeapon(EquipSlot.SUPP4));
        eqpset[EquipSlot.SUPP5] = GetUniqID(CaseByWeapon(EquipSlot.SUPP5));



        // Every slot that ExcludeSlot returns for the main set is forced to 0 after filling,
        // overriding any pick made above.
        EquipSlot[] slots = PlayerParams.Instance.EquipManager.ExcludeSlot(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON);
        foreach (EquipSlot slot in slots)
        {
            eqpset[slot] = 0;
        }
        SaveEquip(DB_EQPSET_DATA.ACTUAL_EQPSET);

    }
    //自动装备辅助方法
    public void ClickEqpSupp()
    {
        // The number of support slots that get filled comes from the current support data captured
        // in SetData.
        uint Count = DB_EQPSET_DATA.EqpSuppCountGet(EqpSuppData);   //通过装备强化师等级得到部位数量
        long[] autoEquipWeapon;
        if (m_EqpsetType == DB_EQPSET_DATA.SUPP_WEAPON)
        {
            // Take may yield fewer than Count items, so the array can be shorter than the slot
            // count.
            autoEquipWeapon = CaseBySuppWeapon().Take((int)Count).Select(i =>
            {
                return i == null ? 0 : i.UniqID;
            }).ToArray();
        }
        else if (m_EqpsetType == DB_EQPSET_DATA.SUPP_SHIELD)
        {
            autoEquipWeapon = CaseBySuppArmor().Take((int)Count).Select(i =>
            {
                return i == null ? 0 : i.UniqID;
            }).ToArray();
        }
        else
        {
            // For any other set type, an all-zero array of Count entries is sent.
            autoEquipWeapon = new long[Count];
        }
        AttribWnd.g_Instance.EqpSuppSaveToServer(autoEquipWeapon);
        // The window closes right after the save request is made.
        ExitAutoEqp();
    }
    private void SaveEquip(byte equipId)
    {
        EquipManager equipMgr = PlayerParams.Instance.EquipManager;

        C2M_EqpsetSave send = new C2M_EqpsetSave();

        // The set edited in ClickEquip is sent, stamped with the current job, its item IDs and its
        // set ID.
        send.eqpset = equipMgr.GetEqpset(equipId);
        send.eqpset.uJob = PlayerParams.Instance.Jobs.CurrentType;
        send.eqpset.CurrentSetItems = equipMgr.GetEquipsID(equipId);
        send.eqpset.cId = equipId;

        NetworkTask.PostPacket(send);

        ExitAutoEqp();
    }


    private void BtnGridVector()
    {
        if (m_EqpsetType == DB_EQPSET_DATA.ACTUAL_EQPSET)
        {
            // The first created button, from grid 0, gives the sprite scale used as the row
            // height.
            UISprite sprite = m_Btns[0].GetComponentInChildren<UISprite>();
            int Wepogtion;
            // Weapon buttons are laid out two per row, so rows = (count - 1) / 2 + 1. For example,
            // 5 weapons give 3 rows and an offset of 3 × 1.9 × the sprite's y-scale.
            Wepogtion = (StrWeapon.Count - 1) / 2 + 1;
            Vector3 Wepsition = BtnGrid[2].transform.localPosition;
            float SpriteSize = sprite.transform.localScale.y * 1.9f * Wepogtion;
            BtnObject.transform.localPosition = Wepsition - new Vector3(0, SpriteSize);
            // A single weapon option is moved to x = 9 and keeps its height.
            if (StrWeapon.Count == 1)
            {
                BtnGrid[2].transform.localPosition = new Vector3(9, Wepsition.y, Wepsition.z);
            }
        }
        else
        {
            // Without the weapon grid, the buttons sit at a fixed position.
            BtnObject.transform.localPosition = new Vector3(-142, 74, 0);

        }

    }

    private void DisplayBtn(ItemWndFilterBtn fbt, int gridIndex)  //选中按钮时按钮显示样式
    {
        // A red text marks the selected option, so clicking it again deselects it and resets that
        // grid's option. For example, clicking a lit element button again sets ItemElement back to
        // None, even though SortByAnyCase had just set it.
        if (fbt.m_BtnText.color == Color.red)
        {
            fbt.m_BtnText.color = Color.white;
            switch (gridIndex)
            {
                case 0:
                    ReinforceFlag = false;
                    break;
                case 1:
                    RankFlag = false;
                    break;
                case 2:
                    WeaponType = ItemType.None;
                    break;
                case 3:
                    ItemElement = Element.None;
                    break;
                case 4:
                    ItemAble = _ATTRIB_.Index.NONE;
                    PowerFlag = false;
                    break;
                case 5:
                    ItemQuality = _ATTRIB_.Index.NONE;
                    break;
            }
        }
        else
        {
            // Selecting clears the highlight of every button in the same grid, so each grid has at
            // most one lit option.
            ItemWndFilterBtn[] btns = BtnGrid[gridIndex].GetComponentsInChildren<ItemWndFilterBtn>();
            foreach (var val in btns)
            {
                val.m_BtnText.color = Color.white;
            }
            fbt.m_BtnText.color = Color.red;
        }
    }

    public void ExitAutoEqp()
    {
        Destroy(gameObject);
    }

    public static AutomaticEqpset Create(byte eqptype)
    {
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }
        // The popup is loaded fresh and attached to the main panel's popup layer at the origin.
        g_Instance = DataLoadManager.Instance.LoadUI<AutomaticEqpset>("CalraRio/AttribWnd/AutomaticEqpset", true);

        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;


        g_Instance.SetData(eqptype);
        // This must run after SetData, which fills StrWeapon and m_Btns.
        g_Instance.BtnGridVector();
        // Rank sorting starts on. Its button is lit through the select branch of DisplayBtn,
        // because the new button is not yet red.
        g_Instance.RankFlag = true;
        ItemWndFilterBtn filterBtn = g_Instance.m_Btns.Find(b => b.m_BtnText != null && b.m_BtnText.text == _STRING_.GetString(4201u));
        g_Instance.DisplayBtn(filterBtn, 1);
        return g_Instance;
    }

    protected override void OnDestroy()
    {
        if (m_AllList != null)
        {
            // Clears the cache flag SetData set on each item. This is skipped if SetData returned
            // early before building the list.
            for (int i = 0; i < m_AllList.Length; i++)
            {
                m_AllList[i].EquipAttrCache = false;
            }
        }
        base.OnDestroy();
    }
}
