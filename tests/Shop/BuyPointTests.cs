using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// Buying points with real money: the window opens only where the Link purchase service is on, lists the
	/// products the server sends, and a purchase goes through the Link SDK's Android wrapper to the SDK's stand-in,
	/// which answers unpaid: the client's own alert, the window closed, nothing reported to the server, no points.
	/// </summary>
	[Collection("GameSettings")]
	public class BuyPointTests
	{
		[Fact]
		public void APurchaseAttemptEndsUnpaid()
		{
			using (var scene = new ShopScene())
			{
				// Only the texts the shop alerts show are loaded, so each assertion can tell which
				// alert came up.
				SettingXml.Load(("string", "<string><row id=\"4833\" text=\"no purchases here\"/><row id=\"4837\" text=\"buy it?\"/><row id=\"9813\" text=\"not paid\"/></string>"));
				var points = PlayerParams.Instance.m_PointManager;
				points.AddFreePoints(50);
				MainScreenControll.Create().gameObject.SetActive(false);
				ShopWnd.Create();
				EngineLoop.Step();
				var buyPoints = ShopWnd.g_Instance.transform.Find("BuyPoint").gameObject;

				// With EnableLink off, a click only gives the alert and no window opens.
				UICamera.Notify(buyPoints, "OnClick", null);
				EngineLoop.Step();
				Assert.Equal("no purchases here", ShopScene.Asks().Last().m_ContentLabel.text);
				Assert.True(BuyPointWnd.g_Instance == null);

				SingletonMonoBehaviour<FunctionOption>.Instance.EnableLink = true;
				UICamera.Notify(buyPoints, "OnClick", null);
				// Several frames pass before both the shop data request and the buy start have
				// been sent.
				EngineLoop.Step(5);
				Assert.Single(scene.Sent<C2M_RequestIabShopData>());
				Assert.Single(scene.Sent<C2M_LinkPurchaseBuyStart>());     // the billing service answered it is available
				scene.Receive(new M2C_LinkPurchaseBuyStart());
				// The product list is handed to the window directly. ExpireTime set to
				// DateTime.MaxValue.Ticks keeps the product from expiring.
				BuyPointWnd.g_Instance.Handle(new M2C_RequestIabShopData { Datas = new[]
				{
					new IabShopData { Product = "point_0100", Price = 120, Name = "100 points", Atlas = "Atlas/shop", ExpireTime = DateTime.MaxValue.Ticks },
				} });
				EngineLoop.Step();
				var row = BuyPointWnd.g_Instance.m_Grid.GetComponentsInChildren<BuyPointObj>(false).Single();
				Assert.Equal("100 points", row.m_IabName.text);

				UICamera.Notify(row.gameObject, "OnClick", null);
				EngineLoop.Step();
				Assert.Equal("buy it?", ShopScene.Asks().Last().m_ContentLabel.text);
				UICamera.Notify(ShopScene.Asks().Last().transform.Find("OK").gameObject, "OnClick", null);
				// Engine time runs so the unpaid answer can come back and close the windows.
				EngineLoop.Run(3f);

				Assert.Equal("not paid", ShopScene.Asks().Last().m_ContentLabel.text);
				Assert.True(BuyPointWnd.g_Instance == null && NowLoading.g_Instance == null);
				Assert.True(GamePrefs.LinkBuyWaiting);                      // left pending, to be restored
				// Still one buy start, and the points stay at 50: an unpaid purchase reports
				// nothing and grants nothing.
				Assert.Single(scene.Sent<C2M_LinkPurchaseBuyStart>());
				Assert.Equal(50, points.GetTotalPoint());
				scene.NoExceptions();
			}
		}
	}
}
