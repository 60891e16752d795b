using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>Breaking an equipment's level cap with one identical item, for money.</summary>
	[Collection("GameSettings")]
	public class ItemWndBreakThruTests
	{
		[Fact]
		public void OneIdenticalItemOfTheSameRankBreaksTheCapForItsCost()
		{
			using var scene = new ItemWndScene();
			// the sword's cap: level 3, then 5 after one break; attack 10 at level 1 up to 30 at level 5
			Load(new[]
			{
				Item(1, ItemType.Sword, "reinforce_limit=\"3;5\" break_cost=\"200\" attack=\"10\" attack_max=\"30\""),
				Item(2, ItemType.Dagger),
			}, (1011, "Note"), (451, "Not enough money"));
			// Swords 1 and 2 are plain, 3 is rank 1, 4 is the dagger, and 5 has already been
			// broken once.
			Give(Equip(1, 1), Equip(2, 1), Equip(3, 1, rank: 1), Equip(4, 2), Equip(5, 1, breakThru: 1));
			// 100 is below the 200 cost, so the first confirm must not send.
			PlayerParams.Instance.m_lMoney = 100;

			var wnd = ItemWndBreakThru.Create();
			wnd.SetData();
			scene.Frames(60);
			// what can still break: not the dagger (no cap to break) nor the sword already broken
			Assert.Equal(new long[] { 1, 2, 3 }, wnd.m_ItemListEqp.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID).OrderBy(id => id));

			ItemWndScene.Tap(wnd.m_ItemListEqp, 1);
			scene.Frames(60);
			// the same sword of the same rank (not the rank-1 one)
			Assert.Equal(new long[] { 2, 5 }, wnd.m_ItemListMat.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID).OrderBy(id => id));
			ItemWndScene.Tap(wnd.m_ItemListMat, 2);
			Assert.Equal("200", wnd.m_ItemChosen.m_LableMoneyCost.text);
			// Adding the chosen material again is refused.
			Assert.False(wnd.OnBtnMaterialAdd(PlayerParams.Instance.Items.GetItemByUniqueID(2)));

			ItemWndScene.Click(wnd, "Root/Mat/GoMerge");
			Assert.Equal("200", wnd.CostnumLabel.text);
			// Attack goes from 10 at level 1 to 30 at level 5, 5 per level: 20 at the cap of 3
			// against 30 at the new cap of 5.
			Assert.Equal("20->[00BB00]30[-]", wnd.m_MixPanelInConf.m_Attr[0].text);

			ItemWndScene.Click(wnd, "Root/Confirm/Ok");
			Assert.True(wnd.m_WarnWnd.activeSelf);
			ItemWndScene.Click(wnd, "Warn/Ok");
			// With 100 money, the warning's Ok sends nothing.
			Assert.Empty(scene.Sent<C2M_ItemMerge>());

			PlayerParams.Instance.m_lMoney = 500;
			// The same Ok sends once the money covers the cost.
			ItemWndScene.Click(wnd, "Warn/Ok");
			var merge = Assert.Single(scene.Sent<C2M_ItemMerge>());
			Assert.Equal(1, merge.ItemMixType);
			Assert.Equal(1, merge.TargetItemID);
			Assert.Equal(new long[] { 2 }, merge.SacrificeItemID);
		}
	}
}
