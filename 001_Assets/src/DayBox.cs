/*
 * Shows one day cell of a monthly attendance calendar. SetInit uses the last login ticks, this
 * cell's day number and the confirmed day count to set the stamp and tint. It then looks up this
 * month and day's reward row and attaches a click that shows the reward through
 * Attendance.g_Instance. ItemLock is a coroutine: its first run plays a stamp effect before
 * showing the reward, and later runs only show the reward. CheckNeedSendGetItem either shows a
 * message when there is no reward row, or posts a claim when the server date is past the last
 * login date. ServerDate, LoginTime and MonthData are set by SetInit, so SetInit must run first.
 */
using UnityEngine;
using System;
using System.Collections;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Data;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols;

public class DateBox : MonoBehaviour
{
	//Label DateNumber
	public UILabel m_DateNum;
	public UISprite m_SptLock;
	public UISprite m_Icon;
	public UISprite m_Element;
	public UISprite m_Frame;
	public UILabel m_GetNum;

	private _MONTH_ MonthData = new _MONTH_();
	public _ITEM_ ItemSetting;

	private DateTime ServerDate;
	private DateTime LoginTime;

	private bool Lock = true;
	private UIAtlas LockAtlas;

	public void SetInit(Int64 loginCount, Int32 number, int confirmLogin)
	{
		// 登入時間
		ServerDate = PlayerParams.ServerTime.Date;
		// loginCount is read as DateTime ticks and cut to a date, so it compares with ServerDate
		// by day only.
		LoginTime = new DateTime(loginCount).Date;

		LockAtlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");

		// 今日打勾
		if (number == confirmLogin + 1 && LoginTime < ServerDate)
		{
			// Reached when the day is one past confirmLogin and the last login is before today.
			// For example, with confirmLogin 4 and a login yesterday, day 5 shows bright with no
			// stamp.
			m_SptLock.gameObject.SetActive(false);
			m_Icon.color = Color.white;
			m_Element.color = Color.white;
		}
		// 已打勾的今日
		else if (number == confirmLogin && LoginTime == ServerDate)
		{
			// Reached on the last confirmed day when the last login was today.
			m_SptLock.gameObject.SetActive(true);
			m_Icon.color = Color.white;
			m_Element.color = Color.white;
		}
		// 已打勾
		else if (number <= confirmLogin)
		{
			m_SptLock.gameObject.SetActive(true);
			m_Icon.color = Color.white;
			m_Element.color = Color.white;
		}
		// 未打勾
		else if (number > confirmLogin)
		{
			// Catches later days, and also day confirmLogin+1 when the last login is today or
			// later. These show grey with no stamp.
			m_SptLock.gameObject.SetActive(false);
			m_Icon.color = Color.gray;
			m_Element.color = Color.gray;
		}

		// 幾號
		m_DateNum.text = number.ToString();

		// 物品圖片
		ItemSprite(number);

		// 按鈕狀態
		ButtonCase(confirmLogin);
	}

	private void ItemSprite(int number)
	{
		// The key is month times 100 plus day, so March day 5 gives 305.
		UInt32 ItemNumber = (uint)(ServerDate.Month * 100) + UInt32.Parse(number.ToString("00"));
		MonthData = _GAME_SETTING_<UInt32, _MONTH_>.GetData(ItemNumber);

		// Without a row, MonthData stays null and the sprites are left unset. The click handler
		// and CheckNeedSendGetItem test for this.
		if (MonthData == null)
		{
			return;
		}

		ItemSetting = _ITEM_.GetData(MonthData.Item);

		m_Element.atlas = LockAtlas;
		m_Frame.atlas = LockAtlas;

		if (ItemSetting != null)
		{
			m_Icon.atlas = DataLoadManager.Instance.LoadAtlas(ItemSetting.pAtlas);
			m_Icon.spriteName = ItemSetting.pSprite;
			m_Icon.MakePixelPerfect();
			// The icon is shrunk to 70% of its pixel-perfect size.
			m_Icon.transform.localScale = m_Icon.transform.localScale.Multiply(0.7f, 0.7f);
			// 23 is added to cMainElement and the result is padded to four digits, so an element
			// of 2 gives "BGFrame0025".
			m_Element.spriteName = "BGFrame" + (23 + ItemSetting.cMainElement).ToString("0000");
			m_Frame.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(MonthData.cRank);
			m_GetNum.text = MonthData.Number.ToString();
		}
		else if (MonthData.Point != 0 || MonthData.Money != 0)
		{
			m_Icon.atlas = LockAtlas;
			m_Icon.spriteName = MonthData.Point > 0 ? "Icon0072" : "Icon0001";
			m_Element.spriteName = "k0018";
			m_Frame.spriteName = "k0020";
			// Point takes precedence over Money for both the icon and the count shown.
			m_GetNum.text = MonthData.Point != 0 ? MonthData.Point.ToString() : MonthData.Money.ToString();
		}
		else
		{
			// With no item, points or money, the icon is hidden and the count label is left
			// unchanged.
			m_Icon.gameObject.SetActive(false);
			m_Element.spriteName = "k0018";
			m_Frame.spriteName = "k0020";
		}
	}

