/*
 * Displays the detail window for one exchange-shop offer and sends the exchange request. Create
 * replaces any open instance. SetData checks that the offer and its item exist and that the bag
 * can hold the reward, otherwise it shows a message and closes. It then fills the item display,
 * equipment stats and up to five material rows showing held versus required counts. That pass
 * stores m_NeedMaterial and the material ids and ranks, which ClickExchangeButton and
 * ClickMaterialInfo read later.
 */
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;

// EXCHANGE SHOP PART!
// 교환상품 정보창

public class ExchangeInfoWnd : MonoBehaviour
{

    public _EXCHANGE_ m_Exchange;
    public UILabel m_ItemName;
    public UISprite m_ItemIcon;
    public UISprite m_ItemFrame;
    public UISprite m_ItemElement;

    public GameObject m_EquipInfo;
    public UILabel m_Atk;
    public UILabel m_Def;
    public UILabel m_MAtk;
    public UILabel m_MDef;
    public UILabel m_Comment;
    public UILabel m_ItemCount;

    /// <summary>
    /// Set when any material row shows fewer held than required; ClickExchangeButton refuses while
    /// it is true.
    /// </summary>
    bool m_NeedMaterial;

    /// <summary>
    /// Five slots per material array; the SetData loop indexes them by position in uItemCost, so
    /// that array has to fit within five.
    /// </summary>
    public GameObject[] m_MaterialObj = new GameObject[5];
    public UILabel[] m_MaterialCounter = new UILabel[5];
    public UISprite[] m_MaterialIcon = new UISprite[5];
    public UISprite[] m_MaterialFrame = new UISprite[5];
    public UISprite[] m_MaterialElement = new UISprite[5];

    uint m_uShopID;
    /// <summary>
    /// Filled by SetData so ClickMaterialInfo can open details by id and rank.
    /// </summary>
    uint[] m_MaterialID = new uint[5];
    byte[] m_MaterialRank = new byte[5];

