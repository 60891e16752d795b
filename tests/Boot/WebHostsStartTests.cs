using System.IO;
using GameServer;
using TELRELIN.Game;
using TELRELIN.GameData;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// The start in the Develop environment (the Launcher's --environment=Develop): the title downloads the server list and
	/// the setting package from the web hosts' files (setting/url.xml's rows), as the server stand-in writes them.
	/// </summary>
	[Collection("GameSettings")]
	public class WebHostsStartTests
	{
		[Fact]
		public void TheTitleLoadsTheSettingPackageAndTheDownloadedServerList()
		{
			using (var scene = new GameScene())
			{
				// The web files and the setting rows are written before the scene is built, so
				// they exist when the title starts its downloads. The port 7999 given here is the
				// one checked on the selected connection below.
				WebHosts.Write(Path.GetFullPath("web"), Path.Combine(EngineLoop.ResourcesRoot, "setting"), 7999);
				scene.Build();
				UrlOption.Instance.All = ServerEnvironment.Develop;
				// The agree menu turning active is taken as the point where both the server list
				// and the setting package have been loaded.
				GameScene.RunUntil(() => TitleControll.g_Instance != null && TitleControll.g_Instance.m_AgreeMenu.gameObject.activeSelf);

				Assert.Equal(File.ReadAllText(Path.Combine("web", "setting.md5")), _GAME_SETTING_.MD5);
				Assert.Equal(7999, TitleControll.SelectedConnection.wPort);
				Assert.All(new[] { UrlOption.Instance.OfficialUrl, UrlOption.Instance.BugReportUrl, UrlOption.Instance.ServiceEndMessageUrl, UrlOption.Instance.RequestRefundUrl }, url => Assert.NotNull(url));
				scene.NoExceptions();
			}
		}
	}
}
