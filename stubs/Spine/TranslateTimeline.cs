// Replacement for the Spine runtime's TranslateTimeline, written from its callers: src/Spine/RotateTimeline.cs and src/Spine/ScaleTimeline.cs.
namespace Spine
{
	public abstract class TranslateTimeline : CurveTimeline
	{
		internal int boneIndex;
		internal float[] frames; // time, x, y, ...

		protected TranslateTimeline(int frameCount)
			: base(frameCount)
		{
			frames = new float[frameCount * 3];
		}
	}
}
