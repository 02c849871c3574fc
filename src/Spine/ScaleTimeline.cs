using System.Collections.Generic;
using UnityEngine;

namespace Spine {
	/// <summary>
	/// Changes a bone's local <see cref="Bone.ScaleX"/> and <see cref="Bone.scaleY"/>.
	/// </summary>
	public class ScaleTimeline : TranslateTimeline {
		/// <summary>
		/// Reuses the translate frame layout of three floats per key: [time, x, y].
		/// </summary>
		public ScaleTimeline (int frameCount)
			: base(frameCount) {
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];
			// frames[Length - 3] is the last key time, and the last x and y follow it. Keyed
			// values multiply the setup scale.
			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			// The previous key's time, x and y sit at -3, -2 and -1 from this key's time.
			float prevFrameX = frames[frameIndex - 2];
			float prevFrameY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
			percent = GetCurvePercent(frameIndex / 3 - 1, percent < 0 ? 0 : percent > 1 ? 1 : percent);

			// Keys are factors of the setup scale: setup 2 with an interpolated 1.5 targets 3,
			// blended by alpha.
			bone.scaleX += (bone.data.scaleX * (prevFrameX + (frames[frameIndex + 1] - prevFrameX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevFrameY + (frames[frameIndex + 2] - prevFrameY) * percent) - bone.scaleY) * alpha;
		}
	}
}
