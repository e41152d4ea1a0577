using UnityEngine;

/// Animation state helpers.
public static class AnimationStateExtension
{
	/// <summary>
	/// True when the state has a clip to play.
	/// </summary>
	public static bool Any(this AnimationState state)
	{
		return state != null && state.clip != null;
	}
}
