/*
 * Checks StageWnd by entering stages through StageScene.Enter and then feeding server messages to
 * its handlers and NGUI notifications to its objects. It reads back character positions,
 * visibility, effect managers and the requests kept by the scene. Scene adds monster 11, magic 21
 * and hit shape 31 to the default settings, and some tests build their own StageScene with stage,
 * object or pet rows instead. The warp test creates a second StageWnd, which replaces the first,
 * while the camera size of each stage is kept across warps.
 */
using System.Linq;
using TELRELIN.Game.EffectSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;

namespace Tests.Stage
{
	/// <summary>The stage window: entering, what it shows of the objects on it and what the touches send.</summary>
	[Collection("GameSettings")]
	public class StageWndTests
	{
		/// <summary>
		/// Table ids that tie the monster, magic and effect rows in Scene to the messages below.
		/// </summary>
		const uint Mob = 11;
		const uint Magic = 21;
		const uint HitEffect = 31;

		static StageScene Scene()
		{
			return new StageScene(
				("monster", "<monster><row id=\"" + Mob + "\" name=\"Slime\" model=\"Data/monster/mon0001\" range=\"10\"/></monster>"),
				("magic", "<magic><row id=\"" + Magic + "\" name=\"Fire\"/></magic>"),
				// a hit shape that lasts one second around the defender
				("effect", "<effect><row id=\"" + HitEffect + "\" type=\"" + (byte)EffectType.HitCircleWave + "\" param2=\"3\" param3=\"1000\" param4=\"10\" param5=\"10\" param6=\"20\" param7=\"20\"/></effect>"));
		}

		[Fact]
		public void EnteringAStageBuildsItsObjectsAndTellsTheServerItIsReady()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData {
					players = new[] { StageScene.Player(StageScene.Self, 10, 20), StageScene.Player(2, 30, 40) },
					monsters = new[] { StageScene.Monster(100, Mob, 50, 60) } });

