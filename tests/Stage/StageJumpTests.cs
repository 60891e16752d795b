using System.Linq;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;

namespace Tests.Stage
{
	/// <summary>The damage numbers: their colour, their staggered start, arc and fade, and how many a character keeps.</summary>
	[Collection("GameSettings")]
	public class StageJumpTests
	{
		const uint Mob = 11;

		[Fact]
		public void DamageNumbersRiseInAnArcFadeOutAndStartStaggered()
		{
			// The monster is Water, so the attacker's element alone decides each number's colour.
			using (var scene = new StageScene(
				("monster", "<monster><row id=\"" + Mob + "\" name=\"Slime\" model=\"Data/monster/mon0001\" range=\"10\" element=\"" + (byte)Element.Water + "\"/></monster>")))
			{
				StageWnd wnd = scene.Enter(new M2C_StageData {
					players = new[] { StageScene.Player(StageScene.Self, 10, 20) },
					monsters = new[] { StageScene.Monster(100, Mob, 50, 60) } });
				StageChar mob = wnd.GetChar(100);
				// Damage comes as a negative delta, and the label shows only the magnitude, 120
				// for −120.
				M2C_JumpHP Hit(int delta, Element element) => new M2C_JumpHP {
					attacker = StageScene.Self, target = 100, delta = delta, hp = 500, max_hp = 1000, attackerElement = (int)element };

				// earth on water is a weak spot: orange; fire on water is guarded: blue
				wnd.HandleM2C_JumpHP(Hit(-120, Element.Earth));
				wnd.HandleM2C_JumpHP(Hit(-30, Element.Fire));
				UILabel[] labels = mob.GetComponentsInChildren<UILabel>(true).Where(l => l.name.StartsWith("JumpHP")).ToArray();
				Assert.Equal(new[] { "120", "30" }, labels.Select(l => l.text));
				Assert.Equal(Colors.FromUInt32(0xFFFFB500), labels[0].gradientTop);
				Assert.Equal(Colors.FromUInt32(0xFF83F9FF), labels[1].gradientTop);

				// 0.3 s up an arc from 60 to 150 degrees, 60 units high at the top; the second starts 0.2 s later
				scene.Frames(3);
				Assert.Equal(-60f, labels[0].transform.position.z, 2);
				// The second label has not started yet. It sits at the arc's 60° start: −60 × sin
				// 60° ≈ −51.96.
				Assert.Equal(-60f * Mathf.Sin(60 * Mathf.Deg2Rad), labels[1].transform.position.z, 2);
				Assert.Equal(1f, labels[0].alpha);

				// past 0.6 of the way it fades over the rest
				scene.Frames(4);
				// At frame 7 of 9 it is 0.778 of the way, so alpha = 1 − (0.778 − 0.6) / 0.4 ≈
				// 0.556.
				Assert.Equal(1 - (7 / 9f - 0.6f) / 0.4f, labels[0].alpha, 3);

				scene.Frames(3);
				// A destroyed UnityEngine object compares == null while the reference remains, so
				// Assert.Null would not see it.
				Assert.True(labels[0] == null);
				Assert.False(labels[1] == null);
				scene.Frames(6);
				Assert.True(labels[1] == null);

				// a character keeps the eight newest
				for (int i = 0; i < 10; i++)
					wnd.HandleM2C_JumpHP(Hit(-1, Element.None));
				scene.Frames();
				// Ten hits leave eight numbers, so the two oldest are dropped.
				Assert.Equal(8, mob.GetComponents<StageJump>().Length);
				scene.NoExceptions();
			}
		}
	}
}
