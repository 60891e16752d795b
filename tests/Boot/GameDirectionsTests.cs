using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// The game directions (the help pages the windows' Directions buttons open): a window wakes its own page, and a
	/// page's button, known by the string its label shows, lights up and shows its own explanation only.
	/// </summary>
	[Collection("GameSettings")]
	public class GameDirectionsTests
	{
		[Fact]
		public void APageButtonShowsItsOwnExplanation()
		{
			using (var scene = new GameScene())
			{
				scene.BuildToTitle();
				GameDirections directions = GameDirections.Create();
				directions.WakeUpItemWndPage();
				EngineLoop.Step();
				// The item window's page is the second of seven, and only it is awake.
				Assert.Equal(new[] { false, true, false, false, false, false, false }, directions.m_PageObj.Select(p => p.activeSelf));

				UICamera.Notify(directions.transform.Find("ItemWnd/Button2").gameObject, "OnClick", null);
				// Button2 is the third of five: only its explanation shows, and it alone gets
				// sprite k0006.
				Assert.Equal(new[] { false, false, true, false, false }, directions.m_ItemWndExplain.Select(e => e.activeSelf));
				Assert.Equal(new[] { "k0007", "k0007", "k0006", "k0007", "k0007" },
					directions.m_ItemWndButton.Select(b => b.GetComponentInChildren<UISprite>().spriteName));
			}
		}
	}
}
