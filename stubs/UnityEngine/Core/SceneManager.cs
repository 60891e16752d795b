// Stand-in for the Unity engine (not rebuilt): the one scene the host builds in code; its roots are the
// live GameObjects without a parent.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get { return "Main"; } }
		public string path { get { return "Assets/Main.unity"; } }
		public bool IsValid() { return true; }
		public GameObject[] GetRootGameObjects() { return EngineLoop.RootObjects().ToArray(); }
		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			rootGameObjects.AddRange(EngineLoop.RootObjects());
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(); }
	}
}
