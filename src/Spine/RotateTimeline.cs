using System.Collections.Generic;
using UnityEngine;

namespace Spine {
	/// <summary>
	/// Changes a bone's local <see cref="Bone.Rotation"/>.
	/// </summary>
	public class RotateTimeline : CurveTimeline {
		/// <summary>
		/// Frames are stored as [time, angle] pairs. -2 steps back one pair and 1 is the angle
		/// offset within a pair.
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per keyframe: 4 frames need 8 entries.
			frames = new float[frameCount << 1];
		}

		/// <summary>
		/// Sets the index of the bone that is to be modified.
		/// </summary>
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		/// <summary>
		/// The time and angle of each keyframe.
		/// </summary>
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			// frames[Length - 2] is the last key time and frames[Length - 1] its angle. Keyed
			// angles are offsets from the setup rotation.
			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// Wrapped to [-180, 180] so the bone turns the short way: setup 0, key 350,
				// current 10 gives 340, which becomes -20.
				float amount = bone.data.rotation + frames[frames.Length + PREV_FRAME_TIME + FRAME_VALUE] - bone.rotation;
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			float prevFrameValue = frames[frameIndex + PREV_FRAME_TIME + FRAME_VALUE];
			float frameTime = frames[frameIndex];
			// Progress from the previous key to this one: keys at 1.0 and 2.0 with time 1.25 give
			// 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			// The curve index is the segment ending at this key, and the percent is clamped to [0,
			// 1].
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Wraps the key-to-key delta first, so going from 170 to -170 moves 20 degrees, not
			// -340.
			float amount2 = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			amount2 = bone.data.rotation + (prevFrameValue + amount2 * percent) - bone.rotation;
			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			// Alpha 1 applies the full value and 0 leaves the bone unchanged.
			bone.rotation += amount2 * alpha;
		}
	}
}
