/*
 * Checks the NPC item shop. A shop-type NPC shop lists two items through param1 and param2, priced
 * by their buy values of 20 and 100, and the player holds 500 money. The test checks the shop
 * name, each row's name and price, and that buying the first row sends C2M_BuyNPCShopItem for one
 * potion. It then checks that the server's reply sets the money label and shows the reply's
 * message.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The NPC item shop (opened by an NPC's shop event): the shop's items at their prices, a buy asked of the
	/// server, and its reply showing the money left.
	/// </summary>
	[Collection("GameSettings")]
	public class NpcShopTests
	{
		/// <summary>
		/// Ids shared by the item and npcshop XML and by the asserted request.
		/// </summary>
		const uint Potion = 100, Sword = 101, NpcShop = 3;

		[Fact]
		public void ItemsShowTheirPricesAndABuyShowsTheMoneyLeft()
		{
			using (var scene = new ShopScene())
			{
				SettingXml.Load(
					("item", "<item>"
						+ $"<item id=\"{Potion}\" name=\"Potion\" type=\"{(int)ItemType.Water}\" atlas=\"Data/icon1/icon1\" buy=\"20\"/>"
						+ $"<item id=\"{Sword}\" name=\"Sword\" type=\"{(int)ItemType.Sword}\" atlas=\"Data/icon1/icon1\" buy=\"100\"/>"
						+ "</item>"),
					("npcshop", $"<npcshop><npcshop id=\"{NpcShop}\" name=\"Grocer\" type=\"{(int)_NPCSHOP_.Type.Shop}\" param1=\"{Potion}\" param2=\"{Sword}\"/></npcshop>"));
				PlayerParams.Instance.m_lMoney = 500;
				MainScreenControll.Create().gameObject.SetActive(false);   // as the main task keeps it

				NPCShopWnd.Create();
				NPCShopWnd.g_Instance.SetData(_NPCSHOP_.GetData(NpcShop));
				EngineLoop.Step();
				var wnd = NPCShopWnd.g_Instance;
				Assert.Equal("Grocer", wnd.m_ShopName.text);
				var rows = wnd.m_ShopGrid.GetComponentsInChildren<ShopListObj>(false);
				// Rows follow the param order, each showing its item's buy price.
				Assert.Equal(new[] { ("Potion", "20"), ("Sword", "100") }, rows.Select(r => (r.m_ShopItemName.text, r.m_ShopItemPrice.text)));
				Assert.True(rows[0].m_ShopItemPrice.gameObject.activeInHierarchy);

				rows[0].ClickPurchase();
				EngineLoop.Step(2);
				// Buy is a child of ShoppingWnd; the request shows that the count left unchanged
				// is 1.
				UICamera.Notify(ShoppingWnd.g_Instance.transform.Find("Buy").gameObject, "OnClick", null);
				ShopScene.Yes();
				var sent = scene.Sent<C2M_BuyNPCShopItem>().Single();
				Assert.Equal((Potion, 1, NpcShop), (sent.uItemID, sent.nBuyCount, sent.uShopID));

				// The reply's lMoney, 500 less the potion's 20, replaces the shown money, and
				// pResultMessage opens in an ask window.
				scene.Receive(new M2C_BuyNPCShopItem { lMoney = 480, pResultMessage = "bought" });
				Assert.Equal("480", wnd.m_PlayerMoney.text);
				Assert.Equal("bought", ShopScene.Asks().Last().m_ContentLabel.text);
			}
		}
	}
}
