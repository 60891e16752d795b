/*
 * Checks when the rows of an effect timeline start and where its coordinates stand, with each row
 * read from the effect table in Scene. Magic 21 plays effect group 41, a camera lock 300 ms in;
 * magic 22 plays group 43, a stage shake; group 42 holds a lock that waits for an event. Enter
 * places the player and the monster and turns them with stops, and the coordinate test relies on
 * those turns. The lock is seen through Cameras.PauseTraceStageSelf, so the flag is reset to false
 * before each run. At 1/30 s a frame, the frame counts bracket each start time.
 */
using System.Linq;
using TELRELIN.Game.EffectSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;

namespace Tests.Stage
{
	/// <summary>The effect timeline: when its rows start (start time, wait event, attack speed) and where they stand (the coordinates).</summary>
	[Collection("GameSettings")]
	public class StageEffectTests
	{
		/// <summary>
		/// Table ids shared by the settings rows: the monster, the two magics and the effect groups
		/// they refer to.
		/// </summary>
		const uint Mob = 11;
		const uint Magic = 21;
		const uint Lock = 41;
		const uint LockOnEvent = 42;
		const uint Shock = 43;
		const uint Quake = 22;

		/// <summary>
		/// The id attribute is the effect group, so rows written with the same group form one
		/// timeline.
		/// </summary>
		static string Row(uint group, EffectType type, string more = "")
		{
			return "<row id=\"" + group + "\" type=\"" + (byte)type + "\" " + more + "/>";
		}

		static StageScene Scene()
		{
			return new StageScene(
				("monster", "<monster><row id=\"" + Mob + "\" name=\"Slime\" model=\"Data/monster/mon0001\" range=\"10\"/></monster>"),
				("magic", "<magic><row id=\"" + Magic + "\" name=\"Fire\" effect=\"" + Lock + "\"/><row id=\"" + Quake + "\" name=\"Quake\" effect=\"" + Shock + "\"/></magic>"),
				("effect", "<effect>"
					// the camera locks 300 ms after the start
					+ Row(Lock, EffectType.CameraLock, "start_time=\"300\"")
					// a two-second shape keeps the timeline open; the lock waits for the event "go", then 100 ms
					+ Row(LockOnEvent, EffectType.HitCircleWave, "param2=\"1\" param3=\"2000\"")
					+ Row(LockOnEvent, EffectType.CameraLock, "wait_event=\"go\" start_time=\"100\"")
					// the stage shakes 200 ms, 100 ms after the start
					+ Row(Shock, EffectType.StageShock, "start_time=\"100\" param1=\"200\" param2=\"8\" param3=\"6\"")
					+ "</effect>"));
		}

		static StageWnd Enter(StageScene scene)
		{
			StageWnd wnd = scene.Enter(new M2C_StageData {
				players = new[] { StageScene.Player(StageScene.Self, 10, 20) },
				monsters = new[] { StageScene.Monster(100, Mob, 50, 60) } });
			// dir_div_3 30 turns the player to 90 degrees and 90 turns the monster to 270, so the
			// player faces right and the monster faces left.
			wnd.HandleM2C_Stop(new M2C_Stop { id = StageScene.Self, pos = new Vector(10, 20), dir_div_3 = 30 });
			wnd.HandleM2C_Stop(new M2C_Stop { id = 100, pos = new Vector(50, 60), dir_div_3 = 90 });
			return wnd;
		}

		/// <summary>
		/// The same stop Enter gave the player, so casts start where he already stands.
		/// </summary>
		static M2C_Stop Stop()
		{
			return new M2C_Stop { id = StageScene.Self, pos = new Vector(10, 20), dir_div_3 = 30 };
		}

		[Fact]
		public void RowsStartAtTheirTimeOrAfterTheirEventAndANormalAttackRunsFasterWithAttackSpeed()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = Enter(scene);
				Cameras cams = Cameras.Instance;

				// Magic 21 casts group 41, whose lock starts at 300 ms.
				wnd.HandleM2C_Cast(new M2C_Cast { stop = Stop(), magic = Magic, defender = 100, target = new Vector(50, 60) });
				// Eight frames are 267 ms, short of 300.
				scene.Frames(8);
				Assert.False(cams.PauseTraceStageSelf);
				// Ten frames are 333 ms, past 300.
				scene.Frames(2);
				Assert.True(cams.PauseTraceStageSelf);

				// attack speed 150 plays the timeline 300/(300-150) = 2 times as fast
				cams.PauseTraceStageSelf = false;
				// At twice the speed the lock comes at 150 ms: 4 frames (133 ms) fall short and 5
				// frames (167 ms) pass it.
				wnd.HandleM2C_NormalAttack(new M2C_NormalAttack { stop = Stop(), magic = Magic, defender = 100, target = new Vector(50, 60), attack_speed = 150 });
				scene.Frames(4);
				Assert.False(cams.PauseTraceStageSelf);
				scene.Frames(1);
				Assert.True(cams.PauseTraceStageSelf);

