/*
 * Drives a three-page attendance window: page 0 is a 25-day monthly login table with a cumulative
 * box on a 30-day cycle, page 1 is a consecutive-login reward row claimed with a button, and page
 * 2 is a daily wheel handled by DayBallot. NowUpdate reads the LOGIN_COUNT and KEEP_LOGIN award
 * records into shared fields and turns their tick stamps and the server time into calendar dates,
 * and most branches compare those dates. Start reads which features are enabled, builds the table,
 * and then lets CheckAttendanceStatus pick the first unclaimed page, sending a claim request when
 * one is needed. Server replies arrive through HandleM2C_LoginGetItem and PlayReceive, which
 * re-read the records and play stamp animations. ClickEscBtn switches pages by moving panels on
 * and off screen, and the static members let the login sequence open the window and wait until it
 * is destroyed.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using System;
using System.Linq;
using TELRELIN;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Data;
using TELRELIN.Game.RewardSystem;
using TELRELIN.Game.Client;

public class Attendance : BaseWnd 
{
	[HideInInspector]
	public List<DateBox> m_DateList = new List<DateBox>();
	public GameObject m_DayBallot;
	public GameObject m_BoxCollider;
	public GameObject m_DateObj;
	public UIGrid m_DateBoxGrid;
	public DateBox m_DateBox;
	public UILabel m_LabelTitle;
	public GameObject m_Exit;
	public GameObject m_SpriteGB;
	public GameObject m_ChangeButton;
	public GameObject m_ObjCont;
	//物品說明
	public GameObject m_ItemExplan;
	public UISprite[] m_ItemExplanSpr;
	public UISprite m_ItemExplanTitle;
	public UILabel m_ItemExplanLabel;
	public UIScrollBar m_ItemExplanScrollBar;
	public GameObject m_EscBtn; 
	public UIScrollBar m_ScrollBar;
	//連續領
	public UISprite[] m_ContinuousItem;
	public UISprite[] m_ContinuousBG;
	public UISprite[] m_ContinuousLock;
	public UISprite[] m_ContinuousFrame;
	public UILabel[] m_ContinuousLabel;
	public UILabel[] m_ContinuousGetNum;
	public GameObject m_ReceiveBtn;
	public UISprite m_ItemBoxFrame;
	public UISprite m_ItemBoxBG;
	public UISprite m_ItemBoxIcon;
	public UILabel m_ContinuousNPCLabel;
	public UISprite m_GetSprite;
	public UIScrollBar m_ContinuousScrollBar;
	//累積箱
	public GameObject m_AccumuBox;
	public UILabel m_CurrentInfoLabel;
	public UILabel m_FutureInfoLabel;
	public UISprite m_AccumuFrame;
	public UISprite m_AccumuIcon;
	public UISprite m_AccumuElement;
	public UISprite m_AccumuLock;
	//左右鍵
	public GameObject m_LeftBtn;
	public GameObject m_RightBtn;
	/// <summary>
	/// Current page: 0 is the monthly table, 1 is consecutive login and 2 is the daily wheel.
	/// ClickEscBtn and the arrow handlers keep it in the range 0..2.
	/// </summary>
	private int m_PageIndex;
	/// <summary>
	/// Zero-based consecutive-login slot that ReceiveItem stamps, set from the server's
	/// LoginItemNum minus one.
	/// </summary>
	private int TotalNum;
	private DB_AWARD_RECORD FirstKeep;
	private DB_AWARD_RECORD FirstCount;
	private _AWARD_ AwardData;
	/// <summary>
	/// Server calendar dates. A feature counts as done for today when ServerDate is not later than
	/// its record date (KeepDate, LoginDate or WeekDate).
	/// </summary>
	private DateTime ServerDate;
	private DateTime KeepDate;
	private DateTime LoginDate;
	private DateTime WeekDate;
	[NonSerialized]
	private bool WaitResponse;
	private UIAtlas m_AtlasUI;
	private UIAtlas m_AtlasWeek;
	private float NextCheckTutorialTime;
	/// <summary>
	/// Feature switches copied from FunctionOption in Start; they decide which pages exist and
	/// where the arrows may lead.
	/// </summary>
	private bool m_Monthly25Flag;
	private bool m_Keep10Flag;
	private bool m_DailyWheelFlag;

	public static Attendance g_Instance;
	public GameObject m_NodeBtnBack;
	public GameObject m_NodeCaptionItemRoot;
	public GameObject m_NodeBtnExit;

    [HideInInspector]
	public DayBallot m_BallotScript;

	/// <summary>
	/// Reloads both award records and recomputes the dates. The records' UpdateTime values are read
	/// as DateTime ticks and truncated to the day, so a claim at any hour counts for that whole
	/// day. If either record is missing, the window is destroyed.
	/// </summary>
	public void NowUpdate() 
	{
		if (!PlayerParams.Instance.Rewards.m_AwardRecords.TryGetValue(AwardFinType.LOGIN_COUNT, out FirstCount))
            OnBtnExit(null);
		
        if (!PlayerParams.Instance.Rewards.m_AwardRecords.TryGetValue(AwardFinType.KEEP_LOGIN, out FirstKeep))
            OnBtnExit(null);

		//DateTime.Now這個時間是client的時間,當client的時間設在比現在時間還早時會發生問題,因此改成使用server端的時間
		ServerDate = PlayerParams.ServerTime.Date;
		KeepDate = new DateTime(FirstKeep.UpdateTime).Date;
		LoginDate = new DateTime(FirstCount.UpdateTime).Date;
		WeekDate = new DateTime(FirstCount.UpWeekDayTimes).Date;
	}
	//需要先new東西就在此function做
	protected override void Awake()
	{
		base.Awake();		
		m_AtlasUI = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
		m_AtlasWeek = DataLoadManager.Instance.LoadAtlas("Atlas/week");
	}
	//更新月登入表格
	private void UpdateDateTable() 
	{
		// Refresh first so FirstCount is current before the boxes read its UpdateTime and Count.
		NowUpdate();
		
		// Removes boxes from a previous build before they are recreated.
		m_DateList.ForEach(go => Destroy(go));
		m_DateList.Clear();
		
		//設定第一天資料
		m_DateBox.SetInit(FirstCount.UpdateTime, 1, FirstCount.Count);
		//加入要給mask顯示的陣列
		m_DateList.Add(m_DateBox);
		// Days 2 to 25 are clones of the template placed under the grid. Each is named with two
		// digits, e.g. day 7 becomes "07", and receives the same record data plus its own day
		// number.
		for (int i=2; i <= 25; i++)
		{
			DateBox date = m_DateBox.Duplicate();
			date.SetActive(true);
			date.transform.parent = m_DateBoxGrid.transform;
			date.transform.localPosition = new Vector3(0,0,-8);
			
			date.gameObject.name = i.ToString("00");
			date.SetInit(FirstCount.UpdateTime, i, FirstCount.Count);
			m_DateList.Add(date);
		}
	}
	//檢查3責是否可領，並顯示該頁
	private void CheckAttendanceStatus() 
	{
		// 如果具有月登入功能則有限判斷月登入領取結果
		if (m_Monthly25Flag && ServerDate>LoginDate && FirstCount.Count < 25)
		{
			// FirstCount.Count is the number of days already claimed, so index Count is the next
			// unclaimed day; e.g. Count 4 picks the fifth box.
			DateBox box = m_DateList.ElementAtOrDefault(FirstCount.Count);
			if (box != null)
				box.CheckNeedSendGetItem();
			// The arrows stay hidden while a claim is in progress; the reply handler decides which
			// page comes next.
			m_LeftBtn.SetActive(false);
			m_RightBtn.SetActive(false);
		}
		// 月登入遇到第30天時 會觸發獲得物品事件 當都是不具有月登入獎勵時 就不會有這個事件 所以在這裡判斷是否為30的倍數
		else if (m_Monthly25Flag && ServerDate > LoginDate && FirstCount.AccumulationDate % 30 == 0)
		{
			// Reached when all 25 days are claimed but the cumulative count sits on a multiple of
			// 30, so the claim request is sent directly with the server time in ticks.
			C2M_LoginGetItem packet = new C2M_LoginGetItem();
			packet.NowTime = PlayerParams.ServerTime.Ticks;
			NetworkTask.PostPacket(packet);
			
			m_LeftBtn.SetActive(false);
			m_RightBtn.SetActive(false);
		}
		// 如果具有連續登入功能且今天沒登入過則會跳到此頁
		else if (m_Keep10Flag && ServerDate > KeepDate)
		{
			// Consecutive login is unclaimed: from page 0, ClickEscBtn(true) advances to page 1
			// because m_Keep10Flag is set.
			Destroy(m_BoxCollider);
			ClickEscBtn(true);		
			m_LeftBtn.SetActive(false);
			m_RightBtn.SetActive(false);
		}
		// 如果具有每日轉盤功能且今天沒轉過則會跳到此頁
		else if (m_DailyWheelFlag && ServerDate > WeekDate)
		{
			Destroy(m_BoxCollider);
			// The wheel is unspun: set page 2 and show it with goToNext false, which selects the
			// branch that matches m_PageIndex.
			m_PageIndex = 2;
			ClickEscBtn(false);
			m_LeftBtn.SetActive(false);
			m_RightBtn.SetActive(false);
		}
		else
		{
			// Nothing is left to claim today. Without the monthly feature, open the consecutive
			// page if it exists, otherwise the wheel. With the monthly feature, stay on page 0 and
			// offer the right arrow only if another page exists.
			if (!m_Monthly25Flag)
			{
				m_PageIndex = m_Keep10Flag ? 1 : 2;
				ClickEscBtn(false);
			}
			else
			{
				m_RightBtn.SetActive(m_Keep10Flag || m_DailyWheelFlag);
			}
			Destroy(m_BoxCollider);
			// In this branch, tapping the background closes the window at once; the other branches
			// wait for a reply handler or OpenExitSprite to allow it.
			UIEventListener.Get(m_SpriteGB).onClick += new UIEventListener.VoidDelegate(OnBtnExit);			
		}
    }
    /// <summary>
    /// Handles the reply to C2M_LoginGetItem. The records are re-read first, so Count already
    /// includes the day just claimed, which is why the stamp plays on box Count-1; e.g. Count 5
    /// after the reply stamps the fifth box. When no day was granted (m_LoginFlag false), the view
    /// moves straight to the next enabled page. Exit is offered only when neither the consecutive
    /// nor the wheel feature is enabled.
    /// </summary>
    public void HandleM2C_LoginGetItem(M2C_LoginGetItem data) 
    {
    	NowUpdate();
        AccumulInfo();
        // The cumulative box is stamped only when the server reports it and the new cumulative
        // count is a multiple of 30.
        if (data.m_AccumulationFlag && FirstCount.AccumulationDate%30 == 0)
    	{
        	StartCoroutine(AccumulLock(data.m_LoginFlag));
    	}            	
        
        if (data.m_LoginFlag)
        {
        	StartCoroutine(m_DateList[FirstCount.Count - 1].ItemLock()); 
        }
		else
		{        	
			Destroy(m_BoxCollider);
			ClickEscBtn(true);
		}
		OpenExitSprite(!m_Keep10Flag && !m_DailyWheelFlag);
	}
	//更新連續登入的面板
	private void ContinuousItem() 
	{
		AwardData = _GAME_SETTING_<uint, _AWARD_>.GetData((uint)FirstKeep.AwardID);
		if (AwardData == null)
			return;

		for (int i = 0; i < m_ContinuousItem.Length; i++)
		{
			uint itemNO = AwardData.Item.ElementAtOrDefault(i);
			_ITEM_ itemInfo = _ITEM_.GetData(itemNO);
			byte itemRank = AwardData.cRank.ElementAtOrDefault(i);
			var getflag = false;
			if (itemInfo == null)
			{
				TELRELIN.Logger.Instance.Warning("AccumulInfo get _ITEM_#{0}(_AWARD_#{1}.item[{2}]) is null", itemNO, AwardData.id, i);
				continue;
			}
			//達成登入次數
			int count = FirstKeep.Count;
			uint number = AwardData.ItemNum.ElementAtOrDefault(i);
			m_ContinuousItem[i].atlas = DataLoadManager.Instance.LoadAtlas(itemInfo.pAtlas);
			m_ContinuousItem[i].spriteName = itemInfo.pSprite;
			m_ContinuousItem[i].MakePixelPerfect();
			m_ContinuousItem[i].transform.localScale = UnityEngineExtension.Multiply(m_ContinuousItem[i].transform.localScale, 0.7f, 0.7f, null);
			//spriteName依rank而定
			m_ContinuousFrame[i].atlas = m_AtlasUI;
			m_ContinuousFrame[i].spriteName = ITEM.GetItemRankFrame(itemRank);
			m_ContinuousFrame[i].transform.localScale = new Vector3(80, 80, 1);			
			//屬性底圖
			m_ContinuousBG[i].atlas = m_AtlasUI;
			// The background name is "BGFrame" plus 23 + cMainElement in four digits, e.g. element
			// 2 gives "BGFrame0025".
			m_ContinuousBG[i].spriteName = "BGFrame" + (19 + 4 + itemInfo.cMainElement).ToString("0000");
			//1~7日
			m_ContinuousLabel[i].text = (i + 1).ToString();
			//連續登入獲得
			m_ContinuousGetNum[i].text = number.ToString();
			// The slot claimed today gets the stamp sprite set explicitly, earlier claimed slots
			// only re-show the lock with its existing sprite, and later slots stay unclaimed. E.g.
			// Count 3 claimed today stamps slot 2 and locks slots 0 and 1.
			if (i == count - 1 && ServerDate == KeepDate)
			{
				m_ContinuousLock[i].atlas = m_AtlasUI;
				m_ContinuousLock[i].spriteName = "Icon0074";
				m_ContinuousLock[i].SetActive(true);
				getflag = true;
			}
			else if (i < count)
			{
				m_ContinuousLock[i].SetActive(true);			
				getflag = true;
			}
			else 
			{
				getflag = false;
			}
			//註冊左下物品說明的函式
            UIEventListener.Get(m_ContinuousItem[i].gameObject).onClick += (go) =>
				ItemExplan(itemInfo, itemRank, number, getflag);
		}
		//連續登入中最後一個轉盤給獎項的顯示
		CountItemInfo();
	}
	/// <summary>
	/// Shows the next consecutive reward in the NPC box at index FirstKeep.Count, the slot after
	/// the claimed ones, clamped to the last slot. E.g. Count 3 with 7 items shows index 3, while
	/// Count 7 shows index 6 and sets isLastCounter. An ItemNum of 0 is shown as 1.
	/// </summary>
	private void CountItemInfo() 
	{
		AwardData = _GAME_SETTING_<uint, _AWARD_>.GetData((uint)FirstKeep.AwardID);
		if (AwardData == null)
		{
			TELRELIN.Logger.Instance.Warning("CountItemInfo get _AWARD_#{0} is null", FirstKeep.AwardID);
			return;
		}

		bool isLastCounter = false;
		int count = FirstKeep.Count;
		if (count >= AwardData.Item.Length)
		{
			count = AwardData.Item.Length - 1;
			isLastCounter = true;
		}

		uint number = AwardData.ItemNum.ElementAtOrDefault(count);		
		number = number == 0 ? 1 : number;

		m_GetSprite.atlas = m_AtlasWeek; 
		// Uses week0001 when the row is finished or today's claim is still open, otherwise
		// week0005.
		m_GetSprite.spriteName = isLastCounter || ServerDate > KeepDate ? "week0001" : "week0005";
		
		byte itemRank = AwardData.cRank.ElementAtOrDefault(count);
		uint itemNO = AwardData.Item.ElementAtOrDefault(count);		                
		_ITEM_ itemInfo = _ITEM_.GetData(itemNO);        
		if (itemInfo == null)
		{
			TELRELIN.Logger.Instance.Warning("CountItemInfo get _ITEM_#{0}(_AWARD_#{1}.Item[{2}]) is null", itemNO, AwardData.id, count);
			return;
		}	
		
		m_ItemBoxIcon.atlas = DataLoadManager.Instance.LoadAtlas(itemInfo.pAtlas);
		m_ItemBoxIcon.spriteName = itemInfo.pSprite;
		m_ItemBoxIcon.MakePixelPerfect();
		m_ItemBoxIcon.transform.localScale = UnityEngineExtension.Multiply(m_ItemBoxIcon.transform.localScale, 0.7f, 0.7f, null);
		
		m_ItemBoxFrame.atlas = m_AtlasUI;
		m_ItemBoxFrame.spriteName = ITEM.GetItemRankFrame(itemRank);
		
		m_ItemBoxBG.atlas = m_AtlasUI;
		m_ItemBoxBG.spriteName = "BGFrame" + (23 + itemInfo.cMainElement).ToString("0000");
				
		// The text is format string 4821 with the count, then 196 with the item name, then the
		// item comment on a new line; ItemExplan builds the same text.
		m_ContinuousNPCLabel.text = _STRING_.Format(4821, number.ToString()) + _STRING_.Format(196, itemInfo.pName) + "\n" + itemInfo.pComment;
		m_ContinuousScrollBar.scrollValue = 0;
	}
	//領取動畫後顯示中獎資訊
	IEnumerator ReceiveItem() 
	{
		// Plays in order: the stamp effect on slot TotalNum, then 0.8 s later the stamp sprite,
		// then after another 0.8 s the item details, and finally a refresh of the records and the
		// NPC box. WaitResponse is cleared only at the end, so the button stays blocked during the
		// animation.
		UISprite sprite = m_ContinuousLock[TotalNum];
		LoadGetEffect(sprite.transform);
		yield return new WaitForSeconds(0.8f);
		sprite.atlas = m_AtlasUI;
		sprite.spriteName = "Icon0074";
		sprite.SetActive(true);
		yield return new WaitForSeconds(0.8f);
		byte itemRank = AwardData.cRank.ElementAtOrDefault(TotalNum);
		uint itemNO = AwardData.Item.ElementAtOrDefault(TotalNum);
		uint number = AwardData.ItemNum.ElementAtOrDefault(TotalNum);
		_ITEM_ itemInfo = _ITEM_.GetData(itemNO);
		if (itemInfo == null)
		{
			TELRELIN.Logger.Instance.Warning("ReceiveItem get _ITEM_#{0}(_AWARD_#{1}.Item[{2}]) is null", itemNO, AwardData.id, TotalNum);
		}
		else
		{
			// The last argument true makes closing the details call ClickEscBtn(true), which
			// advances to the next page.
			ItemExplan(itemInfo, itemRank, number, true, true);	
		}
		NowUpdate();
		CountItemInfo();
		WaitResponse = false;
		// Exit is offered now unless the wheel page still exists.
		OpenExitSprite(!m_DailyWheelFlag);		
	}

	/// <summary>
	/// Reply to C2M_KeepLogin. Success is StringNum 0 with LoginItemNum from 1 to 10, a one-based
	/// slot; e.g. LoginItemNum 3 animates slot index 2. Any other reply shows message StringNum if
	/// it is positive and unblocks the button.
	/// </summary>
	public void PlayReceive(M2C_KeepLogin protocol) 
	{
		if (protocol.StringNum == 0 && protocol.LoginItemNum <= 10 && protocol.LoginItemNum > 0)
		{
			TotalNum = protocol.LoginItemNum - 1;
			StartCoroutine(ReceiveItem());
		}
		else 
		{
			if (protocol.StringNum > 0)
			{
				string message = _STRING_.GetString(protocol.StringNum);
				CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(3217), message);
			}
			WaitResponse = false;
		}
	}
	//送連續登入封包
	private void KeepLogin() 
	{
		if(WaitResponse){
			return;
		}

		// Already claimed today by server date, so a notice is shown instead of sending a request.
		if (ServerDate <= KeepDate) 
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(3218), _STRING_.GetString(3219));
			WaitResponse = false;
		}
		else
		{
			// Blocks further presses until the reply arrives.
			WaitResponse = true;
			C2M_KeepLogin packet = new C2M_KeepLogin();
			packet.LoginTime = PlayerParams.ServerTime.Ticks;
			NetworkTask.PostPacket(packet);
		}
	}
	/// <summary>
	/// Rounds AccumulationDate up to a multiple of 30: 45 gives 60, 60 stays 60 and 0 stays 0.
	/// </summary>
	private int ConversionDate() 
	{
		const int time = 30;
		int week = FirstCount.AccumulationDate / time;
		int days = FirstCount.AccumulationDate%time; 
		return days != 0 ? (week+1)*time : week*time;
	}
	//累積登入面板
	private void AccumulInfo() 
	{
		int cdmod30 = ConversionDate();
		//累積登入次數	
		int curlogindays = (FirstCount.AccumulationDate)%90 == 0 ? 
			90 : 
			(FirstCount.AccumulationDate)%90;
		// The next 30-day milestone in the same 90-day terms; e.g. AccumulationDate 95 rounds to
		// 120, which is shown as 30.
		int futlogindays = cdmod30%90 == 0 ? 
			90 : 
			cdmod30%90;
		
		// The award id is 1000 plus the rounded milestone, e.g. 60 gives 1060. The "000" format
		// only pads, so parsing it back returns the same number. A missing award leaves the labels
		// untouched.
		int awardid = 1000+int.Parse(cdmod30.ToString("000"));
		_AWARD_ awardSet = _GAME_SETTING_<uint, _AWARD_>.GetData((uint)awardid);
		if (awardSet == null)
		{
			return;
		}
		m_CurrentInfoLabel.text = _STRING_.Format(3227, curlogindays);
		m_FutureInfoLabel.text = _STRING_.Format(3228, futlogindays);
		
		uint itemNO = awardSet.Item.ElementAtOrDefault(0); 		
		_ITEM_ itemSetting = _ITEM_.GetData(itemNO); 
		
		m_AccumuElement.atlas = m_AtlasUI;
		m_AccumuFrame.atlas = m_AtlasUI;
		
		//若為物品
		if (itemSetting != null) 
		{
			m_AccumuIcon.atlas = DataLoadManager.Instance.LoadAtlas(itemSetting.pAtlas);
			m_AccumuIcon.spriteName = itemSetting.pSprite;
			m_AccumuElement.spriteName = "BGFrame" + (19 + 4 + itemSetting.cMainElement).ToString("0000");
			byte itemRank = awardSet.cRank.ElementAtOrDefault(0);
			uint itemNum = awardSet.ItemNum.ElementAtOrDefault(0);
			m_AccumuFrame.spriteName = ITEM.GetItemRankFrame(itemRank);
			UIEventListener.Get(m_AccumuBox).onClick += (x) => 
				ItemExplan(itemSetting, itemRank, itemNum, false);
		}
		//非物品會有金錢或功勳，即道具領完時
		else 
		{
			m_AccumuIcon.atlas = m_AtlasUI;
			// Point rewards are checked before money, both for the icon and for the click handler.
			m_AccumuIcon.spriteName = awardSet.Point > 0 ? "Icon0072" : "Icon0001";
			m_AccumuElement.spriteName = "k0018";
			m_AccumuFrame.spriteName = "k0020";
			if (awardSet.Point > 0)
			{
				m_FutureInfoLabel.text += " " + awardSet.Point + " " + _STRING_.GetString(4810);
				//領取功勳
				UIEventListener.Get(m_AccumuBox).onClick += (x) => 
					PointExplan(awardSet.Point, false);
			}
			else if (awardSet.Money > 0)
			{
				m_FutureInfoLabel.text += " " + awardSet.Money + " " + _STRING_.GetString(5517);
				//領取金錢
				UIEventListener.Get(m_AccumuBox).onClick += (x) => 
					MoneyExplan(awardSet.Money, false);
			}
			else 
			{
				TELRELIN.Logger.Instance.Warning("AccumulInfo get _ITEM_#{0}(_AWARD_#{1}.item[0]) is null", itemNO, awardSet.id);
			}
		}
		m_AccumuIcon.MakePixelPerfect();
		m_AccumuIcon.transform.localScale = UnityEngineExtension.Multiply(m_AccumuIcon.transform.localScale, 0.7f, 0.7f, null);
	}
	//星光特效
	void LoadGetEffect(Transform parent) 
	{
		// The effect is parented to the target and put on its layer so it renders with that
		// widget, slightly in front at z -5.
		GameObject effect_obj = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_stamp01", true);
		effect_obj.transform.parent = parent;
		NGUITools.SetLayer(effect_obj, parent.gameObject.layer);
		effect_obj.transform.localPosition = new Vector3(0, 0, -5);
		effect_obj.gameObject.SetActive(true);
	}
	//累積箱領完後的表現含動畫
	IEnumerator AccumulLock(bool flag) 
	{
		yield return new WaitForSeconds(1);
		LoadGetEffect(m_AccumuLock.transform);
		yield return new WaitForSeconds(0.8f);
		m_AccumuLock.SetActive(true);
		// After the box is stamped, if consecutive login is still unclaimed today and no day was
		// granted in the same reply, input is unblocked and the right arrow is offered.
		if (ServerDate > KeepDate && !flag) 
		{			
			Destroy(m_BoxCollider);
			m_RightBtn.SetActive(true);
		}
	}
	//左右鍵
	private void ChangeLeftBtn(GameObject obj) 
	{
		// Moves one page left, not below 0, and skips page 1 when consecutive login is disabled.
		m_PageIndex = m_PageIndex > 0 ? m_PageIndex-1 : 0;
		m_PageIndex = m_Keep10Flag || m_PageIndex != 1 ? m_PageIndex : 0;
		ClickEscBtn(false);
    }
	private void ChangeRightBtn(GameObject obj) 
	{
		// Moves one page right, not above 2. It skips page 1 when consecutive login is disabled
		// and falls back to page 1 when the wheel is disabled.
		m_PageIndex = m_PageIndex < 2 ? m_PageIndex+1 : 2;
		m_PageIndex = m_Keep10Flag || m_PageIndex != 1 ? m_PageIndex : 2;
		m_PageIndex = m_DailyWheelFlag || m_PageIndex != 2 ? m_PageIndex : 1;
		ClickEscBtn(false);
    }
	/// <summary>
	/// The change button always advances with goToNext true.
	/// </summary>
	private void ChangeBtn(GameObject obj) 
	{
		ClickEscBtn(true);
	}
	
	/// <summary>
	/// Shows a page by moving panels: the shown panel goes near the origin and the others go to far
	/// offsets. With goToNext false, the branch matching m_PageIndex is chosen. With goToNext true,
	/// the first later enabled page is chosen; e.g. from page 0 with only the wheel enabled, it
	/// goes to page 2. Every branch parks the item details panel off screen.
	/// </summary>
	public void ClickEscBtn(bool goToNext) 
	{
		// The wheel's x position before anything moves; 0 means the wheel page is currently shown.
		float width = m_DayBallot.transform.localPosition.x;
		if (!goToNext && m_PageIndex == 0) 
		{	
			m_PageIndex = 0;
			m_LabelTitle.text = _STRING_.GetString(3217);
			m_DateObj.transform.localPosition = new Vector3(-2, -62, -1);
			m_ObjCont.transform.localPosition = new Vector3(-1609, 257, -1);
			m_DayBallot.transform.localPosition = new Vector3(-2300, -40, -1);
			m_ItemExplan.transform.localPosition = new Vector3(1180, -40, -28);
		}
		else if ((goToNext && m_Keep10Flag && m_PageIndex < 1) || (!goToNext && m_PageIndex == 1))
		{
			m_PageIndex = 1;
			m_LabelTitle.text = _STRING_.GetString(3218);
			m_ObjCont.transform.localPosition = new Vector3(-122, 257, -1);
			m_DateObj.transform.localPosition = new Vector3(-800, -62, -1);
			m_DayBallot.transform.localPosition = new Vector3(-2300, -40, -1);
			m_ItemExplan.transform.localPosition = new Vector3(1180, -40, -28);
		}
		else if ((goToNext && m_DailyWheelFlag && m_PageIndex < 2) || (!goToNext && m_PageIndex == 2))
		{
			m_PageIndex = 2;
			m_LabelTitle.text = _STRING_.GetString(3242);
			m_DayBallot.transform.localPosition = new Vector3(0, -40, -1);
			m_DateObj.transform.localPosition = new Vector3(-800, -62, -1);
			m_ObjCont.transform.localPosition = new Vector3(-1609, 257, -1);
			m_ItemExplan.transform.localPosition = new Vector3(1180, -40, -28);
		}
		else if (goToNext && width == 0) 
		{		
			m_LabelTitle.text = _STRING_.GetString(3217);
			m_DateObj.transform.localPosition = new Vector3(-2, -62, -1);
			m_DayBallot.transform.localPosition = new Vector3(-2300, -40, -1);
			m_ItemExplan.transform.localPosition = new Vector3(1180, -40, -28);
		}
		else 
		{
			m_ItemExplan.transform.localPosition = new Vector3(1180, -40, -28);
		}
		// rightbtn drives m_LeftBtn and leftbtn drives m_RightBtn: the left arrow shows when a
		// lower enabled page exists, and the right arrow shows when a higher one does.
		bool rightbtn = false;
		bool leftbtn = false;
		if (m_PageIndex == 2)
		{
			if (m_Monthly25Flag || m_Keep10Flag)
			{
				rightbtn = true;
			}
		}
		if (m_PageIndex == 1 && m_Monthly25Flag)
		{
			rightbtn = true;
		}
		if (m_PageIndex == 0)
		{
			if (m_DailyWheelFlag || m_Keep10Flag)
			{
				leftbtn = true;
			}
		}
		if (m_PageIndex == 1 && m_DailyWheelFlag)
		{
			leftbtn = true;
		}
		m_LeftBtn.SetActive(rightbtn);
		m_RightBtn.SetActive(leftbtn);;	
	}
	//點連續登入物品的說明函式
	public void ItemExplan(_ITEM_ item = null, byte itemrank = 0, uint itemnum = 1, bool getflag = false, bool flag = false) 
	{
		if (item == null)
		{
			return;
		}
		//物品圖片
		m_ItemExplanSpr[0].atlas = DataLoadManager.Instance.LoadObject(item.pAtlas).GetComponent<UIAtlas>();
		m_ItemExplanSpr[0].spriteName = item.pSprite;
		m_ItemExplanSpr[0].MakePixelPerfect();
		m_ItemExplanSpr[0].transform.localScale = UnityEngineExtension.Multiply(m_ItemExplanSpr[0].transform.localScale, 0.7f, 0.7f, null);
		//底圖
		m_ItemExplanSpr[1].atlas = m_AtlasUI;
		m_ItemExplanSpr[1].spriteName = "BGFrame" + (19 + 4 + item.cMainElement).ToString("0000");
		//邊框
		m_ItemExplanSpr[2].atlas = m_AtlasUI;
		m_ItemExplanSpr[2].spriteName = ITEM.GetItemRankFrame(itemrank);
		//顯示物件名稱及註解
		m_ItemExplanLabel.text = _STRING_.Format(4821, itemnum.ToString()) + _STRING_.Format(196, item.pName) + "\n" + item.pComment;
		
		m_ItemExplan.transform.localPosition = new Vector3(-2, 0, -28);
		//顯示未開/開過
		m_ItemExplanTitle.atlas = m_AtlasWeek; 
		m_ItemExplanTitle.spriteName = getflag ? "week0001" : "week0005";
		//重新註冊說明視窗的關閉按鈕與函式
		UIEventListener.Get(m_EscBtn).onClick = (x) => 
		{
			ClickEscBtn(flag);
		};
		m_ItemExplanScrollBar.scrollValue = 0;
	}
	//累積箱中若為功勳按下物件的說明函式
	public void PointExplan(uint points = 0, bool getflag = false, bool flag = false) 
	{
		if (points <= 0)
		{
			return;
		}
		m_ItemExplanSpr[0].atlas = m_AtlasUI;
		m_ItemExplanSpr[0].spriteName = "Icon0072";
		m_ItemExplanSpr[0].MakePixelPerfect();
		m_ItemExplanSpr[0].transform.localScale = UnityEngineExtension.Multiply(m_ItemExplanSpr[0].transform.localScale, 0.7f, 0.7f, null);
		m_ItemExplanSpr[1].atlas = m_AtlasUI;
		m_ItemExplanSpr[1].spriteName = "k0018";
		m_ItemExplanSpr[2].atlas = m_AtlasUI;
		m_ItemExplanSpr[2].spriteName = "k0020";
		m_ItemExplanLabel.text = _STRING_.GetString(3226) + " " + points + " " + _STRING_.GetString(4810);
		m_ItemExplan.transform.localPosition = new Vector3(-2, 0, -28);
		m_ItemExplanTitle.atlas = m_AtlasWeek; 
		m_ItemExplanTitle.spriteName = getflag ? "week0001" : "week0005";
		UIEventListener.Get(m_EscBtn).onClick = (x) => 
		{
			ClickEscBtn(flag);
		};
		m_ItemExplanScrollBar.scrollValue = 0;
	}
	//累積箱中若為金錢按下物件的說明函式
	public void MoneyExplan(uint moneys = 0, bool getflag = false, bool flag = false) 
	{
		if (moneys <= 0)
		{
			return;
		}
		m_ItemExplanSpr[0].atlas = m_AtlasUI;
		m_ItemExplanSpr[0].spriteName = "Icon0001";
		m_ItemExplanSpr[0].MakePixelPerfect();
		m_ItemExplanSpr[0].transform.localScale = UnityEngineExtension.Multiply(m_ItemExplanSpr[0].transform.localScale, 0.7f, 0.7f, null);
		m_ItemExplanSpr[1].atlas = m_AtlasUI;
		m_ItemExplanSpr[1].spriteName = "k0018";
		m_ItemExplanSpr[2].atlas = m_AtlasUI;
		m_ItemExplanSpr[2].spriteName = "k0020";
		m_ItemExplanLabel.text = _STRING_.GetString(3226) + " " + moneys + " " + _STRING_.GetString(5517);
		m_ItemExplan.transform.localPosition = new Vector3(-2, 0, -28);
		m_ItemExplanTitle.atlas = m_AtlasWeek; 
		m_ItemExplanTitle.spriteName = getflag ? "week0001" : "week0005";
		UIEventListener.Get(m_EscBtn).onClick = (x) => 
		{
			ClickEscBtn(flag);
		};
		m_ItemExplanScrollBar.scrollValue = 0;
	}
	
	/// <summary>
	/// Replaces any existing window: the old instance is destroyed before the prefab is loaded, so
	/// g_Instance refers to the newest window.
	/// </summary>
	public static Attendance Create(bool isIgnorePreviousWnd = false) 
	{
        if (g_Instance != null)
        {
            Destroy( g_Instance.gameObject);
        }
			
		g_Instance = DataLoadManager.Instance.LoadUI<Attendance>("CalraRio/MainScreen/Attendance", true);
		
		g_Instance.InitializeTransform(MainPanel.Instance.Foreground);		
		g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
		return g_Instance;
	}
	
	/// <summary>
	/// Order matters: the feature flags must be read before CheckAttendanceStatus and the arrow
	/// handlers use them, and the date table must exist before CheckAttendanceStatus picks a day
	/// box from it.
	/// </summary>
	protected override void Start() 
	{
		base.Start();
		NowUpdate();
		var af = SingletonMonoBehaviour<FunctionOption>.Instance.Attendances;
		m_Monthly25Flag = af.Monthly25DRewards;
		m_Keep10Flag = af.Keep10DRewards;
		m_DailyWheelFlag = af.DailyWheelLottery;
		//歸回設定
		m_LabelTitle.text = _STRING_.GetString(3217);
		m_ScrollBar.SetActive(false);

		UIEventListener.Get(m_ChangeButton).onClick = ChangeBtn;
		UIEventListener.Get(m_LeftBtn).onClick = ChangeLeftBtn;
		UIEventListener.Get(m_RightBtn).onClick = ChangeRightBtn;
		UIEventListener.Get(m_ReceiveBtn).onClick += (x) =>
			KeepLogin();
		
		//daybox
		UpdateDateTable();
		
		// If today's claim already landed on a 30-day milestone, the cumulative box is shown as
		// claimed.
		if (ServerDate == LoginDate && FirstCount.AccumulationDate%30 == 0)
		{
			m_AccumuLock.SetActive(true);
		}			
		CheckAttendanceStatus();
		
		ContinuousItem();
		AccumulInfo();

		m_BallotScript = m_DayBallot.GetOrAddComponent<DayBallot>();
		m_BallotScript.SetInit();
	}
	/// <summary>
	/// Every 0.2 s of game time, checks for a tutorial window and closes this one if one exists.
	/// The threshold advances in fixed steps starting from 0.
	/// </summary>
	private void Update()
	{
		if (Time.time > NextCheckTutorialTime)
		{
			NextCheckTutorialTime += 0.2f;
			if (TutorialWnd.Instance != null)
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void OnBtnExit(GameObject go)
	{
        Destroy(gameObject);
    }
	
	/// <summary>
	/// Opens a new window with the back, caption and exit nodes hidden and the background sprite
	/// shown.
	/// </summary>
	public static bool OpenAttendance()
	{
		Create();
		g_Instance.HideBackBtn(false);
		return true;
	}
	
	/// <summary>
	/// Mirrors the page logic without a window. The feature must be enabled and no tutorial may be
	/// running, and the test option forces true. Both records must then exist, and the result is
	/// true if any enabled feature is unclaimed today by server date. The monthly case counts only
	/// while no window exists.
	/// </summary>
	public static bool IsReadyToShow()
    {
        if (!SingletonMonoBehaviour<FunctionOption>.Instance.Attendances.Enable)
            return false;
        if (TutorialWnd.InTutorial())
            return false;
        if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestMustOpenAttendance)
            return true;
		DB_AWARD_RECORD dar1;
		DB_AWARD_RECORD dar2;
		if (!PlayerParams.Instance.Rewards.m_AwardRecords.TryGetValue(AwardFinType.LOGIN_COUNT, out dar1))
			return false;
		if (!PlayerParams.Instance.Rewards.m_AwardRecords.TryGetValue(AwardFinType.KEEP_LOGIN, out dar2))
			return false;

		//DateTime.Now這個時間是client的時間,當client的時間設在比現在時間還早時會發生問題,因此改成使用server端的時間
		DateTime ServerDate = PlayerParams.ServerTime.Date;
		DateTime KeepDate = new DateTime(dar2.UpdateTime).Date;
		DateTime LoginDate = new DateTime(dar1.UpdateTime).Date;
		DateTime WeekDate = new DateTime(dar1.UpWeekDayTimes).Date;

		AttendanceFunctions af = SingletonMonoBehaviour<FunctionOption>.Instance.Attendances;
		if ((g_Instance == null && af.Monthly25DRewards && ServerDate > LoginDate) || 
			(af.Keep10DRewards && ServerDate > KeepDate) ||
			(af.DailyWheelLottery && ServerDate > WeekDate))		
		{			
			return true;
		}
    	return false;
	}
	
	public void HideBackBtn(bool flag) 
	{
		m_NodeBtnBack.SetActive(flag);
		m_NodeCaptionItemRoot.SetActive(flag);
		m_NodeBtnExit.SetActive(flag);
		m_SpriteGB.SetActive(!flag);
	}

	/// <summary>
	/// While the main menu is active, the exit button stays hidden whatever flag is. Otherwise,
	/// flag true wires exit to closing the window and removes the input blocker.
	/// </summary>
	public void OpenExitSprite(bool flag) 
	{
		if (MainScreenControll.g_Instance.m_MainMenu.activeSelf) 
		{
			m_Exit.SetActive(false);
		}
		else 
		{
			if (flag) 
			{
				UIEventListener.Get(m_Exit).onClick = OnBtnExit;
				UIEventListener.Get(m_SpriteGB).onClick += OnBtnExit;
				if (m_BoxCollider != null)
				{
					Destroy(m_BoxCollider);
				}
			}
			m_Exit.SetActive(flag);
		}
	}
	public void OnBtnBack()
	{
		BackToPreWnd();
	}
	//這個function剛好符合ButtonExit編輯器設定的函式
	public void OnExitBtn()
	{	
		OnClickExit();
	}
	
	/// <summary>
	/// Waits in order: for the award records to arrive, for quest info to stop moving, for
	/// MainPanel.WaitForAnyUI with 0.5, and for the end of the frame.
	/// </summary>
	public static IEnumerator LoginWait(GameObject go) 
	{
		//等待資料送達
		yield return new WaitUntil(() => PlayerParams.Instance.Rewards.AwardRecordsInitialize);
		//等其他window動畫結束
		yield return new WaitWhile(() => QuestInfo.LockMoving);
		//等待upper ui顯示
		yield return MainPanel.WaitForAnyUI(0.5f);
		yield return new WaitForEndOfFrame();
	}
	//login的create function
	public static void LoginCreate()
	{
		if (!IsReadyToShow())
            return;
		OpenAttendance();
	}
	//login的isDone function
	public static bool IsDone(GameObject go)
    {
        return g_Instance == null;
    }
	//login的callback function
	public static ParamLoginOpenUI GetLoginOpenUI()
    {
        return new ParamLoginOpenUI
        {
            LoginWait = LoginWait,
            LoginCreate = LoginCreate,
            IsDone = IsDone,
        };
    }	
}
