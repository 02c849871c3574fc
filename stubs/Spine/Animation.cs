// Replacement for the Spine runtime's Animation, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
namespace Spine
{
	public static class Animation
	{
		// Returns the index of the first key whose time is above target; keys are step floats apart.
		internal static int binarySearch(float[] values, float target, int step)
		{
			for (int i = 0; i < values.Length; i += step)
			{
				if (values[i] > target)
				{
					return i;
				}
			}
			return values.Length;
		}
	}
}
