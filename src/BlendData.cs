/*
 * Inspector entry giving the blend duration to use when the previous state's name equals from.
 */
using UnityEngine;
using System;



[Serializable]
public class BlendData
{
	public string from;
	public float duration;

	public BlendData()
	{
	}
}
