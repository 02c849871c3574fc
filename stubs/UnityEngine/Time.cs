// Stand-in for Unity's Time: the simulated clock advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime => 1f / 30f;

		public static float time => (float)EngineHost.clock;
	}
}
