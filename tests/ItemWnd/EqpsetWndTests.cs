/*
 * Tests the saved equipment sets. It checks EqpsetSaveLoadPop's text and buttons for an empty set
 * and a filled one, and the C2M_EqpsetSave that saving sends. It also checks EqpsetOneRow's
 * caption, job and icons, and the EqpsetSaveLoad preview, which sends C2M_EqpsetLoad. Setup wears
 * item 1 as the weapon of the ACTUAL_EQPSET.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>The saved equipment sets: a set's row, saving the worn set into it, and the preview that loads it.</summary>
	[Collection("GameSettings")]
	public class EqpsetWndTests
	{
		/// <summary>
		/// These are the string rows the windows format; each {0} receives the set index plus one.
		/// </summary>
		static readonly (uint, string)[] Strings = { (0x0DF3, "Set {0}"), (0x0DF7, "Load set {0}?"), (0x0DF8, "Save to set {0}?"), (0x0DF9, "Load") };

		static void Setup()
		{
			Load(new[] { Item(1, ItemType.Sword), Item(2, ItemType.Suit) }, Strings);
			Give(Equip(1, 1), Equip(2, 2));
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 1;
			PlayerParams.Instance.EquipManager.SetEqpset(worn);
		}

		[Fact]
		public void AnEmptySetOnlySavesTheWornSetUnderItsOwnId()
		{
			using var scene = new ItemWndScene();
			Setup();
			var pop = EqpsetSaveLoadPop.Create(3);
			// Index 3 is shown as set 4. With nothing saved there, the text only offers saving and
			// the load button stays hidden.
			Assert.Equal("Save to set 4?", pop.m_TextSaveLoad.text);
			Assert.False(pop.LoadBtn.activeSelf);

			ItemWndScene.Click(pop.SaveBtn);
			var set = Assert.Single(scene.Sent<C2M_EqpsetSave>()).eqpset;
			Assert.Equal(3, set.cId);
			// Job 1 comes from ItemRows.Load, which makes job 1 the current job.
			Assert.Equal(1u, set.uJob);
			Assert.Equal(1, set[EquipSlot.WEAPON]);
			// Saving writes into set 3 and leaves the worn set under its own id.
			Assert.NotNull(PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET));
			Assert.Equal(DB_EQPSET_DATA.ACTUAL_EQPSET, PlayerParams.Instance.EquipManager.GetEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET).cId);
		}

		[Fact]
		public void ASavedSetShowsInItsRowAndItsPreviewLoadsIt()
		{
			using var scene = new ItemWndScene();
			Setup();
			var saved = DB_EQPSET_DATA.NewEqpset(0);
			saved.uJob = 1;
			saved[EquipSlot.WEAPON] = 1;
			saved[EquipSlot.SUIT] = 2;
			PlayerParams.Instance.EquipManager.SetEqpset(saved);

			var row = EqpsetOneRow.Create(new GameObject("Grid"));
			row.SetEquipSetIndex(0);
			Assert.Equal("Set 1", row.m_TextCaption.text);
			Assert.Equal("Knight Lv.1", row.m_TextJob.text);
			// The icon names are the "s" plus item id sprites that ItemRows.Item writes.
			Assert.Equal("s1", row.m_WeaponIcon[0].spriteName);
			Assert.Equal("s2", row.m_SuitIcon[0].spriteName);

			var pop = EqpsetSaveLoadPop.Create(0);
			// A filled set joins the load question and the save question with a newline.
			Assert.Equal("Load set 1?\nSave to set 1?", pop.m_TextSaveLoad.text);
			ItemWndScene.Click(pop.LoadBtn);
			scene.Frames(5);
			var preview = EqpsetSaveLoad.g_Instance;
			Assert.Equal("Set 1", preview.m_TextTitle.text);
			Assert.Equal("Knight", preview.m_JobName.text);
			Assert.Equal(1, preview.WeaponSlot.GetComponentInChildren<NodeItem>().m_ItemDataDB.UniqID);

			ItemWndScene.Click(preview.m_BtnLoad);
			Assert.Equal(0, Assert.Single(scene.Sent<C2M_EqpsetLoad>()).cId);
		}
	}
}
