/*
 * Tests the attendance window's three pages, each switched on through FunctionOption.Attendances
 * and fed through award records for LOGIN_COUNT and KEEP_LOGIN. Setting rows are loaded before the
 * WindowScene is built and the records after it. Only then is Attendance.IsReadyToShow asked and
 * the window created. The checks read the stamps and icon colours on the monthly card, the
 * requests the window sends, and how it responds to the server's replies for the consecutive-login
 * claim and the daily wheel.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.RewardSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The monthly attendance card: the days logged are stamped, the next one waits for today's login, which the
	/// window asks for when the last login was before today; the 30-day box names the next multiple of 30. The
	/// consecutive-login page claims today's day once and stamps it; the daily wheel shows the prizes of the day's
	/// shop and spins only on today's wheel.
	/// </summary>
	[Collection("GameSettings")]
	public class AttendanceTests
	{
		/// <summary>
		/// Builds the monthly case. Month rows cover the two days after those logged, so in March
		/// with 3 days logged they are ids 304 (100 money) and 305 (item 1). The award rows 1030
		/// and 1060 are the 30-day boxes. LOGIN_COUNT carries the last login time, the days logged
		/// and the accumulated count, and the caller disposes the returned scene.
		/// </summary>
		static WindowScene Open(DateTime lastLogin, int days, int accumulated)
		{
			DateTime today = PlayerParams.ServerTime;
			SettingXml.Load(
				("string", "<string><string id=\"3227\" text=\"now {0}\"/><string id=\"3228\" text=\"next {0}\"/><string id=\"5517\" text=\"gold\"/></string>"),
				("month", $"<month><month id=\"{today.Month * 100 + days + 1}\" money=\"100\"/><month id=\"{today.Month * 100 + days + 2}\" item=\"1\"/></month>"),
				("item", "<item><item id=\"1\" name=\"Potion\" atlas=\"Data/icon1/icon1\"/></item>"),
				("award", "<award><award id=\"1030\" money=\"300\"/><award id=\"1060\" money=\"600\"/></award>"));
			var scene = new WindowScene();
			var options = SingletonMonoBehaviour<FunctionOption>.Instance.Attendances;
			options.Enable = options.Monthly25DRewards = true;
			PlayerParams.Instance.Rewards.LoadAwardRecord(new[]
			{
				new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.LOGIN_COUNT, UpdateTime = lastLogin.Ticks, Count = days,
					AccumulationDate = accumulated, UpWeekDayTimes = today.Ticks },
				new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.KEEP_LOGIN, UpdateTime = today.Ticks, Count = 1 },
			});
			return scene;
		}

		static bool[] Stamps(Attendance wnd)
		{
			// Whether each of the first five day cells shows its stamp.
			return wnd.m_DateList.Take(5).Select(d => d.m_SptLock.gameObject.activeSelf).ToArray();
		}

		[Fact]
		public void AFirstLoginTodayAsksForTheNextDaysStamp()
		{
			using (WindowScene scene = Open(PlayerParams.ServerTime.AddDays(-1), 3, 33))
			{
				// The last login was yesterday, so the window is ready to show and asks once for
				// today's stamp with C2M_LoginGetItem.
				Assert.True(Attendance.IsReadyToShow());
				Attendance.Create();
				scene.Frames(2);
				Attendance wnd = Attendance.g_Instance;

				Assert.Equal(new[] { true, true, true, false, false }, Stamps(wnd));
				Assert.Equal(Color.white, wnd.m_DateList[3].m_Icon.color);
				Assert.Equal(Color.gray, wnd.m_DateList[4].m_Icon.color);
				Assert.Single(scene.Sent<C2M_LoginGetItem>());
				// 33 accumulated days name the next multiple of 30, which is 60, and its award row
				// 1060 with 600 money.
				Assert.Equal(("now 33", "next 60 600 gold"), (wnd.m_CurrentInfoLabel.text, wnd.m_FutureInfoLabel.text));
			}
		}

		[Fact]
		public void ADayAlreadyStampedAsksForNothingAndAFullThirtyStaysTheNextBox()
		{
			using (WindowScene scene = Open(PlayerParams.ServerTime, 3, 30))
			{
				// A login already made today needs no request: IsReadyToShow is false and no
				// C2M_LoginGetItem goes out.
				Assert.False(Attendance.IsReadyToShow());
				Attendance.Create();
				scene.Frames(2);
				Attendance wnd = Attendance.g_Instance;

				Assert.Equal(new[] { true, true, true, false, false }, Stamps(wnd));
				Assert.Equal("Icon0074", wnd.m_DateList[0].m_SptLock.spriteName);
				Assert.Equal((true, "Icon0074"), (wnd.m_AccumuLock.gameObject.activeSelf, wnd.m_AccumuLock.spriteName));
				Assert.Equal(Color.gray, wnd.m_DateList[3].m_Icon.color);
				Assert.Empty(scene.Sent<C2M_LoginGetItem>());
				// Exactly 30 accumulated days stay on the 30 box, row 1030 with 300, rather than
				// moving on to 60; the accumulation lock shows the day stamp's sprite.
				Assert.Equal(("now 30", "next 30 300 gold"), (wnd.m_CurrentInfoLabel.text, wnd.m_FutureInfoLabel.text));

				// an item day not yet claimed shows its item as not got
				WindowScene.Click(wnd.m_DateList[4].gameObject);
				Assert.Equal("week0005", wnd.m_ItemExplanTitle.spriteName);
			}
		}

		[Fact]
		public void TheConsecutiveLoginClaimsTodayOnceAndStampsTheDay()
		{
			DateTime today = PlayerParams.ServerTime;
			// Award row 1 is a consecutive-login award (fintype 2) whose three days give item 1 in
			// counts 1, 2 and 3.
			SettingXml.Load(("item", "<item><item id=\"1\" name=\"Potion\" atlas=\"Data/icon1/icon1\"/></item>"),
				("award", "<award><award id=\"1\" fintype=\"2\" item=\"1;1;1\" items_number=\"1;2;3\"/></award>"));
			using (var scene = new WindowScene())
			{
				var options = SingletonMonoBehaviour<FunctionOption>.Instance.Attendances;
				options.Enable = options.Keep10DRewards = true;
				// KEEP_LOGIN last updated yesterday with count 0 leaves today's claim open, so day
				// 1 is not yet stamped.
				PlayerParams.Instance.Rewards.LoadAwardRecord(new[]
				{
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.LOGIN_COUNT, UpdateTime = today.Ticks, UpWeekDayTimes = today.Ticks },
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.KEEP_LOGIN, AwardID = 1, UpdateTime = today.AddDays(-1).Ticks, Count = 0 },
				});
				Assert.True(Attendance.IsReadyToShow());
				Attendance.Create();
				scene.Frames(2);
				Attendance wnd = Attendance.g_Instance;
				Assert.False(wnd.m_ContinuousLock[0].gameObject.activeSelf);

				WindowScene.Click(wnd.m_ReceiveBtn);
				// A second click before the reply must not send a second claim.
				WindowScene.Click(wnd.m_ReceiveBtn);
				Assert.Single(scene.Sent<C2M_KeepLogin>());
				// The reply moves the KEEP_LOGIN record to today with count 1; after it, day 1 is
				// stamped and day 2 is still open.
				scene.Receive(new M2C_AwardReocrd { AwardRecords = new[]
				{
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.LOGIN_COUNT, UpdateTime = today.Ticks, UpWeekDayTimes = today.Ticks },
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.KEEP_LOGIN, AwardID = 1, UpdateTime = today.Ticks, Count = 1 },
				} });
				scene.Receive(new M2C_KeepLogin { LoginItemNum = 1 });
				scene.Frames(60);
				Assert.True(wnd.m_ContinuousLock[0].gameObject.activeSelf);
				Assert.False(wnd.m_ContinuousLock[1].gameObject.activeSelf);
			}
		}

		[Fact]
		public void TheWheelShowsTheDaysPrizesAndSpinsOnlyTodaysWheel()
		{
			DateTime today = PlayerParams.ServerTime;
			// Seven shop rows, 700 to 706, one for each day of the week.
			SettingXml.Load(("string", "<string><string id=\"3239\" text=\"Spin\"/><string id=\"3241\" text=\"Not today\"/></string>"),
				("item", "<item/>"),
				("shop", "<shop>" + string.Concat(Enumerable.Range(700, 7).Select(id => $"<shop id=\"{id}\" effect=\"5\" effect_param1=\"2\"/>")) + "</shop>"));
			using (var scene = new WindowScene())
			{
				var options = SingletonMonoBehaviour<FunctionOption>.Instance.Attendances;
				options.Enable = options.DailyWheelLottery = true;
				// LOGIN_COUNT's UpWeekDayTimes set to yesterday, with the wheel switched on, makes
				// the window ready to show.
				PlayerParams.Instance.Rewards.LoadAwardRecord(new[]
				{
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.LOGIN_COUNT, UpdateTime = today.Ticks, UpWeekDayTimes = today.AddDays(-1).Ticks },
					new DB_AWARD_RECORD { AwardType = (byte)AwardFinType.KEEP_LOGIN, UpdateTime = today.Ticks, Count = 1 },
				});
				Assert.True(Attendance.IsReadyToShow());
				Attendance.Create();
				scene.Frames(2);
				// Today's shop is 700 plus the day of the week, with Sunday as 0: on a Wednesday
				// it is 703.
				uint todays = 700 + (uint)today.DayOfWeek;
				Assert.Equal(todays, Assert.Single(scene.Sent<C2M_DayBallotInfo>()).InfoShopID);
				// Eight prize slots of type 1 with numbers 100 to 800; the same reply is received
				// again after each change of day.
				var prizes = new M2C_DayBallotInfo { Type = Enumerable.Repeat(1u, 8).ToArray(), Number = Enumerable.Range(1, 8).Select(i => (uint)i * 100).ToArray(),
					ItemID = new uint[8], ItemRank = new int[8] };
				scene.Receive(prizes);
				scene.Frames();
				DayBallot wheel = Attendance.g_Instance.m_BallotScript;
				Assert.Equal(new[] { "100", "800" }, new[] { wheel.m_SprGetNum[0].text, wheel.m_SprGetNum[7].text });
				Assert.Equal("Spin", wheel.m_GoBtnLabel.text);

				// Sunday's shop is 700, the first of the seven, so the test steps right from it
				// and left on any other day.
				GameObject other = today.DayOfWeek == DayOfWeek.Sunday ? wheel.m_DayBtnRight : wheel.m_DayBtnLeft;
				WindowScene.Click(other);
				scene.Frames();
				// Another day asks for its prizes again; once they arrive, the button reads Not
				// today and a click sends no spin.
				scene.Receive(prizes);
				scene.Frames();
				Assert.Equal("Not today", wheel.m_GoBtnLabel.text);
				WindowScene.Click(wheel.m_GoBtnSpr.gameObject);
				Assert.Empty(scene.Sent<C2M_BallotItem>());

				// The opposite button returns to today, whose wheel spins and sends C2M_BallotItem
				// for today's shop.
				WindowScene.Click(other == wheel.m_DayBtnLeft ? wheel.m_DayBtnRight : wheel.m_DayBtnLeft);
				scene.Frames();
				scene.Receive(prizes);
				scene.Frames();
				WindowScene.Click(wheel.m_GoBtnSpr.gameObject);
				Assert.Equal(todays, Assert.Single(scene.Sent<C2M_BallotItem>()).uShopID);
			}
		}
	}
}
