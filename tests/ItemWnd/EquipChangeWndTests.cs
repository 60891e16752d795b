/*
 * Tests EquipChangeWnd for the weapon slot: the worn item, the candidates that job 1 of ItemRows
 * may wear, the type filter, and the C2M_UseItem that a tap sends. It then opens the window from
 * the SHIELD slot of AttribWnd inside a StageScene.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Tests.Stage;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>Changing the equipment of a slot: the candidates the job can wear, the slot's filter menu, the request.</summary>
	[Collection("GameSettings")]
	public class EquipChangeWndTests
	{
		[Fact]
		public void WeaponSlotListsWearableWeaponsFiltersByTypeAndEquipsTheTappedOne()
		{
			using var scene = new ItemWndScene();
			// The attack caption's string id is 3700 plus the ATTACK attribute index.
			Load(new[] { Item(1, ItemType.Sword), Item(2, ItemType.Dagger), Item(3, ItemType.Bow), Item(4, ItemType.Armor) },
				(4180, "Filter"), (3803, "Dagger"), (3804, "Sword"), (3700 + (uint)_ATTRIB_.Index.ATTACK, "Attack"));
			// Items 1 and 5 are both swords, and 5 is the one worn below.
			Give(Equip(1, 1), Equip(2, 2), Equip(3, 3), Equip(4, 4), Equip(5, 1));
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 5;
			PlayerParams.Instance.EquipManager.SetEqpset(worn);

			// The slot to change is a static that is set before Create.
			EquipChangeWnd.g_ChangeType = EquipSlot.WEAPON;
			var wnd = EquipChangeWnd.Create(false);
			wnd.SetData();
			// Sixty frames let the candidate list fill its grid.
			scene.Frames(60);
			Assert.Equal(5, wnd.m_NowEquipObj.m_DBItem.UniqID);
			// no bow (the job cannot wear it), no armor; the worn sword stays, selected
			Assert.Equal(new long[] { 1, 2, 5 }, wnd.m_ItemListEqpCh.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID).OrderBy(id => id));

			ItemWndScene.Click(wnd.m_ItemListEqpCh, "Filter");
			scene.Frames(5);
			// Only the dagger, uid 2, passes the Dagger filter.
			ItemWndScene.Click(ItemWndFilter.g_Instance.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == "Dagger"));
			scene.Frames(30);
			Assert.Equal(new long[] { 2 }, wnd.m_ItemListEqpCh.m_Grid.GetComponentsInChildren<DataItemPanel>().Select(d => d.m_DBItem.UniqID));

			ItemWndScene.Tap(wnd.m_ItemListEqpCh, 2);
			// Equipping goes out as a C2M_UseItem that carries the tapped item's uid.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_UseItem>()).item);
		}

		[Fact]
		public void TappingAnEquipmentSlotOfTheAttributeWindowChangesThatSlot()
		{
			// The stage scene loads its own item, job and exp rows instead of ItemRows.Load, so
			// the job data is set by hand below.
			using var scene = new StageScene(("item", "<item>" + Item(1, ItemType.Sword) + Item(2, ItemType.Shield) + "</item>"),
				("job", "<job><job id=\"1\" name=\"Knight\" exp=\"0\"/></job>"), ("exp", SettingXml.Exp(0, 100)));
			scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 0, 0) } });
			PlayerParams.Instance.Jobs.LoadData(true, new DB_JOB_DATA { uType = 1, cLevel = 1 });
			PlayerParams.Instance.Jobs.CurrentType = 1;
			Give(Equip(1, 1), Equip(2, 2));
			// The worn slots are filled on the set object that GetEqpset returns.
			var worn = PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 1;
			worn[EquipSlot.SHIELD] = 2;
			// the frame counter the boot scene's GameMainObject holds (the slots' icons read it)
			new UnityEngine.GameObject("Fps").AddComponent<FpsCounter>();
			var attrib = AttribWnd.Create(false);
			scene.Frames(2);

			// the change window opens at once (its list fills in later frames)
			UICamera.Notify(attrib.EquipmentGrid.transform.Find("SHIELD").gameObject, "OnClick", null);
			Assert.Equal(EquipSlot.SHIELD, EquipChangeWnd.g_ChangeType);
			// The window shows the shield, uid 2, as the slot's current item.
			Assert.Equal(2, EquipChangeWnd.g_Instance.m_NowEquipObj.m_DBItem.UniqID);
		}
	}
}
