using System.Collections.Generic;
using UnityEngine;

// The game's own touch bookkeeping on Input: one TouchRef per finger until it goes back to the pool.
public static class InputExtension
{
	static readonly Dictionary<int, TouchRef> sTouches = new Dictionary<int, TouchRef>();
	static bool sUnlockedJump;

	extension(Input)
	{
		/// <summary>
		/// When set, losing the couplings re-fires a released jump.
		/// </summary>
		public static bool unlockedJump
		{
			get { return sUnlockedJump; }
			set { sUnlockedJump = value; }
		}

		/// <summary>
		/// The finger's TouchRef, moved to where the touch is now.
		/// </summary>
		public static TouchRef GetTouchRef(Touch touch)
		{
			TouchRef touchRef;
			if (!sTouches.TryGetValue(touch.fingerId, out touchRef))
				sTouches[touch.fingerId] = touchRef = new TouchRef(touch);
			touchRef.position = touch.position;
			return touchRef;
		}

		public static void ReturnTouchToPool(TouchRef touch)
		{
			sTouches.Remove(touch.fingerId);
		}
	}
}
