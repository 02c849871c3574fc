// Stand-in for Unity's Application: settings the game writes and the host reads or sets.
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevelAsync(string name) => loadedLevelName = name;
	}
}
