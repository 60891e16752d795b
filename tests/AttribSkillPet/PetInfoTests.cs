/*
 * Builds a stage with one pet, its attrib rows, an exp table and two foods, fills the player's bag
 * and pet attributes, then opens the pet window the way the game does. It then drives the window
 * with frames, presses and clicks. Each test checks the window's labels and the C2M_UseItem
 * packets the stage records: the first test uses a living pet, the second a dead one counting down
 * to its revive.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Tests.Stage;
using Xunit;

namespace Tests.AttribSkillPet
{
	/// <summary>
	/// The pet window of the stage: EXP to the next level, element values of the pet's level, the food it eats, and the
	/// countdown of a dead pet until it is summoned again.
	/// </summary>
	[Collection("GameSettings")]
	public class PetInfoTests
	{
		/// <summary>
		/// Unique id of the pet's card; the window sends it in C2M_UseItem whenever it uses the
		/// card.
		/// </summary>
		const long PetUid = 100;

		static StageScene Scene()
		{
			// Item row of the given type; feed goes into param1, the fill value the food choice
			// compares (50 for item 30, 10 for item 31).
			string Item(uint id, ItemType type, int feed = 0) =>
				$"<item id=\"{id}\" name=\"i{id}\" type=\"{(byte)type}\" atlas=\"Atlas/ui_main/ui_main\" sprite=\"s{id}\" param1=\"{feed}\"/>";
			var scene = new StageScene(
				("pet", "<pet><pet id=\"5\" name=\"Pup\" model=\"Data/pet/pet0001/pet0001\" exp=\"0\" attrib=\"50;52\"/></pet>"),
				("attrib", "<attrib><attrib id=\"50\" element_damage5=\"1\"/><attrib id=\"51\" element_damage5=\"7\" element_resist4=\"2\"/><attrib id=\"52\" element_damage5=\"9\"/></attrib>"),
				("exp", SettingXml.Exp(0, 100, 300, 600)),
				("item", "<item>" + Item(20, ItemType.Pet) + Item(30, ItemType.PetFood, 50) + Item(31, ItemType.PetFood, 10) + "</item>"));
			scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 0, 0) } });
			return scene;
		}

		static M2C_PetAttrib Pet(int hp, DateTime revive)
		{
			var petItem = new DB_ITEM_DATA { UniqID = PetUid, ItemID = 20, nCount = 1,
				pCustom = new DB_PET_ITEM_DATA { level = 2, revive = revive }.ToString() };
			// The bag holds the pet card and two stacks of food, 101 of item 30 and 102 of item
			// 31; the feed click is expected to pick 102.
			PlayerParams.Instance.Items.LoadItem(new[]
			{
				petItem,
				new DB_ITEM_DATA { UniqID = 101, ItemID = 30, nCount = 2 },
				new DB_ITEM_DATA { UniqID = 102, ItemID = 31, nCount = 5 },
			});
			var attrib = new M2C_PetAttrib { id = 900, pet = 5, dbitem = petItem, level = 2, exp = 150, hp = hp, max_hp = 100, repletion = 40,
				ai = (byte)DB_PET_ITEM_DATA.AI.ASSIST, revive = revive };
			PlayerParams.Instance.m_PetAttrib = attrib;
			return attrib;
		}

		static PetInfo Open(StageScene scene, M2C_PetAttrib attrib)
		{
			// as MainTask does on M2C_PetAttrib
			PetInfo.Create();
			PetInfo.g_Instance.SetData(attrib);
			scene.Frames(3);
			return PetInfo.g_Instance;
		}

		[Fact]
		public void ShowsTheExpLeftToTheNextLevelAndFeedsTheLeastFillingFood()
		{
			using var scene = Scene();
			var wnd = Open(scene, Pet(50, PlayerParams.ServerTime.AddHours(-1)));

			// With exp rows 0, 100, 300 and 600, level 2 runs from 100 to 300, so exp 150 leaves
			// 300 − 150 = 150 and is (150 − 100) / 200 = 25% of the way through the level.
			Assert.Equal("150(25%)", wnd.m_Exp.text);
			Assert.Equal(42f, wnd.m_EXPRateBar.transform.localScale.x);
			wnd.SetExp(300);
			Assert.Equal("0(100%)", wnd.m_Exp.text);
			// 99 lies below the level's start of 100, and the window is expected to show it as the
			// start itself: 200 left and 0%.
			wnd.SetExp(99);
			Assert.Equal("200(0%)", wnd.m_Exp.text);
			Assert.Equal("40/100", wnd.m_Repletion.text);
			// level 2 of the attrib rows 50..52
			Assert.Equal("7", wnd.m_AttackLigh.text);
			Assert.Equal("2", wnd.m_DefendWind.text);
			// The ASSIST AI set in Pet() shows its button disabled and in its pressed sprite.
			Assert.False(wnd.m_AIAssist.enabled);
			Assert.Equal(wnd.m_AIAssist.pressedSprite, wnd.m_AIAssist.target.spriteName);

			// a long press on the pet button uses the pet's card, and opens no menu
			UICamera.Notify(wnd.m_OpenPageButton, "OnPress", true);
			// Thirty frames of holding make the press long, so the release and click that follow
			// use the card instead of opening the menu.
			scene.Frames(30);
			UICamera.Notify(wnd.m_OpenPageButton, "OnPress", false);
			Click(wnd.m_OpenPageButton);
			Assert.Equal(PetUid, Assert.Single(scene.Sent<C2M_UseItem>()).item);
			Assert.False(wnd.m_Menu.activeSelf);

			// A plain click opens the menu; feeding from it picks item 31, whose fill of 10 is
			// below item 30's 50, so its stack 102 is used.
			Click(wnd.m_OpenPageButton);
			Assert.True(wnd.m_Menu.activeSelf);
			Click(wnd.m_FeedIcon.transform.parent.gameObject);
			Assert.Equal(102, scene.Sent<C2M_UseItem>().Last().item);
			scene.NoExceptions();
		}

		[Fact]
		public void ADeadPetCountsDownToItsReviveAndIsSummonedAgain()
		{
			using var scene = Scene();
			var revive = PlayerParams.ServerTime.AddSeconds(90);
			// hp 0 makes the pet dead, with its revive 90 s ahead.
			var wnd = Open(scene, Pet(0, revive));

			// 90 s left is shown in whole minutes as "1m", and the pet button's collider stays off
			// while the pet is dead.
			Assert.Equal("1m", wnd.m_PageBtnLabel.text);
			Assert.InRange(wnd.m_CountdownSprite.fillAmount, 0.024f, 0.025f);
			Assert.False(wnd.m_OpenPageButton.GetComponent<UnityEngine.Collider>().enabled);

			// the server's clock runs in real time: it is held 30.5 s before the revive until the countdown's next tick
			for (int i = 0; i < 600 && wnd.m_PageBtnLabel.text == "1m"; i++)
			{
				PlayerParams.ServerTime = revive.AddSeconds(-30.5);
				scene.Frames();
			}
			Assert.Equal("30s", wnd.m_PageBtnLabel.text);
			Assert.Empty(scene.Sent<C2M_UseItem>());

			// Once the revive time has passed, the window uses the pet's card once and then closes
			// itself; Unity's == reports the destroyed instance as null.
			PlayerParams.ServerTime = revive.AddSeconds(1);
			scene.Frames(90);
			scene.NoExceptions();
			Assert.Equal(PetUid, Assert.Single(scene.Sent<C2M_UseItem>()).item);
			Assert.True(PetInfo.g_Instance == null);
		}

		static void Click(UnityEngine.GameObject go)
		{
			UICamera.Notify(go, "OnClick", null);
		}
	}
}
