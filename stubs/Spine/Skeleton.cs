// Replacement for the Spine runtime's Skeleton, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		public List<Bone> bones = new List<Bone>();
	}
}