				cams.PauseTraceStageSelf = false;
				// A manager is built directly for group 42, with no cast.
				var manager = new GameObject().AddComponent<StageEffectManager>();
				manager.SetData(wnd.GetChar(StageScene.Self), wnd.GetChar(100), new Vector3(50, 0, 60), LockOnEvent);
				// After 15 frames (500 ms) the lock has not started, although its 100 ms have long
				// passed, because its event has not come.
				scene.Frames(15);
				Assert.False(cams.PauseTraceStageSelf);
				// An unrelated event changes nothing, and "go" starts the lock's 100 ms count.
				manager.TriggerEvent("other");
				manager.TriggerEvent("go");
				// Two frames (67 ms) are too early; two more (133 ms) pass the 100 ms.
				scene.Frames(2);
				Assert.False(cams.PauseTraceStageSelf);
				scene.Frames(2);
				Assert.True(cams.PauseTraceStageSelf);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void CoordinatesStandOnTheAttackerDefenderTargetOrTagFacingTheirWay()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = Enter(scene);
				var manager = new GameObject().AddComponent<StageEffectManager>();
				// The target is (100, 30), to the right of the attacker at (10, 20).
				manager.SetData(new M2C_StageCharEffect { magic = Magic, effect = Lock, attacker = StageScene.Self, defender = 100,
					cast_pos = new Vector(10, 20), target = new Vector(100, 30) }, wnd.GetChar(StageScene.Self), wnd.GetChar(100));

				// Each coordinate is a transform placed by the manager; x and z of the network
				// vector map to x and z with y at 0.
				Transform at = manager.GetCoordTransform(_EFFECT_.Coord.Attacker);
				Assert.Equal(new Vector3(10, 0, 20), at.position);
				Assert.Equal(1, at.localScale.x, 3);            // the attacker faces right

				at = manager.GetCoordTransform(_EFFECT_.Coord.Defender);
				Assert.Equal(new Vector3(50, 0, 60), at.position);
				Assert.Equal(-1, at.localScale.x, 3);           // the defender faces left

				at = manager.GetCoordTransform(_EFFECT_.Coord.DefenderTaghurt);
				// The hit tag of the monster model lies off its feet, so the coordinate differs
				// from (50, 0, 60).
				Assert.Equal(wnd.GetChar(100).GetTagTransform("taghurt").position, at.position);
				Assert.NotEqual(new Vector3(50, 0, 60), at.position);

				at = manager.GetCoordTransform(_EFFECT_.Coord.Target);
				Assert.Equal(new Vector3(100, 0, 30), at.position);
				Assert.Equal(1, at.localScale.x, 3);            // the target lies right of the attacker

				// The direction coordinate sits on the attacker and faces the target: (100 − 10,
				// 30 − 20) gives (90, 0, 10), normalized.
				at = manager.GetCoordTransform(_EFFECT_.Coord.Direction);
				Assert.Equal(new Vector3(10, 0, 20), at.position);
				Vector3 forward = at.rotation * Vector3.forward;
				Vector3 expected = new Vector3(90, 0, 10).normalized;
				Assert.Equal(expected.x, forward.x, 3);
				Assert.Equal(expected.z, forward.z, 3);
				scene.NoExceptions();
			}
		}
			[Fact]
		public void AStageShockShakesTheStageAfterItsStartAndThenEndsItsCast()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = Enter(scene);
				// Magic 22 casts group 43: the shake starts at 100 ms and lasts 200 ms.
				wnd.HandleM2C_Cast(new M2C_Cast { stop = Stop(), magic = Quake, defender = 100, target = new Vector(50, 60) });
				// Counts live managers whose names end in "(Cast)".
				int Casts() => wnd.GetComponentsInChildren<StageEffectManager>().Count(m => m.name.EndsWith("(Cast)"));

				// Two frames (67 ms) come before the 100 ms start, so the stage has not moved.
				scene.Frames(2);
				Assert.Equal(Vector3.zero, wnd.transform.localPosition);
				// Five frames (167 ms) fall within the 100–300 ms shake, while the cast manager is
				// still alive.
				scene.Frames(3);
				Assert.NotEqual(Vector3.zero, wnd.transform.localPosition);
				Assert.Equal(1, Casts());

				// After 35 frames in all (1167 ms), the stage is back at zero and the cast manager
				// is gone.
				scene.Frames(30);
				Assert.Equal(Vector3.zero, wnd.transform.localPosition);
				Assert.Equal(0, Casts());
				scene.NoExceptions();
			}
		}
	}
}
