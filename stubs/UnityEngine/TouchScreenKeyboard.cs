// Stand-in for Unity's TouchScreenKeyboard: only whether it shows, set by the host.
namespace UnityEngine
{
	public static class TouchScreenKeyboard
	{
		public static bool visible { get; set; }
	}
}
