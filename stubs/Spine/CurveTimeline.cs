// Replacement for the Spine runtime's CurveTimeline, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
using System.Collections.Generic;

namespace Spine
{
	public abstract class CurveTimeline
	{
		protected CurveTimeline(int frameCount)
		{
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);

		// Every curve is linear: nothing sets another kind.
		protected float GetCurvePercent(int frameIndex, float percent)
		{
			return percent;
		}
	}
}
