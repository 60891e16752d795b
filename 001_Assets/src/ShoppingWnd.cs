/*
 * Lets the player pick a quantity and buy one of two things: a shop entry paid in points or in a
 * cost item, or an NPC shop item paid in money. The buy packet is posted only after a yes/no
 * confirmation. Create replaces any open window with a new one. Each SetData overload works out
 * m_MaxPurchase from limits, funds and bag space, and closes the window with a message when
 * nothing can be bought. The slider, the add and subtract buttons and their held-press coroutines
 * all move m_NowCount between 0 and m_MaxPurchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;

public class ShoppingWnd : MonoBehaviour
{
    /// <summary>
    /// Holds the window made by the last Create. Create destroys the previous window first, so this
    /// field tracks one window at a time.
    /// </summary>
    public static ShoppingWnd g_Instance;

    public UISlider m_Slider;
    public float m_MaxPurchase = float.MaxValue;       //购买数量的上限
    public uint m_NowCount = 0;                         //当前选择的个数
    /// <summary>
    /// Per-mille scale, so 1000 is full price. The cost shown is count * price * rate / 1000.
    /// </summary>
    int m_DiscountRate = 1000;                          //折扣
    public TELRELIN.GameData._SHOP_ m_ShopData = null;        //商店道具信息,点点店类型
    public _ITEM_ m_BuyItem = null;                     //需要购买的道具,如药水
    public byte m_BuyItemRank = 0;
    private int m_CostPrice = 0;                        //spr格式的价格
    float m_NPCShopBuyNum = 99;                         //一次最多能购买物品的数量
    public UILabel m_ShopName;                          //这两个变量是只用于第二种
    public UILabel m_ShopComment;

    public UILabel m_PurchaseCount;                     //购买数量
    public UILabel m_PurchaseCost;                      //购买花费
    public UILabel m_CostType;                          //购买花费的类型

	public GameObject m_EquipAttrArea;
    public UILabel m_LabelATK;
    public UILabel m_LabelDEF;
    public UILabel m_LabelMATK;
    public UILabel m_LabelMDEF;

    public UISprite m_ShopIcon;
    public UISprite m_IconFrame;
    public UISprite m_IconElement;

    public _ITEM_ m_CostItem = null;

    /// <summary>
    /// Stays 1 in the code shown. It is the quantity used in the shop-entry messages and the count
    /// the first overload starts at.
    /// </summary>
    UInt32 m_ShopNumber = 1;
    uint m_uShopID = 0;

    public GameObject m_OldExpandWnd = null;
    public GameObject m_NewExpandWnd = null;
    public UILabel m_ExpandNameTitle;
    public UILabel m_MessageLabel;
    public UILabel m_OldExpandSpriteTitle;
    public UILabel m_OldExpandSpriteNum;
    public UILabel m_NewExpandSpriteTitle;
    public UILabel m_NewExpandSpriteNum;
    
    public void InitData()
    {
        m_NowCount = 0;
        m_Slider.sliderValue = 0;
    }

    //设置第一种东西的购买
    public void SetData(_SHOP_ Data)
    {
        // Shop entries use the new expansion panel; the NPC item overload shows the old one.
        m_OldExpandWnd.SetActive(false);
        m_NewExpandWnd.SetActive(true);
		PlayerParams player = PlayerParams.Instance;
        m_ShopData = Data;
        m_MaxPurchase = float.MaxValue;
        if (m_ShopData == null)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(264), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }
        // A positive BuyCountLimit caps the count at the limit minus what the shop counter says
        // was already bought. A limit of 5 with 3 bought allows 2. At 0 or below, the window shows
        // a message and closes.
        if (m_ShopData.BuyCountLimit > 0)
        {
            uint HavePurchase = player.Items.GetShopCounter(m_ShopData.id);
            float DiffNum = m_ShopData.BuyCountLimit - HavePurchase;
            if (m_MaxPurchase > DiffNum) m_MaxPurchase = DiffNum;
            if (m_MaxPurchase <= 0)
            {
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(348), null, null, "CalraRio/Common/CommonAskWnd");
                CloseWnd();
                return;
            }
        }

        // oneCost is the price of one unit after the player's shop discounts. Can is how many
        // whole units the funds cover.
        long oneCost = player.SumShopDiscountsPrice(m_ShopData);
        long Can = 0;
        m_CostItem = _ITEM_.GetData(m_ShopData.CostItemId);
        // With a cost item, funds are the count in the first bag stack that has that item ID. A
        // stack of 250 at a unit price of 100 gives Can 2 by integer division.
        if (m_CostItem != null)
        {
            int count = 0;
            foreach (DB_ITEM_DATA item in player.Items.BagItems)
            {
                if (m_CostItem.id == item.ItemID)
                {
                    count = (int)item.nCount;
                    break;
                }
            }
            Can = count / oneCost;
            m_MessageLabel.text = _STRING_.Format(4823,m_CostItem.pName);
        }
        else
        {
            // Without a cost item, funds are the player's total points, and the count starts at
            // m_ShopNumber.
            PointManager p = player.m_PointManager;
            Can = (long)p.GetTotalPoint() / oneCost;

            m_NowCount = m_ShopNumber;
            string ItemName = string.Empty;
            // For each of the three expansion effects, the panel shows the current limit and, in
            // green, the limit plus EffectValue; 40 bag slots with value 10 shows 40 and 50. Any
            // other effect leaves the panel texts as they are and ItemName empty.
            switch (m_ShopData.Effect)
            {
                case ShopEffect.Item_Expand:
                    ItemName = _STRING_.GetString(4809);
                    m_OldExpandSpriteTitle.text = _STRING_.GetString(4809);
                    m_NewExpandSpriteTitle.text = _STRING_.GetString(4809);
                    uint SlotLimitNum = player.Items.GetBagItemSlotLimit();
                    m_OldExpandSpriteNum.text = SlotLimitNum.ToString();
                    m_NewExpandSpriteNum.text = (SlotLimitNum + m_ShopData.EffectValue).ToString();
                    m_NewExpandSpriteNum.color = Color.green;
                    break;
                case ShopEffect.Store_Expand:
                    ItemName = _STRING_.GetString(4836);
                    m_OldExpandSpriteTitle.text = _STRING_.GetString(4836);
                    m_NewExpandSpriteTitle.text = _STRING_.GetString(4836);
                    uint BoxSpaceLimtNum = player.Items.GetBoxItemSlotLimit();
                    m_OldExpandSpriteNum.text = BoxSpaceLimtNum.ToString();
                    m_NewExpandSpriteNum.text = (BoxSpaceLimtNum + m_ShopData.EffectValue).ToString();
                    m_NewExpandSpriteNum.color = Color.green;
                    break;
                case ShopEffect.Friend_Expand:
                    ItemName = _STRING_.GetString(4835);
                    m_OldExpandSpriteTitle.text = _STRING_.GetString(4835);
                    m_NewExpandSpriteTitle.text = _STRING_.GetString(4835);
                    uint FriendNumLimitNum = ICharacterFriendExpansion.GetFriendLimit(PlayerParams.Instance);
                    m_OldExpandSpriteNum.text = FriendNumLimitNum.ToString();
                    m_NewExpandSpriteNum.text = (FriendNumLimitNum + m_ShopData.EffectValue).ToString();
                    m_NewExpandSpriteNum.color = Color.green;
                    break;
            }
            uint ItemTotalNum = m_ShopNumber * m_ShopData.EffectValue;
            m_MessageLabel.text = _STRING_.Format(4825, m_ShopNumber,_STRING_.GetString(4810), ItemTotalNum, ItemName); 
        }

        // 取最小值
        if (m_MaxPurchase > Can) m_MaxPurchase = Can;

        // Reached with m_MaxPurchase at 0 or below. The message names the cost item, or uses a
        // general text when paying in points, and the window closes.
        if (System.Math.Abs(m_MaxPurchase) <= 0)
        {
            string askText = m_CostItem == null ? _STRING_.GetString(306) : _STRING_.Format(4828, m_CostItem.pName);

            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), askText, null, null, "CalraRio/Common/CommonAskWnd");
            CloseWnd();
            return;
        }
    }

    //设置第二种东西,点击顶部Item时的数据
    public void SetData(_ITEM_ item, byte rank, uint shopID)
    {
        m_OldExpandWnd.SetActive(true);
        m_NewExpandWnd.SetActive(false);

        if (item == null)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(264), null, null, "CalraRio/Common/CommonAskWnd");
            CloseWnd();
            return;
        }

        // Equipment also shows its attack, defence, magic attack and magic defence values. For
        // other items m_EquipAttrArea is left as it was.
        if(_ITEM_EquipExpansion.IsEquipment(item))
        {
            m_EquipAttrArea.SetActive(true);
            m_LabelATK.text = item.Attr[_ATTRIB_.Index.ATTACK].ToString();
            m_LabelDEF.text = item.Attr[_ATTRIB_.Index.DEFEND].ToString();
            m_LabelMATK.text = item.Attr[_ATTRIB_.Index.MAGIC_ATTACK].ToString();
            m_LabelMDEF.text = item.Attr[_ATTRIB_.Index.MAGIC_DEFEND].ToString();            
        }

        m_BuyItem = item;
        m_BuyItemRank = rank;
        m_uShopID = shopID;
        m_MaxPurchase = float.MaxValue;
        //计算空格数
        long SpaceNum = 0;  
        long UsedNum = 0; 
        foreach (DB_ITEM_DATA item2 in PlayerParams.Instance.Items.BagItems)
        {
            uint stackCount = item2.ItemData.GetStackCount();
            if (stackCount > 1)
            {
                if (item2.nCount % stackCount == 0)
                {
                    UsedNum += item2.nCount / stackCount;
                }
                else
                {
                    UsedNum += (item2.nCount / stackCount) + 1;
                    if (item2.ItemData.id == m_BuyItem.id)
                    {
                        SpaceNum += stackCount - (item2.nCount % stackCount);
                    }
                }
            }
            else
            {
                UsedNum += 1;
            }
        }        

        // Free slots times the item's stack size, plus the partial room. A 30-slot bag with 25
        // used, stack size 20 and 15 room gives 5*20+15 = 115, which is then capped at
        // m_NPCShopBuyNum.
        long TotalFullSlots = PlayerParams.Instance.Items.GetBagItemSlotLimit() - UsedNum;
        float Can = TotalFullSlots * m_BuyItem.GetStackCount() + SpaceNum;
        // 取最小值
        if (Can > m_NPCShopBuyNum)
        {
            Can = m_NPCShopBuyNum;
        }
        if (m_MaxPurchase > Can) m_MaxPurchase = Can;

        if (m_MaxPurchase <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(362), null, null, "CalraRio/Common/CommonAskWnd");
            CloseWnd();
            return;
        }

        m_CostType.text = _STRING_.Format(4823, _STRING_.GetString(394));
        // A positive price also caps the count at the whole units the player's money covers. A
        // price of 0 leaves only the bag-space cap.
        if (m_BuyItem.nBuyPrice > 0)
        {
            long HaveCan = ((TELRELIN.Data.PlayerParams)PlayerParams.Instance).m_lMoney / m_BuyItem.nBuyPrice;
            if (m_MaxPurchase > HaveCan) m_MaxPurchase = HaveCan;
        }

        if (System.Math.Abs(m_MaxPurchase) <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(451), null, null, "CalraRio/Common/CommonAskWnd");
            CloseWnd();
            return;
        }
        m_ShopName.text = m_BuyItem.pName;
        m_ShopComment.text = m_BuyItem.pComment;
        m_IconFrame.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(rank);
        // The element sprite name is BGFrame followed by 23 plus the main element as four digits,
        // so element 2 gives BGFrame0025.
        m_IconElement.spriteName = "BGFrame" + (23 + m_BuyItem.cMainElement).ToString("0000");
        m_CostPrice = m_BuyItem.nBuyPrice;

        // InitalAdd waits for the end of the frame and then calls ClickAdd once. m_DiscountRate is
        // reset below before that step runs.
        StartCoroutine(InitalAdd());

        m_DiscountRate = 1000;      

    }    

    /// <summary>
    /// Snaps the slider to whole units: Val is mapped onto 0..m_MaxPurchase, rounded, and mapped
    /// back. With a cap of 10, Val 0.34 gives a count of 3 and a slider value of 0.3.
    /// </summary>
    public void OnSliderChange(float Val)
    {
        // With no purchasable amount, the slider is held at 0 and the labels are not touched.
        if (m_MaxPurchase <= 0)
        {
            m_Slider.sliderValue = 0;
            return;
        }

        float FixedVal = (float)System.Math.Round(Mathf.Lerp(0, m_MaxPurchase, Val));
        m_Slider.sliderValue = Mathf.InverseLerp(0, m_MaxPurchase, FixedVal);
        m_NowCount = (uint)FixedVal;
        m_PurchaseCount.text = FixedVal.ToString();
        m_PurchaseCost.text = (FixedVal * m_CostPrice * m_DiscountRate / 1000.0f).ToString();
    }

    public void ClickAdd()
    {
        // Adds one within the cap and moves the slider to match. The labels are written here only
        // when the new slider value is under 0.001, for example a count of 1 with a cap above
        // 1000.
        if (m_NowCount < m_MaxPurchase)
        {            
            m_NowCount += 1;
            m_Slider.sliderValue = Mathf.InverseLerp(0, m_MaxPurchase, m_NowCount);
            if (m_Slider.sliderValue < 0.001f)
            {
                m_PurchaseCount.text = m_NowCount.ToString();
                m_PurchaseCost.text = ((long)m_NowCount * m_CostPrice * m_DiscountRate / 1000).ToString();
            }
        }
        
    }

    public void ClickSub()
    {
        // At a count of 0 the slider value is 0, which is under 0.001, so the labels are always
        // written here in that case.
        if (m_NowCount > 0)
        {            
            m_NowCount -= 1;
            m_Slider.sliderValue = Mathf.InverseLerp(0, m_MaxPurchase, m_NowCount);
            if (m_Slider.sliderValue < 0.001f)
            {
                m_PurchaseCount.text = m_NowCount.ToString();
                m_PurchaseCost.text = ((long)m_NowCount * m_CostPrice * m_DiscountRate / 1000).ToString();
            }
        }
    }

    IEnumerator InitalAdd()
    {
        yield return new WaitForEndOfFrame();
        ClickAdd();
    }

    /// <summary>
    /// Repeats one step every 0.1 seconds until the cap is reached. PressAdds starts it by name so
    /// that OnRelease can stop it by name.
    /// </summary>
    IEnumerator PressAdd()
    {
        while (m_NowCount < m_MaxPurchase)
        {
            ClickAdd();
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator PressSub()
    {
        while (m_NowCount > 0)
        {
            ClickSub();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void PressAdds()
    {
        StartCoroutine("PressAdd");
    }

    public void PressSubs()
    {
        StartCoroutine("PressSub");
    }

    public void OnRelease()
    {
        StopCoroutine("PressAdd");
        StopCoroutine("PressSub");
    }

    public void ClickBuyButton()
    {
        // A count of 0 shows a message and sends nothing.
        if (m_NowCount <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4827), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }
        // If m_ShopData is set, the shop-entry packet is sent. Otherwise, if m_BuyItem is set, the
        // NPC item packet is sent with item ID, count and shop ID. The window closes only after
        // the player confirms.
        if (m_ShopData != null)
        {
            string expandText = m_CostItem == null ? _STRING_.GetString(4810) : m_CostItem.pName;
            uint ExpandNum = m_ShopNumber * m_ShopData.EffectValue;
            string Text = _STRING_.Format(4825, m_ShopNumber, expandText, ExpandNum, m_ShopData.pName);
            TELRELIN.Logger.Instance.Warning("C2M_BuyShopItem");
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), Text, () =>
                {
                    NetworkTask.PostPacket(new C2M_BuyShopItem()
                    {
                        uShopID = m_ShopData.id,
                        BuyCount = m_NowCount,
                    });
                    CloseWnd();
                    return true;
                }, null);
        }
        else if (m_BuyItem != null)
        {
            string costName = _STRING_.GetString(394);

            // This confirmation reuses the count and cost strings already shown in the labels.
            string Text = _STRING_.Format(4825, m_PurchaseCount.text, costName, m_PurchaseCost.text, m_BuyItem.pName);
            TELRELIN.Logger.Instance.Warning("C2M_BuyNPCShopItem");
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), Text, () =>
                {
                    NetworkTask.PostPacket(new C2M_BuyNPCShopItem()
                    {
                        uItemID = m_BuyItem.id,
                        nBuyCount = (int)m_NowCount,
                        uShopID = m_uShopID
                    });
                    CloseWnd();
                    return true;
                }, null);
        }
    }

    public void ClickInfoButton()
    {
        if (m_BuyItem != null)
        {
            // Opens an item detail window for a new item built from the item ID and the rank given
            // to SetData.
            ItemWndDetail.Create(DB_ITEM_DATA.CreateItem(m_BuyItem.id, 0, m_BuyItemRank));
        }
    }

    public void CloseWnd()
    {
        DestroyObject(gameObject);
    }

    public static void Create()
    {
        // Destroys any earlier window first. The new one is then parented to the main panel
        // foreground at its origin and reset to a count of 0.
        if (g_Instance != null)
        {
            DestroyObject(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<ShoppingWnd>("CalraRio/ShopWnd/ShoppingWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.InitData();
    }
    
}
