// Replacement for the Spine runtime's Bone, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
namespace Spine
{
	public class Bone
	{
		public BoneData data;
		public float rotation;
		public float scaleX;
		public float scaleY;

		// A new bone starts in its setup pose.
		public Bone(BoneData data)
		{
			this.data = data;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}
}
