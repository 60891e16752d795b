/*
 * A Unity UI cell for one entry in an equipment-swap list. It shows the item's icon, frame, name
 * and rank artwork, plus up to six attribute rows colored against the currently equipped item.
 * Both SetData overloads lead into SetDataCore, which takes a filled-row count from SetInfo and
 * blanks the rest. The equipped item lives in a static on EquipChangeWnd, so every cell compares
 * against the same baseline. AttrIndex remembers which attribute each filled row shows, so
 * ReviseAttrText can later rewrite those rows as old-to-new values.
 */
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols.Structure;

public partial class EquipChangeObj : MonoBehaviour
{
    /// <summary>
    /// Sizes the attribute label arrays and bounds the row loops in Empty, SetDataCore and SetText,
    /// so the inspector-assigned arrays need at least this many entries or those loops index out of
    /// range.
    /// </summary>
    const int MaxAttrDisplay = 6;

    public UILabel m_EquipLevel;            //装备等级
    public UISprite m_Background;
    public UISprite m_BackFrame;
    public UISprite m_Icon;                 //道具图标
    public UISprite m_Element;              //左下角属性图标
    public UISprite m_Frame;
    public GameObject m_SelectFrame;        //选中框
    public UILabel m_ItemName;              //名称文本
    public GameObject m_EquipIcon;          //道具属性
    public GameObject m_ItemTypeImage;      //图标状态 加锁/方案/时装装备
    public UISprite m_Line;
    public GameObject[] m_GrayObjects;      //置灰的组合
    public UILabel[] m_AttrTitle = new UILabel[MaxAttrDisplay];   //属性名称文本
    public UILabel[] m_Attr = new UILabel[MaxAttrDisplay];       //属性数值文本
    public UISprite[] m_ItemTypeIcon = new UISprite[3];
    /// <summary>
    /// Row-to-attribute map: entry i is the attribute written into row i, appended by SetText in
    /// fill order and read by ReviseAttrText per row.
    /// </summary>
    [HideInInspector]
    IList<_ATTRIB_.Index> AttrIndex = new List<_ATTRIB_.Index>();

    /// <summary>
    /// 当前装备的装备
    /// </summary>
    public DB_ITEM_DATA m_NowEquipItem
    {
        // Forwards to a static, so the value is shared by every instance; setting it from one cell
        // changes the comparison baseline for all cells.
        get { return EquipChangeWnd.g_NowEquipItem; }
        set { EquipChangeWnd.g_NowEquipItem = value; }
    }

    //数据
    public DB_ITEM_DATA m_DBItem;
    /// <summary>
    /// Set by the panel overload of SetData and cleared by the item overload; when non-null,
    /// SetText reads attributes from the panel instead of m_DBItem.
    /// </summary>
    IItemPanel m_ItemPanel;
    /// <summary>
    /// Picks the placeholder sprite shown for an empty slot; FACE and SUIT share one sprite, and
    /// any slot not listed falls to the default.
    /// </summary>
    public static string ChangeType2Sprite(EquipSlot type)
    {
        switch (type)
        {
            //武器
            case EquipSlot.WEAPON: 
                return "IconFrame0020";//剑
            case EquipSlot.HEAD:
                return "IconFrame0025";                      //头盔
            case EquipSlot.ARMOR:
                return "IconFrame0021";                         //衣服
            case EquipSlot.RING:
                return "IconFrame0028";                      //戒指
            case EquipSlot.DECORATION:
                return "IconFrame0027";                      //项链
            case EquipSlot.BOOTS:
                return "IconFrame0023";                      //鞋子
            case EquipSlot.BACK:
                return "IconFrame0029";                      //翅膀
            case EquipSlot.FACE:
            case EquipSlot.SUIT:
                return "IconFrame0041";
            default:
                return "IconFrame0030";
        }
    }

