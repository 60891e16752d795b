/*
 * Loads a knight's job, job_buff unlock rows, magic rows, ore and an upgrade cost into the
 * settings. It gives the player a worn equipment set with two empty hotkey sets, then opens the
 * skill window and clicks through it. Tests check which skill groups are listed, and the
 * C2M_SetHotkey, C2M_UpgradeMagic and C2M_SetEquipSkillReplace packets the clicks send. They also
 * check the masks each tab puts on the hotkey sets and the upgrade panel's cost labels. Each test
 * sets the player up with Knight before it creates the window.
 */
using System.Linq;
using System.Reflection;
using TELRELIN.Data;
using TELRELIN.Game.MagicSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.ItemWnd;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.AttribSkillPet
{
	/// <summary>
	/// The skill window: the job's unlocked skills, the hotkey bar of each equipment set and the skill upgrade.
	/// </summary>
	[Collection("GameSettings")]
	public class SkillWndTests
	{
		/// <summary>
		/// Skill group ids; Knight unlocks them at job levels 1, 2 and 9.
		/// </summary>
		const uint Slash = 10, Guard = 11, Charge = 12;
		/// <summary>
		/// Item id of the upgrade material.
		/// </summary>
		const uint Ore = 900;

		/// <summary>
		/// One magic row: level is the skill's level within its group, and target marks a passive
		/// skill.
		/// </summary>
		static string Magic(uint id, uint group, byte level, MagicTarget target)
		{
			return $"<magic id=\"{id}\" group=\"{group}\" level=\"{level}\" target=\"{(byte)target}\" name=\"m{id}\" atlas=\"Atlas/ui_main/ui_main\" sprite=\"s{id}\"/>";
		}

		/// <summary>
		/// A job_buff row that unlocks a magic group for job 1 from the given job level on.
		/// </summary>
		static string Unlock(byte jobLevel, uint group)
		{
			return $"<job_buff cond_job=\"1\" cond_job_lv=\"{jobLevel}\" enable=\"1\" rule1=\"{(byte)BuffRuleArguments.Rule.UnlockMagicGroup}\" param1_1=\"{group}\"/>";
		}

		/// <summary>A knight of job level 3 who knows Slash (level 1 of 2) and Guard (passive), money and ore as given.</summary>
		static void Knight(long money, int ore)
		{
			SettingXml.Load(
				("job", "<job><job id=\"1\" name=\"Knight\" exp=\"1\"/></job>"),
				("job_buff", "<job_buff>" + Unlock(1, Slash) + Unlock(2, Guard) + Unlock(9, Charge) + "</job_buff>"),
				("magic", "<magic>" + Magic(1001, Slash, 1, MagicTarget.ENEMY) + Magic(1002, Slash, 2, MagicTarget.ENEMY)
					+ Magic(1101, Guard, 1, MagicTarget.PASSIVE) + Magic(1201, Charge, 1, MagicTarget.ENEMY) + "</magic>"),
				("item", $"<item><item id=\"{Ore}\" name=\"Ore\"/></item>"),
				("magicupgradecost", $"<magicupgradecost><magicupgradecost id=\"1\" magic_id=\"1002\" job=\"1\" material_1=\"{Ore};3\" cost_money=\"500\"/></magicupgradecost>"));
			var player = PlayerParams.Instance;
			// Job level 3 reaches the unlocks at levels 1 and 2, but not Charge's at level 9.
			player.Jobs.LoadData(true, new DB_JOB_DATA { uType = 1, cLevel = 3 });
			player.Jobs.CurrentType = 1;
			// Only the worn set is loaded, and both of its hotkey sets start as empty skill keys.
			var eqpset = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			eqpset.Set1Hotkeys = EmptyHotkeys();
			eqpset.Set2Hotkeys = EmptyHotkeys();
			player.EquipManager.LoadEquipSetList(new[] { eqpset });
			player.m_lMoney = money;
			player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 77, ItemID = Ore, nCount = ore } });
		}

		/// <summary>The five empty skill keys a set has (ICharacterJobApiEx.AutomaticSetJobSkill's form)</summary>
		static DB_HOTKEY_DATA[] EmptyHotkeys()
		{
			return Enumerable.Range(0, 5).Select(i => new DB_HOTKEY_DATA { Type = DB_HOTKEY_DATA.HOTKEY_TYPE.SKILL, cIndex = (byte)i }).ToArray();
		}

		/// <summary>
		/// Single throws unless exactly one listed row, inactive rows included, has the group.
		/// </summary>
		static SkillList Row(SkillWnd wnd, uint group)
		{
			return wnd.m_SkillListGrid.GetComponentsInChildren<SkillList>(true).Single(r => r.m_SkillGroup == group);
		}

		/// <summary>
		/// set picks the hotkey set (0 or 1), and index picks the key within it.
		/// </summary>
		static SkillObj Hotkey(SkillWnd wnd, int set, int index)
		{
			return wnd.AnchorHotKey[set].GetComponentsInChildren<SkillObj>(true)[index];
		}

		[Fact]
		public void JobSkillsListUpToTheJobLevelAndAHotkeyTakesASkillOncePerSet()
		{
			using var scene = new ItemWndScene();
			Knight(0, 0);
			SkillWnd.Create();
			var wnd = SkillWnd.g_Instance;
			scene.Frames(2);

			// Charge stays out of the list because its unlock at job level 9 is above the knight's
			// level 3.
			Assert.Equal(new[] { Slash, Guard }, wnd.m_SkillListGrid.GetComponentsInChildren<SkillList>(true).Select(r => r.m_SkillGroup));
			Assert.Equal("m1001", Row(wnd, Slash).m_NameLable.text);

			// a passive skill takes no hotkey
			ItemWndScene.Click(Row(wnd, Guard).m_SkillObj);
			// Guard is passive, so picking it and then a key sends nothing.
			ItemWndScene.Click(Hotkey(wnd, 0, 0));
			Assert.Empty(scene.Sent<C2M_SetHotkey>());

			ItemWndScene.Click(Row(wnd, Slash).m_SkillObj);
			ItemWndScene.Click(Hotkey(wnd, 0, 2));
			// No row is picked again before this click: the Slash chosen two clicks earlier is
			// still held.
			ItemWndScene.Click(Hotkey(wnd, 0, 0));
			var sent = scene.Sent<C2M_SetHotkey>();
			Assert.Equal(2, sent.Count);
			Assert.Equal(new long[] { 0, 0, Slash, 0, 0 }, sent[0].Set1HotkeyList.Select(h => h.lId));
			// moved to the first key: the key it held before is emptied, the other set keeps its keys
			Assert.Equal(new long[] { Slash, 0, 0, 0, 0 }, sent[1].Set1HotkeyList.Select(h => h.lId));
			Assert.All(sent[1].Set2HotkeyList, h => Assert.Equal(0, h.lId));

			// the Novice (job 1) as a fresh start loads job_buff.xml, no earlier load's LastKey in the key rule: Slash at LV 1
			typeof(_JOB_BUFF_).GetField("LastKey", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0u);
			SettingXml.Load(("job_buff", Resources.Load<TextAsset>("setting/job_buff").text), ("magic", Resources.Load<TextAsset>("setting/magic").text));
			// Clicking the job tab rebuilds the list from the newly loaded rows.
			ItemWndScene.Click(wnd.JobTab.gameObject);
			scene.Frames(2);
			var first = wnd.m_SkillListGrid.GetComponentsInChildren<SkillList>().First();
			Assert.Equal(("LV. 1", "Slash"), (first.m_SkillLV.text, first.m_NameLable.text));
		}

		[Fact]
		public void EachTabMasksTheHotkeySetsItDoesNotEdit()
		{
			using var scene = new ItemWndScene();
			Knight(0, 0);
			SkillWnd.Create();
			var wnd = SkillWnd.g_Instance;
			scene.Frames(2);
			// One flag for each hotkey set: whether its weapon mask is shown.
			bool[] Masks() => wnd.AnchorHotKey.Select(a => a.GetComponentInChildren<SkillWeapon>().m_Mask.activeSelf).ToArray();

			// Before any tab is picked, neither set is masked.
			Assert.Equal(new[] { false, false }, Masks());
			// The Set1 tab edits set 1 only, so set 2 is masked and the list shows that set's
			// equipment skill rows.
			ItemWndScene.Click(wnd.Set1Tab.gameObject);
			Assert.Equal(new[] { false, true }, Masks());
			Assert.Equal(15, wnd.m_SkillListGrid.GetComponentsInChildren<EquipSkillList>(true).Length);
			ItemWndScene.Click(wnd.Set2Tab.gameObject);
			Assert.Equal(new[] { true, false }, Masks());
			// The replace tab edits no hotkey set, so both sets are masked.
			ItemWndScene.Click(wnd.EquipReplaceTab.gameObject);
			Assert.Equal(new[] { true, true }, Masks());
			Assert.Equal(15, wnd.m_SkillListGrid.GetComponentsInChildren<EquipSkillReplace>(true).Length);
		}

		[Fact]
		public void UpgradeShowsItsCostAndIsSentOnlyWhenTheBagAndTheMoneyCoverIt()
		{
			using var scene = new ItemWndScene();
			// 400 money against a cost of 500, and exactly the 3 ore the upgrade needs.
			Knight(400, 3);
			SkillWnd.Create();
			var wnd = SkillWnd.g_Instance;
			scene.Frames(2);

			// Guard, which has no level 2 row, shows no upgrade button.
			Assert.False(Row(wnd, Guard).m_UpgradeBtn.activeSelf);
			// Slash is at level 1, so the panel shows its next row, 1002 at level 2, with the cost
			// of magic_id 1002.
			ItemWndScene.Click(Row(wnd, Slash).m_UpgradeBtn);
			var info = SkillUpgradeInfo.g_Instance;
			Assert.Equal("m1002", info.m_SkillName.text);
			Assert.Equal("LV. 2", info.m_SkillLevel.text);
			Assert.Equal("Ore 3/3", info.m_Materials.text);
			Assert.Equal("400/500", info.m_CostMoney.text);

			// Two confirms send nothing: first the money is short (400 < 500), then the ore is
			// short (2 < 3); only the later click with 500 money and 3 ore sends the upgrade.
			ItemWndScene.Click(info.m_BtnConfirm);
			PlayerParams.Instance.m_lMoney = 500;
			PlayerParams.Instance.Items.GetItemByUniqueID(77).nCount = 2;
			ItemWndScene.Click(info.m_BtnConfirm);
			Assert.Empty(scene.Sent<C2M_UpgradeMagic>());

			PlayerParams.Instance.Items.GetItemByUniqueID(77).nCount = 3;
			ItemWndScene.Click(info.m_BtnConfirm);
			Assert.Equal(Slash, Assert.Single(scene.Sent<C2M_UpgradeMagic>()).GroupID);

			// Exit removes the panel after one frame.
			ItemWndScene.Click(info.m_BtnExit);
			scene.Frames(1);
			Assert.Null(SkillUpgradeInfo.g_Instance);
		}

		[Fact]
		public void TheReplaceTabTurnsTheWornItemsSkillReplacementOnAndOff()
		{
			using var scene = new ItemWndScene();
			Knight(0, 0);
			const uint Dagger = 901, TwinSlash = 40;
			SettingXml.Load(
				("item", $"<item><item id=\"{Dagger}\" name=\"Dagger\" atlas=\"Atlas/ui_main/ui_main\" type=\"{(byte)TELRELIN.Game.ItemSystem.ItemType.Dagger}\"/></item>"),
				("equip_skill_replace", $"<equip_skill_replace><equip_skill_replace id=\"{Dagger}\" original_magic_group=\"{Slash}\" target_magic_group=\"{TwinSlash}\"/></equip_skill_replace>"),
				("magic", "<magic>" + Magic(1001, Slash, 1, MagicTarget.ENEMY) + Magic(4001, TwinSlash, 1, MagicTarget.ENEMY) + "</magic>"));
			// The dagger is put in the bag and worn in the weapon slot of the actual set before
			// the window opens.
			PlayerParams.Instance.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 78, ItemID = Dagger, nCount = 1 } });
			PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET)[EquipSlot.WEAPON] = 78;
			SkillWnd.Create();
			var wnd = SkillWnd.g_Instance;
			scene.Frames(2);
			EquipSkillReplace Weapon() => wnd.m_SkillListGrid.GetComponentsInChildren<EquipSkillReplace>(true).Single(r => r.EquipSlot == EquipSlot.WEAPON);

			ItemWndScene.Click(wnd.EquipReplaceTab.gameObject);
			scene.Frames(2);
			Assert.Equal("m4001", Weapon().m_SkillName.text);
			// intensify01 is the button's off look; clicking it asks the server to turn the
			// replacement on for the dagger's item id.
			Assert.Equal("intensify01", Weapon().m_ReplaceButtonBackground.spriteName);
			ItemWndScene.Click(Weapon().m_ReplaceButton);
			var on = Assert.Single(scene.Sent<C2M_SetEquipSkillReplace>());
			Assert.Equal(Dagger, on.ItmeId);
			Assert.True(on.Select);

			// The server's list of items with the replacement on now holds the dagger, which turns
			// the button to intensify04 and makes the next click ask to turn it off.
			scene.Receive(new M2C_UpdateEquipSkillReplace { Data = new DB_EQUIP_SKILL_REPLACE_DATA { ItemIds = new[] { Dagger } } });
			scene.Frames(2);
			Assert.Equal("intensify04", Weapon().m_ReplaceButtonBackground.spriteName);
			ItemWndScene.Click(Weapon().m_ReplaceButton);
			Assert.False(scene.Sent<C2M_SetEquipSkillReplace>()[1].Select);
		}
	}
}
