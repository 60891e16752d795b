/*
 * Tests the stage's buff display and its menu hotkeys. Each test builds a StageScene from inline
 * setting XML and enters it with a stage-data message. It then either passes server messages
 * through a MainTask handler or clicks controls through UICamera.Notify. After advancing frames it
 * checks components, sprites and the packets the client sent. Each test enters the scene before it
 * reads the StageSelf, StageMenu or PlayerParams instances, and ends with NoExceptions. The xunit
 * GameSettings collection keeps these tests from running in parallel with other classes in that
 * collection.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Tasks;
using UnityEngine;
using Xunit;

namespace Tests.Stage
{
	/// <summary>Buffs on the stage (the character's look, the player's own buff boxes) and the stage menu's hotkeys.</summary>
	[Collection("GameSettings")]
	public class StageBuffAndMenuTests
	{
		/// <summary>
		/// Ice is both the buff row's id in the XML and the buff id carried by the update and
		/// remove messages.
		/// </summary>
		const uint Ice = 61;
		/// <summary>
		/// Potion is the item row id that the first inventory entry refers to by ItemID.
		/// </summary>
		const uint Potion = 5;

		/// <summary>
		/// The buff row's rule1 holds the FREEZE rule, so the update attaches BuffFreeze. The
		/// expiry is one minute past the server time, so the buff is still running while the frames
		/// play. Removing the buff must undo each visible effect.
		/// </summary>
		[Fact]
		public void AFreezeBuffFreezesTheCharacterAndShowsItsBoxUntilItIsRemoved()
		{
			using (var scene = new StageScene(
				("buff", "<buff><row id=\"" + Ice + "\" name=\"Ice\" sprite=\"buff_ice\" group=\"7\" rule1=\"" + (int)BuffRuleArguments.Rule.FREEZE + "\"/></buff>")))
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
				var main = new MainTask(50);
				StageSelf self = StageSelf.g_Instance;
				// The model is captured before the buff arrives. This lets the test check that
				// freezing swaps in another Animation and that removal restores this same one.
				Animation model = self.m_Model;
				// These are the menu's buff boxes. With a single buff, exactly one of them should
				// become active.
				GameObject[] boxes = StageMenu.Instance.GetComponentInChildren<DisplayBuffArea>().m_CoolTime;

				main.HandleM2C_UpdateBuffs(new M2C_UpdateBuffs { Targets = new[] { StageScene.Self },
					Buffs = new[] { new DB_BUFF_DATA { buff = Ice, expire = PlayerParams.ServerTime.AddMinutes(1).Ticks } } });
				scene.Frames();
				Assert.NotNull(self.GetComponent<BuffFreeze>());
				Assert.NotSame(model, self.m_Model);        // a frozen copy stands in its place
				Assert.False(model.gameObject.activeSelf);
				// Single both asserts that there is exactly one active box and returns it for the
				// sprite check.
				GameObject box = boxes.Single(b => b.activeSelf);
				Assert.Equal("buff_ice", box.GetComponentInChildren<UISprite>().spriteName);

				// The remove message names its target and a list of buff ids, here only Ice.
				main.HandleM2C_RemoveBuff(new M2C_RemoveBuff { target = StageScene.Self, buffs = new[] { Ice } });
				scene.Frames(12);
				Assert.Null(self.GetComponent<BuffFreeze>());
				Assert.Same(model, self.m_Model);
				Assert.True(model.gameObject.activeSelf);
				Assert.DoesNotContain(boxes, b => b.activeSelf);
				scene.NoExceptions();
			}
		}

		/// <summary>
		/// Each hotkey refers to a skill group through lId. The cast message carries the magic row
		/// id instead: 1001 for Slash, which targets ENEMY, and 1002 for Heal, which targets
		/// FRIEND.
		/// </summary>
		[Fact]
		public void ASkillHotkeyCastsAnEnemySkillOnTheMonsterAttackedLastAndAFriendSkillOnItsOwnSide()
		{
			const uint Slash = 7, Heal = 8;
			using (var scene = new StageScene(
				("monster", "<monster><row id=\"11\" name=\"Slime\" model=\"Data/monster/mon0001\" range=\"10\"/></monster>"),
				("magic", "<magic><row id=\"1001\" group=\"" + Slash + "\" level=\"1\" name=\"Slash\" target=\"" + (byte)TELRELIN.Game.MagicSystem.MagicTarget.ENEMY
					+ "\" atlas=\"Data/icon1/icon1\" sprite=\"m7\"/><row id=\"1002\" group=\"" + Heal + "\" level=\"1\" name=\"Heal\" target=\""
					+ (byte)TELRELIN.Game.MagicSystem.MagicTarget.FRIEND + "\" atlas=\"Data/icon1/icon1\" sprite=\"m8\"/></magic>")))
			{
				var mob = StageScene.Monster(100, 11, 50, 60);
				// The monster is flagged as an enemy, so clicking it below counts as attacking it.
				mob.flag = M2C_Char.FLAG_ENEMY;
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) }, monsters = new[] { mob } });
				// Slot 0 holds Slash and slot 1 holds Heal, in switch set 0 of the actual
				// equipment set. The display is refreshed afterwards so the buttons show them
				// before they are clicked.
				PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET).SetHotkeysInSet(0, new[] {
					new DB_HOTKEY_DATA { cIndex = 0, Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, lId = Slash },
					new DB_HOTKEY_DATA { cIndex = 1, Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, lId = Heal } });
				StageMenu.Instance.m_PanelHotkey.UpdateHotkeyDisplay();
				scene.Frames();
				GameObject key = StageMenu.Instance.m_PanelHotkey.m_ButtonHotkeys[0].gameObject;

				// the monster attacked last is the skill's target
				UICamera.Notify(wnd.GetChar(100).gameObject, "OnClick", null);
				UICamera.Notify(key, "OnClick", null);
				// Single also asserts that the Slash click sent exactly one cast.
				C2M_CastTarget cast = scene.Sent<C2M_CastTarget>().Single();
				Assert.Equal(1001u, cast.magic);
				Assert.Equal(100, cast.target);

				// a friend skill goes to the closest of the player's own side, not to the enemy: the player himself
				scene.Frames();
				UICamera.Notify(StageMenu.Instance.m_PanelHotkey.m_ButtonHotkeys[1].gameObject, "OnClick", null);
				// Last is used because the earlier Slash cast is still in the sent list.
				cast = scene.Sent<C2M_CastTarget>().Last();
				Assert.Equal(1002u, cast.magic);
				Assert.Equal(StageScene.Self, cast.target);
				scene.NoExceptions();
			}
		}

		/// <summary>
		/// Both items are Water type and differ in param1 (50 and 500). The hotkey shows item 6
		/// (sprite p2, count 1), not the Potion, even though three Potions are held.
		/// </summary>
		[Fact]
		public void TheHealHotkeyUsesTheBestPotionAndTheSetButtonSwitchesEquipmentSets()
		{
			using (var scene = new StageScene(
				("item", "<item>"
					+ "<item id=\"" + Potion + "\" name=\"Potion\" atlas=\"Data/icon1/icon1\" sprite=\"p1\" type=\"" + (byte)ItemType.Water + "\" param1=\"50\"/>"
					+ "<item id=\"6\" name=\"Big potion\" atlas=\"Data/icon1/icon1\" sprite=\"p2\" type=\"" + (byte)ItemType.Water + "\" param1=\"500\"/>"
					+ "</item>")))
			{
				scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
				PlayerParams.Instance.Attribute[_ATTRIB_.Index.MAX_HP] = 300;
				new MainTask(50).HandleM2C_Items(new M2C_Items { items = new[] {
					new DB_ITEM_DATA { UniqID = 1, ItemID = Potion, nCount = 3, PlayerID = StageScene.Self },
					new DB_ITEM_DATA { UniqID = 2, ItemID = 6, nCount = 1, PlayerID = StageScene.Self } } });
				scene.Frames();
				StageMenu menu = StageMenu.Instance;
				Assert.True(menu.HealItemHotKey.activeSelf);
				Assert.Equal("p2", menu.HealItemHotKeyIcon.spriteName);
				Assert.Equal("1", menu.HealItemHotKeyCount.text);

				UICamera.Notify(menu.HealItemHotKeyCollider.gameObject, "OnClick", null);
				// The use packet names the held item's UniqID 2, not its row id 6.
				Assert.Equal(2, scene.Sent<C2M_UseItem>().Single().item);

				// With the current switch set at 0, the set button asks the server for set 1.
				PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET).CurrentSwitchSet = 0;
				UICamera.Notify(menu.EquipSetButton, "OnClick", null);
				Assert.Equal(1, scene.Sent<C2M_SwitchEqpset>().Single().SwitchSet);
				scene.NoExceptions();
			}
		}
	}
}
