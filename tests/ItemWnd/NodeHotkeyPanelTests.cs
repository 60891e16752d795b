/*
 * Tests the battle hotkey bar against the worn equipment set's two switch sets: set 0 holds a
 * water item and a skill group, and set 1 holds only a reborn item. The bar is made on an anchor
 * and read after a few frames. It is redrawn by OnBtnHotkeyReset once CurrentSwitchSet changes,
 * and a press on a slot opens the item detail window.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>The battle hotkey bar: five slots showing the worn set's hotkeys of its current switch set, items or skills.</summary>
	[Collection("GameSettings")]
	public class NodeHotkeyPanelTests
	{
		[Fact]
		public void SlotsShowTheCurrentSwitchSetsItemsAndSkillsAndAPressShowsTheItem()
		{
			using var scene = new ItemWndScene();
			Load(new[] { Item(3, ItemType.Water), Item(4, ItemType.Reborn) });
			// Magic row 10 belongs to group 7, which the skill hotkey below names by its lId, so
			// that slot takes the row's sprite m7.
			SettingXml.Load(("magic", "<magic><magic id=\"10\" group=\"7\" level=\"1\" atlas=\"Data/icon1/icon1\" sprite=\"m7\" target=\"1\"/></magic>"));
			Give(Have(3, 3, 5), Have(4, 4, 2));
			var set = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			set.SetHotkeysInSet(0, new[]
			{
				new DB_HOTKEY_DATA { cIndex = 0, Type = DB_HOTKEY_DATA.HOTKEY_TYPE.ITEM, lId = 3 },
				new DB_HOTKEY_DATA { cIndex = 1, Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, lId = 7 },
			});
			set.SetHotkeysInSet(1, new[] { new DB_HOTKEY_DATA { cIndex = 0, Type = DB_HOTKEY_DATA.HOTKEY_TYPE.ITEM, lId = 4 } });
			PlayerParams.Instance.EquipManager.SetEqpset(set);

			var bar = NodeHotkeyPanel.Create(new GameObject("Anchor"));
			scene.Frames(5);
			var item = bar.m_ButtonHotkeys[0].GetComponentInChildren<NodeItem>();
			Assert.Equal(3, item.m_ItemDataDB.UniqID);
			// The item slot shows the stack count, 5, given by Have(3, 3, 5).
			Assert.Equal("5", item.m_ItemLV.text);
			var skill = bar.m_ButtonHotkeys[1].GetComponentInChildren<NodeItem>();
			Assert.Equal(7u, skill.SkillGroup);
			Assert.Equal("m7", skill.m_ItemIcon.spriteName);
			Assert.All(bar.m_ButtonHotkeys.Skip(2), slot => Assert.True(slot.m_EqpSlotDisplay.activeSelf));

			// Switch to set 1, then rebuild the slots with OnBtnHotkeyReset; set 1 has only index
			// 0, so slot 1 is left empty.
			set.CurrentSwitchSet = 1;
			bar.OnBtnHotkeyReset();
			scene.Frames(2);
			Assert.Equal(4, bar.m_ButtonHotkeys[0].GetComponentInChildren<NodeItem>().m_ItemDataDB.UniqID);
			Assert.Null(bar.m_ButtonHotkeys[1].GetComponentInChildren<NodeItem>());

			UICamera.Notify(bar.m_ButtonHotkeys[0].gameObject, "OnPress", true);
			EngineLoop.Run(1f);
			Assert.Equal(4, ItemWndDetail.g_Instance.GetComponentInChildren<NodeItem>().m_ItemDataDB.UniqID);
		}
	}
}
