/*
 * Loads three monsters, gives kill records to the first two only and opens the mob album. It then
 * reads the name of the unknown monster and the kills, analysis and detail of the known ones.
 * Records are keyed by monster group.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The mob album: a known monster shows its kills and how far it is analysed, kills over the monster's
	/// kill count, floored and capped at 100%; its detail tab shows its comment.
	/// </summary>
	[Collection("GameSettings")]
	public class MobAlbumWndTests
	{
		[Fact]
		public void TheAnalysisIsTheFlooredShareOfTheKillCountUpToAHundredPercent()
		{
			SettingXml.Load(("string", "<string><string id=\"4609\" text=\"No.{0}\"/><string id=\"4607\" text=\"???\"/></string>"),
				("monster", "<monster>" +
				"<monster id=\"10\" group=\"1\" name=\"Slime\" killmax=\"40\" comment=\"soft\"/>" +
				"<monster id=\"20\" group=\"2\" name=\"Bat\" killmax=\"0\"/>" +
				"<monster id=\"30\" group=\"3\" name=\"Wolf\" killmax=\"10\"/>" +
				"</monster>"));
			using (var scene = new WindowScene())
			{
				var records = PlayerParams.Instance.m_MobRecord;
				records[1] = new DB_MOB_RECORD { uGroup = 1, KillCount = 13 };
				records[2] = new DB_MOB_RECORD { uGroup = 2, KillCount = 3 };
				MobAlbumWnd.Create();
				scene.Frames(30);
				MobAlbumWnd wnd = MobAlbumWnd.g_Instance;
				MobDataOneRow Row(uint group) =>
					wnd.m_MobList.GetComponentsInChildren<MobDataOneRow>(true).First(r => r.m_MobId.text.EndsWith(group.ToString("000")));

				Assert.Equal("???", Row(3).m_MobName.text);
				WindowScene.Click(Row(1).m_Collider);
				scene.Frames();
				// 13 kills over a kill count of 40 is 32.5%, floored to 32%.
				Assert.Equal(("Slime", "13", "32%"), (wnd.m_MobName.text, wnd.m_MobKillCount.text, wnd.m_MobAnalyze.text));
				WindowScene.Click(Row(2).m_Collider);
				scene.Frames();
				// Bat has a kill count of 0, so its 3 kills show the 100% cap.
				Assert.Equal("100%", wnd.m_MobAnalyze.text);
				WindowScene.Click(Row(1).m_Collider);
				WindowScene.Click(wnd, "BtnDetail");
				Assert.True(wnd.m_PanelDetail.activeSelf);
				Assert.Equal("soft", wnd.m_MobDetail.text);
			}
		}
	}
}
