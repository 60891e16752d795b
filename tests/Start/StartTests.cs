/*
 * Drives the whole client from boot to the main screen against a GameServer Server. The server is
 * created with port 0 and its port is read back through Port. EngineLoop steps the frames and
 * UICamera.Notify stands in for clicks. The constructor points persistent data at a fresh temp
 * folder, resets the engine, reads players.json for expected values and starts the shared server;
 * Dispose resets the engine, stops that server and deletes the folder. Tests boot through
 * StartWithAccount and then wait with RunUntil for objects found by hierarchy path, since the
 * network answers on its own threads. Tests that need an altered player write a changed copy of
 * the file, start a second server and stop it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
	/// <summary>
	/// The start: the boot scene as the Launcher makes it, the title clicked through (end-user agreement, tap to
	/// start) and the login served by the game-server stand-in on a loopback port, up to the main screen.
	/// </summary>
	[Collection("GameSettings")]
	public class StartTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance gives each test its own folder. Dispose deletes it
		/// recursively.
		/// </summary>
		readonly string m_Persistent = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The file next to the test binaries feeds the shared server and gives the expected names,
		/// money and attributes.
		/// </summary>
		readonly string m_PlayerFile = Path.Combine(AppContext.BaseDirectory, "players.json");
		/// <summary>
		/// This parsed copy is only read for expectations; each Server reads its file by path.
		/// </summary>
		readonly Server.PlayerFile m_File;
		readonly Server m_Server;

		public StartTests()
		{
			// The variable is set before the engine reset and before anything boots.
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", m_Persistent);
			EngineLoop.Reset();
			m_File = JsonConvert.DeserializeObject<Server.PlayerFile>(File.ReadAllText(m_PlayerFile));
			m_Server = new Server(m_PlayerFile, 0);
			m_Server.Start();
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			m_Server.Stop();
			Directory.Delete(m_Persistent, true);
		}

		/// <summary>Runs frames (the network answers on its own threads) until the condition holds.</summary>
		internal static void RunUntil(Func<bool> condition)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				// The limit is checked on every pass, so a condition that never holds fails with
				// "timed out" after 30 seconds instead of hanging.
				Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "timed out");
				EngineLoop.Step();
				// The short sleep gives the network threads time between frames.
				Thread.Sleep(1);
			}
		}

		static void Click(string path)
		{
			// GameObject.Find returns null for a missing or inactive object. The assert makes a
			// wrong path fail here rather than passing null to Notify.
			GameObject go = GameObject.Find(path);
			Assert.NotNull(go);
			UICamera.Notify(go, "OnClick", null);
		}

		/// <summary>Boots with the account, agrees to the end-user agreement (the login is not offered before) and taps to start.</summary>
		void StartWithAccount(string account, Server server = null, bool link = false)
		{
			// The account is stored before the boot scene is built.
			PlayerPrefs.SetString("Account", account);
			BootScene.Build(link);

			RunUntil(() => GameObject.Find("TitleWnd(Clone)/AgreeMenu") != null);
			// The port is set after the agreement menu appears and before the login click. It
			// points at the given server if there is one, else at the shared one.
			TitleControll.SelectedConnection.wPort = (ushort)(server ?? m_Server).Port;
			Assert.Null(GameObject.Find("TitleWnd(Clone)/LoginWnd"));

			Click("TitleWnd(Clone)/AgreeMenu/CheckTickBackground");
			Click("TitleWnd(Clone)/AgreeMenu/Enter");
			Click("TitleWnd(Clone)/LoginWnd");
		}

		/// <summary>Logs the first player in and, on the main screen, opens quest 21's catch window and clicks the button.</summary>
		void StartAndCatchQuest21(string button)
		{
			StartWithAccount(m_File.Players[0].Account);
			// The test waits for the login's attendance card so that it is already up before the
			// quest window opens.
			RunUntil(() => Attendance.g_Instance != null);
			QuestCatch.Create(21);
			EngineLoop.Step(2);
			Click("QuestCatch(Clone)(Clone)/ButtonCatch/" + button);
		}

		static void AssertMainScreenShows(string name, long money)
		{
			// The test waits for a non-empty name as well as the screen, so the checks run after
			// the player's data has filled the label.
			RunUntil(() => MainScreenControll.g_Instance != null && MainScreenControll.g_Instance.m_MainName.text != "");
			Assert.True(MainScreenControll.g_Instance.gameObject.activeInHierarchy);
			Assert.Equal(name, MainScreenControll.g_Instance.m_MainName.text);
			// Money is compared as its decimal text on the crystal label.
			Assert.Equal(money.ToString(), MainScreenControll.g_Instance.m_MainCystal.text);
		}

		[Fact]
		public void TheTitleLogsTheAccountInAndTheMainScreenShowsThePlayer()
		{
			Player player = m_File.Players[0];
			StartWithAccount(player.Account);
			AssertMainScreenShows(player.SelfData.pName, player.SelfData.ResourcesData.money);
		}

		[Fact]
		public void TheStageMenuOpensTheMainMenuWhoseWindowsCloseBackToTheStage()
		{
			Player player = m_File.Players[0];
			StartWithAccount(player.Account);
			AssertMainScreenShows(player.SelfData.pName, player.SelfData.ResourcesData.money);
			RunUntil(() => StageSelf.g_Instance != null && StageMenu.Instance != null);

			Click("StageMenu(Clone)/Menu");
			Assert.True(MainScreenControll.g_Instance.m_MainMenu.activeSelf);
			Assert.False(StageMenu.Instance.gameObject.activeInHierarchy);
			Assert.NotNull(AttribWnd.g_Instance);

			Click("MainScreen(Clone)/MainMenu/Set");
			RunUntil(() => SetWndNew.g_Instance != null && AttribWnd.g_Instance == null);
			Click("SetWndNew(Clone)(Clone)/Grid/Channel");
			RunUntil(() => GameObject.Find("ThreadWnd(Clone)(Clone)/Grid/1/Label") != null);
			Assert.Equal("Channel#1", GameObject.Find("ThreadWnd(Clone)(Clone)/Grid/1/Label").GetComponent<UILabel>().text);

			Click("ThreadWnd(Clone)(Clone)/Exit");
			RunUntil(() => ThreadWnd.g_Instance == null);
			Assert.False(MainScreenControll.g_Instance.m_MainMenu.activeSelf);
			Assert.True(StageMenu.Instance.gameObject.activeInHierarchy);
		}

		[Fact]
		public void TheBackKeyOnTheStageAsksToLeaveItAndYesGoesBackToTheTitle()
		{
			Player player = m_File.Players[0];
			StartWithAccount(player.Account);
			AssertMainScreenShows(player.SelfData.pName, player.SelfData.ResourcesData.money);
			RunUntil(() => StageWnd.Instance != null);

			Input.PressKey(KeyCode.Escape);
			RunUntil(() => GameObject.Find("CommonYesNoWnd(Clone)(Clone)/Yes") != null);
			// The question is compared with the game's string table entry, not with a literal.
			Assert.Equal(TELRELIN.GameData._STRING_.GetString(687), GameObject.Find("CommonYesNoWnd(Clone)(Clone)/Content").GetComponent<UILabel>().text);

			Click("CommonYesNoWnd(Clone)(Clone)/Yes");
			RunUntil(() => TitleControll.g_Instance != null && MainScreenControll.g_Instance == null);
			// This is written as Assert.True with == because Unity's overloaded == reports
			// destroyed objects as null, which Assert.Null would not see. The same holds for the
			// later checks of this form.
			Assert.True(StageWnd.Instance == null);
		}

		/// <summary>A server of the player file whose demo player is changed (the file is written in the test's folder).</summary>
		Server ServerWithDemo(Action<Newtonsoft.Json.Linq.JToken> change)
		{
			// The file is parsed as loose JSON so the change can reach any field. It alters the
			// first player in place before the copy is written.
			var file = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(m_PlayerFile));
			change(file["Players"][0]);
			// The folder is created here because the copy goes into it. Dispose later removes
			// both.
			Directory.CreateDirectory(m_Persistent);
			string path = Path.Combine(m_Persistent, "players.json");
			File.WriteAllText(path, file.ToString());
			// This second server gets its own port, separate from m_Server. Each test that uses it
			// passes it to StartWithAccount.
			Server server = new Server(path, 0);
			server.Start();
			return server;
		}

		[Fact]
		public void AGoblinAttackedUntilItFallsLeavesTheStageAndItsMoneyAndExperienceReachTheMainScreen()
		{
			Player player = m_File.Players[0];
			// one experience short of the job's next level (setting/exp.xml: level 4 from 400)
			Server server = ServerWithDemo(demo => demo["SelfData"]["JobList"][0]["lExp"] = 399);
			try
			{
				StartWithAccount(player.Account, server);
				AssertMainScreenShows(player.SelfData.pName, player.SelfData.ResourcesData.money);
				StageMonster goblin = null;
				// The assignment inside the lambda keeps the goblin that ended the wait.
				RunUntil(() => (goblin = Goblin()) != null);
				// The id and the money are read before the fight, because the goblin leaves the
				// stage once it falls.
				long id = goblin.id;
				long money = goblin.m_MonsterData.nMoney;
				Assert.Equal("CLV.3", MainScreenControll.g_Instance.m_ClassLevel.text);

				// each blow shows its damage over the goblin and the next follows, until it falls and leaves the stage
				var shown = new System.Collections.Generic.HashSet<UILabel>();
				UICamera.Notify(goblin.gameObject, "OnClick", null);
				RunUntil(() =>
				{
					if (StageWnd.Instance.GetChar(id) == null)
						return true;
					foreach (UILabel jump in goblin.GetComponentsInChildren<UILabel>())
						if (jump.name.StartsWith("JumpHP") && shown.Add(jump))
						{
							Assert.Matches("^[0-9]+$", jump.text);
							UICamera.Notify(goblin.gameObject, "OnClick", null);
						}
					return false;
				});
				Assert.NotEmpty(shown);

				// its experience makes the job's level, whose light stands on the player
				RunUntil(() => GameObject.Find("effect" + TELRELIN.GameData._EFFECT_.JobLevelUp + "/sys_light3y(Clone)(Clone)") != null);
				Assert.Equal("CLV.4", MainScreenControll.g_Instance.m_ClassLevel.text);
				// The crystal label should show the file's money plus the goblin's nMoney.
				Assert.Equal((player.SelfData.ResourcesData.money + money).ToString(), MainScreenControll.g_Instance.m_MainCystal.text);
			}
			finally
			{
				// This server is stopped here even when an assert fails, since Dispose only stops
				// m_Server.
				server.Stop();
			}
		}

		static StageMonster Goblin()
		{
			// Returns null until the stage exists and is ready. Otherwise it returns the last
			// enemy that ForEach visits.
			StageMonster found = null;
			if (StageWnd.Instance != null && StageWnd.Instance.Ready)
				StageWnd.Instance.ForEach<StageMonster>(m => { if (m.m_bEnemy) found = m; });
			return found;
		}

		[Fact]
		public void APlayerStandingDeadIsOfferedTheReviveThatFillsHisHp()
		{
			// A state HP of 0 in the copy makes the first player log in dead.
			Server server = ServerWithDemo(demo => demo["State"]["HP"] = 0);
			try
			{
				StartWithAccount(m_File.Players[0].Account, server);
				RunUntil(() => ReviveWnd.g_Instance != null && ReviveWnd.g_Instance.gameObject.activeInHierarchy);
				// The file's first state attribute value is what the HP label should show as the
				// maximum.
				int max = m_File.Players[0].State.AttribData.Values[0];
				Assert.Equal("HP 0/" + max, MainScreenControll.g_Instance.m_HPText.text);
				// the revive by his revive item and the one where he fell, priced by the shop's revive row, are offered beside
				// the free one (he holds the item and points)
				Assert.Equal(new[] { "RevivePointRevive", "ReviveByFeather", "PayToRevive" },
					System.Linq.Enumerable.Select(ReviveWnd.g_Instance.GetComponentsInChildren<UIButtonMessage>(), b => b.functionName));

				Click("ReviveWnd(Clone)(Clone)/Options/Option(Clone)/Button");
				RunUntil(() => ReviveWnd.g_Instance == null);
				Assert.Equal("HP " + max + "/" + max, MainScreenControll.g_Instance.m_HPText.text);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void TheStylistsWindowChangesTheHairToThePickedStyle()
		{
			Player player = m_File.Players[0];
			StartWithAccount(player.Account);
			// The stylist is found by its object name once the player's own character exists.
			RunUntil(() => StageSelf.g_Instance != null && GameObject.Find("Stylist #1-8") != null);
			RunUntil(() => Attendance.g_Instance != null); // the login's attendance card, which would close the stylist's window

			Click("Stylist #1-8");
			RunUntil(() => SetOutlookWnd.g_Instance != null);
			Assert.Equal("Short Hair", SetOutlookWnd.g_Instance.m_HairStyleName.text);
			// a voice sample plays its animation; after the model's default clip the model is back at its idle
			Animation model = SetOutlookWnd.g_Instance.GetComponentInChildren<StagePlayer>().m_Model;
			Click("SetOutlookWnd(Clone)(Clone)/02_SelectVoiceArea/Right");
			Assert.False(model.IsPlaying("fp"));
			EngineLoop.Run(1.5f);
			Assert.True(model.IsPlaying("fp"));
			Click("SetOutlookWnd(Clone)(Clone)/01_SelectHairArea/Right");
			Assert.Equal("Long Hair", SetOutlookWnd.g_Instance.m_HairStyleName.text);

			Click("SetOutlookWnd(Clone)(Clone)/Confirm");
			Click("CommonYesNoWnd(Clone)(Clone)/Yes");
			// The test waits until the confirmed hair reaches the player's outlook.
			RunUntil(() => StageSelf.g_Instance.m_Outlook.hair == 2003);
			Assert.True(SetOutlookWnd.g_Instance == null);
		}

		[Fact]
		public void TheStylistsWindowKeepsThePickedVoiceWhenTheHairChanges()
		{
			StartWithAccount(m_File.Players[0].Account);
			RunUntil(() => StageSelf.g_Instance != null && GameObject.Find("Stylist #1-8") != null);
			RunUntil(() => Attendance.g_Instance != null);

			Click("Stylist #1-8");
			RunUntil(() => SetOutlookWnd.g_Instance != null);
			Click("SetOutlookWnd(Clone)(Clone)/02_SelectVoiceArea/Right"); // from the first voice to the second
			Click("SetOutlookWnd(Clone)(Clone)/01_SelectHairArea/Right");
			Click("SetOutlookWnd(Clone)(Clone)/Confirm");
			Click("CommonYesNoWnd(Clone)(Clone)/Yes");
			RunUntil(() => StageSelf.g_Instance.m_Outlook.hair == 2003);
			Assert.Equal(1, StageSelf.g_Instance.m_Outlook.voice);
		}

		[Fact]
		public void AnUnknownAccountMakesACharacterThatThenLogsIn()
		{
			// The account is not in the player file, so the login leads to character creation
			// rather than the main screen.
			StartWithAccount("nobody");
			RunUntil(() => GameObject.Find("CreateCharacter(Clone)(Clone)/Name") != null);
			Assert.True(MainScreenControll.g_Instance == null);

			UICamera.Notify(GameObject.Find("CreateCharacter(Clone)(Clone)/Name"), "OnInput", "Mika\n");
			Click("CreateCharacter(Clone)(Clone)/OK");
			// A new character's money is expected from the file's NewPlayer entry.
			AssertMainScreenShows("Mika", m_File.NewPlayer.SelfData.ResourcesData.money);
			// the look sent: the first hair of the settings' hairs for the default sex
			RunUntil(() => StageSelf.g_Instance != null);
			Assert.Equal(2002u, StageSelf.g_Instance.m_Outlook.hair);
		}

		[Fact]
		public void AnUpgradeInTheOpenSkillWindowShowsTheSkillsNewLevel()
		{
			StartWithAccount(m_File.Players[0].Account);
			RunUntil(() => Attendance.g_Instance != null);
			SkillWnd.Create();
			EngineLoop.Step(2);
			const string row = "SkillWnd(Clone)(Clone)/SkillList/Grid/Job#1Lv1";
			// Clicking Upgrade on the Job#1Lv1 row opens the upgrade info, whose Confirm sends the
			// upgrade.
			Click(row + "/Upgrade");
			Click("SkillUpgradeInfo(Clone)(Clone)/Confirm");
			RunUntil(() => SkillUpgradeInfo.g_Instance == null);
			EngineLoop.Step(2);
			// Slash at its top level: no upgrade left
			Assert.Equal("2", GameObject.Find(row + "/SkillObj/Number").GetComponent<UILabel>().text);
			Assert.Null(GameObject.Find(row + "/Upgrade"));
		}

		[Fact]
		public void AQuestAcceptedOnAnotherChannelIsTakenOnceThePlayerLandsThere()
		{
			StartAndCatchQuest21("ChannelAccept");
			RunUntil(() => GameObject.Find("ThreadWnd(Clone)(Clone)/Grid/2") != null);
			Click("ThreadWnd(Clone)(Clone)/Grid/2");
			Click("CommonYesNoWnd(Clone)(Clone)/Yes");
			RunUntil(() => TELRELIN.Data.PlayerParams.Instance.QuestManager.CurrentMainQuest != null);
			Assert.Equal(21u, TELRELIN.Data.PlayerParams.Instance.QuestManager.CurrentMainQuest.questId);
		}

		[Fact]
		public void TheOperatorsReloadLogsInAgainAndTheMainScreenComesBackWithTheHeldQuestOnce()
		{
			StartAndCatchQuest21("Accept");
			RunUntil(() => TELRELIN.Data.PlayerParams.Instance.QuestManager.CurrentMainQuest != null);
			MainScreenControll before = MainScreenControll.g_Instance;

			m_Server.Operate("reload");
			RunUntil(() => MainScreenControll.g_Instance != null && MainScreenControll.g_Instance != before);
			AssertMainScreenShows(m_File.Players[0].SelfData.pName, m_File.Players[0].SelfData.ResourcesData.money);
			Assert.Equal(21u, TELRELIN.Data.PlayerParams.Instance.QuestManager.CurrentMainQuest.questId);
		}

		[Fact]
		public void WithLinkAFreshInstallSignsInByItsLinkTokenAndTheNextStartLogsTheSameAccountIn()
		{
			// An empty account in link mode has the account created from the link token, whose
			// name is checked to start with "amg_".
			StartWithAccount(string.Empty, link: true);
			RunUntil(() => GameObject.Find("CreateCharacter(Clone)(Clone)/Name") != null);
			UICamera.Notify(GameObject.Find("CreateCharacter(Clone)(Clone)/Name"), "OnInput", "Mika\n");
			Click("CreateCharacter(Clone)(Clone)/OK");
			AssertMainScreenShows("Mika", m_File.NewPlayer.SelfData.ResourcesData.money);
			string account = GameMainObject.g_pAccount;
			Assert.StartsWith("amg_", account);

			// No account is stored before this second boot. The final check expects the account
			// from the first start.
			EngineLoop.Reset();
			BootScene.Build(true);
			RunUntil(() => GameObject.Find("TitleWnd(Clone)/sys_op01(Clone)") != null);     // the logo: the server list is read
			// The port is set once the logo shows, before the login click.
			TitleControll.SelectedConnection.wPort = (ushort)m_Server.Port;
			Click("TitleWnd(Clone)/LoginWnd");
			AssertMainScreenShows("Mika", m_File.NewPlayer.SelfData.ResourcesData.money);
			Assert.Equal(account, GameMainObject.g_pAccount);
		}

		/// <summary>Runs frames until the tutorial step has put its target on the object (and the target has started).</summary>
		static void RunUntilTutorialTargets(string path)
		{
			RunUntil(() => GameObject.Find(path) != null && GameObject.Find(path).GetComponent<TutorialTarget>() != null);
			EngineLoop.Step(2);
		}

		[Fact]
		public void ANewCharacterIsWalkedThroughTheTutorialWhoseEndSticks()
		{
			StartWithAccount("nobody");
			RunUntil(() => GameObject.Find("CreateCharacter(Clone)(Clone)/Name") != null);
			UICamera.Notify(GameObject.Find("CreateCharacter(Clone)(Clone)/Name"), "OnInput", "Mika\n");
			Click("CreateCharacter(Clone)(Clone)/OK");
			RunUntil(() => TutorialWnd.Instance != null && GameObject.Find("TutorialWnd(Clone)(Clone)/SummaryText(Clone)") != null);
			Assert.StartsWith("Welcome", GameObject.Find("TutorialWnd(Clone)(Clone)/SummaryText(Clone)").GetComponent<UILabel>().text);

			Click("TutorialWnd(Clone)(Clone)");
			RunUntilTutorialTargets("Maid #1-1");
			Click("Maid #1-1");
			// The test waits for the maid's dialog and for the tutorial to reach index 2 before
			// clicking Next.
			RunUntil(() => DialogWnd.g_Instance != null && TutorialWnd.Instance.m_Index == 2);
			Click("DialogWnd(Clone)(Clone)/Next");
			RunUntilTutorialTargets("QuestList(Clone)(Clone)/List/Panel/Grid/00000/Collider");
			Click("QuestList(Clone)(Clone)/List/Panel/Grid/00000/Collider");
			RunUntil(() => TutorialWnd.Instance == null
				&& (TELRELIN.Data.PlayerParams.Instance.CharacterFlag & TELRELIN.Game.CharacterFlag.CompleteTutorial) != 0);

			GameMainObject.Instance.ResetToTitle();
			RunUntil(() => GameObject.Find("TitleWnd(Clone)/LoginWnd") != null);
			TitleControll.SelectedConnection.wPort = (ushort)m_Server.Port;
			Click("TitleWnd(Clone)/LoginWnd");
			RunUntil(() => StageWnd.Instance != null && StageWnd.Instance.Ready);
			// Thirty frames give the tutorial time to reopen if the completed flag were not kept.
			EngineLoop.Step(30);
			Assert.True(TutorialWnd.Instance == null);
		}

		[Fact]
		public void AStepOnAMonsterNotOnTheStageIsDoneAndTheTutorialMovesOn()
		{
			StartWithAccount(m_File.Players[0].Account);
			RunUntil(() => MainScreenControll.g_Instance != null && StageWnd.Instance != null && StageWnd.Instance.Ready);
			// click, kill and clear monster 999 (none on the stage), then a summary
			Tests.Settings.SettingXml.Load(("tutorial", "<tutorial><row id=\"9\" function=\"7\" param1=\"999\"/><row id=\"9\" function=\"8\" param1=\"999\"/>"
				+ "<row id=\"9\" function=\"9\" param1=\"999\"/><row id=\"9\" function=\"1\" param3=\"Done\"/></tutorial>"));
			TutorialWnd.CreateTutorialWnd(9);
			EngineLoop.Step(5);
			Assert.Equal(3, TutorialWnd.Instance.m_Index);
		}
	}
}
