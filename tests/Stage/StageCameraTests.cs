using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;

namespace Tests.Stage
{
	/// <summary>The stage camera: its size held to the stage bounds and zoom limits, its position to the bounds, and the scripted camera path.</summary>
	[Collection("GameSettings")]
	public class StageCameraTests
	{
		static StageScene Scene()
		{
			// The stage sets a zoom-out limit of 300 and a zoom-in limit of 30. These are the
			// values the size test clamps against.
			return new StageScene(("stage", "<stage><row id=\"1\" name=\"Town\" type=\"0\" model=\"Data/map/map01/map01\" zoom_out_limit=\"300\" zoom_in_limit=\"30\"/></stage>"));
		}

		[Fact]
		public void TheCameraSizeKeepsToTheStageBoundsAndTheZoomLimits()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 0, 0) } });
				Cameras cams = Cameras.Instance;
				Camera cam = cams.CameraStage;
				// Bounds of extents*2 put the stage edges at ±extents. The helper sets the shown
				// and wanted sizes and runs one frame. It returns the size the camera ends on.
				float Size(float target, float current, Vector3 extents)
				{
					wnd.CameraTraceBounds = new Bounds(Vector3.zero, extents * 2);
					cam.orthographicSize = current;
					cams.TargetStageCameraSize = target;
					scene.Frames();
					// The wanted size is written back to the clamped size, so a request past a
					// limit does not keep pulling on later frames.
					Assert.Equal(cam.orthographicSize, cams.TargetStageCameraSize);
					return cam.orthographicSize;
				}
				// Bounds this wide never bind, so only the zoom limits apply.
				var wide = new Vector3(10000, 10000, 100);

				Assert.Equal(120, Size(120, 100, wide));
				Assert.Equal(300, Size(500, 100, wide));     // zoom-out limit
				Assert.Equal(30, Size(10, 100, wide));       // zoom-in limit
				// The stage's half height is 40, which is below the wanted 120, so the size stops
				// at 40.
				Assert.Equal(40, Size(120, 100, new Vector3(10000, 40, 100)));                      // the stage is lower than the view
				// The orthographic half width is size × aspect. A half width of 50 gives a size of
				// 50 / aspect.
				Assert.Equal(50 / cam.aspect, Size(120, 100, new Vector3(50, 10000, 100)), 3);     // narrower than the view
				scene.NoExceptions();
			}
		}

		[Fact]
		public void TheCameraFollowsThePlayerButNotPastTheStageEdge()
		{
			using (var scene = Scene())
			{
				StageWnd wnd = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 0, 0) } });
				Camera cam = Cameras.Instance.CameraStage;
				wnd.CameraTraceBounds = new Bounds(Vector3.zero, new Vector3(2000, 2000, 200));
				cam.orthographicSize = Cameras.Instance.TargetStageCameraSize = 100;
				// The half width of the view is aspect × 100 at size 100.
				float half = cam.aspect * 100;

				wnd.HandleM2C_Stop(new M2C_Stop { id = StageScene.Self, pos = new TELRELIN.Network.Protocols.Structure.Vector(200, 0) });
				scene.Frames();
				// The inverse view matrix maps the camera-space origin to the camera's world
				// position. At x 200 the view still lies inside ±1000.
				Assert.Equal(200, (cam.worldToCameraMatrix.inverse * new Vector4(0, 0, 0, 1)).x, 3);

				wnd.HandleM2C_Stop(new M2C_Stop { id = StageScene.Self, pos = new TELRELIN.Network.Protocols.Structure.Vector(990, 0) });
				scene.Frames();
				// The stage ends at x 1000, so the camera stops where its right edge meets it:
				// 1000 − half.
				Assert.Equal(1000 - half, cam.transform.position.x, 3);

				// a locked camera stays where it is
				Cameras.Instance.PauseTraceStageSelf = true;
				wnd.HandleM2C_Stop(new M2C_Stop { id = StageScene.Self, pos = new TELRELIN.Network.Protocols.Structure.Vector(0, 0) });
				scene.Frames();
				Assert.Equal(1000 - half, cam.transform.position.x, 3);
				scene.NoExceptions();
			}
		}

		[Fact]
		public void AScriptedPathWalksItsNodesAtSixtyStepsASecond()
		{
			using (var scene = Scene())
			{
				scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
				var moving = StageSelf.g_Instance.gameObject.AddComponent<StageCameraMoving>();
				// (0,0) is the player; 1000 ms to the next node; 0 ms: on at once; -1: an hour
				moving.SetData(new[] { 0, 0, 1000, 200, 0, 0, 300, 0, -1, 0, 0, 0 });
				moving.SetMoving();

				scene.Frames(30);      // one step a frame here: 30 steps of 1/60.0024 of the way
				// With t = 30 / 60.0024 ≈ 0.49998, the position is about x 105.0 and z 10.0.
				float t = 30 / 60.0024f;
				Assert.Equal(10 + (200 - 10) * t, moving.Position.x, 2);
				Assert.Equal(20 + (0 - 20) * t, moving.Position.z, 2);
				Assert.Same(moving, StageCameraMoving.g_Instance);

				// About 60 steps finish the first leg. The second leg takes 0 ms, so the path
				// lands on x 300 at once.
				scene.Frames(32);      // past the second node at once to the third, then back to the player over an hour
				Assert.Equal(300, moving.Position.x, 0);
				scene.Frames(60);
				// The hour back toward x 0 runs about 216,000 steps, so 60 of them move x by only
				// about 0.08.
				Assert.InRange(moving.Position.x, 299.9f, 300f);

				StageCameraMoving.FreeCamera();
				scene.Frames();
				Assert.Null(StageCameraMoving.g_Instance);
				Assert.Null(StageSelf.g_Instance.GetComponent<StageCameraMoving>());
				scene.NoExceptions();
			}
		}
	}
}
