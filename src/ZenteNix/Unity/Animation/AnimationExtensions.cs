using UnityEngine;

namespace ZenteNix.Unity.Animation {

	public static class AnimationExtensions {
		/// <summary>
		/// Plays a clip that need not have been added to the animation beforehand.
		/// </summary>
		public static void PlayClip(this UnityEngine.Animation animation, AnimationClip clip, PlayMode mode = PlayMode.StopSameLayer) {
			if (animation[clip.name] == null) {
				animation.AddClip(clip, clip.name);
			}
			animation.Play(clip.name, mode);
		}

		/// <summary>
		/// Jumps the playing clip to its end.
		/// </summary>
		public static void FinishCurrent(this UnityEngine.Animation animation) {
			foreach (AnimationState state in animation) {
				if (state.enabled) {
					state.time = state.length;
					animation.Sample();
					state.enabled = false;
				}
			}
		}
	}

}
