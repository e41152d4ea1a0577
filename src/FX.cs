/*
 * Constants for a 0.25 duration, with kDurationInv storing its reciprocal, 4.
 */
using UnityEngine;
public class FX {
	private const float kDuration = 0.25f;
	private const float kDurationInv = 1.0f / kDuration;
	private const float kEasingRate = 0.55f;
}
