// Stand-in for the Unity engine (not rebuilt): the one scene the host builds in code; its roots are the
// live GameObjects without a parent.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get { return "Main"; } }
		public string path { get { return "Assets/Main.unity"; } }
		public int buildIndex { get { return 0; } }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return true; }
		public int rootCount { get { return EngineLoop.RootObjects().Count; } }
		public GameObject[] GetRootGameObjects() { return EngineLoop.RootObjects().ToArray(); }
		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			rootGameObjects.AddRange(EngineLoop.RootObjects());
		}
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return 1; } }
		public static Scene GetActiveScene() { return new Scene(); }
	}
}