    /// <summary>
    /// Turns the cell into an empty-slot placeholder and also clears the shared equipped item,
    /// which affects every other cell's comparisons.
    /// </summary>
    public void Empty(EquipSlot type)
    {
        m_DBItem = null;
        m_NowEquipItem = null;
        for (int i = 0; i < MaxAttrDisplay; i++)
        {
            m_AttrTitle[i].text = string.Empty;
            m_Attr[i].text = string.Empty;
        }
        // The slot placeholder and the empty frame sprite are both looked up in this one atlas, so
        // icon and frame are switched to it together.
        UIAtlas atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
        m_Icon.atlas = atlas;
        m_Icon.spriteName = ChangeType2Sprite(type);
        m_Icon.transform.localScale = new Vector3(100f, 100f, 1);
        m_Element.gameObject.SetActive(false);
        m_Frame.atlas = atlas;
        m_Frame.spriteName = "IconFrame0005";
    }

    public void SetData(IItemPanel panel)
    {
        m_ItemPanel = panel;
        SetDataCore(panel.m_DBItem, panel.EqpData);
    }

    /// <summary>
    /// A null item destroys the whole cell instead of showing it empty; otherwise the equip data is
    /// loaded from the item itself.
    /// </summary>
    public void SetData(DB_ITEM_DATA itemData)
    {
        if (itemData == null)
        {
            Destroy(gameObject);
            return;
        }
        m_ItemPanel = null;
        SetDataCore(itemData, DB_EQUIP_ITEM_DATA.Load(itemData));
    }

    void SetDataCore(DB_ITEM_DATA itemData, DB_EQUIP_ITEM_DATA equipData)
    {
        m_DBItem = itemData;
        // The selection frame appears only when this item's UniqID matches the equipped item's;
        // with nothing equipped it stays hidden.
        m_SelectFrame.SetActive(m_NowEquipItem != null && m_NowEquipItem.UniqID == m_DBItem.UniqID);            //选中框
        m_ItemName.text = m_DBItem.ItemData.pName;                                                              //名称文本
        if (m_NowEquipItem != null)
        {
            // The cache flag is set only for the duration of SetInfo and reset right after it.
            m_NowEquipItem.EquipAttrCache = true;                                                               //缓存数据库属性到eqpdata
        }
        int row = SetInfo();                                                                                      //属性
        if (m_NowEquipItem != null)
        {
            m_NowEquipItem.EquipAttrCache = false;
        }
        // Rows from the count SetInfo returned up to the maximum are blanked; for example, a count
        // of 4 clears rows 4 and 5, so text from a previously shown item does not linger.
        for (int i = row; i < MaxAttrDisplay; i++)
        {
            m_AttrTitle[i].text = string.Empty;
            m_Attr[i].text = string.Empty;
        }
        // The icon is refreshed when m_EquipIcon is unassigned or active, and skipped when it is
        // assigned but hidden.
        if (m_EquipIcon == null || m_EquipIcon.activeSelf)
        {
            SetItemIcon(equipData);
        }
        RankGround();
        ShowInfoIcon();                                                                                         //图标信息
    }

