/*
 * Tests the bag list's filter and sort menus over the seven items of Setup, which differ in kind,
 * rank, element and state. It also checks that the filter is kept when the bag opens again, that
 * an item the server changes while its panel is not built keeps its new state, and the layout of a
 * three-button sort menu in the refine window. Pick opens a menu, taps one caption and checks that
 * the menu has closed.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>The bag's item list: the filter and sort menus, their rules, and the choice kept for the next opening.</summary>
	[Collection("GameSettings")]
	public class ItemListTests
	{
		static readonly (uint, string)[] Strings =
		{
			(4111, "{0}/{1}"), (4180, "Filter"), (4200, "Sort"), (643, "Fire"), (4020, "Locked"), (4026, "Equipped"), (4029, "Material"),
			(3825, "Potion"), (4025, "Etc"), (3853, "By rank"), (4202, "By level"), (3851, "By time"),
		};

		/// <summary>
		/// The sword and the armor share element 3 and the dagger has element 2. The dagger is
		/// locked and only the armor is worn. The sword has rank 1 and reinforce 2, and the armor
		/// has rank 2.
		/// </summary>
		static void Setup()
		{
			Load(new[]
			{
				Item(1, ItemType.Sword, "element=\"3\" reinforce_limit=\"5\""), Item(2, ItemType.Dagger, "element=\"2\""),
				Item(3, ItemType.Armor, "element=\"3\""), Item(4, ItemType.Water), Item(5, ItemType.Reinforce), Item(6, ItemType.Gem), Item(7, ItemType.Exp),
			}, Strings);
			var dagger = Have(2, 2);
			dagger.IsLocked = true;
			Give(Equip(1, 1, rank: 1, reinforce: 2), dagger, Have(3, 3, rank: 2), Have(4, 4, 5), Have(5, 5, 3), Have(6, 6), Have(7, 7));
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.ARMOR] = 3;
			PlayerParams.Instance.EquipManager.SetEqpset(worn);
		}

		/// <summary>
		/// Takes every DataItemPanel, even those under inactive parents, keeps the ones whose own
		/// object is active, and orders them by object name.
		/// </summary>
		static long[] Shown(NodeItemList list)
		{
			return list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Where(d => d.gameObject.activeSelf)
				.OrderBy(d => d.name).Select(d => d.m_DBItem.UniqID).ToArray();
		}

		/// <summary>Opens the list's filter or sort menu and picks the button with that caption.</summary>
		static void Pick(ItemWndScene scene, NodeItemList list, string menuButton, string caption)
		{
			ItemWndScene.Click(list, menuButton);
			scene.Frames(5);
			var button = ItemWndFilter.g_Instance.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == caption);
			ItemWndScene.Click(button);
			scene.Frames(30);
			// The ternary goes through Unity's bool conversion, so a destroyed menu counts as
			// null.
			Assert.Null(ItemWndFilter.g_Instance ? ItemWndFilter.g_Instance : null);
		}

		[Fact]
		public void FilterMenuShowsOneKindAtATime()
		{
			using var scene = new ItemWndScene();
			Setup();
			var list = ItemWndBag.Create().m_ItemListBag;
			ItemWndBag.g_Instance.SetData();
			scene.Frames(30);
			Assert.Equal(7, Shown(list).Length);

			Pick(scene, list, "Filter", "Fire");
			// Fire lists the two items of element 3.
			Assert.Equal(new long[] { 1, 3 }, Shown(list).OrderBy(id => id));
			Assert.Equal("Fire", list.m_LableFilter.text);
			// The count shows only the items the filter keeps.
			Assert.Equal("[FFFFFF]2/300[-]", ItemWndBag.g_Instance.m_TextItemCount.text);

			Pick(scene, list, "Filter", "Locked");
			Assert.Equal(new long[] { 2 }, Shown(list));
			Pick(scene, list, "Filter", "Equipped");
			Assert.Equal(new long[] { 3 }, Shown(list));
			Pick(scene, list, "Filter", "Material");
			// Material covers the reinforce stone and the gem.
			Assert.Equal(new long[] { 5, 6 }, Shown(list).OrderBy(id => id));
			Pick(scene, list, "Filter", "Potion");
			Assert.Equal(new long[] { 4 }, Shown(list));
			Pick(scene, list, "Filter", "Etc");
			Assert.Equal(new long[] { 7 }, Shown(list));

			// the bag list keeps its filter for the next opening
			ItemWndBag.Create().SetData();
			scene.Frames(30);
			// The new bag starts with the ETC filter that the last bag chose.
			Assert.Equal(NodeItemList.ItemFilterType.ETC, ItemWndBag.g_Instance.m_ItemListBag.FilterType);
		}

		[Fact]
		public void SortMenuOrdersFromTheHighestAndReverseTurnsItOver()
		{
			using var scene = new ItemWndScene();
			Setup();
			var list = ItemWndBag.Create().m_ItemListBag;
			ItemWndBag.g_Instance.SetData();
			scene.Frames(30);
			// With no sort chosen, the list runs from the highest uid down.
			Assert.Equal(new long[] { 7, 6, 5, 4, 3, 2, 1 }, Shown(list));

			Pick(scene, list, "Sort", "By rank");
			// Rank puts the rank 2 armor before the rank 1 sword.
			Assert.Equal(new long[] { 3, 1 }, Shown(list).Take(2));
			Pick(scene, list, "Sort", "By level");
			// The sword, reinforced to 2, leads by level.
			Assert.Equal(1, Shown(list).First());
			Assert.Equal("By level", list.m_LableSort.text);

			ItemWndScene.Click(list, "Reverse");
			scene.Frames(30);
			Assert.Equal(1, Shown(list).Last());
		}
	
		[Fact]
		public void AnItemChangedOutOfSightKeepsItsNewState()
		{
			using var scene = new ItemWndScene();
			Load(new[] { Item(4, ItemType.Water) }, Strings);
			// Fifteen potion stacks fill the bag.
			Give(Enumerable.Range(1, 15).Select(uid => Have(uid, 4)).ToArray());
			var list = ItemWndBag.Create().m_ItemListBag;
			ItemWndBag.g_Instance.SetData();
			scene.Frames(60);
			// Item 5 has a DataItemPanel but, after sixty frames, no NodeItemPanel yet.
			Assert.Null(list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Single(d => d.m_DBItem.UniqID == 5).GetComponentInChildren<NodeItemPanel>());

			// the server locks an item far down the list, whose panel is not made
			var locked = Have(5, 4);
			locked.IsLocked = true;
			scene.Receive(new TELRELIN.Network.Protocols.M2C_Items { items = new[] { locked } });
			// Four seconds of engine time let the list take in the update.
			EngineLoop.Run(4f);
			Pick(scene, list, "Filter", "Locked");
			Assert.Equal(new long[] { 5 }, Shown(list));
		}

		[Fact]
		public void AShortMenuSpreadsItsButtonsDownOneColumn()
		{
			using var scene = new ItemWndScene();
			Load(new[] { Item(1, ItemType.Sword), Item(2, ItemType.Dagger) }, (4111, "{0}/{1}"), (3508, "Equipment"), (3852, "By reinforce"), (3853, "By rank"), (3851, "By time"));
			Give(Equip(1, 1), Equip(2, 2, rank: 1));
			var wnd = ItemWndRefine.Create();
			scene.Frames(30);

			ItemWndScene.Click(wnd.m_ItemListRefine, "Sort");
			var menu = ItemWndFilter.g_Instance;
			var buttons = menu.m_FilterBtnAnchor.GetComponentsInChildren<ItemWndFilterBtn>();
			Assert.Equal(new[] { "By reinforce", "By rank", "By time" }, buttons.Select(b => b.LabelText));
			// The buttons sit 129 units apart, going down from the anchor.
			Assert.Equal(new[] { 0f, -129f, -258f }, buttons.Select(b => b.transform.position.y - menu.m_FilterBtnAnchor.transform.position.y));
			ItemWndScene.Click(buttons[1]);
			Assert.Equal(NodeItemList.ItemSortType.Rank, wnd.m_ItemListRefine.SortType);
		}
	}
}
