// The start: the boot scene's root objects, made in code as the Unity player would load them from the scene.
// Only what the scripts look up is here; every script keeps the field values its class declares.
using UnityEngine;

public static class BootScene
{
	/// <summary>Makes "UI Root (2D)" (MainPanel, Cameras, DataLoadManager) and "GameMainObject" (the game and its option singletons).
	/// The stage cameras are orthographic (Cameras sizes them by orthographicSize); the stage's touches come through the
	/// stage camera, on the "Stage" layer the stage takes from it (MagicInfo masks UICameraStage's events by that layer).
	/// The Link switch (sign-in and billing through the Link SDK) is set as the scene's inspector would set it.</summary>
	public static void Build(bool enableLink = false)
	{
		GameObject uiRoot = new GameObject("UI Root (2D)");
		uiRoot.SetActive(false);
		MainPanel panel = uiRoot.AddComponent<MainPanel>();
		panel.Main = Child(uiRoot, "Main").transform;
		panel.Foreground = Child(uiRoot, "Foreground").transform;
		panel.Popup = Child(uiRoot, "Popup").transform;
		Cameras cameras = uiRoot.AddComponent<Cameras>();
		cameras.CameraClear = Child(uiRoot, "CameraClear").AddComponent<Camera>();
		cameras.CameraStage = Child(uiRoot, "CameraStage").AddComponent<Camera>();
		cameras.CameraStage.orthographic = true;
		cameras.CameraStage.gameObject.layer = LayerMask.NameToLayer("Stage");
		cameras.CameraStageUI = Child(uiRoot, "CameraStageUI").AddComponent<Camera>();
		cameras.CameraStageUI.orthographic = true;
		cameras.CameraMain = Child(uiRoot, "CameraMain").AddComponent<Camera>();
		cameras.UICameraStage = cameras.CameraStage.gameObject.AddComponent<UICamera>();
		cameras.UICameraMain = cameras.CameraMain.gameObject.AddComponent<UICamera>();
		uiRoot.AddComponent<DataLoadManager>();

		GameObject main = new GameObject("GameMainObject");
		main.SetActive(false);
		main.AddComponent<FunctionOption>().EnableLink = enableLink;
		main.AddComponent<TestOption>();
		main.AddComponent<UrlOption>();
		main.AddComponent<FpsCounter>();
		main.AddComponent<AudioSource>();
		main.AddComponent<AudioSource>();
		main.AddComponent<AudioListener>();
		main.AddComponent<GameMainObject>();

		uiRoot.SetActive(true);
		main.SetActive(true);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
