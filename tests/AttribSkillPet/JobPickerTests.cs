/*
 * Tests of JobPicker in its two modes. LoadChangeJob and LoadSelectAddExp each hand the built
 * picker to a callback. Jobs() sets four jobs with level limits, their EXP table and the learned
 * data, with Knight current. Rows are read in order of their GameObject names, so assertions do
 * not depend on child order.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using Tests.ItemWnd;
using Tests.Settings;
using Xunit;

namespace Tests.AttribSkillPet
{
	/// <summary>
	/// The job picker of the attribute window (change job) and of the job EXP item (add EXP).
	/// </summary>
	[Collection("GameSettings")]
	public class JobPickerTests
	{
		/// <summary>
		/// The ids match the job settings, which number the names 1 to 4 in this order.
		/// </summary>
		const uint Knight = 1, Archer = 2, Mage = 3, Thief = 4;

		static void Jobs()
		{
			// Archer's level limit is 5 and every other job's is 10; the add-EXP test turns on
			// this.
			SettingXml.Load(
				("job", "<job>" + string.Concat(new[] { "Knight", "Archer", "Mage", "Thief" }.Select((name, i) =>
					$"<job id=\"{i + 1}\" name=\"{name}\" exp=\"0\" level_limit=\"{(name == "Archer" ? 5 : 10)}\"/>")) + "</job>"),
				("exp", SettingXml.Exp(0, 100, 300, 600, 1000, 1500)));
			var jobs = PlayerParams.Instance.Jobs;
			// Archer sits at its limit of 5, and Thief at level 0 counts as not learned.
			jobs.LoadData(true,
				new DB_JOB_DATA { uType = Mage, cLevel = 2, lExp = 150 },
				new DB_JOB_DATA { uType = Knight, cLevel = 4, lExp = 700 },
				new DB_JOB_DATA { uType = Archer, cLevel = 5, lExp = 1000 },
				new DB_JOB_DATA { uType = Thief, cLevel = 0 });
			jobs.CurrentType = Knight;
		}

		static JobPicker Open(ItemWndScene scene, bool addExp)
		{
			// The picker stays null if the callback has not run by the end of the three frames.
			JobPicker picker = null;
			if (addExp)
				JobPicker.LoadSelectAddExp(v => picker = v);
			else
				JobPicker.LoadChangeJob(v => picker = v);
			scene.Frames(3);
			return picker;
		}

		static NodeJobPanelOneRow[] Rows(JobPicker picker)
		{
			// The grid's rows are sorted by name so index 1 is Archer and index 2 is Mage.
			return picker.m_JobGrid.GetComponentsInChildren<NodeJobPanelOneRow>(true).OrderBy(r => r.name).ToArray();
		}

		[Fact]
		public void ChangeJobListsLearnedJobsByTypeWithTheCurrentOneApartAndTakesOnePickAtATime()
		{
			using var scene = new ItemWndScene();
			Jobs();
			var picker = Open(scene, false);
			byte picked = 0;
			int picks = 0;
			picker.OnPick += (v, job) => { picked = job; picks++; };

			var rows = Rows(picker);
			// Thief, at level 0, gets no row.
			Assert.Equal(new[] { Knight, Archer, Mage }, rows.Select(r => r.m_JobDataDB.uType));
			// Knight's row stays inactive because the current job is shown apart in
			// m_CurrentJobRow.
			Assert.Equal(new[] { false, true, true }, rows.Select(r => r.gameObject.activeSelf));
			Assert.Equal("Knight", picker.m_CurrentJobRow.m_JobName.text);
			// Mage's 150 EXP lies between the table's 100 and 300, giving 50 of 200 and a fill of
			// 0.25.
			Assert.Equal("50/200", rows[2].m_JobEXP.text);
			Assert.Equal(0.25f, rows[2].m_JobSpriteEXP.fillAmount);

			// the current job's row sends nothing, so it leaves the next pick free
			ItemWndScene.Click(picker.m_CurrentJobRow);
			ItemWndScene.Click(rows[2]);
			// The Archer click comes after the Mage pick and is not passed on, so one pick, Mage,
			// is counted.
			ItemWndScene.Click(rows[1]);
			Assert.Equal(1, picks);
			Assert.Equal((byte)Mage, picked);
		}

		[Fact]
		public void AddExpListsOnlyJobsBelowTheirLevelLimit()
		{
			using var scene = new ItemWndScene();
			Jobs();
			var picker = Open(scene, true);

			// Knight (4 of 10) and Mage (2 of 10) stay; Archer at its limit of 5 and the unlearned
			// Thief are left out.
			Assert.Equal(new[] { Knight, Mage }, Rows(picker).Select(r => r.m_JobDataDB.uType));
		}
	}
}