	//Lock
	public IEnumerator ItemLock()
	{
		// Lock starts true, so only the first call plays the stamp sequence: effect, 0.8 s wait,
		// lock sprite, 0.8 s wait, reward shown, then NowUpdate and removal of the collider.
		if (Lock)
		{
			Lock = false;
			// The effect is parented under the lock sprite at z -5 and uses its layer.
			GameObject star = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_stamp01");
			star.transform.parent = m_SptLock.gameObject.transform;
			NGUITools.SetLayer(star, m_SptLock.gameObject.layer);
			star.transform.localPosition = new Vector3 (0, 0, -5);
			star.gameObject.SetActive (true);

			yield return new WaitForSeconds(0.8f);

			m_SptLock.atlas = LockAtlas;
			m_SptLock.spriteName = "Icon0074";
			m_SptLock.gameObject.SetActive(true);

			yield return new WaitForSeconds(0.8f);

			if (ItemSetting != null)
			{
				// A Number of 0 is shown as 1.
				uint number = MonthData.Number == 0 ? 1 : MonthData.Number;
				Attendance.g_Instance.ItemExplan(ItemSetting, MonthData.cRank, number, true, true);
			}
			else if (MonthData.Point > 0)
			{
				Attendance.g_Instance.PointExplan(MonthData.Point, true, true);
			}
			else if (MonthData.Money > 0)
			{
				Attendance.g_Instance.MoneyExplan(MonthData.Money, true, true);
			}
			else
			{
				// With no reward of any kind, the escape button action runs instead.
				Attendance.g_Instance.ClickEscBtn(true);                
			}

			Attendance.g_Instance.NowUpdate();
			Destroy(Attendance.g_Instance.m_BoxCollider);
		}
		else
		{
			// Later calls show the reward without the stamp or the extra flag, and do nothing when
			// there is no reward.
			if (ItemSetting != null)
			{
				uint number = MonthData.Number == 0 ? 1 : MonthData.Number;
				Attendance.g_Instance.ItemExplan(ItemSetting, MonthData.cRank, number, true);
			}
			else if (MonthData.Point > 0)
			{
				Attendance.g_Instance.PointExplan(MonthData.Point, true);
			}
			else if (MonthData.Money > 0)
			{
				Attendance.g_Instance.MoneyExplan(MonthData.Money, true);
			}
		}
	}

	public void CheckNeedSendGetItem()
	{
		if (MonthData == null)
		{
			// With no reward row, the collider is removed, exit is hooked to m_SpriteGB, and a
			// message window opens.
			Destroy(Attendance.g_Instance.m_BoxCollider);
			UIEventListener.Get(Attendance.g_Instance.m_SpriteGB).onClick += Attendance.g_Instance.OnBtnExit;
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(3217), _STRING_.GetString(264),
				null,
				null,
				"CalraRio/Common/CommonAskWnd");
		}
		else
		{
			// The claim is posted only when today's server date is after the last login date, and
			// it is stamped with the current server ticks.
			if (ServerDate > LoginTime)
				NetworkTask.PostPacket(new C2M_LoginGetItem { NowTime = PlayerParams.ServerTime.Ticks });
		}
	}

	private void ButtonCase(int logincount)
	{
		// countflag is computed once here from the day label and captured by the click handler.
		// Day 3 with a logincount of 4 gives true.
		bool countflag = int.Parse(m_DateNum.text) <= logincount;
		UIEventListener.Get(gameObject).onClick +=
			x =>
			{
				// MonthData is read at click time, so a cell without a reward row ignores clicks.
				if (MonthData == null)
					return;

				if (ItemSetting != null)
				{
					uint number = MonthData.Number == 0 ? 1 : MonthData.Number;
					Attendance.g_Instance.ItemExplan(ItemSetting, MonthData.cRank, number, countflag);
				}
				else if (MonthData.Point > 0)
				{
					Attendance.g_Instance.PointExplan(MonthData.Point, countflag);
				}
				else if (MonthData.Money > 0)
				{
					Attendance.g_Instance.MoneyExplan(MonthData.Money, countflag);
				}
			};
	}
}
