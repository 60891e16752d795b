/*
 * Tests of the attribute window and of the equipment-skill list. Each test builds the stage
 * through Scene(), sets player data or server messages, then opens a window. It runs frames,
 * clicks through UICamera.Notify, and checks labels, transforms and the messages that scene.Sent
 * captured. Player state set before Create is what the window reads when it opens. Frames run
 * after each Create or click before anything is read, and every test ends by asserting that the
 * scene raised no exception.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.AttribSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Tasks;
using Tests.Settings;
using Tests.Stage;
using Xunit;

namespace Tests.AttribSkillPet
{
	/// <summary>
	/// The attribute window's element diagrams: each element's value against the strongest one, a tenth at least.
	/// </summary>
	[Collection("GameSettings")]
	public class AttribWndTests
	{
		/// <summary>A level 2 knight on the stage</summary>
		static StageScene Scene()
		{
			// Jobs 1 and 3 named Knight and Mage: the change-job test finds its row by type 3 and
			// expects the name Mage after the reply.
			var scene = new StageScene(
				("job", "<job><job id=\"1\" name=\"Knight\" exp=\"0\"/><job id=\"3\" name=\"Mage\" exp=\"0\"/></job>"),
				("exp", SettingXml.Exp(0, 100, 300)));
			// The one player on the stage is Self at (0, 0), the id and position the change-job
			// reply below repeats.
			scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 0, 0) } });
			// Both Knight (level 2) and Mage (level 1) are learned, so the job picker has a second
			// job to pick.
			PlayerParams.Instance.Jobs.LoadData(true, new DB_JOB_DATA { uType = 1, cLevel = 2 }, new DB_JOB_DATA { uType = 3, cLevel = 1 });
			// Knight is current, so the picker shows Knight apart until the change-job reply makes
			// Mage current.
			PlayerParams.Instance.Jobs.CurrentType = 1;
			// the tab the window opens on, as the title resets it
			AttribWnd.g_BottomPanelType = AttribWnd.BottomPanelType.Personal;
			return scene;
		}

		[Fact]
		public void ElementHexesScaleEachElementToTheStrongestWithATenthAtLeast()
		{
			using var scene = Scene();
			var player = PlayerParams.Instance;
			// damage of Light 40, Fire 20, Air 2, Dark 0, Water 10, Earth 30; no resist
			var damage = new[] { (Element.Light, 40), (Element.Fire, 20), (Element.Air, 2), (Element.Water, 10), (Element.Earth, 30) };
			var state = new M2C_UpdateState();
			// Each element's damage goes to the index ELEMENT_DAMAGE_BEGIN plus that element's
			// enum value; Dark has no entry, so it stays 0.
			state.AttribData.Indexs = damage.Select(d => (int)_ATTRIB_.Index.ELEMENT_DAMAGE_BEGIN + (int)d.Item1).ToArray();
			// Values line up with Indexs by position, both taken from the same array in the same
			// order.
			state.AttribData.Values = damage.Select(d => d.Item2).ToArray();
			// The state is handled before the window exists, so the diagrams are drawn from it
			// when the window opens.
			player.HandleM2C_UpdateState(state);

			var wnd = AttribWnd.Create();
			scene.Frames(2);

			var hex = wnd.m_hexDiagram;
			// The labels run Light, Fire, Air, Dark, Water, Earth, whatever order the update
			// listed them in.
			Assert.Equal(new[] { "40", "20", "2", "0", "10", "30" }, new[] { hex.m_NumV1, hex.m_NumV2, hex.m_NumV3, hex.m_NumV4, hex.m_NumV5, hex.m_NumV6 }.Select(l => l.text));
			// The Fire label beside the diagram repeats Fire's damage of 20.
			Assert.Equal("20", wnd.m_FireAttack.text);
			// radius 64: Light reaches 64, Fire 32; the shorter side makes the base (half of it) and the height
			Assert.Equal(48f, hex.m_tri1.m_tri1.transform.localScale.x, 3);
			Assert.Equal(16f, hex.m_tri1.m_tri2.transform.localScale.x, 3);
			// With Fire at 20 of 40, its corner stands at 32, and the height is 32 times the sine
			// of 60 degrees.
			Assert.Equal(32f * UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI / 3f), hex.m_tri1.m_tri1.transform.localScale.y, 3);
			// Air (a twentieth) and Dark (none) both stand at a tenth: 6.4
			Assert.Equal(3.2f, hex.m_tri3.m_tri1.transform.localScale.x, 3);
			// no resist at all: every corner at a tenth of 64
			Assert.Equal(3.2f, wnd.m_hexDiagram2.m_tri5.m_tri2.transform.localScale.x, 3);
			scene.NoExceptions();
		}

		[Fact]
		public void SupportTabUnlocksTheListsSlotsAndLocksTheRestUpToThirty()
		{
			using var scene = Scene();
			// The shield support list is given seven slots before the window opens.
			PlayerParams.Instance.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.SUPP_SHIELD).EqpSuppCountSet(7);
			var wnd = AttribWnd.Create();
			scene.Frames(2);

			// The tab buttons are indexed by the BottomPanelType value, so Support's button is
			// found by its enum value.
			UICamera.Notify(wnd.m_AnchorBottomTabs.GetComponentInChildren<AttribBottomTabs>().m_Buttons[(int)AttribWnd.BottomPanelType.Support], "OnClick", null);
			scene.Frames(3);
			var supp = wnd.GetComponentInChildren<AttribBottomSupp>();
			var grid = supp.GetComponentInChildren<PanelEqpSupp>().m_Grid;
			// no weapon list yet: five slots
			Assert.Equal(5, grid.GetComponentsInChildren<NodeEqpSlot>(true).Length);
			// The grid keeps 30 children however many are slots; the rest are the locked places.
			Assert.Equal(30, grid.transform.childCount);

			// Choosing the shield list brings its count of seven into the grid, still inside the
			// same 30 children.
			UICamera.Notify(supp.m_BtnEqpSuppSh, "OnClick", null);
			scene.Frames(2);
			Assert.Equal(7, grid.GetComponentsInChildren<NodeEqpSlot>(true).Length);
			Assert.Equal(30, grid.transform.childCount);
			scene.NoExceptions();
		}

		[Fact]
		public void ChangingJobSendsThePickAndTheReplyTakesWornItemsOutOfTheSupportLists()
		{
			using var scene = Scene();
			var equips = PlayerParams.Instance.EquipManager;
			// The weapon list holds items 11 and 12, and the shield list holds item 21, which
			// nothing wears.
			equips.GetOrCreateEqpset(DB_EQPSET_DATA.SUPP_WEAPON).CurrentSetItems = new long[] { 11, 12 };
			equips.GetOrCreateEqpset(DB_EQPSET_DATA.SUPP_SHIELD).CurrentSetItems = new long[] { 21 };
			var wnd = AttribWnd.Create();
			scene.Frames(2);

			UICamera.Notify(wnd.transform.Find("ChangeJob").gameObject, "OnClick", null);
			scene.Frames(3);
			// The Mage row is found by its job type, 3, not by its place in the grid.
			var mage = wnd.JobPicker.m_JobGrid.GetComponentsInChildren<NodeJobPanelOneRow>(true).Single(r => r.m_JobDataDB.uType == 3);
			UICamera.Notify(mage.gameObject, "OnClick", null);
			// Clicking the row sends exactly one change-job request, carrying the picked type.
			Assert.Equal(3, Assert.Single(scene.Sent<C2M_ChangeJob>()).job);

			// the server's answer: the mage wears item 12, which the weapon list held
			equips.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET)[EquipSlot.WEAPON] = 12;
			// The reply's outlook carries job 3, which the picker's current row must then show as
			// Mage.
			var reply = new M2C_ChangeJob { stop = new M2C_Stop(), outlook = new M2C_Outlook { job = 3 } };
			// The stop names Self at (0, 0), the player Scene() put on the stage.
			reply.stop.id = StageScene.Self;
			reply.stop.pos = new Vector(0, 0);
			new MainTask(50).HandleM2C_ChangeJob(reply);
			scene.Frames(5);

			Assert.Equal("Mage", wnd.JobPicker.m_CurrentJobRow.m_JobName.text);
			// Only the weapon list changes, since item 21 is not worn, so a single save goes out.
			var save = Assert.Single(scene.Sent<C2M_EqpsetSave>());
			Assert.Equal(DB_EQPSET_DATA.SUPP_WEAPON, save.eqpset.cId);
			// Item 12, now worn, is dropped from the weapon list; 11 stays.
			Assert.Equal(new long[] { 11 }, save.eqpset.CurrentSetItems);
			scene.NoExceptions();
		}

		[Fact]
		public void VisualTabShowsEachLookFlagAndEveryToggleSendsAllFour()
		{
			using var scene = Scene();
			// Only the head flag is set, so the Head button reads OFF and the three others read
			// ON.
			PlayerParams.Instance.CharacterFlag = TELRELIN.Game.CharacterFlag.NudeHead;
			var wnd = AttribWnd.Create();
			scene.Frames(2);

			UICamera.Notify(wnd.m_AnchorBottomTabs.GetComponentInChildren<AttribBottomTabs>().m_Buttons[(int)AttribWnd.BottomPanelType.Visual], "OnClick", null);
			scene.Frames(2);
			var visual = wnd.GetComponentInChildren<AttribBottomVisual>();
			string Label(UnityEngine.GameObject button) => button.GetComponentInChildren<UILabel>().text;
			Assert.Equal(new[] { "ON", "OFF", "ON", "ON" }, new[] { visual.m_NudeFaceBtn, visual.m_NudeHeadBtn, visual.m_NudeSuitBtn, visual.m_NudeBackBtn }.Select(Label));

			UICamera.Notify(visual.m_NudeFaceBtn, "OnClick", null);
			Assert.Equal("OFF", Label(visual.m_NudeFaceBtn));
			var sent = Assert.Single(scene.Sent<C2M_SetNudeOutlook>());
			// After the click, face and head are both OFF, and the message sends them as true,
			// with suit and back as false: a label of OFF stands for a set flag.
			Assert.Equal(new[] { true, true, false, false }, new[] { sent.NudeFaceFlag, sent.NudeHeadFlag, sent.NudeSuitFlag, sent.NudeBackFlag });
			scene.NoExceptions();
		}

		[Fact]
		public void CaptureTakesTheCoverSendsItAndGivesTheButtonBack()
		{
			using var scene = Scene();
			var wnd = AttribWnd.Create();
			scene.Frames(2);

			UICamera.Notify(wnd.m_Capture, "OnClick", null);
			// The capture button is hidden while the cover capture is open.
			Assert.False(wnd.m_Capture.activeSelf);
			UICamera.Notify(wnd.GetComponentInChildren<CharacterCoverCapture>().Ok, "OnClick", null);
			// Sixty frames pass before the send and teardown are checked.
			scene.Frames(60);

			// Exactly one cover update goes out, and it carries the own player's id.
			Assert.Equal(StageScene.Self, Assert.Single(scene.Sent<C2M_UpdateCharacterCover>()).CoverData.PlayerID);
			Assert.Null(wnd.GetComponentInChildren<CharacterCoverCapture>());
			Assert.True(wnd.m_Capture.activeSelf);
			scene.NoExceptions();
		}

		[Fact]
		public void EquipmentSkillsListTheWornItemsWhoseBuffExists()
		{
			// Two item ids used only in this test, each with one skill: the dagger's 301 and the
			// shield's 302.
			const uint Dagger = 901, Shield = 902;
			using var scene = Scene();
			SettingXml.Load(
				("item", $"<item><item id=\"{Dagger}\" name=\"Dagger\" atlas=\"Atlas/ui_main/ui_main\" type=\"{(byte)TELRELIN.Game.ItemSystem.ItemType.Dagger}\" skill1=\"301\"/>"
					+ $"<item id=\"{Shield}\" name=\"Shield\" atlas=\"Atlas/ui_main/ui_main\" type=\"{(byte)TELRELIN.Game.ItemSystem.ItemType.Shield}\" skill1=\"302\"/></item>"),
				("buff", "<buff><buff id=\"301\" name=\"Quick Stab\" comment=\"Stabs twice.\"/></buff>"));
			// the item icons scale by the frame rate the start's GameMainObject counts
			UnityEngine.GameObject.Find("GameMainObject").AddComponent<FpsCounter>();
			var player = PlayerParams.Instance;
			// Unique ids 11 and 12 are the values the worn set's slots point to below.
			player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 11, ItemID = Dagger, nCount = 1 }, new DB_ITEM_DATA { UniqID = 12, ItemID = Shield, nCount = 1 } });
			var worn = player.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 11;
			worn[EquipSlot.SHIELD] = 12;

			EquipSkill.Create();
			scene.Frames(2);

			// the shield's buff 302 has no setting row: it gets no comment
			var comment = Assert.Single(EquipSkill.g_Instance.m_Table.GetComponentsInChildren<EquipSkillComment>(true));
			var labels = comment.GetComponentsInChildren<UILabel>(true);
			Assert.Equal("Quick Stab", labels.Single(l => l.name == "SkillName").text);
			// Only the end of the label is fixed: the buff's comment after a colon and a line
			// break.
			Assert.EndsWith(": \nStabs twice.", labels.Single(l => l.name == "SkilComment").text);
			scene.NoExceptions();
		}

		[Fact]
		public void AnEquipmentSkillWithNoBuffBetweenTwoListsTheOtherTwo()
		{
			const uint Dagger = 901;
			using var scene = Scene();
			SettingXml.Load(
				("item", $"<item><item id=\"{Dagger}\" name=\"Dagger\" atlas=\"Atlas/ui_main/ui_main\" type=\"{(byte)TELRELIN.Game.ItemSystem.ItemType.Dagger}\" skill1=\"301\" skill2=\"302\" skill3=\"303\"/></item>"),
				("buff", "<buff><buff id=\"301\" name=\"Quick Stab\"/><buff id=\"303\" name=\"Parry\"/></buff>"));
			UnityEngine.GameObject.Find("GameMainObject").AddComponent<FpsCounter>();
			var player = PlayerParams.Instance;
			player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 11, ItemID = Dagger, nCount = 1 } });
			player.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET)[EquipSlot.WEAPON] = 11;

			EquipSkill.Create();
			scene.Frames(2);

			var comment = Assert.Single(EquipSkill.g_Instance.m_Table.GetComponentsInChildren<EquipSkillComment>(true));
			// The numbers follow the skill's slot, 1 and 3, so the missing 302 leaves a gap rather
			// than renumbering Parry as 2.
			Assert.Equal(new[] { "1. Quick Stab", "3. Parry" }, comment.GetComponentsInChildren<UILabel>(true).Where(l => l.name == "SkillName").Select(l => l.text));
			scene.NoExceptions();
		}
	}
}
