// Stand-in for Unity's Screen: a size the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;

		public static int height { get; set; } = 720;
	}
}
