using UnityEngine;

/// The horizontal direction (-1, 0 or 1) a part of a character points to.
public class HorizontalAxis : MonoBehaviour
{
	public int axis;

	public void Set(int value)
	{
		axis = value;
	}
}
