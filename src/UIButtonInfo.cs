/*
 * Describes a clickable UI element that wraps either an AnimLayer or a plain Sprite. It carries
 * extra x and y margins, a click flag and optional sound providers.
 */
using UnityEngine;

internal class UIButtonInfo
{
	public AnimLayer layer;
	public Sprite nonLayer;
	public bool clicked;
	public float xExtra;
	public float yExtra;

	public AnimLayer button;
	public Sprite[] sprites;
	public Rect touchBox;
	public int assignedTag;
	public System.Func<UiSfx> networkSound;
	public System.Func<UiSfx> buttonSfx;

	public UIButtonInfo()
	{
	}

	public UIButtonInfo(AnimLayer btn, float xExtra, float yExtra)
	{
		layer = btn;
		this.xExtra = xExtra;
		this.yExtra = yExtra;
	}

	/// <summary>
	/// This form sets only nonLayer and leaves layer null. LevelSlotView builds its planet button
	/// this way with zero margins.
	/// </summary>
	public UIButtonInfo(Sprite btn, float xExtra, float yExtra)
	{
		nonLayer = btn;
		this.xExtra = xExtra;
		this.yExtra = yExtra;
	}
}
