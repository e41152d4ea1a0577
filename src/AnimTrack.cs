/*
 * Holds one named animation track: its length, optional curves for position, rotation, scale and
 * color channels, node, pattern and command arrays, and a playback rate.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimTrack {
	public string name;
	public float length;
	public AnimationCurve positionX;
	public AnimationCurve positionY;
	public AnimationCurve rotation;
	public AnimationCurve scaleX;
	public AnimationCurve scaleY;
	public AnimationCurve r;
	public AnimationCurve g;
	public AnimationCurve b;
	public AnimationCurve alpha;
	/// <summary>
	/// nodes and patterns start as empty arrays, so their Length reads zero when unset; commands
	/// has no initializer and may be null.
	/// </summary>
	public AnimNode[] nodes = new AnimNode[0];
	public AnimPattern[] patterns = new AnimPattern[0];
	public AnimCommand[] commands;
	/// <summary>
	/// Playback rate of this track relative to its anim.
	/// </summary>
	public float rate = 1f;
}
