// Replacement for the Spine runtime's BoneData, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
namespace Spine
{
	public class BoneData
	{
		public float rotation;
		public float scaleX = 1;
		public float scaleY = 1;
	}
}
