using System.Linq;
using TELRELIN.Network.Protocols;
using Xunit;

namespace Tests.Stage
{
	[Collection("GameSettings")]
	public class StageWndTests
	{
		[Fact]
		public void EnteringAStageBuildsItsObjectsAndTellsTheServerItIsReady()
		{
			using (var scene = new StageScene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20), StageScene.Player(2, 30, 40) } });

				Assert.Equal(StageScene.StageId, scene.Sent<C2M_StageReady>().Single().stage);
				scene.NoExceptions();
			}
		}
	}
}