    void SetItemIcon(DB_EQUIP_ITEM_DATA equipData)                                                              //道具图标属性
    {
        m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(m_DBItem.ItemData.pAtlas, false);
        m_Icon.spriteName = m_DBItem.ItemData.pSprite;
        m_Icon.MakePixelPerfect();
        m_Element.gameObject.SetActive(true);
        UtilityUI.SetItemElement(m_Element, m_DBItem.ItemData);
        // Missing equip data is treated as breakthrough 0 and reinforce 0, so the level shows
        // "LV.1"; a reinforce of 2 shows "LV.3".
        byte breakThru = equipData == null ? (byte)0 : equipData.BreakThru;
        m_Frame.atlas = DataLoadManager.Instance.LoadAtlas(m_DBItem.ItemData.pAtlas, false);
        m_Frame.spriteName = ITEM.GetItemRankFrame(m_DBItem.cRank, breakThru);
        if (_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))
        {
            byte reinforce = equipData == null ? (byte)0 : equipData.reinforce;
            m_EquipLevel.text = "LV." + (reinforce + 1);
        }
    }

    /// <summary>
    /// 将装备属性枚举转为名称和数值
    /// </summary>
    /// <param name="Index">属性枚举</param>
    /// <param name="isRate">属性数值是否要转换为%格式</param>
    /// <param name="counter">属性行数记数器，下次使用要重置为0，counter值小于最大属性显示数量才返回true</param>
    /// <returns>返回true表示显示行数未填满，false表示已填满</returns>
    bool SetText(_ATTRIB_.Index Index, bool isRate, ref int counter)
    {
        // When the attribute source is null, the method returns false, which a caller stopping on
        // false reads as no more rows.
        _ATTRIB_ equipAttr = m_ItemPanel == null ? m_DBItem.EquipAttr : m_ItemPanel.EquipAttr;
        if(equipAttr == null)
        {
            return false;
        }
        if (equipAttr[Index] != 0)
        {//获取某个属性
            // The title text comes from a base string id plus the attribute's enum value.
            this.m_AttrTitle[counter].text = _STRING_.GetString(3700u + (uint)Index);
            //isRate为true时数值除以10显示为百分比
            m_Attr[counter].text = isRate ? equipAttr[Index] / 10 + "%" : equipAttr[Index].ToString();
            if (m_NowEquipItem != null)
            {
                _ATTRIB_ nowEquipAttr = m_NowEquipItem.EquipAttr;
                // Compared with the equipped item: a higher value is cyan, a lower one red and an
                // equal one white; with nothing equipped the row is white.
                if (equipAttr[Index] > nowEquipAttr[Index])
                {
                    m_Attr[counter].color = Color.cyan;
                }
                else if (equipAttr[Index] < nowEquipAttr[Index])
                {
                    m_Attr[counter].color = Color.red;
                }
                else
                {
                    m_Attr[counter].color = Color.white;
                }
            }
            else
            {
                m_Attr[counter].color = Color.white;
            }
            // The counter advances only for non-zero values, so zero attributes take no row. After
            // the sixth row the counter is 6 and the method returns false; callers must stop
            // there, since a further non-zero call would index past the arrays.
            counter++;
            AttrIndex.Add(Index); //装备切换发生TextPanel.UpdateAttrDescTable重建table时，多出空白组件，故显示内容对应的属性标识按顺序保存
        }
        return counter < MaxAttrDisplay;

    }

    /// <summary>
    /// 修正属性文本显示为数值变化值
    /// </summary>
    /// <param name="oldAttr"></param>
    /// <param name="newAttr"></param>
    public void ReviseAttrText(_ATTRIB_ oldAttr, _ATTRIB_ newAttr)
    {
        for (int i = 0; i < m_Attr.Length; i++)
        {
            // Skips inactive rows and rows beyond the attributes recorded in AttrIndex.
            if (!m_Attr[i].gameObject.activeSelf || AttrIndex.Count - 1 < i) continue;//本组件已失活或属性数据已为显示的无效数据时
            _ATTRIB_.Index index = AttrIndex[i];
            // Shows the old value, then the new value wrapped in NGUI color markup, and moves the
            // label to a fixed position to fit the longer text.
            m_Attr[i].text = oldAttr[index] + "->[00BB00]" + newAttr[index] + "[-]";
            m_Attr[i].transform.localPosition = new Vector3(25, 7, -2);
        }
    }

    /// <summary>
    /// For equipment, slot 0 shows the type icon, slot 1 the lock state and slot 2 whether the item
    /// is an outlook equip; for non-equipment the whole icon panel is hidden.
    /// </summary>
    void ShowInfoIcon()
    {
        if (!_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))//道具非装备
        {
            m_ItemTypeImage.SetActive(false);//隐藏图标面板
            return;
        }
        m_ItemTypeImage.SetActive(true);
        if (ItemTypeIcon(m_DBItem.ItemType) != string.Empty)  //设置装备图标
        {
            m_ItemTypeIcon[0].SetActive(true);
            m_ItemTypeIcon[0].spriteName = ItemTypeIcon(m_DBItem.ItemType);
        }
        m_ItemTypeIcon[1].SetActive(m_DBItem.IsLocked);
        m_ItemTypeIcon[2].SetActive(_ITEM_EquipExpansion.IsOutlookEquip(m_DBItem.ItemData));
    }

    /// <summary>
    /// All weapon types share one icon; unlisted types return an empty string, which makes
    /// ShowInfoIcon skip slot 0.
    /// </summary>
    private string ItemTypeIcon(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Dagger: case ItemType.Sword: case ItemType.Epee: case ItemType.Bow: case ItemType.Book: case ItemType.Stick: case ItemType.Staff: case ItemType.Dual: case ItemType.Gun: case ItemType.Boxing: return "ItemTypeIcon01";
            case ItemType.Head: return "ItemTypeIcon02";
            case ItemType.Wrist: return "ItemTypeIcon03";
            case ItemType.Shield: return "ItemTypeIcon04";
            case ItemType.Armor: return "ItemTypeIcon05";
            case ItemType.Boots: return "ItemTypeIcon08";
            case ItemType.Decoration: return "ItemTypeIcon09";
            case ItemType.Ring: return "ItemTypeIcon10";
            case ItemType.Back: return "ItemTypeIcon11";
            case ItemType.Pet: return "ItemTypeIcon15";
            case ItemType.Suit: return "ItemTypeIcon23";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Picks the line, background and frame sprites by rank; any rank other than N, R or SR gets
    /// the UR set. Non-equipment hides only the line and leaves background and frame as they are.
    /// </summary>
    void RankGround()
    {
        if (!_ITEM_EquipExpansion.IsEquipment(m_DBItem.ItemData))//道具非装备
        {
            m_Line.SetActive(false);//隐藏线
            return;
        }
        m_Line.SetActive(true);
        switch (m_DBItem.Rank)
        {
            case ItemRank.N:
                m_Line.spriteName = "NLine";
                m_Background.spriteName = "NBackground";
                m_BackFrame.spriteName = "NFrame";
                break;
            case ItemRank.R:
                m_Line.spriteName = "RLine";
                m_Background.spriteName = "RBackground";
                m_BackFrame.spriteName = "RFrame";
                break;
            case ItemRank.SR:
                m_Line.spriteName = "SRLine";
                m_Background.spriteName = "SRBackground";
                m_BackFrame.spriteName = "SRFrame";
                break;
            default:
                m_Line.spriteName = "URLine";
                m_Background.spriteName = "URBackground";
                m_BackFrame.spriteName = "URFrame";
                break;
        }
    }


    /// <summary>
    /// Grays or restores the name, every attribute value and title, the type icons and the extra
    /// gray objects; each array entry must be assigned.
    /// </summary>
    public void SetGray(bool isGray)
    {
        UtilityUI.SetGrayOne(m_ItemName.gameObject, isGray);
        for (int i = 0; i < m_Attr.Length; i++)
        {
            UtilityUI.SetGrayOne(m_Attr[i].gameObject, isGray);
        }
        for (int i = 0; i < m_AttrTitle.Length; i++)
        {
            UtilityUI.SetGrayOne(m_AttrTitle[i].gameObject, isGray);
        }
         for (int i = 0; i < m_ItemTypeIcon.Length; i++)
         {
             UtilityUI.SetGrayOne(m_ItemTypeIcon[i].gameObject, isGray);
         }
         for (int i = 0; i < m_GrayObjects.Length; i++)
         {
             UtilityUI.SetGrayOne(m_GrayObjects[i], isGray);
         }
    }
}
