/*
 * A plain class with only a parameterless constructor and no other members.
 */
using UnityEngine;



public class ScreenEvent
{
	public ScreenEvent()
	{
	}
}