				// Once ready, the window sends exactly one C2M_StageReady for stage 1.
				Assert.Equal(StageScene.StageId, scene.Sent<C2M_StageReady>().Single().stage);
				// The player's own character is the StageSelf singleton, while other players
				// become StagePlayer.
				Assert.Same(StageSelf.g_Instance, wnd.GetChar(StageScene.Self));
				Assert.IsType<StagePlayer>(wnd.GetChar(2));
				// Network x and z become world x and z, with y at 0.
				Assert.Equal(new Vector3(50, 0, 60), wnd.GetChar(100).transform.position);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void ClickingAnEnemyAttacksItAndMakesItTheTarget()
		{
			using (var scene = Scene())
			{
				var mob = StageScene.Monster(100, Mob, 50, 60);
				// FLAG_ENEMY marks the monster as an enemy.
				mob.flag = M2C_Char.FLAG_ENEMY;
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) }, monsters = new[] { mob } });

				// The click is delivered as NGUI would, straight to the character's object.
				UICamera.Notify(wnd.GetChar(100).gameObject, "OnClick", null);

				// Clicking the enemy sends a normal attack on id 100 and remembers it as the last
				// cast target.
				Assert.Equal(100, scene.Sent<C2M_NormalAttack>().Single().target);
				Assert.Same(wnd.GetChar(100), StageSelf.g_Instance.LastCastTarget);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void TappingTheGroundAsksToWalkThereOnce()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });

				// NGUI's touch on the ground: the hit kept, then press and release (the release right after the press is no second move)
				UICamera.lastHit = new RaycastHit { collider = wnd.m_Collider, point = new Vector3(70, 0, -30) };
				UICamera.Notify(wnd.m_Collider.gameObject, "OnPress", true);
				UICamera.Notify(wnd.m_Collider.gameObject, "OnPress", false);

				// Single: the release right after the press sends no second move.
				C2M_RequestMove move = scene.Sent<C2M_RequestMove>().Single();
				Assert.Equal(70, move.to.x);
				Assert.Equal(-30, move.to.z);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void AWarpReplacesTheStageAndEachStageKeepsItsCameraSize()
		{
			// Two stages: Town (type 0) and Field (type 1).
			using (var scene = new StageScene(("stage", "<stage><row id=\"1\" name=\"Town\" type=\"0\" model=\"Data/map/map01/map01\"/>"
				+ "<row id=\"2\" name=\"Field\" type=\"1\" model=\"Data/map/map01/map01\"/></stage>")))
			{
				StageWnd town = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
				// Creates the next window as MainTask would, running up to 200 frames until it is
				// ready.
				StageWnd Warp(uint stage)
				{
					StageWnd wnd = StageWnd.Create(new M2C_StageData { stage = stage, login_id = StageScene.Self, players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
					for (int i = 0; i < 200 && !wnd.Ready; i++)
						scene.Frames();
					return wnd;
				}
				scene.Frames();
				// Sets size 40 on stage 1 before leaving it.
				Cameras.Instance.TargetStageCameraSize = 40;
				scene.Frames();

				StageWnd field = Warp(2);
				// The old window is destroyed; == null uses Unity's test for a destroyed object.
				Assert.True(town == null);
				Assert.Same(field, StageWnd.Instance);
				// The window is named after its stage row and id.
				Assert.Equal("Field#2", field.name);
				Assert.Equal(2u, scene.Sent<C2M_StageReady>().Last().stage);
				Assert.Same(StageSelf.g_Instance, field.GetChar(StageScene.Self));
				// Size 30 is set on stage 2.
				Cameras.Instance.TargetStageCameraSize = 30;
				scene.Frames();

				Warp(1);
				// Back on stage 1, its own size 40 returns.
				Assert.Equal(40, Cameras.Instance.TargetStageCameraSize);
				// Stage 2's size is saved in PlayerPrefs under its own key.
				Assert.Equal(30, PlayerPrefs.GetFloat("camera_size_in_stage2"));
				scene.NoExceptions();
			}
		}

		[Fact]
		public void TheSameHitOnTheSameSpotShowsTwiceAtMostUntilAShowEnds()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData {
					players = new[] { StageScene.Player(StageScene.Self, 10, 20) },
					monsters = new[] { StageScene.Monster(100, Mob, 50, 60) } });
				// Counts live managers whose names end in "(Hit)".
				int Shows() => wnd.GetComponentsInChildren<StageEffectManager>().Count(m => m.name.EndsWith("(Hit)"));
				M2C_StageCharEffect Hit(float x, float z, uint effect = HitEffect) => new M2C_StageCharEffect {
					magic = Magic, effect = effect, attacker = StageScene.Self, defender = 100, target = new Vector(x, z), cast_pos = new Vector(10, 20) };

				// (100,100) and (110,105) fall in one 16-unit cell, (120,100) in the next
				wnd.HandleM2C_StageCharEffect(Hit(100, 100));
				// Cells are 16 units wide: 100/16 = 6.25 and 110/16 = 6.875 both fall in column 6,
				// and 100/16 and 105/16 both fall in row 6.
				wnd.HandleM2C_StageCharEffect(Hit(110, 105));
				// A third hit on cell (6, 6) is not shown, since two are already running there.
				wnd.HandleM2C_StageCharEffect(Hit(100, 100));
				scene.Frames();
				Assert.Equal(2, Shows());

				// 120/16 = 7.5 puts this hit in column 7, a cell of its own.
				wnd.HandleM2C_StageCharEffect(Hit(120, 100));
				scene.Frames();
				Assert.Equal(3, Shows());

				// when the shows end, the spot shows the hit again
				scene.Frames(45);
				// 45 frames, at 1/30 s each, outlast the 1000 ms shape, so every show has ended.
				Assert.Equal(0, Shows());
				wnd.HandleM2C_StageCharEffect(Hit(100, 100));
				scene.Frames();
				// The cell is free again and shows one new hit.
				Assert.Equal(1, Shows());
				scene.NoExceptions();
			}
		}

		[Fact]
		public void OnlyTheNearestPlayersWithinTheDisplayLimitAreShown()
		{
			using (var scene = Scene())
			{
				// Index 0 picks the first display limit from the option table.
				GamePrefs.PlayerDisplayLimitIndex = 0;
				int limit = GamePrefs.PLAYER_LIMIT_DISPLAY_OPTION[0];
				// Players 2 to limit + 3 stand at x = 10 + 10·id, so each higher id is farther
				// from the player at x = 10.
				var players = Enumerable.Range(2, limit + 2).Select(id => StageScene.Player(id, 10 + 10 * id, 20)).ToList();
				players.Add(StageScene.Player(StageScene.Self, 10, 20));
				StageWnd wnd = scene.Enter(new M2C_StageData { players = players.ToArray() });
				scene.Frames();

				var shown = Enumerable.Range(2, limit + 2).Where(id => wnd.GetChar(id).gameObject.activeSelf).ToArray();
				// Only the nearest ones, ids 2 to limit + 1, are shown.
				Assert.Equal(Enumerable.Range(2, limit).ToArray(), shown);

				// the farthest one walks up to the player and is shown, the farthest of the others is not
				wnd.HandleM2C_Stop(new M2C_Stop { id = limit + 3, pos = new Vector(11, 20) });
				scene.Frames();
				Assert.True(wnd.GetChar(limit + 3).gameObject.activeSelf);
				Assert.False(wnd.GetChar(limit + 1).gameObject.activeSelf);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void MovesSnapOrWalkAndAStopTurnsTheCharacter()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) }, monsters = new[] { StageScene.Monster(100, Mob, 50, 60) } });
				StageChar mob = wnd.GetChar(100);

				// no time: at the end at once; 32767: back at the start
				wnd.HandleM2C_Mobility(new M2C_Mobility { id = 100, msec = 0, from = new Vector(50, 60), to = new Vector(90, 60) });
				Assert.Equal(new Vector3(90, 0, 60), mob.transform.position);
				wnd.HandleM2C_Mobility(new M2C_Mobility { id = 100, msec = 32767, from = new Vector(50, 60), to = new Vector(90, 60) });
				Assert.Equal(new Vector3(50, 0, 60), mob.transform.position);
				// Neither snap leaves a StageMobility component behind.
				Assert.Null(mob.GetComponent<StageMobility>());

				// a timed move walks
				wnd.HandleM2C_Mobility(new M2C_Mobility { id = 100, msec = 1000, from = new Vector(50, 60), to = new Vector(90, 60) });
				// A 1000 ms move adds a StageMobility component that walks the character.
				Assert.NotNull(mob.GetComponent<StageMobility>());
				scene.Frames(15);
				// After 15 frames the monster is partway along, inside a tolerant range.
				Assert.InRange(mob.transform.position.x, 55f, 85f);

				// a stop puts it down and turns it (the direction comes in thirds of a degree step of 3)
				wnd.HandleM2C_Stop(new M2C_Stop { id = 100, pos = new Vector(70, 61), dir_div_3 = 30 });
				Assert.Equal(new Vector3(70, 0, 61), mob.transform.position);
				scene.Frames();
				Assert.Null(mob.GetComponent<StageMobility>());
				// 30 × 3 gives 90 degrees, which faces right with the model mirrored (negative x
				// scale).
				Assert.Equal(90, mob.Dir);
				Assert.Equal(StageChar.DIRECTION.RIGHT, mob.Direction);
				Assert.True(mob.m_Model.transform.localScale.x < 0);
				wnd.HandleM2C_Stop(new M2C_Stop { id = 100, pos = new Vector(70, 61), dir_div_3 = 90 });
				// 90 × 3 gives 270 degrees, which faces left with a positive x scale.
				Assert.Equal(StageChar.DIRECTION.LEFT, mob.Direction);
				Assert.True(mob.m_Model.transform.localScale.x > 0);
				scene.NoExceptions();
			}
		}
			[Fact]
		public void ClickingATalkableAsksTheServerToTalk()
		{
			// A talkable row on stage 1 with tag 5, placed at (30, 40).
			using (var scene = new StageScene(("object", "<object><row stage=\"1\" tag=\"5\" type=\"" + (byte)TELRELIN.Game.StageSyatem.ObjectType.TALKABLE
				+ "\" name=\"Guide\" prefab=\"Data/npc/npc0001\" x=\"30\" z=\"40\"/></object>")))
			{
				StageWnd wnd = scene.Enter(new M2C_StageData {
					players = new[] { StageScene.Player(StageScene.Self, 10, 20) },
					talkables = new[] { new M2C_Talkable { id = 900, object_key = (1ul << 32) | (5ul << 24) } } });
				StageTalkable npc = wnd.GetComponentsInChildren<StageTalkable>().Single();
				Assert.Equal(new Vector3(30, 0, 40), npc.transform.position);

				UICamera.Notify(npc.gameObject, "OnClick", null);
				// The talk request carries the server id 900, not the object key.
				Assert.Equal(900, scene.Sent<C2M_RequestTalk>().Single().id);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void APetSentAgainReplacesTheOneOnTheStage()
		{
			using (var scene = new StageScene(("pet", "<pet><row id=\"1\" name=\"Pup\" model=\"Data/pet/pet0001/pet0001\"/></pet>")))
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
				M2C_Pet Pup(long id, float x)
				{
					var pet = new M2C_Pet { pet = 1 };
					pet.mobility.id = id;
					pet.mobility.from = pet.mobility.to = new Vector(x, 40);
					return pet;
				}

				// Segments go through the scene's receive path; the second one sends pet 500 again
				// at x 50, together with a new pet 501.
				scene.Receive(new M2C_MoveSegment { stage = StageScene.StageId, pets = new[] { Pup(500, 30) } });
				scene.Receive(new M2C_MoveSegment { stage = StageScene.StageId, pets = new[] { Pup(500, 50), Pup(501, 70) } });
				scene.Frames();

				// Pet 500 is replaced rather than duplicated: two pets in all, with 500 at its new
				// position.
				Assert.Equal(2, wnd.GetComponentsInChildren<StagePet>().Length);
				Assert.Equal(new Vector3(50, 0, 40), wnd.GetChar(500).transform.position);
				Assert.NotNull(wnd.GetChar(501));
				scene.NoExceptions();
			}
		}
	}
}
