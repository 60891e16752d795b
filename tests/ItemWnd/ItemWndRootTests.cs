using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>The item menu: its news marks, and the two ways to enhance (pick the target in the merge window, or from the target list).</summary>
	[Collection("GameSettings")]
	public class ItemWndRootTests
	{
		static readonly string[] Items =
		{
			Item(1, ItemType.Sword, "element=\"3\" reinforce_limit=\"5\" param2=\"1\" param3=\"100\""),
			Item(2, ItemType.Dagger, "element=\"3\" reinforce_limit=\"5\" param2=\"1\" param3=\"10\""),
			Item(3, ItemType.Water),
		};

		[Fact]
		public void MarksShowWhatChangedSinceTheWindowsWereLastLeft()
		{
			using var scene = new ItemWndScene();
			Load(Items);
			Give(Equip(1, 1), Equip(2, 2), Have(3, 3));
			// Counts as last seen: the bag held 2 and now holds 3, so only its mark shows; the
			// equipment count matches the two items.
			PlayerPrefs.SetInt("BagItemsCount", 2);
			PlayerPrefs.SetInt("EquipCount", 2);
			PlayerPrefs.SetInt("BreakThruCount", 0);

			var root = ItemWndRoot.Create();
			Assert.True(root.m_BagItemTip.gameObject.activeSelf);
			Assert.False(root.m_MergeTip.gameObject.activeSelf);
			Assert.False(root.m_BreakThruTip.gameObject.activeSelf); // neither has a cap to break

			ItemWndScene.Click(root, "Bag");
			scene.Frames(5);
			Assert.NotNull(ItemWndBag.g_Instance);
			ItemWndScene.Click(ItemWndBag.g_Instance, "Exit");
			// Leaving the bag stores the current count, so its mark does not show again.
			Assert.Equal(3, PlayerPrefs.GetInt("BagItemsCount"));
		}

		[Fact]
		public void MergeWindowTakesItsTargetThenUpToTenEquipmentMaterials()
		{
			using var scene = new ItemWndScene();
			Load(Items, (4174, "{0}/{1}"));
			// and a potion, which the equipment lists hide (the panel made for its hidden row must not throw)
			Give(Enumerable.Range(10, 11).Select(uid => Equip(uid, 2)).Append(Equip(1, 1)).Append(Have(3, 3)).ToArray());
			// Icons only, so all the panels are made at once.
			GamePrefs.ShowItemInfo = false;
			ItemWndScene.Click(ItemWndRoot.Create(), "Merge");
			var wnd = ItemWndMerge.g_Instance;
			scene.Frames(60);
			scene.NoExceptions();

			ItemWndScene.Tap(wnd.m_ItemListEqp, 1);
			scene.Frames(60);
			Assert.Equal(1, wnd.DataChosen.m_DBItem.UniqID);
			// Eleven daggers are tapped against a cap of ten here.
			foreach (var uid in Enumerable.Range(10, 11))
				ItemWndScene.Tap(wnd.m_ItemListMat, uid);
			Assert.Equal("10/10", wnd.m_TextMatSelect.text);
			Assert.Equal(10 * 15, wnd.DataChosen.m_expGet); // each 10, half more for a weapon of the same element
			// Cost is each dagger's 10, without the bonus.
			Assert.Equal(10 * 10, wnd.DataChosen.m_moneyCost);
		}

		[Fact]
		public void TargetListOpensTheMaterialWindowOnTheTappedEquipment()
		{
			using var scene = new ItemWndScene();
			Load(Items, (4174, "{0}/{1}"));
			Give(Equip(1, 1), Equip(2, 2), Have(3, 3));
			ItemWndScene.Click(ItemWndRoot.Create(), "MergeEqp");
			scene.Frames(60);
			// The sword and the dagger; the potion is not a target.
			Assert.Equal(2, ItemWndMergeEqp.g_Instance.m_ItemListEqp.GetCount());

			ItemWndScene.Tap(ItemWndMergeEqp.g_Instance.m_ItemListEqp, 2);
			scene.Frames(60);
			Assert.Equal(2, ItemWndMergeMat.g_Instance.DataChosen.m_DBItem.UniqID);
			// The tapped dagger is not offered as its own material and the potion is hidden,
			// leaving the sword.
			Assert.Equal(new long[] { 1 }, ItemWndMergeMat.g_Instance.m_ItemListMat.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID));
		}
	}
}
