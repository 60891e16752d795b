/*
 * Checks the NPC exchange shop against the material rules. It loads items, two exchanges for the
 * same sword, and an exchange-type NPC shop whose param1 and param2 are exchange ids 1 and 2. The
 * player holds 5 gems and one ore of rank 1. Exchange 1 needs 3 gems plus one ore of rank 2, so
 * its row is greyed and the exchange is refused with string 4230. Exchange 2 needs only the gems,
 * so its confirmed request reaches the server as C2M_ExchangeShop.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The NPC exchange shop: a row is greyed and the exchange refused while a material is short (by id, rank
	/// and count); with every material at hand the exchange is asked of the server.
	/// </summary>
	[Collection("GameSettings")]
	public class ExchangeTests
	{
		/// <summary>
		/// Ids shared by the item, exchange and npcshop XML, the inventory and the asserted
		/// request.
		/// </summary>
		const uint Sword = 100, Gem = 102, Ore = 103, NpcShop = 9;

		[Fact]
		public void ExchangeNeedsEveryMaterialOfItsRankAndCount()
		{
			using (var scene = new ShopScene())
			{
				// Local helper that builds one item row, writing the item type as its integer
				// value.
				string Item(uint id, string name, ItemType type) =>
					$"<item id=\"{id}\" name=\"{name}\" type=\"{(int)type}\" atlas=\"Data/icon1/icon1\"/>";
				SettingXml.Load(
					("item", "<item>" + Item(Sword, "Sword", ItemType.Sword) + Item(Gem, "Gem", ItemType.Gem) + Item(Ore, "Ore", ItemType.Gem) + "</item>"),
					("exchange", "<exchange>"
						+ $"<exchange id=\"1\" item=\"{Sword}\" rank=\"1\" count=\"1\" item_cost1=\"{Gem}\" item_cost_count1=\"3\" item_cost2=\"{Ore}\" item_cost_rank2=\"2\" item_cost_count2=\"1\"/>"
						+ $"<exchange id=\"2\" item=\"{Sword}\" rank=\"0\" count=\"1\" item_cost1=\"{Gem}\" item_cost_count1=\"3\"/>"
						+ "</exchange>"),
					("npcshop", $"<npcshop><npcshop id=\"{NpcShop}\" name=\"Smith\" type=\"{(int)_NPCSHOP_.Type.Exchange}\" param1=\"1\" param2=\"2\"/></npcshop>"),
					("string", "<string><row id=\"4230\" text=\"materials short\"/></string>"));
				PlayerParams.Instance.Items.LoadItem(new[]
				{
					new DB_ITEM_DATA { UniqID = 1, ItemID = Gem, nCount = 5 },
					new DB_ITEM_DATA { UniqID = 2, ItemID = Ore, nCount = 1, cRank = 1 },   // the exchange asks for rank 2
				});

				NPCShopWnd.Create();
				NPCShopWnd.g_Instance.SetData(_NPCSHOP_.GetData(NpcShop));
				EngineLoop.Step();
				var rows = NPCShopWnd.g_Instance.m_ShopGrid.GetComponentsInChildren<ShopListObj>(false);
				// Rows are picked by exchange id, not by their position in the grid.
				var oreRow = rows.Single(r => r.m_Exchange.id == 1);
				var gemRow = rows.Single(r => r.m_Exchange.id == 2);
				// A white name marks a row the player can afford; any other colour marks a missing
				// material.
				Assert.NotEqual(Color.white, oreRow.m_ShopItemName.color);
				Assert.Equal(Color.white, gemRow.m_ShopItemName.color);

				oreRow.ClickPurchase();
				EngineLoop.Step();
				var wnd = ExchangeInfoWnd.g_Instance;
				// Counters read held/needed: 5 of 3 gems is enough and shows white, while the
				// rank-1 ore counts as 0 of 1 and shows red.
				Assert.Equal(new[] { "5/3", "0/1" }, wnd.m_MaterialCounter.Take(2).Select(l => l.text));
				Assert.Equal(new[] { Color.white, Color.red }, wnd.m_MaterialCounter.Take(2).Select(l => l.color));
				// With a material missing, the click opens an ask window with string 4230 and
				// sends nothing; the single request checked at the end shows this.
				wnd.ClickExchangeButton();
				Assert.Equal("materials short", ShopScene.Asks().Last().m_ContentLabel.text);

				gemRow.ClickPurchase();
				EngineLoop.Step();
				// The Exchange button is found by its child name, and Yes confirms the window that
				// follows.
				UICamera.Notify(ExchangeInfoWnd.g_Instance.transform.Find("Exchange").gameObject, "OnClick", null);
				ShopScene.Yes();
				var sent = scene.Sent<C2M_ExchangeShop>().Single();
				// The request carries the NPC shop id and the chosen exchange id, 2.
				Assert.Equal(new[] { NpcShop, 2u }, new[] { sent.uShopID, sent.uExchangeID });
			}
		}
	}
}
