using UnityEngine;

namespace Play
{
	/// <summary>
	/// An animation state playing one clip of a rig's Animation; a split motion plays its head clip
	/// over the base layer and goes on with its tail clip.
	/// </summary>
	public class Motion : IAnimationState
	{
		public readonly string rig;

		private readonly string mClip;
		private readonly Motion mNext;
		private AnimationState mState;
		private int mLayer;

		private Motion(string rig, string clip, Motion next, int layer)
		{
			this.rig = rig;
			mClip = clip;
			mNext = next;
			mLayer = layer;
		}

		public static Motion Create(string rig, string clip)
		{
			return new Motion(rig, clip, null, (int)AnimationPlayer.Layer.Base);
		}

		/// <summary>
		/// The state's rig playing its head clip and then its tail clip, on the overlay layer.
		/// </summary>
		public static Motion Split(IAnimationState state, string head, string tail)
		{
			var rig = (state as Motion)?.rig;
			var layer = (int)AnimationPlayer.Layer.Overlay;
			return new Motion(rig, head, new Motion(rig, tail, null, layer), layer);
		}

		public AnimationState clipState
		{
			get { return mState; }
		}

		public void Initialize(Animation animation)
		{
			mState = animation[mClip];
			SetLayer(mLayer);
			if (mNext != null)
			{
				mNext.Initialize(animation);
			}
		}

		public string GetName()
		{
			return mClip;
		}

		public void ClearWeight()
		{
			SetWeight(0f);
		}

		public void SetWeight(float weight)
		{
			if (mState != null) mState.weight = weight;
		}

		public IAnimationState UpdateState(TimeCategory timeType)
		{
			return (mNext != null && !IsPlaying()) ? mNext : this;
		}

		public float GetBlendTime(IAnimationState previousState)
		{
			return 0f;
		}

		public void SetEnable(bool enable)
		{
			if (mState != null) mState.enabled = enable;
		}

		public bool IsPlaying()
		{
			return mState != null && mState.enabled;
		}

		public void SetNormalizedTime(float time)
		{
			if (mState != null) mState.normalizedTime = time;
		}

		public float GetNormalizedTime()
		{
			return mState != null ? mState.normalizedTime : 0f;
		}

		public IAnimationState GetNextState()
		{
			return mNext;
		}

		public void SetLayer(int layer)
		{
			mLayer = layer;
			if (mState != null) mState.layer = layer;
		}

		public float GetCurrentWeight()
		{
			return mState != null ? mState.weight : 0f;
		}
	}
}
