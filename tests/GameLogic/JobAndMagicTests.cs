/*
 * Checks which magic groups JobManagerBase unlocks from job_buff rows, given the current job, its
 * level and the equipped weapon, and checks upgrade levels and cooldowns in MagicManagerBase.
 * Magics is an empty subclass so that the base can be built.
 */
using System;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class JobAndMagicTests
	{
		class Magics : MagicManagerBase
		{
		}

		/// <summary>
		/// Writes one enabled row whose rule unlocks the magic group given as param1_1, limited to
		/// a job, a minimum job level and a weapon type.
		/// </summary>
		static string JobBuff(uint job, byte level, ItemType weapon, bool share, int group)
		{
			return string.Format("<job_buff cond_job=\"{0}\" cond_job_lv=\"{1}\" cond_weapon=\"{2}\" share=\"{3}\" enable=\"1\" rule1=\"{4}\" param1_1=\"{5}\"/>",
				job, level, (byte)weapon, share ? 1 : 0, (byte)BuffRuleArguments.Rule.UnlockMagicGroup, group);
		}

		[Fact]
		public void JobBuffsApplyForTheCurrentOrSharedJobAtItsLevelWithTheirWeapon()
		{
			SettingXml.Load(
				("item", "<item><item id=\"1\" type=\"" + (byte)ItemType.Sword + "\"/></item>"),
				("job_buff", "<job_buff>" +
					JobBuff(1, 1, ItemType.None, false, 500) +
					JobBuff(1, 5, ItemType.None, false, 501) +  // job level too low
					JobBuff(1, 1, ItemType.Bow, false, 502) +   // other weapon
					JobBuff(1, 1, ItemType.Sword, false, 503) +
					JobBuff(2, 1, ItemType.None, false, 504) +  // not the current job
					JobBuff(2, 1, ItemType.None, true, 505) +   // shared by every job
					"</job_buff>"));
			var player = new TestPlayer();
			player.Equips.SetEquip(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON, player.Bag.Add(7, 1));
			var jobs = player.JobList;
			// Jobs 1 and 2 are both level 3, job 1 is current, and the equipped item 1 is a Sword.
			jobs.LoadData(true, new DB_JOB_DATA { uType = 1, cLevel = 3 }, new DB_JOB_DATA { uType = 2, cLevel = 3 });
			jobs.CurrentType = 1;

			// Trace: 500 applies, 501 needs level 5, 502 needs a Bow, 503 matches the Sword, 504
			// belongs to job 2, which is not current, and 505 is shared, which gives 500, 503 and
			// 505.
			Assert.Equal(new uint[] { 500, 503, 505 }, jobs.UnlockedMagicGroupIDs.OrderBy(g => g));
			Assert.Equal(3, jobs.CurrentJobLevel);
		}

		[Fact]
		public void MagicLevelIsUpgradesPlusOneAndOnlyLiveCooldownsCount()
		{
			var magics = new Magics();
			magics.LoadMagicUpgrades(new[] { new DB_MAGIC_UPGRADE_DATA { GroupID = 9, UpgradeTimes = 2 } });
			magics.LoadMagicCooldown(new[]
			{
				new DB_COOLDOWN_DATA { id = 1, expire = DateTime.Now.AddMinutes(1) },
				new DB_COOLDOWN_DATA { id = 2, expire = DateTime.Now.AddMinutes(-1) },
			});

			// Two upgrades give level 3. A group with no upgrade record is level 1.
			Assert.Equal(3, magics.GetMagicCurrentLevel(9));
			Assert.Equal(1, magics.GetMagicCurrentLevel(10));
			// The cooldown that expired a minute ago does not count and is left out of
			// AllCooldownData.
			Assert.True(magics.AtCooldown(1));
			Assert.False(magics.AtCooldown(2));
			Assert.Equal(new uint[] { 1 }, magics.AllCooldownData.Select(c => c.id));
		}
	}
}