    public void SetData(_EXCHANGE_ exchange,uint shopID)
    {
        if (exchange == null)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(264), null, null);
            CloseWnd();
            return;
        }
        m_Exchange = exchange;
        m_uShopID = shopID;

        _ITEM_ item = _ITEM_.GetData(m_Exchange.uItem);
        if (item == null)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(264), null, null);
            CloseWnd();
            return;
        }

        // 아이템 이름, 아이콘, 원소
        m_ItemName.text = item.pName;
        m_ItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(item.pAtlas);
        m_ItemIcon.spriteName = item.pSprite;
        m_ItemIcon.MakePixelPerfect();
        UtilityUI.SetItemElement(m_ItemElement, item);

        // 아이템 frame, counter
        m_ItemFrame.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon3/icon3");
        m_ItemFrame.spriteName = ITEM.GetItemRankFrame(m_Exchange.cRank, 0) ;
        m_ItemCount.text = string.Format("{0}", exchange.nCount);

        // 설명
        m_Comment.text = item.pComment;

        // 용량 체크
        uint occupy = 0;
        uint slot = 0;
        ItemManager items = PlayerParams.Instance.Items;
        // Counts used bag slots: a stackable entry takes ceil(count / max stack) slots, anything
        // else one. With max 99 and count 150, an entry takes 2 slots.
        foreach (DB_ITEM_DATA i in items.BagItems)
        {
            uint MaxStack = i.ItemData.GetStackCount();
            uint NowStack = (uint)i.nCount;
            if (MaxStack > 1)
            {
                if (i.nCount % MaxStack == 0)
                {
                    slot += NowStack / MaxStack;
                }
                else
                {
                    // A partial stack of the reward item can still take units: with max 99 and
                    // count 150 the last stack holds 51, so occupy grows by 48.
                    slot += NowStack / MaxStack + 1;
                    if (i.ItemData.id == item.id)
                    {
                        occupy += MaxStack - NowStack % MaxStack;
                    }
                }
            }
            else
            {
                slot++;
            }
        }
        uint emptySlot = items.GetBagItemSlotLimit() - slot;
        // Capacity is free slots times the reward's stack size plus room in its partial stacks; 3
        // free slots, stack 99 and occupy 48 give 345.
        uint possible = emptySlot * item.GetStackCount() + occupy;
        // The long cast keeps the subtraction signed, so a shortfall reads as negative instead of
        // wrapping.
        if ((long)possible - exchange.nCount < 0)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(362), null, null);
            CloseWnd();
            return;
        }

        // 착용 아이템이면 추가 정보 기재
        if (_ITEM_EquipExpansion.IsEquipment(item))
        {
            // Equipment shows its attack, defence and magic stats; for other items the block is
            // hidden.
            m_EquipInfo.SetActive(true);
            m_Atk.text = item.Attr[_ATTRIB_.Index.ATTACK].ToString();
            m_Def.text = item.Attr[_ATTRIB_.Index.DEFEND].ToString();
            m_MAtk.text = item.Attr[_ATTRIB_.Index.MAGIC_ATTACK].ToString();
            m_MDef.text = item.Attr[_ATTRIB_.Index.MAGIC_DEFEND].ToString();
        }
        else
            m_EquipInfo.SetActive(false);

        // 요구재료와 보관중인 갯수 비교
        for (int i = 0; i < m_Exchange.uItemCost.Length; i++)
        {
            // A cost id of zero marks an unused material slot and hides its row.
            if (m_Exchange.uItemCost[i] <= 0)
                m_MaterialObj[i].SetActive(false);
            else
            {
                _ITEM_ material = _ITEM_.GetData(m_Exchange.uItemCost[i]);
                if (material == null)
                    m_MaterialObj[i].SetActive(false);
                else
                {
                    m_MaterialObj[i].SetActive(true);
                    m_MaterialObj[i].name = material.pName;
                    m_MaterialIcon[i].atlas = DataLoadManager.Instance.LoadAtlas(material.pAtlas);
                    m_MaterialIcon[i].spriteName = material.pSprite;
                    m_MaterialIcon[i].MakePixelPerfect();
                    m_MaterialFrame[i].atlas = DataLoadManager.Instance.LoadAtlas("Data/icon3/icon3");
                    m_MaterialFrame[i].spriteName = ITEM.GetItemRankFrame(m_Exchange.cItemCostRank[i], 0) ;
                    UtilityUI.SetItemElement(m_MaterialElement[i], material);
                    m_MaterialID[i] = material.id;
                    m_MaterialRank[i] = m_Exchange.cItemCostRank[i];

                    int counter = 0;
                    // Only the first bag entry with matching id and rank is counted: holdings of
                    // 30 and 20 in two entries against 40 required show 30/40 in red.
                    foreach (DB_ITEM_DATA i_materDate in items.BagItems)
                    {
                        if (material.id == i_materDate.ItemID && i_materDate.cRank == m_MaterialRank[i])
                        {
                            counter = i_materDate.nCount;
                            break;
                        }
                    }
                    m_MaterialCounter[i].text = counter + "/" + m_Exchange.nItemCostCount[i];
                    if (m_Exchange.nItemCostCount[i] > counter)
                    {
                        m_MaterialCounter[i].color = Color.red;
                        m_NeedMaterial = true;
                    }
                    else
                    {
                        m_MaterialCounter[i].color = Color.white;
                    }

                }
            }
        }
    }


    //싱글톤 처리
    public static ExchangeInfoWnd g_Instance = null;

    //맞교환
    public void ClickExchangeButton()
    {
        // Any short material blocks the exchange before the confirmation dialog opens.
        if (m_NeedMaterial == true)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4230), null, null);
            return;
        }

        string msg = _STRING_.Format(5503, m_ItemName.text, m_Exchange.nCount);

        // Yes runs RequestExchange, which posts the request and closes the window; its true result
        // goes back to CommonAskWnd.
        System.Func<bool> yes = new System.Func<bool>(RequestExchange);

        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), msg, yes, null);
    }

    bool RequestExchange()
    {
        var data = new C2M_ExchangeShop()
        {
            uShopID = m_uShopID,
            uExchangeID = m_Exchange.id,
        };
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(data);
        CloseWnd();
        return true;
    }

    //아이템정보
    public void ClickItemInfo()
    {
        DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(m_Exchange.uItem, 0, m_Exchange.cRank);
        ItemWndDetail.Create(item);
    }

    //재료의 상세정보
    public void ClickMaterialInfo(GameObject obj)
    {
        for (int i = 0; i < m_MaterialObj.Length; i++)
            if (obj.transform.position == m_MaterialObj[i].transform.position)
            {
                DB_ITEM_DATA t_item = DB_ITEM_DATA.CreateItem(m_MaterialID[i], 0, m_MaterialRank[i]);
                ItemWndDetail.Create(t_item);
                break;
            }
    }


    //창 닫기
    public void CloseWnd()
    {
        Destroy(this.gameObject);
    }

    public static void Create()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<ExchangeInfoWnd>("CalraRio/ShopWnd/ExchangeInfoWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = new Vector3(0,0,0);
    }

}
