/*
 * Runs the daily prize wheel on the weekly login reward panel. SetInit sets today's weekday and
 * calls CaseDayBtn. CaseDayBtn maps the chosen day to a shop ID and asks the server for that day's
 * prize list. ItemSprit then fills the eight prize slots from the reply and sets up the draw
 * button. SendBallotItem requests a draw and blocks repeat requests through WaitResponse.
 * HandleM2C_BallotItem spins the wheel to the winning index and clears that flag only after the
 * spin ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using UnityEngine;
public class DayBallot : MonoBehaviour
{
    //發送 部分 SendBallotItem
    public GameObject m_Ballot;
    public UISprite[] m_SprIcon;
    public UISprite[] m_SprFrame;
    public UISprite[] m_SprElement;
    public UILabel[] m_SprGetNum;
    public UISprite m_GoBtnSpr;
    public UISprite m_SpriteGoBtn;
    public UISprite m_GoBtnTitle; // "每日抽奖",btn back ? sprite :lable
    public UILabel m_GoBtnLabel;
    public UILabel m_DayBtnLabel;
    public GameObject m_DayBtnLeft;
    public GameObject m_DayBtnRight;
    /// <summary>
    /// Number of 15-degree steps in the current spin, set by RotationObj from the winning index.
    /// </summary>
    int Totalnum = 0;
    uint m_ShopDataID; // 700~706 設定當周看到的商店獎項
    uint DAY_WEEK_BASE_ID = 700;
    _SHOP_ m_ShopData;
    UIAtlas m_AtlasWeek;
    /// <summary>
    /// Today's server DayOfWeek (Sunday is 0); compared with m_ShopDataID % 700 to tell whether the
    /// day being viewed is today.
    /// </summary>
    int m_Weekday;
    /// <summary>
    /// Viewed-day offset, kept between 29 and 35; 3200 plus this value gives both the day label
    /// string ID and the shop ID choice.
    /// </summary>
    int WeekDayFlag;
    DateTime LoginDate;
    DateTime ServerDate;
    /// <summary>
    /// Set when a draw request is posted and cleared at the end of RotationObj, so a second click
    /// during a spin sends nothing.
    /// </summary>
    [NonSerialized] bool WaitResponse = false;
    M2C_DayBallotInfo m_BallotData;

    /// <summary>
    /// LoginDate is the date part of the UpWeekDayTimes ticks on the first award record with
    /// AwardType 1, and ServerDate is the server's current date. The draw counts as available only
    /// while ServerDate is later than LoginDate.
    /// </summary>
    public void NowWeekData()
    {
        var WeekData = PlayerParams.Instance.Rewards.m_AwardRecords.Values.FirstOrDefault(x => x.AwardType == 1);
        LoginDate = new DateTime(WeekData.UpWeekDayTimes).Date;
        ServerDate = PlayerParams.ServerTime.Date;
    }

    /// <summary>
    /// Stores the reply for later OpenExplan lookups and refreshes the dates, because CaseGoBtn at
    /// the end compares them.
    /// </summary>
    public void ItemSprit(M2C_DayBallotInfo data) 
    {
        m_BallotData = data;
        var atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        m_AtlasWeek = DataLoadManager.Instance.LoadAtlas("Atlas/week");
        NowWeekData();

        //清除固有Table屬性並設定預設值
        for (int i = 0; i < m_SprIcon.Length; i++)
        {
            m_SprFrame[i].atlas = atlas;
            m_SprElement[i].atlas = atlas;

            // ElementAtOrDefault yields 0 for slots past the end of the reply arrays.
            if (data.Type.ElementAtOrDefault(i) == (uint)_DRAWCARD_.Type.ITEM)
            {
                var itemdata = _ITEM_.GetData(data.ItemID.ElementAtOrDefault(i));
                var rank = (byte)data.ItemRank.ElementAtOrDefault(i);
                // An unknown item skips the rest of this slot, including the pixel-perfect resize
                // and the 0.7 scale.
                if (itemdata == null) continue;
                m_SprIcon[i].atlas = DataLoadManager.Instance.LoadAtlas(itemdata.pAtlas);
                m_SprIcon[i].spriteName = itemdata.pSprite;
                m_SprFrame[i].spriteName = ITEM.GetItemRankFrame(rank);
                m_SprFrame[i].transform.localScale = new Vector3(80f, 80f, 1);
                // The frame number is 23 plus the item's main element, padded to four digits. For
                // example, element 2 gives "BGFrame0025".
                m_SprElement[i].spriteName = "BGFrame" + (23 + itemdata.cMainElement).ToString("0000");
                m_SprGetNum[i].text = "1";
            }
            else
            {
                m_SprIcon[i].atlas = atlas;
                // Slots that are not items show one icon for POINT and another for the remaining
                // types, with a fixed frame and the amount from Number.
                m_SprIcon[i].spriteName = data.Type[i] == (uint)_DRAWCARD_.Type.POINT ? "Icon0072" : "Icon0001";
                m_SprFrame[i].spriteName = "k0020";
                m_SprElement[i].spriteName = "k0018";
                m_SprGetNum[i].text = data.Number[i].ToString();
            }
            // MakePixelPerfect resets the icon to its native sprite size, and the 0.7 multiply is
            // then applied to that size, so scaling never accumulates across calls.
            m_SprIcon[i].MakePixelPerfect();
            m_SprIcon[i].transform.localScale = m_SprIcon[i].transform.localScale.Multiply(0.7f, 0.7f);
        }
        //給予獎項的點擊事件
        UIEventListener.Get(m_SprIcon[0].gameObject).onClick = (x) => { OpenExplan(0, false); };
        UIEventListener.Get(m_SprIcon[1].gameObject).onClick = (x) => { OpenExplan(1, false); };
        UIEventListener.Get(m_SprIcon[2].gameObject).onClick = (x) => { OpenExplan(2, false); };
        UIEventListener.Get(m_SprIcon[3].gameObject).onClick = (x) => { OpenExplan(3, false); };
        UIEventListener.Get(m_SprIcon[4].gameObject).onClick = (x) => { OpenExplan(4, false); };
        UIEventListener.Get(m_SprIcon[5].gameObject).onClick = (x) => { OpenExplan(5, false); };
        UIEventListener.Get(m_SprIcon[6].gameObject).onClick = (x) => { OpenExplan(6, false); };
        UIEventListener.Get(m_SprIcon[7].gameObject).onClick = (x) => { OpenExplan(7, false); };
        CaseGoBtn();
    }

    public void HandleM2C_BallotItem(M2C_BallotItem data)
    {
        StartCoroutine(RotationObj(data.Index));
    }

    /// <summary>
    /// Spins the wheel in 15-degree steps and ends at 15 × Totalnum degrees. Index 0 gives 24
    /// steps, a full turn. Each index adds 3 steps, or 45 degrees, so index 2 gives 30 steps and
    /// stops at 450, which is 90 degrees.
    /// </summary>
    IEnumerator RotationObj(int index)
    {
        m_GoBtnTitle.atlas = m_AtlasWeek;
        m_GoBtnTitle.spriteName = "week0034";
        // CaseGoBtn places the title at y 24, so this moves it to y 0 while the label is hidden;
        // the CaseGoBtn call after the spin restores the layout.
        m_GoBtnTitle.transform.localPosition -= new Vector3(0, 24f, 0);
        m_GoBtnLabel.SetActive(false);
        
        Totalnum = index == 0 ? 24 : 24 + index * 3;  // 基本轉一圈
        float number = 0;
        float rot = 0;
        float delaytime = 0;
        while (Totalnum >= number)
        {
            TweenRotation.Begin(m_Ballot, 0.01f, Quaternion.Euler(0, 0, rot));
            // The delay per step is delaytime/200 seconds. With Totalnum 24, steps 0–3 wait 6, 5,
            // 4, 3, steps 4–19 wait 1, and steps 20–24 wait 2 up to 6. The wheel starts slow, runs
            // fast and eases to a stop.
            if (number < 4f)
            {
                delaytime = 6 - number;
            }
            else if (number >= 4f && number < Totalnum - 4)
            {
                delaytime = 1;
            }
            else if (number > Totalnum - 6)
            {
                delaytime = number - (Totalnum - 6);
            }
            yield return new WaitForSeconds(delaytime / 200);
            number++;
            rot = 15f * number;
        }
        // Dates are re-read after the spin so CaseGoBtn reflects the draw just made.
        NowWeekData();
        CaseGoBtn();
        yield return new WaitForSeconds(0.5f);
        //到這裡已停止轉動   顯示該項目
        OpenExplan(index, true);
        //按鈕切換成離開
        if (LoginDate >= ServerDate)
        {
            Attendance.g_Instance.OpenExitSprite(true);
            m_GoBtnLabel.text = _STRING_.GetString(3236);
        }
        yield return new WaitForSeconds(1.0f);
        // Cleared only after the result popup and a further second, so SendBallotItem stays
        // blocked for the whole animation.
        WaitResponse = false;
    }
    /// <summary>
    /// Opens the matching Attendance popup for slot index. An item amount of 0 is shown as 1.
    /// Unknown items and types outside ITEM, POINT and MONEY open nothing.
    /// </summary>
    void OpenExplan(int index , bool getflag = true)
    {
        var type = (_DRAWCARD_.Type)(m_BallotData.Type.ElementAtOrDefault(index));
        switch (type)
        {
            case _DRAWCARD_.Type.ITEM:
                var item = _ITEM_.GetData(m_BallotData.ItemID.ElementAtOrDefault(index));
                var number = m_BallotData.Number.ElementAtOrDefault(index);
                if (number == 0) number = 1;
                if (item != null)
                    Attendance.g_Instance.ItemExplan(item, (byte)m_BallotData.ItemRank[index], number, getflag);
                break;
            case _DRAWCARD_.Type.POINT:
                Attendance.g_Instance.PointExplan(m_BallotData.Number.ElementAtOrDefault(index), getflag);
                break;
            case _DRAWCARD_.Type.MONEY:
                Attendance.g_Instance.MoneyExplan(m_BallotData.Number.ElementAtOrDefault(index), getflag);
                break;
        }
    }

    // 每日  -------------------------- 星期設定 -------------------------------
    public void CaseDayBtn(GameObject obj = null)
    {
        //界線處理,限制在29~35之間
        if (obj == m_DayBtnLeft)
        {
            // The left button lowers the value by one, but never below 29. The right button raises
            // it, but never above 35. A null obj, as from SetInit, leaves it unchanged.
            WeekDayFlag = WeekDayFlag > 29 ? WeekDayFlag -= 1 : 29;                
        }
        else if(obj == m_DayBtnRight)
        {
            WeekDayFlag = WeekDayFlag < 35 ? WeekDayFlag += 1 : 35;
        }
        m_DayBtnLeft.SetActive(WeekDayFlag > 29);
        m_DayBtnRight.SetActive(WeekDayFlag < 35);
        var LableID = (uint)(3200 + WeekDayFlag);
        
        m_DayBtnLabel.text = _STRING_.GetString(LableID);
        // String IDs 3229–3235 map to shop IDs 700–706. For example, a Sunday WeekDayFlag of 29
        // gives label 3229 and shop 700.
        switch (LableID)
        {
            case 3229:
                m_ShopDataID = DAY_WEEK_BASE_ID;
                break;
            case 3230:
                m_ShopDataID = DAY_WEEK_BASE_ID + 1;
                break;
            case 3231:
                m_ShopDataID = DAY_WEEK_BASE_ID + 2;
                break;
            case 3232:
                m_ShopDataID = DAY_WEEK_BASE_ID + 3;
                break;
            case 3233:
                m_ShopDataID = DAY_WEEK_BASE_ID + 4;
                break;
            case 3234:
                m_ShopDataID = DAY_WEEK_BASE_ID + 5;
                break;
            case 3235:
                m_ShopDataID = DAY_WEEK_BASE_ID + 6;
                break;
        }
        m_ShopData = _GAME_SETTING_<uint, _SHOP_>.GetData(m_ShopDataID);
        SendBallotInfo();
    }

    /// <summary>
    /// Three button states. If the viewed day is not today, the button is grey with string 3241. If
    /// it is today and not yet drawn, the button is active with a title sprite and string 3239. If
    /// it is today and already drawn, the button is grey with string 3240 and an exit click handler
    /// is added.
    /// </summary>
    void CaseGoBtn()
    {
        if (m_ShopDataID % DAY_WEEK_BASE_ID != m_Weekday)
        {
            m_GoBtnSpr.color = Color.gray;
            m_SpriteGoBtn.SetActive(false);
            m_GoBtnTitle.SetActive(false);
            m_GoBtnLabel.text = _STRING_.GetString(3241);
            m_GoBtnLabel.transform.localPosition = new Vector3(0, 0, -8);
            m_GoBtnLabel.SetActive(true);
        }
        else
        {
            if (ServerDate> LoginDate)
            {
                m_GoBtnSpr.color = Color.white;
                m_GoBtnTitle.atlas = m_AtlasWeek;
                m_GoBtnTitle.spriteName = "week0007";
                m_GoBtnTitle.transform.localPosition = new Vector3(0, 24f, -6);
                m_GoBtnTitle.SetActive(true);
                m_SpriteGoBtn.SetActive(true);
                m_GoBtnLabel.text = _STRING_.GetString(3239);
                m_GoBtnLabel.transform.localPosition = new Vector3(0, -37f, -8);
                m_GoBtnLabel.SetActive(true);
            }
            else
            {
                m_GoBtnSpr.color = Color.gray;
                m_SpriteGoBtn.SetActive(false);
                m_GoBtnTitle.SetActive(false);
                m_GoBtnLabel.text = _STRING_.GetString(3240);
                m_GoBtnLabel.transform.localPosition = new Vector3(0, 0, -8);
                m_GoBtnLabel.SetActive(true);
                UIEventListener.Get(Attendance.g_Instance.m_SpriteGB).onClick += Attendance.g_Instance.OnBtnExit;
            }
        }
    }

    /// <summary>
    /// Three checks must pass before a draw request is posted: the viewed day must be today, no
    /// earlier request may be pending, and shop data must exist.
    /// </summary>
    public void SendBallotItem()
    {
        if (m_ShopDataID % DAY_WEEK_BASE_ID != m_Weekday)
        {
            Debug.LogWarning("break SendBallotItem by week over");
            return;
        }
        if (WaitResponse)
        {
            Debug.LogWarning("break SendBallotItem by WaitResponse");
            return;
        }
        if (m_ShopData == null)
        {
            Debug.LogWarning("break SendBallotItem by shop data not found");
            return;
        }
        NetworkTask.PostPacket(new C2M_BallotItem
        {
            NowTime = PlayerParams.ServerTime.Ticks,
            uShopID = m_ShopData.id
        });
        WaitResponse = true;
    }

    public void SendBallotInfo()
    {
        if (m_ShopData == null) return;
        NetworkTask.PostPacket(new C2M_DayBallotInfo
        {
            InfoShopID = m_ShopData.id
        });
    }
    /// <summary>
    /// m_Weekday must be set here before any CaseGoBtn call, since the day comparison depends on
    /// it.
    /// </summary>
    public void SetInit()
    {
        NowWeekData();
        m_Weekday = (int)(PlayerParams.ServerTime.DayOfWeek);
        WeekDayFlag = 29 + m_Weekday;
        CaseDayBtn();

        if (LoginDate >= ServerDate)
        {
            Attendance.g_Instance.OpenExitSprite(true);
        }
    }
}
