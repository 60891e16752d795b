/*
 * Shows one item entry in a shop lottery or box contents list, and opens that item's detail window
 * on a long press. SetData fills the icon, the element frame and the rank frame. Equipment then
 * gets attribute rows through SetInfo and SetText; other items get their name and comment.
 * StartTimer and StopTimer bracket a press: StartTimer records the current touch and starts a
 * polling coroutine, and StopTimer clears the flag that coroutine checks.
 */
using UnityEngine;
using TELRELIN.Game;
using TELRELIN.GameData;
using System.Collections;
using TELRELIN.Network.Protocols.Structure;

using ResLoad = DataLoadManager;

/// <summary>
/// 商城抽卡/箱子介紹ListObj
/// </summary>
public partial class ShopLotteryInfoObj : MonoBehaviour
{
    /// <summary>
    /// Number of attribute rows. Both label arrays are sized from it, and SetText stops reporting
    /// free room once this many rows are filled.
    /// </summary>
    public static int m_MaxAttrDisplay = 6;

    public UILabel m_ItemName;
    public UILabel m_ItemComment;
    public UILabel m_ItemCount;
    public UISprite m_Icon;
    public UISprite m_Frame;
    public UISprite m_Element;
    public UILabel[] m_AttrTitle = new UILabel[m_MaxAttrDisplay];
    public UILabel[] m_Attr = new UILabel[m_MaxAttrDisplay];

    public _ITEM_ m_ItemData;
    public byte m_Rank;

    float Timer = 0.0f;
    bool TimerRun = false;
    UICamera.MouseOrTouch m_Touch;

    public void SetData(_ITEM_ aItem, byte rank )
    {
        m_ItemData = aItem;
        m_Rank = rank;
        m_Icon.atlas = ResLoad.Instance.LoadObject(m_ItemData.pAtlas).GetComponent<UIAtlas>();
        m_Icon.spriteName = m_ItemData.pSprite;
        m_Icon.MakePixelPerfect();
        // The element frame sprite is offset by 23 from the main element and padded to four
        // digits, e.g. element 2 gives "BGFrame0025".
        m_Element.spriteName = "BGFrame" + (23 + m_ItemData.cMainElement).ToString("0000");
        m_Frame.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(rank);
        if (_ITEM_EquipExpansion.IsEquipment(aItem))
        {
            // SetInfo returns how many rows it filled, and the rows from that index up to the
            // limit are blanked so text from a previously shown item does not stay visible.
            int counter = SetInfo();
            for (int i = counter; i < m_MaxAttrDisplay; i++)
            {
                m_AttrTitle[i].text = string.Empty;
                m_Attr[i].text = string.Empty;
            }
        }
        else
        {
            m_ItemName.text = aItem.pName;
            m_ItemComment.text = aItem.pComment;
        }
    }

    /// <summary>
    /// Writes one attribute into the next free row and advances counter only when the value is
    /// nonzero. It returns false once every row is used, so a caller can stop. Rate values are
    /// shown divided by ten, e.g. 150 shows as "15%".
    /// </summary>
    public bool SetText(_ATTRIB_.Index index, bool isRate, ref int counter)
    {
        if (m_ItemData.Attr[index] != 0)
        {
            m_AttrTitle[counter].text = _STRING_.GetString((uint)_STRING_Index.ATTRIB + (uint)index);
            if (isRate)
            {
                m_Attr[counter].text = (m_ItemData.Attr[index] / 10) + "%";
            }
            else
            {
                m_Attr[counter].text = m_ItemData.Attr[index].ToString();
            }
            ++counter;
        }
        return counter < m_MaxAttrDisplay;
    }

    public void StartTimer()
    {
        Timer = 0.0f;
        TimerRun = true;
        m_Touch = UICamera.currentTouch;
        StartCoroutine(PressAction());
    }

    public void StopTimer()
    {
        TimerRun = false;
    }

    /// <summary>
    /// Each tick waits 0.1 s and then starts a fresh coroutine instead of looping. A drag whose
    /// squared total delta exceeds 5 cancels the press. About seven ticks without such a drag open
    /// the detail. After StopTimer, the next tick exits.
    /// </summary>
    IEnumerator PressAction()
    {
        if (!TimerRun)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.1f);

        Timer += 0.1f;
        if (m_Touch != null && m_Touch.totalDelta.sqrMagnitude > 5.0f)
        {
            TimerRun = false;
        }
        else if(Timer >= 0.7f)
        {
            TimerRun = false;
            ShowDetail();
        }
        else
        {
            StartCoroutine(PressAction());
        }
    }

    public void ShowDetail()
    {
        DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(m_ItemData.id, 0, m_Rank);
        ItemWndDetail.Create(item);
    }
}
