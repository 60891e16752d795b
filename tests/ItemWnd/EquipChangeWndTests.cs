using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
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
			Load(new[] { Item(1, ItemType.Sword), Item(2, ItemType.Dagger), Item(3, ItemType.Bow), Item(4, ItemType.Armor) },
				(4180, "Filter"), (3803, "Dagger"), (3804, "Sword"), (3700 + (uint)_ATTRIB_.Index.ATTACK, "Attack"));
			Give(Equip(1, 1), Equip(2, 2), Equip(3, 3), Equip(4, 4), Equip(5, 1));
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 5;
			PlayerParams.Instance.EquipManager.SetEqpset(worn);

			EquipChangeWnd.g_ChangeType = EquipSlot.WEAPON;
			var wnd = EquipChangeWnd.Create(false);
			wnd.SetData();
			scene.Frames(60);
			Assert.Equal(5, wnd.m_NowEquipObj.m_DBItem.UniqID);
			// no bow (the job cannot wear it), no armor; the worn sword stays, selected
			Assert.Equal(new long[] { 1, 2, 5 }, wnd.m_ItemListEqpCh.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID).OrderBy(id => id));

			ItemWndScene.Click(wnd.m_ItemListEqpCh, "Filter");
			scene.Frames(5);
			ItemWndScene.Click(ItemWndFilter.g_Instance.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == "Dagger"));
			scene.Frames(30);
			Assert.Equal(new long[] { 2 }, wnd.m_ItemListEqpCh.m_Grid.GetComponentsInChildren<DataItemPanel>().Select(d => d.m_DBItem.UniqID));

			ItemWndScene.Tap(wnd.m_ItemListEqpCh, 2);
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_UseItem>()).item);
		}
	}
}
