using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>Refining an equipment: the recipe's product, the materials held against those needed, price and rate.</summary>
	[Collection("GameSettings")]
	public class ItemWndRefineTests
	{
		[Fact]
		public void TheRecipeCountsEveryStackOfAMaterialAndRefinesOnlyWhenAllIsThere()
		{
			using var scene = new ItemWndScene();
			// the sword refines (recipe 1) into item 5 with 3 reinforce stones and 2 gems
			Load(new[]
			{
				Item(1, ItemType.Sword, "param1=\"1\""), Item(3, ItemType.Reinforce), Item(4, ItemType.Gem), Item(5, ItemType.Sword),
			}, (4111, "{0}/{1}"));
			// The material list pairs item id with count: three of item 3, two of item 4.
			SettingXml.Load(("refine", "<refine><refine id=\"1\" price=\"100\" material=\"3;3;4;2\" product=\"5\" success_rate=\"60\"/></refine>"));
			// Three stones in three stacks meet 3/3 only when the stacks are added up; the single
			// gem is one short of 2.
			Give(Equip(1, 1), Have(10, 3), Have(11, 3), Have(12, 3), Have(20, 4));
			PlayerParams.Instance.m_lMoney = 1000;

			var wnd = ItemWndRefine.Create();
			scene.Frames(60);
			ItemWndScene.Tap(wnd.m_ItemListRefine, 1);
			Assert.Equal("Item5", wnd.m_ProductName.text);
			Assert.Equal("3/3", wnd.m_MaterialCount[0].text);
			Assert.Equal("1/2", wnd.m_MaterialCount[1].text);
			Assert.Equal(Color.red, wnd.m_MaterialCount[1].color);
			Assert.Equal("100", wnd.m_TextMoneyCost.text);
			Assert.Equal("60%", wnd.m_TextSuccessRate.text);
			Assert.False(wnd.m_RefineButton.activeSelf);

			// Uid 20 comes again with a count of 2, so the gems now meet 2/2.
			Give(Have(20, 4, 2));
			// Tapping again redraws the counts, and the refine button follows them.
			ItemWndScene.Tap(wnd.m_ItemListRefine, 1);
			Assert.True(wnd.m_RefineButton.activeSelf);
			ItemWndScene.Click(wnd.m_RefineButton);
			Assert.Equal(1, Assert.Single(scene.Sent<C2M_ItemRefine>()).TargetItemID);

			// the server's reply: the sword is now the product; the list shows it
			scene.Receive(new M2C_Items { items = new[] { Equip(1, 5) } });
			scene.Frames(60);
			Assert.Equal(5u, wnd.m_ItemListRefine.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Single(d => d.m_DBItem.UniqID == 1).m_DBItem.ItemID);
		}
	}
}
