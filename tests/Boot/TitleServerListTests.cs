/*
 * Writes a connection list to a file in the scene's folder and points the Develop connection url
 * at it, with the version filter on. It then boots the game and waits until the title has shown
 * rows, an ask window or its maintenance panel. The tests check which rows are listed and which is
 * selected, what picking a row does, and what the title shows when no row can be used.
 */
using System.IO;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// The title's account-server list, downloaded from the connection address of setting/url: the rows the client's
	/// version may use, the default row (the last login's, else the first that takes logins), picking a row, and what the
	/// title shows when no row can be used.
	/// </summary>
	[Collection("GameSettings")]
	public class TitleServerListTests
	{
		// The client's version code is its assembly's major version: 0 here. Names are "name@iOS version@Android version".
		static string Row(uint id, string name, int version, _CONNECTION_.State state, bool shutdown = false, string ip = "127.0.0.1") =>
			$"<row id=\"{id}\" name=\"{name}@0@{version}\" ip=\"{ip}\" port=\"7310\" state=\"{(int)state}\" shutdown=\"{(shutdown ? 1 : 0)}\"/>";

		static TitleControll Title(GameScene scene, params string[] rows)
		{
			// The list is a plain file whose path becomes the url_pattern of the Connection row,
			// so the title downloads it from there.
			string file = Path.Combine(scene.Folder, "connection.xml");
			File.WriteAllText(file, "<connection>" + string.Concat(rows) + "</connection>");
			scene.Build();
			SettingXml.Load(("url", $"<url><row id=\"1\" environment=\"{(int)ServerEnvironment.Develop}\" function=\"{(int)_URL_Function.Connection}\" url_pattern=\"{file}\"/></url>"));
			UrlOption.Instance.Connection = ServerEnvironment.Develop;
			FunctionOption.Instance.EnableConnectionVersionFilter = true;
			// Stops on whichever outcome the list leads to: rows or an ask window on the title, or
			// the maintenance panel.
			GameScene.RunUntil(() => TitleControll.g_Instance != null && CommonAskWnd.AskCount + TitleControll.g_Instance.m_ServerGrid.transform.childCount > 0
				|| TitleControll.g_Instance != null && TitleControll.g_Instance.m_MaintainWnd.activeSelf);
			return TitleControll.g_Instance;
		}

		/// <summary>
		/// The title's listed rows, in grid order.
		/// </summary>
		static ServerSet[] Listed(TitleControll title) =>
			Enumerable.Range(0, title.m_ServerGrid.transform.childCount).Select(i => title.m_ServerGrid.transform.GetChild(i).GetComponent<ServerSet>()).ToArray();

		[Theory]
		[InlineData(0u, "First")]
		[InlineData(5u, "Gone")]
		public void TheListHoldsTheRowsOfTheClientsVersionAndTheLastLoginOrFirstOpenRowIsSelected(uint lastLogin, string selected)
		{
			using (var scene = new GameScene())
			{
				// No row has id 0, so with lastLogin 0 the default falls to the first row that
				// takes logins; 5 names the shut-down row, which is still chosen.
				GamePrefs.LastLoginConnectionId = lastLogin;
				var title = Title(scene,
					Row(1, "Old", -1, _CONNECTION_.State.Recommend),
					Row(2, "Closed", 0, _CONNECTION_.State.Maintain),
					Row(3, "First", 0, _CONNECTION_.State.Idle),
					Row(4, "Second", 0, _CONNECTION_.State.Recommend),
					Row(5, "Gone", 0, _CONNECTION_.State.Recommend, shutdown: true),
					Row(6, "Refund", 0, _CONNECTION_.State.Refund),
					Row(254, "Back soon", 0, _CONNECTION_.State.None, ip: ""));
				GameScene.RunUntil(() => title.m_ServerNow.text != string.Empty);

				var rows = Listed(title);
				// Old needs version -1 and Refund is left out, and row 254 with no ip is the
				// maintenance entry, not a listed row; Closed stays listed even though it is under
				// maintenance.
				Assert.Equal(new[] { "Closed", "First", "Second", "Gone" }, rows.Select(r => r.m_ServerName.text));
				Assert.Equal(selected, title.m_ServerNow.text);
				Assert.Equal(selected, TitleControll.SelectedConnection.pName);

				// the server button opens the list; a row under maintenance can't be picked, another row can
				UICamera.Notify(title.m_SelectServer, "OnClick", null);
				Assert.True(title.m_Menu.activeSelf);
				// rows[0] is Closed: picking it asks with string 252 and keeps the selection.
				UICamera.Notify(rows[0].gameObject, "OnClick", null);
				EngineLoop.Step();
				Assert.Equal(1, CommonAskWnd.AskCount);
				Assert.Equal(_STRING_.GetString(252), MainPanel.Instance.Popup.GetComponentInChildren<CommonAskWnd>().m_ContentLabel.text);
				Assert.Equal(selected, title.m_ServerNow.text);

				// rows[2] is Second, connection 4; picking it selects that row and closes the
				// menu.
				UICamera.Notify(rows[2].gameObject, "OnClick", null);
				EngineLoop.Step();
				Assert.Equal("Second", title.m_ServerNow.text);
				Assert.Equal(4u, TitleControll.SelectedConnection.id);
				Assert.False(title.m_Menu.activeSelf);
			}
		}

		[Fact]
		public void WhenOnlyNewerServersAreUpTheTitleAsksForTheUpdate()
		{
			using (var scene = new GameScene())
			{
				// Both rows need versions newer than the client's 0, so none is listed.
				var title = Title(scene,
					Row(1, "Next", 1, _CONNECTION_.State.Recommend),
					Row(2, "AfterNext", 2, _CONNECTION_.State.Recommend));

				Assert.Empty(Listed(title));
				Assert.False(title.m_Server.activeSelf);
				var ask = MainPanel.Instance.Popup.GetComponentInChildren<CommonAskWnd>();
				Assert.Equal(_STRING_.GetString(208), ask.m_ContentLabel.text);
			}
		}

		[Fact]
		public void WhenEveryRowIsUnderMaintenanceTheTitleShowsTheMaintenanceEntry()
		{
			using (var scene = new GameScene())
			{
				// The one real row is under maintenance, so the maintenance panel shows the
				// entry's name as its detail.
				var title = Title(scene,
					Row(1, "Only", 0, _CONNECTION_.State.Maintain),
					Row(254, "Back at ten", 0, _CONNECTION_.State.None, ip: ""));

				Assert.True(title.m_MaintainWnd.activeSelf);
				Assert.False(title.m_Server.activeSelf);
				Assert.Equal("Back at ten", title.m_MaintainDetail.text);
			}
		}

		[Fact]
		public void WhenTheListHoldsOnlyTheMaintenanceEntryTheTitleShowsIt()
		{
			using (var scene = new GameScene())
			{
				// With no usable row at all, the entry alone brings up the same panel.
				var title = Title(scene, Row(254, "Back at ten", 0, _CONNECTION_.State.None, ip: ""));

				Assert.True(title.m_MaintainWnd.activeSelf);
				Assert.False(title.m_Server.activeSelf);
				Assert.Equal("Back at ten", title.m_MaintainDetail.text);
			}
		}
	}
}
