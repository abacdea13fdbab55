// Stand-in for the Unity engine (UnityEngine): Application (scene loading through the builders registered with Host), AsyncOperation,
// and the UnityEngine.SceneManagement namespace that src names in a using.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Both load at the end of the frame (at once outside Host.Step).
		public static void LoadLevel(string name) { Host.RequestLoad(name, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Host.RequestLoad(name, op);
			return op;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			// A device pauses the app before it stops.
			Host.ApplicationPause(true);
			Host.QuitRequested = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}

namespace UnityEngine.SceneManagement
{
	// Only named by a using; the game loads scenes through Application.
	public static class SceneManager { }
}
